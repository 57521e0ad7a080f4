/*
 * Shows the player ship's amount of one commodity, stepping the displayed number toward the real
 * value each frame instead of jumping straight to it.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CommodityDisplay : MonoBehaviour
{
    public Commodity commodity;
    public Image icon;
    public TextMeshProUGUI nameText;
    public TextMeshProUGUI valueText;

    /// <summary>
    /// Starts at -1 so the first Update always differs and counts up to the value.
    /// </summary>
    private int displayed = -1;

    // Start is called before the first frame update
    void Start()
    {
        // Capitalises only the first letter of the enum name, so an all-caps name such as ABC
        // becomes Abc.
        nameText.text = commodity.ToString().Substring(0, 1) + commodity.ToString().Substring(1).ToLower();
        icon.sprite = UIManager.GetCommoditySprite(commodity);
    }

    void Update()
    {
        if (Player.PlayerShip == null) return;

        int current = Player.PlayerShip.Commodities.GetCurrent(commodity);
        if (current != displayed)
        {
            // Update like a slot machine
            int diff = Mathf.Abs(current - displayed);
            int dir = 1;
            if (current < displayed) dir = -1;

            // Steps shrink by fives as the gap closes: going from -1 to 1000, the display shows
            // 624, 749, 874, 999, then 1000.
            if (diff > 625)
            {
                displayed += dir*625;
            }
            else if (diff > 125)
            {
                displayed += dir*125;
            }
            else if (diff > 25)
            {
                displayed += dir*25;
            }
            else if (diff > 5)
            {
                displayed += dir*5;
            }
            else
            {
                displayed += dir;
            }
            valueText.text = displayed.ToString();
        }
    }
}
