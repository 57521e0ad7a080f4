/*
 * A collectible that expires: once destroyAfter seconds of scaled time pass, its collider is
 * disabled and it fades out through SmoothRemove before destroying itself. If picked up first, it
 * spawns a copy of the power-up prefab and attaches it to the ship.
 */
using UnityEngine;

public class PowerUpDrop : Drop
{
    public ShipPowerUp powerUpPrefab;
    public float destroyAfter = 20;

    private float timer = 0;
    private bool removed = false;


    public override string PickUpMessage
    {
        get
        {
            return "Picked up " + this;
        }
    }

    private void Update()
    {
        timer += Time.deltaTime;
        if (timer >= destroyAfter && !removed)
        {
            Collider.enabled = false;
            // The removed flag makes the removal start only once, even though the timer keeps
            // running.
            removed = true;
            gameObject.AddComponent<SmoothRemove>().OnRemoveComplete = OnRemoveComplete;
        }
    }

    public override void PickedUp(Ship ship)
    {
        base.PickedUp(ship);
        ShipPowerUp powerUp = Instantiate(powerUpPrefab);
        powerUp.AddToShip(ship);
    }

    private void OnRemoveComplete()
    {
        Destroy(gameObject);
    }
}
