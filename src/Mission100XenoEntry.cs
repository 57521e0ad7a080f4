/*
 * Scripts the opening arrival in Chitik space as a timed sequence of phases. Activate blacks out
 * the screen, hides and slows the player ship, strips Dropper components from the hive's modules,
 * switches off every warp nexus and the Kite station's docking, and places the player beside the
 * hive. The phases then fade in, destroy the hive's bridge, damage the player's engines and
 * turrets, reveal the station, and let Chitik ships close in, hail, turn hostile and be destroyed.
 * Complete restores docking at the station.
 */
using UnityEngine;

public class Mission100XenoEntry : Mission
{
    // Content

    public Vector3 arrivalOffset;
    public GameObject arrivalEffectPrefab;

    public CrewMessage crewMessage1, crewMessage2, crewMessage3, crewMessage4, 
        crewMessage5, crewMessage6;

    // Runtime

    private Ship chitikHive;
    private Ship kiteStation;
    /// <summary>
    /// Drag from before Activate raised it; InstrumentsBack puts it back.
    /// </summary>
    private float normalDrag;

    
    public override void Activate()
    {
        base.Activate();

        Manager<UIManager>.Instance.maskCanvas.SetColor(Color.black, 1);
        Player.PlayerShip.gameObject.SetActive(false);
        normalDrag = Player.PlayerShip.Rigid.drag;
        // High drag damps the ship's motion until InstrumentsBack restores normalDrag.
        Player.PlayerShip.Rigid.drag = 5;

        chitikHive = GameWorld.GetPersistent("CHITIK_HIVE_1") as Ship;
        // Requires the persistent CHITIK_HIVE_1 to be present as a Ship; the Dropper on each of
        // its modules is destroyed.
        foreach (ShipModule module in chitikHive.Modules)
        {
            Dropper dropper = module.GetComponent<Dropper>();
            Destroy(dropper);
        }

        foreach (PersistentObject persistent in GameWorld.ActivePersistents)
        {
            if (persistent is WarpNexus)
                (persistent as WarpNexus).active = false;
        }

        kiteStation = GameWorld.GetPersistent("KITE_STATION") as Ship;
        // Without the station this component is disabled and no phases are added, so the sequence
        // never starts.
        if (kiteStation == null)
        {
            Debug.LogWarning("Couldn't find kite station");
            enabled = false;
            return;
        }
        
        kiteStation.GetComponent<DockingStation>().enabled = false;

        // FadeOut reuses the same hive-plus-offset point for the arrival effect.
        Player.PlayerShip.transform.position = chitikHive.Position + arrivalOffset;

        UIManager.ShowHUD = false;

        AddPhase(FadeIn);
        AddPhase(FadeOut);
        AddPhase(PlayerArrival);
        AddPhase(CrewReport1);
        AddPhase(InstrumentsBack);
        AddPhase(StationDetected);
        AddPhase(ChitikApproach);
        AddPhase(ChitikClose);
        AddPhase(ChitikHail);
        AddPhase(DoNothing);
        AddPhase(AwaitConvoDone);
        AddPhase(ChitikHostile);
        AddPhase(ChitikDead);
        AddPhase(Complete);
    }

    void FadeIn()
    {
        // Holds the black screen until PhaseTime passes 1.5, then clears the mask.
        if (PhaseTime > 1.5f)
        {
            Manager<UIManager>.Instance.maskCanvas.SetColor(Color.clear, 2);
            NextPhase();
        }
    }

    void FadeOut()
    {
        if (PhaseTime > 1.75f)
        {
            // The effect is a new instance of the prefab, placed at the player's arrival point.
            GameObject effect = Instantiate(arrivalEffectPrefab);
            effect.transform.position = chitikHive.transform.position + arrivalOffset;

            // The hive's bridge is killed together with the arrival effect, before the player ship
            // reappears.
            chitikHive.Bridge.Health.Kill();
            
            NextPhase();
        }
    }

    void PlayerArrival()
    {
        if (PhaseTime > .15f)
        {
            Player.PlayerShip.gameObject.SetActive(true);

            foreach (ShipModule module in Player.PlayerShip.Modules)
            {
                if (module is EngineModule)
                {
                    // Damage scales with current health: an engine at 100 takes 90 to 100, and a
                    // turret at 80 takes 32 to 48.
                    module.Health.TakeDamage(module.Health.current * Random.Range(.9f, 1f));
                }
                else if (module is TurretModule)
                {
                    module.Health.TakeDamage(module.Health.current * Random.Range(.4f, .6f));
                }
            }

            foreach ( Ship ship in GameWorld.ActiveShips)
            {
                // Only Chitik ships that have a ShipAI are told to hold; later phases switch them
                // to patrol and then to attack.
                if (ship.Owner.teamId == TeamId.CHITIK && ship.GetComponent<ShipAI>() != null)
                    ship.GetComponent<ShipAI>().Hold();
            }            
           
            NextPhase();
        }
    }

