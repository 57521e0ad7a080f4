/*
 * Runs dialogue between the player and NPCs. Opening a conversation points the dialogue system at
 * this manager's database and panel, picks the highest-priority mission conversation queued for
 * the actor, seeds Lua variables and raises a game event. Mission conversations are added and
 * removed through static calls and kept per actor in a static table. The active conversation and
 * conversant team are static as well, so the Lua functions registered in OnEnable, and
 * ConversationComplete, act on whichever conversation was opened last.
 */
using System.Collections.Generic;
using UnityEngine;
using PixelCrushers.DialogueSystem;

/**
 * Responsible for controlling Conversations between the player and
 * NPCs.
 */
public class ConversationManager : Manager<ConversationManager> {

    public static void OpenConversation(ActorId actorId, string title = "Channel Open") {

        // The database list is cleared before adding this one, so only conversations in
        // conversationDatabase can be started.
        DialogueManager.DatabaseManager.Clear();
        DialogueManager.DatabaseManager.Add(Instance.conversationDatabase);
        DialogueManager.UseDialogueUI(Instance.dialoguePanel.gameObject);

        // An actor missing from actorTeams keeps the previous conversant team here.
        // SetActiveMissionConversation, however, indexes actorTeams directly and needs the entry.
        if (Instance.actorTeams.ContainsKey(actorId)) {
            conversantTeam = Instance.actorTeams[actorId];
        }

        // Each actor's list is kept sorted by descending priority, so index 0 is the
        // highest-priority conversation. An actor with none only logs a warning, and no
        // conversation starts.
        if (missionConversations.ContainsKey(actorId) && missionConversations[actorId].Count > 0) {
            SetActiveMissionConversation(missionConversations[actorId][0]);
        } else {
            Debug.LogWarning("No conversations for " + actorId);
            return;
        }

        Debug.Log("Starting conversation " + activeConversation.conversationId);

        Instance.dialoguePanel.dialogueTitle.text = title;
        GameEventManager.ConversationStarted(activeConversation.conversationId,
            activeConversation.actorId, conversantTeam);
        SharedLUAUtil.StartInteraction(Instance.dialoguePanel.resourceContainer);
        DialogueManager.StartConversation(activeConversation.conversationId);
    }

    /// <summary>
    /// Maps a team to its default actor and opens that actor's conversation. A team without a
    /// default only logs a warning.
    /// </summary>
    public static void OpenConversation(TeamId teamId) {
        if (Instance.defaultActors.ContainsKey(teamId)) {
            OpenConversation(Instance.defaultActors[teamId]);
        } else {
            Debug.LogWarning("No default actord for " + teamId);
        }
    }

    public static void ConversationComplete() {
        Instance.dialoguePanel.ClosePanel();
        GameEventManager.ConversationEnded(activeConversation.conversationId,
            activeConversation.actorId, conversantTeam);
    }

    public static void AddMissionConversation(MissionConversation missionConvo) {
        if(!missionConversations.ContainsKey(missionConvo.actorId)) {
            missionConversations[missionConvo.actorId] = new List<MissionConversation>();
        }
        missionConversations[missionConvo.actorId].Add(missionConvo);

        // The list is re-sorted after each add, so priority 5 comes before 2. List.Sort is not
        // stable, so entries of equal priority have no guaranteed order.
        missionConversations[missionConvo.actorId].Sort((x, y) =>
            y.priority.CompareTo(x.priority));
    }

    public static void RemoveMissionConversation(MissionConversation missionConvo) {

        if(!missionConversations.ContainsKey(missionConvo.actorId)) {
            Debug.LogWarning("Cannot remove entry for " + missionConvo.actorId);
        } else {
            // An emptied list stays in the table. OpenConversation's Count check treats it as
            // having no conversations.
            if(!missionConversations[missionConvo.actorId].Remove(missionConvo)) {
                Debug.LogWarning("Could not find entry for " + missionConvo);
            }
        }
    }

