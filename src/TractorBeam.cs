/*
 * Pulls a drop toward a ship; ship, drop and maxDistance are set by code rather than serialized.
 * The beam follows the ship and pulls the drop at a speed that starts at startAttract and rises by
 * attractAccel per second, for example from 15 to 21 after 3 s. Within 1 unit the drop is picked
 * up. Beyond maxDistance the beam is removed and the drop's collider is turned back on.
 */
using UnityEngine;
using System.Collections.Generic;

public class TractorBeam : MonoBehaviour {

    public List<LineRenderer> lines;

    [System.NonSerialized]
    public float maxDistance;

    [System.NonSerialized]
    public Ship ship;
    [System.NonSerialized]
    public Drop drop;

    float attract;
    public float startAttract = 15f;
    public float attractAccel = 2f;

    float timer = 0f;

    void Start()
    {
        attract = startAttract;
    }

    void Update()
    {
        if (drop == null || ship == null)
        {
            Destroy(gameObject);
        }
        else
        {
            transform.position = ship.Position;
            timer += Time.deltaTime;

            attract += attractAccel * Time.deltaTime;

            drop.transform.position = Vector3.MoveTowards(drop.transform.position, ship.Position, attract * Time.deltaTime);
            var dist = Vector3.Distance(drop.transform.position, ship.Position);
            if (dist < 1f)
            {
                drop.PickedUp(ship);
                Destroy(gameObject);
            }
            if (dist > maxDistance)
            {
                Destroy(gameObject);
                drop.Collider.enabled = true;
            }
            for (int i = 0; i < lines.Count; i++)
            {
                var line = lines[i];
                var p = drop.transform.position - ship.Position;
                // Each line's end circles the drop at 1.5 units, with phases 2 radians apart;
                // positions are relative to the ship.
                p.x += Mathf.Cos(timer + i * 2) * 1.5f;
                p.z += Mathf.Sin(timer + i * 2) * 1.5f;
                line.SetPosition(0, Vector3.zero);
                line.SetPosition(1, p);
            }
        }
    }
}
