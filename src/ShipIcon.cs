/*
 * Marks another ship, sized from scale over SECTOR_SIZE and tinted with the enemy or friendly
 * color when it binds. The color depends on whether the owner's team is hostile to the player and
 * is not re-checked after binding.
 */
using UnityEngine;

public class ShipIcon : MapIcon
{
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
            ship = (Ship)value;
            float s = scale / SuperCoordinates.SECTOR_SIZE;

            visual.transform.localScale = new Vector3(s, s, s);

            // Any team that is not hostile to the player gets the friendly color.
            if (ship.Owner.Team.IsEnemy(TeamId.PLAYER))
            {
                visual.GetComponent<Renderer>().material.SetColor("_TintColor", TeamManager.Instance.enemyColor);
            }
            else
            {
                visual.GetComponent<Renderer>().material.SetColor("_TintColor", TeamManager.Instance.friendlyColor);
            }
        }
    }
}
