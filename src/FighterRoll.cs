/*
 * Banks a visual child around its local z axis in proportion to how fast the object is yawing.
 * Each frame it turns the change in local yaw into a rate and targets a roll of minus that rate
 * times rollFactor. It moves toward that roll at up to 90 degrees per second. Recommission clears
 * the stored angles.
 */
using UnityEngine;

public class FighterRoll : MonoBehaviour, IPoolableComponent {

    public Transform visual;
    public float rollFactor;
    Transform _transform;
    Vector3 lastEuler;
    
    float targetAngle;
    public Vector3 visRoll;
    public Vector3 visualLocalEuler;
    bool isRolling = false;
    
    public void Recommission()
    {
        lastEuler = Vector3.zero;
        visRoll = Vector3.zero;
        targetAngle = 0;
    }

    // Use this for initialization
    void Start () {
        _transform = GetComponent<Transform>();
        lastEuler = transform.localEulerAngles;
        if(visual == null) {
            Debug.LogWarning(this + " requires a visual");
            enabled = false;
        }
    }
	
	// Update is called once per frame
	void Update () {
        float yawRate = (transform.localEulerAngles.y - lastEuler.y)/Time.deltaTime;
        // Example: yawing at 30 degrees per second with rollFactor 0.5 targets a roll of -15
        // degrees.
        targetAngle = -yawRate*rollFactor;

        visRoll.z = Mathf.MoveTowards(visRoll.z, targetAngle, Time.deltaTime * 90);
        visual.localRotation = Quaternion.Euler(visRoll);

        lastEuler = transform.localEulerAngles;
        visualLocalEuler = visual.localEulerAngles;
	}
}
