/*
 * Static event hub that lets any code announce game events without holding a reference to the
 * listeners. Each static method builds a fresh argument object and raises its matching event, with
 * the manager's Instance as sender, only when at least one handler is subscribed. The argument
 * classes are plain holders whose public fields are set once by their constructors.
 */
using System;
using UnityEngine;

public class GameEventManager : Manager<GameEventManager>
{
    /// <summary>
    /// Static events keep a reference to every subscribed handler's target until that handler is
    /// removed, so subscribers should unsubscribe when they go away.
    /// </summary>
    public static event EventHandler<PlanetSurveyArgs> PlanetSurveyEvent;
    public static event EventHandler<ConversationArgs> ConversationStartedEvent;
    public static event EventHandler<ConversationArgs> ConversationEndedEvent;
    public static event EventHandler<DamageEventArgs> DamageEvent;
    public static event EventHandler<ShipKilledEventArgs> ShipKilledEvent;
    public static event EventHandler<WarpNexusEventArgs> WarpNexusEvent;
    public static event EventHandler<LogItemEventArgs> LogItemEvent;
    public static event EventHandler<ResearchEventArgs> ResearchEvent;
    public static event EventHandler<BlueprintEventArgs> BlueprintBuildEvent;

    public static void PlanetSurveyed(Planet planet, PlanetAnomaly anomaly)
    {
        // An event with no subscribers is null, so raising it without this check would throw a
        // NullReferenceException.
        if (PlanetSurveyEvent != null)
        {
            // The sender is always the manager's Instance, not the object that caused the event;
            // handlers get the details from the arguments.
            PlanetSurveyEvent(Instance, new PlanetSurveyArgs(planet, anomaly));
        }
    }

    public static void ConversationStarted(string conversationId, ActorId actorId, TeamId teamId)
    {
        if (ConversationStartedEvent != null)
        {
            ConversationStartedEvent(Instance, new ConversationArgs(conversationId, actorId, teamId));
        }
    }

    public static void ConversationEnded(string conversationId, ActorId actorId, TeamId teamId)
    {
        if (ConversationEndedEvent != null)
        {
            ConversationEndedEvent(Instance, new ConversationArgs(conversationId, actorId, teamId));
        }
    }

    /// <summary>
    /// Carries both teams and the damage amount, but not the ships involved.
    /// </summary>
    public static void DamageDealt(TeamId aggressor, TeamId victim, float damage)
    {
        if (DamageEvent != null)
        {
            DamageEvent(Instance, new DamageEventArgs(aggressor, victim, damage));
        }
    }

    public static void ShipKilled(Ship ship)
    {
        if (ShipKilledEvent != null)
        {
            ShipKilledEvent(Instance, new ShipKilledEventArgs(ship));
        }
    }

    /// <summary>
    /// Raises WarpNexusEvent with the warp's start and end coordinates.
    /// </summary>
    public static void WarpComplete(SuperCoordinates start, SuperCoordinates end)
    {
        if (WarpNexusEvent != null)
        {
            WarpNexusEvent(Instance, new WarpNexusEventArgs(start, end));
        }
    }

    public static void LogItem(LogItem logItem)
    {
        if (LogItemEvent != null)
        {
            LogItemEvent(Instance, new LogItemEventArgs(logItem));
        }
    }

    /// <summary>
    /// Passes the technology as given; handlers receive the same object.
    /// </summary>
    public static void Research(Technology tech)
    {
        if (ResearchEvent != null)
        {
            ResearchEvent(Instance, new ResearchEventArgs(tech));
        }
    }
    
    public static void BuildBlueprint(ShipBlueprint blueprint) 
    {
        if(BlueprintBuildEvent != null)
        {
            BlueprintBuildEvent(Instance,new BlueprintEventArgs(blueprint));
        }
    }

    /// <summary>
    /// Adds nothing to the base manager's initialization.
    /// </summary>
    override public void Init()
    {
        base.Init();
    }
}

/// <summary>
/// Passed to PlanetSurveyEvent handlers; anomaly is whatever the caller passed for the surveyed
/// planet.
/// </summary>
public class PlanetSurveyArgs : EventArgs
{
    public Planet planet;
    public PlanetAnomaly anomaly;

    public PlanetSurveyArgs(Planet planet, PlanetAnomaly anomaly)
    {
        this.planet = planet;
        this.anomaly = anomaly;
    }
}

public class ConversationArgs : EventArgs
{
    public string conversationId;
    public ActorId actorId;
    public TeamId teamId;

    /// <summary>
    /// The actor parameter is stored in the actorId field.
    /// </summary>
    public ConversationArgs(string conversationId, ActorId actor, TeamId teamId)
    {
        this.conversationId = conversationId;
        this.actorId = actor;
        this.teamId = teamId;
    }
}

/// <summary>
/// The damage value is the float passed to DamageDealt, forwarded unchanged.
/// </summary>
public class DamageEventArgs : EventArgs
{
    public TeamId aggressor;
    public TeamId victim;
    public float damage;

    public DamageEventArgs(TeamId aggressor, TeamId victim, float damage)
    {
        this.aggressor = aggressor;
        this.victim = victim;
        this.damage = damage;
    }
}

public class ShipKilledEventArgs : EventArgs
{
    public Ship ship;
    public ShipKilledEventArgs(Ship ship)
    {
        this.ship = ship;
    }
}

public class WarpNexusEventArgs : EventArgs
{
    public SuperCoordinates start;
    public SuperCoordinates end;

    public WarpNexusEventArgs(SuperCoordinates start, SuperCoordinates end)
    {
        this.start = start;
        this.end = end;
    }
}

public class LogItemEventArgs : EventArgs
{
    public LogItem item;
    public LogItemEventArgs(LogItem item)
    {
        this.item = item;
    }
}

public class ResearchEventArgs : EventArgs
{
    public Technology tech;
    public ResearchEventArgs(Technology tech)
    {
        this.tech = tech;
    }
}

public class BlueprintEventArgs : EventArgs
{
    public ShipBlueprint blueprint;
    public BlueprintEventArgs(ShipBlueprint blueprint)
    {
        this.blueprint = blueprint;
    }
}
