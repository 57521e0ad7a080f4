/*
 * Writes the stats of the shipyard's ship into text fields when Refresh is called, and does
 * nothing while the shipyard has no ship.
 */
using UnityEngine;
using TMPro;

public class ShipStatDisplay : MonoBehaviour {

	public TextMeshProUGUI health;
	public TextMeshProUGUI mass;
	public TextMeshProUGUI maxSpeed;
	public TextMeshProUGUI maxTurn;
	public TextMeshProUGUI energyGeneration;
	public TextMeshProUGUI energyReserves;
	public TextMeshProUGUI plasmaDPS;

	private ShipyardScreen shipyard;

	private void Awake() {
		shipyard = GetComponentInParent<ShipyardScreen> ();
	}

	public void Refresh() {
		if (shipyard.Ship == null) {
			return;
		}
		// Integer casts truncate, so 123.9 health shows as 123 HP and a mass of 2.345 shows as 234
		// T after scaling by 100. DPS keeps one decimal, so 12.34 prints as 12.3.
		health.text = (int)shipyard.Ship.totalHealth + " HP";
		mass.text = (int)(shipyard.Ship.Rigid.mass * 100) + " T";
		maxSpeed.text = ((int)shipyard.Ship.Engines.PredictedMaxSpeed).ToString();
		maxTurn.text = ((int)shipyard.Ship.Engines.TurnRate).ToString();
		energyGeneration.text = (int)shipyard.Ship.Reactor.EnergyProduction + " e/s";
		energyReserves.text = shipyard.Ship.Reactor.MaxEnergy + " e";
		plasmaDPS.text = shipyard.Ship.Turrets.PredictedDPS.ToString("F1");
	}
}
