/*
 * Guides the player from finding a gateway to travelling through it. SlowCheck scans active
 * persistents for a NexusNavigator within 100 units of the player and records whether one is near
 * and whether its warp nexus is active; the phases read those two flags. The sequence waits for
 * the NEXUS_NAVIGATOR tech, marks two gateways discovered, then prompts once a gateway is active
 * and again when the map is open beside it.
 */
using UnityEngine;

public class Mission200NexusNavigator : Mission
{

    public CrewMessage gatewayNoNavigator, navigatorAcquired, gatewayNavigator, gatewayMap;

    private bool isGatewayNear = false;
    private bool isGatewayActive = false;


    
    public override void Activate()
    {
        base.Activate();

        AddPhase(WaitForPlayerNavigator);
        AddPhase(NavigatorDiscovered);
        AddPhase(WaitForGatewayActive);
        AddPhase(PromptMapNav);
        AddPhase(Complete);
    }

    public override void SlowCheck()
    {
        base.SlowCheck();

        // Both flags are reset on each check, so they clear once the player moves away.
        isGatewayNear = false;
        isGatewayActive = false;
        foreach (PersistentObject item in GameWorld.ActivePersistents)
        {
            if (item.GetComponent<NexusNavigator>() != null)
            {
                if (Vector3.Distance(item.Position, Player.PlayerPosition) < 100)
                {
                    isGatewayNear = true;                    
                    // Assumes each object with a NexusNavigator also carries a WarpNexus.
                    if (item.GetComponent<WarpNexus>().active)
                    {                        
                        isGatewayActive = true;
                    }
                }
            }
        }
    }

    void WaitForPlayerNavigator()
    {
        // The lore flag is set right after the message, so the message shows only the first time a
        // gateway is near.
        if (isGatewayNear && !LoreManager.PlayerKnows(Lore.GATEWAY_DISCOVERED))
        {
            ShowCrewMessage(gatewayNoNavigator);
            LoreManager.TellPlayer(Lore.GATEWAY_DISCOVERED);
        }
       
        if (Player.PlayerHasTech("NEXUS_NAVIGATOR") && GameManager.Context == GameManager.GameContext.IN_GAME)
        {
            GameWorld.MarkDiscovered("XENO_START_GATEWAY");
            GameWorld.MarkDiscovered("XENO_2_GATEWAY");
            NextPhase();            
        }
    }

    void NavigatorDiscovered()
    {
        if (PhaseTime > 5)
        {
            ShowCrewMessage(navigatorAcquired);
            
            NextPhase();
        }
    }

    void WaitForGatewayActive()
    {
        if (isGatewayActive)
        {
            ShowCrewMessage(gatewayNavigator);
            LoreManager.TellPlayer(Lore.GATEWAY_ACTIVATED);
            NextPhase();
        }

    }

    void PromptMapNav()
    {
        if (isGatewayActive && MapManager.IsMapMode)
        {
            ShowCrewMessage(gatewayMap);
            NextPhase();
        }

    }


    
}
