/*
 * Runs an ambush as a phase sequence. An idle phase advances only when the planet with locationId
 * is surveyed, then it waits for the IN_GAME context. After more than five unscaled seconds it
 * spawns the encounter at that planet, and then it completes.
 */
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Spanda vanguards attack the players ship! oh noes.
/// </summary>
public class Mission100Ambush : Mission {
    public Encounter encounter;
    public string locationId;
    private PersistentObject ambushLocation;

    public override void MissionTestSetup() {
        base.MissionTestSetup();
        foreach (var ship in GameWorld.ActiveShips) {
            if (ship.Owner.teamId == TeamId.CHITIK) Destroy(ship.gameObject);
        }
        TeamManager.GetTeam(TeamId.CHITIK).AdjustDisposition(TeamId.PLAYER, -2f);
    }

    public override void Activate() {
        base.Activate();

        AddPhase(DoNothing);
        AddPhase(AwaitInGame);
        AddPhase(DelayedSpawn);
        AddPhase(Complete);
        // Removing the handler before adding it keeps a repeated Activate from subscribing
        // OnPlanetSurveyed twice.
        GameEventManager.PlanetSurveyEvent -= OnPlanetSurveyed;
        GameEventManager.PlanetSurveyEvent += OnPlanetSurveyed;
    }

    private void OnPlanetSurveyed(object sender, PlanetSurveyArgs args) {
        if (args.planet.persistentId == locationId) {
            ambushLocation = args.planet;
            NextPhase();
        }
    }

    private void AwaitInGame() {
        if (GameManager.Context == GameManager.GameContext.IN_GAME) NextPhase();
    }

    private void DelayedSpawn() {
        if (PhaseTime > 5.0f) {
            encounter.SpawnEncounter(ambushLocation.Sector, ambushLocation);
            NextPhase();
        }
    }
}	
