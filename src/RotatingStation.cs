/*
 * Keeps a station spinning about its up axis by adding velocity-change torque each frame while its
 * angular speed is below rotationForce. rotationForce sets both the speed limit and how fast it
 * spins up.
 */
using UnityEngine;

public class RotatingStation : MonoBehaviour {

    public PersistentObject orbitted;
    public float rotationForce;

    private Rigidbody _rigid;
    private Rigidbody Rigid {
        get {
            if (_rigid == null) {
                _rigid = GetComponent<Rigidbody>();
            }
            return _rigid;
        }
    }

    // Update is called once per frame
    void Update() {

        if (Rigid.angularVelocity.magnitude < rotationForce) {
            Vector3 rotationTorque = transform.up * rotationForce * Time.deltaTime;
            Rigid.AddTorque(rotationTorque, ForceMode.VelocityChange);
        }
    }
}
