using UnityEngine;

/// <summary>
/// Transition hook with no per-frame or startup behaviour of its own yet.
/// </summary>
public class XenoEntryTransition : GameTransition
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
