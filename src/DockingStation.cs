/*
 * Interactable station that opens the station screen when used. While it has focus, it refreshes
 * its prompt every frame so the prompt says docking is blocked whenever the player is in combat.
 */
using UnityEngine;

public class DockingStation : Interactable {

    public string stationName;

    void Update() {
        if (HasFocus) {
            UpdatePrompt();
        }
    }

    public override void Interact() {
        Manager<UIManager>.Instance.stationScreen.OpenStation();
    }

    public override void SetAsFocus() {
        base.SetAsFocus();
        UpdatePrompt();
    }

    void UpdatePrompt() {
        if (Player.InCombat) {
            Manager<UIManager>.Instance.interactionPrompt.SetText(stationName, "Cannot dock while hostiles near");
        } else {
            Manager<UIManager>.Instance.interactionPrompt.SetText(stationName, "Press 'X' to Dock");
        }
    }
}
