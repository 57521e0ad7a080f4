using UnityEngine;

/// <summary>
/// The line drawn between two connected nodes of the research tree; a prefab marker only.
/// </summary>
public class BranchConnector : MonoBehaviour
{
}
