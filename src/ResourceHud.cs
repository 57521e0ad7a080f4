using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ResourceHud : MonoBehaviour
{
    public TextMeshProUGUI crewText;
    public Image missileIcon;
    public TextMeshProUGUI missileText;
    
    void Update()
    {
        if (Player.PlayerShip != null)
        {
            // Fancy bit to hide the missile count if the player has no missile module
            if (Player.PlayerShip.Missiles.HasModules)
            {
                missileIcon.gameObject.SetActive(true);
                missileText.gameObject.SetActive(true);
            }
            else
            {
                missileIcon.gameObject.SetActive(false);
                missileText.gameObject.SetActive(false);
            }

            // Update resource counts
            crewText.text = Player.PlayerShip.Commodities.Crew.ToString();
            missileText.text = Player.PlayerShip.Commodities.Missiles.ToString();
        }
    }
}
