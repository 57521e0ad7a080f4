/*
 * Spins a transform at a constant rate, one full turn every period seconds, around a unit axis.
 * Start clamps period, picks or normalizes the axis, can randomize the starting orientation, and
 * disables an EngineSystem on the same object. Update then turns rotated if set, else the
 * Rigidbody, else this transform.
 */
using UnityEngine;

public class Rotate : MonoBehaviour
{
    public Transform rotated;
    public Vector3 axis = Vector3.up;
    public float period = 120.0f;  // seconds

    public bool randomAxis = false;
    public bool startRandom = false;

    Rigidbody _rigid = null;

    /// <summary>
    /// Data packs the settings into a RotateData and unpacks them; the setter casts, so any other
    /// type throws InvalidCastException.
    /// </summary>
    public object Data {
        get {
            return new RotateData {
                period = period,
                x = axis.x,
                y = axis.y,
                z = axis.z,
                randomAxis = randomAxis,
                startRandom = startRandom
            };
        }
        // Values set after Start are used as given, without the clamping and normalizing that
        // Start applies.
        set {
            RotateData rData = (RotateData)value;
            period = rData.period;
            axis = new Vector3(rData.x, rData.y, rData.z);
            randomAxis = rData.randomAxis;
            startRandom = rData.startRandom;
        }
    }

    // Use this for initialization
    void Start()
    {
        // Keeps 360 / period finite in Update; a period of zero would give an infinite angle.
        if (period < 0.01f)
            period = 0.01f;

        if (randomAxis)
            axis = UnityEngine.Random.onUnitSphere;

        // A zero axis cannot be normalized, so it falls back to up.
        if (axis.magnitude == 0f)
            axis = Vector3.up;

        if (axis.magnitude != 1f)
            axis = axis.normalized;

        if (startRandom) {
            if(rotated != null) {
                rotated.localRotation = UnityEngine.Random.rotation;
            } else {
                transform.localRotation = UnityEngine.Random.rotation;
            }
        }

        _rigid = GetComponent<Rigidbody>();

        EngineSystem eng = GetComponent<EngineSystem>();
        if(eng != null) {
            eng.enabled = false;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Example: period 120 with deltaTime 0.02 gives 0.06 degrees this frame, scaled per axis
        // component.
        float deg = Time.deltaTime * (360.0f / period);


        if(rotated != null) {
            rotated.Rotate(axis.x * deg, axis.y * deg, axis.z * deg);
        }
        else if(_rigid != null) {
            // Rotates through Rigidbody.rotation rather than the transform when a Rigidbody is
            // present and no explicit target is set.
            Vector3 rot = _rigid.rotation.eulerAngles;

            rot.x += axis.x * deg;
            rot.y += axis.y * deg;
            rot.z += axis.z * deg;
            _rigid.rotation = Quaternion.Euler(rot);
        }
        else {
            transform.Rotate(axis.x * deg, axis.y * deg, axis.z * deg);
        }
    }
}

[System.Serializable]
public class RotateData
{
    public float period;
    public float x;
    public float y;
    public float z;
    public bool startRandom;
    public bool randomAxis;
}
