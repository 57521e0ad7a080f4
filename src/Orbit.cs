/*
 * Places an object on a circle around another persistent object in the XZ plane, at the given
 * distance and angle, while keeping its own height. Start resolves orbittedId through GameWorld
 * when it is set, then positions the object once. Update repositions only in edit mode, and only
 * when a target exists and period is above zero. In play mode with a Rigidbody, the object is
 * pushed toward the point by a clamped acceleration instead of being moved there. The target's id,
 * distance, angle and period round-trip through OrbitData.
 */
using System;
using Sirenix.OdinInspector;
using UnityEngine;


[ExecuteInEditMode]
public class Orbit : MonoBehaviour, IPersistentComponent
{

    public PersistentObject orbitted;
    public float distance;
    public float angle;
    public string orbittedId;
    public float period = 0;
    private Rigidbody _rigid;

    private Vector3 orbitPosition;


    // Use this for initialization
    private void Awake()
    {
        _rigid = GetComponent<Rigidbody>();   
    }

    void Start()
    {

        // A found id replaces the inspector reference; a missing one leaves orbitted as it was and
        // only logs a warning.
        if (!String.IsNullOrEmpty(orbittedId))
        {
            PersistentObject obj = GameWorld.GetPersistent(orbittedId);
            if (obj != null)
            {
                orbitted = obj;
            }
            else
            {
                Debug.LogWarning(this + " orbitted object not found: " + orbittedId);
            }
        }
        
        orbitPosition = transform.position;

        PositionOrbiter();
    }

    // Update is called once per frame
    void Update()
    {
        if (this == null || this.gameObject == null)
        {
            return;
        }
        if (orbitted == null)
        {
            return;
        }
        
        //Potential issue saving here if orbit radius changes
        if (period <= 0)
        {
            return;
        }
        
        // In play mode this returns, so a running game positions the orbiter only from Start;
        // nothing here advances angle over time.
        if (Application.isPlaying)
            return;
        
        
        PositionOrbiter();
    }

    public object GetSaveData()
    {
        OrbitData data = new OrbitData();
        if (orbitted != null)
        {
            // Without a target the saved id stays null, and loading that gives an empty
            // orbittedId, which Start skips.
            data.orbittedId = orbitted.persistentId;
        }
        data.distance = distance;
        data.angle = angle;
        data.period = period;

        return data;
    }

    public void LoadFromData(object data)
    {
        OrbitData d = (OrbitData)data;
        // Only the id is restored; the object reference is looked up in Start, so data loaded
        // after Start has run does not re-resolve the target.
        orbittedId = d.orbittedId;
        distance = d.distance;
        angle = d.angle;
        period = d.period;
    }
    
    private void PositionOrbiter()
    {
        if (orbitted == null)
        {
            return;
        }

        // Example: angle 0 and distance 10 put the orbiter 10 units along +x from the target;
        // angle π/2 puts it 10 units along −z, because the angle is negated.
        orbitPosition = new Vector3(
            orbitted.transform.position.x + Mathf.Cos(-angle) * distance,
            transform.position.y,
            orbitted.transform.position.z + Mathf.Sin(-angle) * distance); 

        if (_rigid != null && Application.isPlaying)
        {
            Vector3 diff = orbitPosition - _rigid.position;
            // The push is capped at a magnitude of 100, so a far target pulls no harder than one
            // 100 units away.
            Vector3 clamp = Vector3.ClampMagnitude(diff, 100);
            _rigid.AddForce(clamp, ForceMode.Acceleration);
        }
        else
        {  
            transform.position = orbitPosition;   
        }
    }
}
