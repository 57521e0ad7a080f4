/*
 * Drone pattern that flies straight along its facing at the drone's speed for duration seconds,
 * then completes.
 */
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "Straight Pattern", menuName = "Attack Pattern/Straight Pattern")]
public class StraightPattern : DronePattern {

    public float duration = 5;
    float timer = 0;
    public override void UpdatePattern() {

        drone.Rigid.velocity = drone.transform.forward * drone.speed;
        timer += Time.deltaTime;

        if(timer > duration) {
            _isComplete = true;
        }
    }
}
