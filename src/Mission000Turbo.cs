using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Mission zero. Starts the game and teaches the player a little bit about the turbo.
/// </summary>
public class Mission000Turbo : Mission {
    public CrewMessage helpMessage;

    public override void Activate() {
        base.Activate();

        // Phases run in order: wait for the turbo tech in game, wait for turbo use, then complete.
        AddPhase(CheckForTurboTech);
        AddPhase(CheckForTurboEngaged);
        AddPhase(Complete);
    }

    private void CheckForTurboTech() {
        if (Player.PlayerHasTech("ENGINES_TURBO") && GameManager.Context == GameManager.GameContext.IN_GAME) {
            // don't show any new message until all else cleared
            if (ShowCrewMessage(helpMessage)) {
                NextPhase();
            }
        }
    }

    private void CheckForTurboEngaged() {
        if (Player.PlayerShip != null) {
            if (Player.PlayerShip.Engines.TurboOn) {
                NextPhase();
            }
        }
    }
}