    private static void SetActiveMissionConversation(MissionConversation conversation) {

        if (conversation == null) return;

        if(conversation.mission == null) {
            Debug.LogError(conversation + " missing mission reference");
        } else {
            activeConversation = conversation;
            conversantTeam = Instance.actorTeams[conversation.actorId];

            // given is passed to Lua before it is set true below. The dialogue therefore sees
            // false the first time a mission conversation opens and true on later openings.
            DialogueLua.SetVariable("given", conversation.mission.given);
            DialogueLua.SetVariable("done", conversation.mission.done);
            DialogueLua.SetVariable("playerName", Manager<Player>.Instance.playerName);
            DialogueLua.SetVariable("shipName", Manager<Player>.Instance.shipName);
            conversation.mission.given = true;
        }
    }

    private void OnEnable() {

        // Each registration looks the method up by name through reflection, so renaming a public
        // method here breaks its Lua function.
        Lua.RegisterFunction("CompleteMission", this,
            typeof(ConversationManager).GetMethod("CompleteMission"));

        Lua.RegisterFunction("GetDisposition", this,
            typeof(ConversationManager).GetMethod("GetDisposition"));

        Lua.RegisterFunction("GetTeamDisposition", this,
            typeof(ConversationManager).GetMethod("GetTeamDisposition"));

        Lua.RegisterFunction("AdjustDisposition", this,
            typeof(ConversationManager).GetMethod("AdjustDisposition"));

        Lua.RegisterFunction("SetDisposition", this,
            typeof(ConversationManager).GetMethod("SetDisposition"));

        Lua.RegisterFunction("GetPlayerOffense", this,
            typeof(ConversationManager).GetMethod("GetPlayerOffense"));

    }

    TeamId GetTeamId(string teamId) {
        // Enum.Parse is case-sensitive and throws on a name that is not a TeamId member.
        return (TeamId)System.Enum.Parse(typeof(TeamId), teamId);
    }

    Team GetTeam(string teamId) {
        return TeamManager.GetTeam((TeamId)System.Enum.Parse(
            typeof(TeamId), teamId));
    }

    public void CompleteMission() {
        activeConversation.mission.Complete();
    }

    /// <summary>
    /// Lua numbers arrive and return as double, which explains the double signatures here and the
    /// float cast in AdjustDisposition.
    /// </summary>
    public double GetDisposition() {
        return TeamManager.GetTeam(conversantTeam)
            .GetDisposition(TeamId.PLAYER);
    }

    public double GetTeamDisposition(string teamId1, string teamId2) {
        return TeamManager.GetDisposition(GetTeamId(teamId1), 
            GetTeamId(teamId2));
    }

    public void AdjustDisposition(double delta) {
        TeamManager.GetTeam(conversantTeam).AdjustDisposition(
            TeamId.PLAYER, (float)delta);
    }

    public double GetPlayerOffense() {
        // The player's weapon modules, turrets and missile launchers, as a count.
        if (Player.PlayerShip == null) return 0;
        double result = 0;
        foreach (ShipModule module in Player.PlayerShip.Modules) {
            if (module is TurretModule || module is MissileModule) result++;
        }
        return result;
    }

    public void SetDisposition(double value) {
        // Turns an absolute target into a relative adjustment. For example, a current disposition
        // of 20 and a target of 50 give a delta of 30.
        double delta = value - GetDisposition();
        AdjustDisposition(delta);
    }

    public DialoguePanel dialoguePanel;
    public DialogueDatabase conversationDatabase;
    public Dictionary<ActorId, TeamId> actorTeams;
    public Dictionary<TeamId, ActorId> defaultActors;

    static Dictionary<ActorId, List<MissionConversation>>
        missionConversations = new Dictionary<ActorId, List<MissionConversation>>();
    static MissionConversation activeConversation;
    static TeamId conversantTeam;
}
