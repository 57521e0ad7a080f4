/*
 * Shows one commodity change as an icon plus signed, coloured text, for example "+5 TITANIUM" in
 * the positive colour or "-3 GOLD" in the negative one. A zero quantity leaves the text empty and
 * the colour unchanged.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/**
 * used to communicate a resource change in a message
 */
public class CommodityDelta : MonoBehaviour {

    public Image icon;
    public TextMeshProUGUI text;
    public Color positive;
    public Color negative;

    public CommodityQuantity Quantity {
        set {
            icon.sprite = UIManager.GetCommoditySprite(value.commodity);
            var message = "";
            if (value.quantity > 0) {
                message += "+" + value.quantity + " " + value.commodity.ToString();
                text.color = positive;
            }
            if (value.quantity < 0) {
                message += value.quantity + " " + value.commodity.ToString();
                text.color = negative;
            }
            text.text = message;
        }
    }
}
