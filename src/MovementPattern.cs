using UnityEngine;
using Sirenix.OdinInspector;

/// <summary>
/// Holds no data, and Unity never calls Start or Update on a ScriptableObject.
/// </summary>
public class MovementPattern : ScriptableObject {

    void Start () {
        
    }

    void Update () {
        
    }

}
