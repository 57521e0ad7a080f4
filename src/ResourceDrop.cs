/*
 * A collectible that grants a random amount of one commodity to the ship that picks it up, scaled
 * in size by that amount.
 */
using UnityEngine;

public class ResourceDrop : Drop
{
   public Commodity commodity;
    public int minAmount;
    public int maxAmount;

    private int amount;

    public override string PickUpMessage
    {
        get
        {
            return "Picked up "+amount+" " + commodity;
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        // Integer Random.Range excludes the maximum: minAmount 5 and maxAmount 10 give 5 to 9, and
        // an amount of 5 gives a scale of 0.5.
        amount = UnityEngine.Random.Range(minAmount,maxAmount);
        float amtMagnitude = (float)amount / maxAmount;
        transform.localScale = new Vector3(amtMagnitude,amtMagnitude,amtMagnitude);
    }

    public override void PickedUp(Ship ship)
    {
        base.PickedUp(ship);

        ship.Commodities.Adjust(commodity,amount);
    }
}
