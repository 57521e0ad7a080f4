/*
 * Marks the player's ship, following its map coordinates and rotation. While the hopper charges,
 * it draws a line from the ship to the hop destination. Position is set again in LateUpdate so it
 * reflects ship movement made later in the same frame.
 */
using UnityEngine;

public class PlayerShipIcon : MapIcon
{
    public LineRenderer hopperLine;

    Ship ship;

    public float scale = 50f;

    public override PersistentObject Persistent
    {
        get
        {
            return ship;
        }

        set
        {
            // Does not call base.Persistent; the override returns ship instead.
            ship = (Ship)value;
            float s = scale / SuperCoordinates.SECTOR_SIZE;

            visual.transform.localScale = new Vector3(s, s, s);
        }
    }

    protected override void Update()
    {
        base.Update();

        if (ship != null)
        {
            transform.position = Persistent.SuperCoordinates.MapCoordinates;
            transform.rotation = ship.transform.rotation;

            if (ship.Engines.HopperCharging)
            {
                hopperLine.enabled = true;
                hopperLine.SetPosition(0, ship.SuperCoordinates.MapCoordinates);
                hopperLine.SetPosition(1, ship.Engines.HopDestination.MapCoordinates);
            }
            else
            {
                hopperLine.enabled = false;
            }
        }
    }

    /// <summary>
    /// Runs after every Update, so the icon lands on the ship's final position for the frame.
    /// </summary>
    private void LateUpdate()
    {
        if (ship != null)
            transform.position = Persistent.SuperCoordinates.MapCoordinates;
    }
}