    void CrewReport1()
    {
        if (PhaseTime > 4)
        {
            ShowCrewMessage(crewMessage1);
            NextPhase();
        }
    }

    void InstrumentsBack()
    {
        if (PhaseTime > 12)
        {
            ShowCrewMessage(crewMessage2);
            // Restores the drag saved in Activate and the HUD hidden there.
            Player.PlayerShip.Rigid.drag = normalDrag;
            UIManager.ShowHUD = true;
            foreach (Ship ship in GameWorld.ActiveShips)
            {
                if (ship.Owner.teamId == TeamId.CHITIK && ship.GetComponent<ShipAI>() != null)
                    ship.GetComponent<ShipAI>().Patrol(Player.PlayerShip);
            }
            NextPhase();
        }
    }

    void StationDetected()
    {
        if (PhaseTime > 10)
        {
            ShowCrewMessage(crewMessage3);
            kiteStation.EdgedarTarget.Icon.IsObjective = true;
            NextPhase();
        }
    }

    void ChitikApproach()
    {
        foreach (Ship ship in GameWorld.ActiveShips)
        {
            if (ship.Owner.teamId == TeamId.CHITIK)
            {
                // Coming within 250 units triggers the approach message; ChitikClose waits for
                // 100.
                if (Vector3.Distance(Player.PlayerPosition, ship.Position) < 250)
                {
                    ShowCrewMessage(crewMessage4);
                    // The first Chitik ship in range moves the phase on, once.
                    NextPhase();
                    return;
                }
            }
        }
    }

    void ChitikClose()
    {
        foreach (Ship ship in GameWorld.ActiveShips)
        {
            if (ship.Owner.teamId == TeamId.CHITIK)
            {
                // Closer than 100 units to any Chitik ship, the sequence moves on to the hail.
                if (Vector3.Distance(Player.PlayerPosition, ship.Position) < 100)
                {
                    NextPhase();
                    return;
                }
            }
        }
    }

    // Chitik sends transmission
    void ChitikHail()
    {
        if (PhaseTime > 3)
        {
            ConversationManager.OpenConversation(TeamId.CHITIK);
            // OnConversationDone advances past the DoNothing phase once the Chitik conversation
            // closes, then unsubscribes; a replay after a reload subscribes it once.
            GameEventManager.ConversationEndedEvent -= OnConversationDone;
            GameEventManager.ConversationEndedEvent += OnConversationDone;
            NextPhase();
        }
    }

    void OnConversationDone(object sender, ConversationArgs conversationArgs)
    {
        if (conversationArgs.teamId == TeamId.CHITIK)
        {
            GameEventManager.ConversationEndedEvent -= OnConversationDone;
            NextPhase();
            Debug.Log("Convo done");
        }
    }

    void AwaitConvoDone()
    {
        // Runs after OnConversationDone has moved the sequence past DoNothing.
        if (PhaseTime > 3)
        {
            ShowCrewMessage(crewMessage5);
            NextPhase();
        }
    }

    void ChitikHostile()
    {
        if (PhaseTime > 1)
        {
            // Lowers the Chitik team's disposition toward the player by 2 before ordering every
            // Chitik ship with AI to attack.
            TeamManager.GetTeam(TeamId.CHITIK).AdjustDisposition(TeamId.PLAYER, -2f);
            foreach (Ship ship in GameWorld.ActiveShips)
            {
                if (ship.Owner.teamId == TeamId.CHITIK && ship.GetComponent<ShipAI>() != null)
                {
                    ship.GetComponent<ShipAI>().Attack(Player.PlayerShip);
                }                    
            }
            NextPhase();
        }
    }

    void ChitikDead()
    {
        int count = 0;
        foreach (Ship ship in GameWorld.ActiveShips)
        {
            if (ship.Owner.teamId == TeamId.CHITIK && ship.GetComponent<ShipAI>() != null)
            {
                count++;
            }
        }
        // Advances once no Chitik ship that flies is left; the outpost, which has no AI, stays.
        if (count == 0)
            NextPhase();
    }

    // Phase Done
    public override void Complete()
    {
        // Assumes Activate found the station; it reopens docking and clears the objective mark set
        // in StationDetected.
        kiteStation.GetComponent<DockingStation>().enabled = true;
        kiteStation.EdgedarTarget.Icon.IsObjective = false;
        ShowCrewMessage(crewMessage6, false, true);
        base.Complete();
    }
}
