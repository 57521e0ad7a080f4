/*
 * Lets player-team ships pull in nearby drops. Each frame it finds colliders on the Drop layer
 * within the pickup-range stat and hands each drop found to a pooled tractor beam.
 */
using UnityEngine;

public class CargoSystem : ShipSystem<CargoModule> {

    public bool canPickUp = false;
    public LayerMask dropMask;
    public float PickUpDistance {
        get {
            return Ship.Stats.GetStatValue(Stat.DROP_PICKUP_RANGE);
        }
    }

    private Collider[] colliderBuffer = new Collider[16];

    void Awake() {
        dropMask = LayerMask.GetMask("Drop");

        if (Ship.Owner.teamId == TeamId.PLAYER) {
            canPickUp = true;
        } else {
            canPickUp = false;
        }
    }

    void Update() {
        if (canPickUp) {
            // The query fills a 16-slot buffer, so any drops past 16 are found in later frames,
            // once earlier ones have their colliders off.
            int detected = Physics.OverlapSphereNonAlloc(Ship.Position, PickUpDistance, colliderBuffer, dropMask);

            if (detected > 0) {
                for (int i = 0; i < detected; i++) {
                    Drop drop = colliderBuffer[i].GetComponent<Drop>();

                    if (drop != null) {
                        GameObject tractorObj = PoolingManager.GetInstance("Tractor Beam");
                        TractorBeam tractorBeam = tractorObj.GetComponent<TractorBeam>();
                        // The beam gets 2 units of slack past pickup range, e.g. a range of 10
                        // gives 12.
                        tractorBeam.maxDistance = PickUpDistance + 2;
                        tractorBeam.ship = Ship;
                        tractorBeam.drop = drop;

                        // With its collider off, the drop no longer shows up in the sphere query,
                        // so it gets only one beam.
                        drop.Collider.enabled = false;
                    }
                }
            }
        }
    }
}
