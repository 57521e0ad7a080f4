/*
 * Asset holding a discovery's display name, its description and the research points it awards when
 * first found.
 */
using UnityEngine;
using Sirenix.OdinInspector;

[CreateAssetMenu(fileName ="Discovery", menuName ="Discovery")]
public class Discovery : ScriptableObject
{
    public string discoveryName;
    [TextArea(2,6)]
    public string description;
    public int researchPoints;
}
