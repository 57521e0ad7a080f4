using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Missions can have cutscenes and long conversations, take game time
/// to complete, etc.
/// </summary>
public class Mission : MonoBehaviour, ISaveable<MissionData> {

    public List<MissionConversation> conversations;
    public List<Mission> followupMissions;
    public MissionTestSetup testSetup;

    public HashSet<string> missionFlags = new HashSet<string>();

    public bool given = false;
    public bool done = false;

    /// <summary>
    /// Phase actions are rebuilt by Activate, so they are never saved; only the index is.
    /// </summary>
    [NonSerialized] // For some reason, unity is unable to serialize this despite being a list 
    private List<Action> phases = new List<Action>();
    [NonSerialized]
    public int currentPhase = 0;
    [NonSerialized]
    private float phaseTimer = 0;
    private bool continuePressed = false;

    public enum State { UNSTARTED = 0, ACTIVE = 1, COMPLETE = 3 }
    private State _currentState = State.UNSTARTED;
    public State CurrentState {
        get {
            return _currentState;
        }
        private set {
            // The setter ties conversation registration to state changes; assigning ACTIVE twice
            // would register them twice.
            if (value == State.ACTIVE) {
                RegisterConversations();
            } else if (value == State.COMPLETE) {
                UnregisterConversations();
            }
            _currentState = value;
        }
    }

    public bool IsActive {
        get {
            return _currentState == State.ACTIVE;
        }
    }

    public bool IsComplete {
        get {
            if (_currentState == State.COMPLETE) {
                return true;
            } else {
                return false;
            }
        }
    }

    protected float PhaseTime {
        get {
            return phaseTimer;
        }
    }

    /// <summary>
    /// Setup for testing a mission. Should be blank if the mission is in an
    /// acceptable state w/r/t prior story
    /// </summary>
    public virtual void MissionTestSetup() {
        // Activate must come first so the phases exist before the rest of the setup.
        Activate();
        Player.JumpToSuperCoordinates(testSetup.playerStart);
        if (testSetup.shipBlueprint != null) {
            Shipbuilder.BuildShipFromBlueprint(Player.PlayerShip, testSetup.shipBlueprint);
        }
        foreach (var t in testSetup.technologies) {
            TechnologyManager.AddTech(Player.Team, t);
        }
        foreach (var l in testSetup.lore) {
            LoreManager.TellPlayer(l);
        }
    }

    /// <summary>
    /// Activation logic common to all missions, probably shouldn't override
    /// </summary>
    public virtual void Activate() {
        if (CurrentState != State.UNSTARTED) {
            Debug.LogWarning("Mission must be unstarted to activate");
            return;
        }
        // Subclasses add their phases after this call in their own Activate, so the order of
        // AddPhase calls is the phase order.
        CurrentState = State.ACTIVE;
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Completion logic to be overridden. Remember to call base though!
    /// </summary>
    protected virtual void Done() {
        if (CurrentState != State.ACTIVE) {
            Debug.LogWarning("Mission must be active to be marked done");
            return;
        }
        // Only sets the flag; it does not change state or start follow-ups.
        done = true;
    }

    /// <summary>
    /// Complete the mission -- mark it as completed. Should probably be overridden
    /// </summary>
    public virtual void Complete() {
        if (CurrentState != State.ACTIVE) {
            Debug.LogWarning("Mission must be active or awaiting kudos to complete");
            return;
        }
        Debug.Log("Mission complete: " + this);
        // Follow-ups start before this mission is marked complete and deactivated.
        foreach (var followUp in followupMissions) {
            followUp.Activate();
        }
        CurrentState = State.COMPLETE;
        gameObject.SetActive(false);
    }

    public virtual void CheatComplete() {
        Complete();
    }

    protected void AddPhase(Action phase) {
        phases.Add(phase);
    }

    protected bool ShowCrewMessage(CrewMessage crewMessage, bool showContinue = false, bool forceReplace = false) {
        // Without forceReplace, a message already showing blocks this one and false is returned so
        // the phase can retry next frame.
        if (UIManager.CrewMessage != null && !forceReplace) {
            // don't do it! stack more!
            Debug.Log("Existing crew message: " + UIManager.CrewMessage);
            return false;
        }
        if (showContinue) {
            crewMessage.continueAction = OnContinue;  
        } else {
            crewMessage.continueAction = null;  // wish I could get rid of this
        }
        UIManager.CrewMessage = crewMessage;
        return true;
    }

    protected void OnContinue() {
        continuePressed = true;
    }

    protected void AwaitContinue() {
        if (continuePressed) {
            NextPhase();
            // The flag is cleared after advancing, so a single press moves only one phase.
            continuePressed = false;
        }
    }

    /// <summary>
    /// Does nothing, black hole sink.
    /// </summary>
    protected void DoNothing() {

    }

    protected void Update() {
        // Once the index runs past the last phase, Update does nothing; phase time is unscaled and
        // keeps counting while paused.
        if (currentPhase < phases.Count) {
            phases[currentPhase].Invoke();
            phaseTimer += Time.unscaledDeltaTime;
        }
    }

    public virtual void SlowCheck() {

    }

    protected void NextPhase() {
        currentPhase++;
        phaseTimer = 0;
    }

    private void RegisterConversations() {
        foreach (var conv in conversations) {
            conv.mission = this;
            ConversationManager.AddMissionConversation(conv);
        }
    }

    private void UnregisterConversations() {
        foreach (var conv in conversations) {
            ConversationManager.RemoveMissionConversation(conv);
        }
    }

    #region ISaveable

    public virtual void LoadFromData(MissionData data) {
        currentPhase = data.currentPhase;
        given = data.given;
        done = data.done;
        missionFlags = new HashSet<string>(data.missionFlags);
        // Whatever ran before the load stops: only a mission saved active is activated again.
        if (IsActive) UnregisterConversations();
        phases.Clear();
        gameObject.SetActive(false);
        // State is forced back to UNSTARTED so Activate passes its check and rebuilds the phase
        // list; currentPhase keeps the loaded value, so the mission resumes at the saved phase.
        if (data.currentState == State.ACTIVE) {
            // hacky hack to deactivate the phase system just a bit, without changing our number magnitudes
            _currentState = State.UNSTARTED;
            Activate();
        } else {
            _currentState = data.currentState;
        }
    }

    public virtual MissionData GetSaveData() {
        var data = new MissionData() {
            missionId = gameObject.name,
            currentState = _currentState,
            currentPhase = currentPhase,
            given = given,
            done = done,
            missionFlags = new List<string>(missionFlags)
        };
        return data;
    }
    #endregion
}

[System.Serializable]
public class MissionConversation {
    public ActorId actorId;
    public string conversationId;
    public int priority;
    // Don't serialize, to avoid infinite recursion bug,
    // also to prevent any 'Missions not found' errors
    // Even if we did, the mission object hasn't been deserialized yet
    // so a callback function is needed. Probably a bit more effort than
    // If we don't serialize.
    [NonSerialized]
    public Mission mission;
}

#region Save data
[System.Serializable]
public class MissionData {
    public string missionId;
    public Mission.State currentState;
    public int currentPhase;
    public bool given;
    public bool done;
    public List<string> missionFlags;
}
#endregion

[System.Serializable]
public class MissionTestSetup {
    public SuperCoordinates playerStart;
    public ShipBlueprint shipBlueprint;
    public List<Technology> technologies;
    public List<Lore> lore;
}
