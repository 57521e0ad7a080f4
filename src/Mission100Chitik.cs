/*
 * Runs the Chitik mission: it posts a station log entry, then watches the player's sector and the
 * damage events to decide how the encounter ended. SlowCheck ends the mission once the player has
 * met the Chitik, or sets CHITIK_KILLED when the sector holds a docking station but no Chitik
 * outpost. OnDamageTaken records which side struck first, and DepartureCheck, set on the station
 * screen, blocks leaving until the mission is given.
 */
using System;
using UnityEngine;

public class Mission100Chitik : Mission
{
    [TextArea(2, 4)]
    public string departureCheckMessage;

    [TextArea(2, 4)]
    public string chitikDetectedLog;

    [TextArea(2, 4)]
    public string firstOfficerMessage;


    public override void Activate()
    {
        base.Activate();

        // Removing before adding keeps a single subscription if Activate runs again; Complete
        // removes it.
        GameEventManager.DamageEvent -= OnDamageTaken;
        GameEventManager.DamageEvent += OnDamageTaken;

        Manager<UIManager>.Instance.stationScreen.CommanderAttract();
        Manager<UIManager>.Instance.stationScreen.departureCheck = DepartureCheck;

        AddPhase(AddNewsItem);
        AddPhase(InGameCheck);
    }

    void AddNewsItem()
    {
        LogManager.AddItem(chitikDetectedLog, LogType.STATION);
        NextPhase();
    }

    void InGameCheck()
    {
        // Advances only while flying, and only if the outpost has not already been found gone.
        if (GameManager.Context == GameManager.GameContext.IN_GAME &&
            !missionFlags.Contains("CHITIK_KILLED"))
            NextPhase();
    }

    public override void SlowCheck()
    {
        base.SlowCheck();

        if (GameWorld.PlayerSector == null)
            return;

        // Having met the Chitik ends the mission without setting CHITIK_KILLED.
        if (LoreManager.PlayerKnows(Lore.CHITIK_MET))
        {
            Done();
            return;
        }

        bool someStationFound = false;
        bool someOutpostFound = false;
        foreach (Transform child in GameWorld.PlayerSector.transform)
        {
            DockingStation station = child.GetComponent<DockingStation>();
            if (station != null)
            {
                someStationFound = true;
            }

            AlienInteractable alienStation = child.GetComponent<AlienInteractable>();
            if (alienStation != null && alienStation.actor == ActorId.CHITIK_OUTPOST)
            {
                someOutpostFound = true;
            }
        }
        // A station with no outpost in the same sector counts as the outpost destroyed; a sector
        // with neither leaves the mission running.
        if (someStationFound && !someOutpostFound)
        {
            missionFlags.Add("CHITIK_KILLED");
            Done();
        }
    }

    protected override void Done()
    {
        base.Done();

        Manager<UIManager>.Instance.stationScreen.CommanderAttract();
    }

    public override void Complete()
    {
        GameEventManager.DamageEvent -= OnDamageTaken;
        base.Complete();
    }

    // Activation

    bool DepartureCheck()
    {
        // Returning false stops departure after the alert; once the mission is given the player
        // may leave.
        if (!given)
        {
            Manager<UIManager>.Instance.alert.ShowAlert(departureCheckMessage, "Attention");
            return false;
        }
        return true;
    }

    // Mission logic

    void OnDamageTaken(object sender, DamageEventArgs damageEvent)
    {
        if (damageEvent.aggressor == TeamId.CHITIK &&
            damageEvent.victim == TeamId.PLAYER)
        {
            // Only the first hit between the two teams is recorded, because once either flag
            // exists neither is added. Example: a Chitik ship hits the player, the player fires
            // back, and only CHITIK_ATTACKED_FIRST is set.
            if (!missionFlags.Contains("PLAYER_ATTACKED_FIRST") &&
                !missionFlags.Contains("CHITIK_ATTACKED_FIRST"))
            {
                missionFlags.Add("CHITIK_ATTACKED_FIRST");
            }
        }
        if (damageEvent.aggressor == TeamId.PLAYER &&
            damageEvent.victim == TeamId.CHITIK)
        {
            if (!missionFlags.Contains("PLAYER_ATTACKED_FIRST") &&
                !missionFlags.Contains("CHITIK_ATTACKED_FIRST"))
            {
                missionFlags.Add("PLAYER_ATTACKED_FIRST");
            }
        }
    }
}
