/*
 * Makes an alien ship hailable. When focused, it shows a prompt naming the ship by its team,
 * whether the player has met that team, and the team's stance toward the player. When used, it
 * opens a conversation if the team's disposition toward the player is high enough, and otherwise
 * reports that the hail was ignored.
 */
using UnityEngine;

/**
 * allow the player to hail this Ship to open a conversation.
 */
public class AlienInteractable : Interactable {

    public string shipName;
    public ActorId actor;

    /// <summary>
    /// Filled on first use by the Ship property from a Ship on the same GameObject.
    /// </summary>
    Ship _ship;

    Team Team {
        get {
            return Ship.Owner.Team;
        }
    }

    Ship Ship {
        get {
            if(_ship == null) {
                _ship = GetComponent<Ship>();
            }
            return _ship;
        }
    }

    /// <summary>
    /// Indicates whether the player has met this team before
    /// </summary>
    public bool PlayerMet {
        get {
            // Met status is a lore entry keyed by the team id plus "_MET". Until the player knows
            // it, the name shows "Alien" instead of the team's display name.
            return LoreManager.PlayerKnows(Team.teamId + "_MET");
        }
    }

    string DisplayName {
        get {
            string result = "";
            if (PlayerMet) {
                result = Team.DisplayName + " " + shipName;
            } else {
                result = "Alien " + shipName;
            }

            // Enemy is tested before friend, so a team reporting both reads as Hostile. Example:
            // an unmet hostile team with an empty shipName (set to "Vessel" in Start) gives "Alien
            // Vessel (Hostile)".
            if (Team.IsEnemy(TeamId.PLAYER)) {
                result += " (Hostile)";
            } else if (Team.IsFriend(TeamId.PLAYER)) {
                result += " (Friendly)";
            } else {
                result += " (Neutral)";
            }

            return result;
        }
    }

    protected override void Start() {
        base.Start();

        if (string.IsNullOrEmpty(shipName)) shipName = "Vessel";

        // visible at ~3x shield range.
        radius = (Ship.Radius + 15f) * 3f;
    }

    public override void Interact() {

        var disposition = Team.GetDisposition(TeamId.PLAYER);

        // Below the team's minHailDisposition only the prompt text changes. At or above it, a
        // conversation opens.
        if (disposition < Team.minHailDisposition) {
            Manager<UIManager>.Instance.interactionPrompt.SetText(
                DisplayName, "Our hail was ignored");
        } else {
            // An actor set on this component takes precedence over the team's default actor, which
            // is looked up in ConversationManager.
            if (actor != ActorId.NONE) {
                ConversationManager.OpenConversation(actor);
            } else {
                ConversationManager.OpenConversation(Team.teamId);
            }       
        }
    }

    public override void SetAsFocus() {
        base.SetAsFocus();

        UpdatePrompt();
    }

    void UpdatePrompt() {
        Manager<UIManager>.Instance.interactionPrompt.SetText(
            DisplayName, "Press 'X' to Hail");
    }
}
