/*
 * Helpers replay what several tests share: M looks a mission up by id, Click presses a named
 * button and lets two seconds pass, Planet gets a persistent object's PlanetInteractable, and
 * ChartRuins, ReportTheSurvey and ToTheFight play fixed stretches of the campaign. Most tests hand
 * Play.NewGame the id of the mission under test, then check currentPhase, IsActive, IsComplete or
 * done along with screen text. Waiting loops are capped, so a mission that never arrives fails at
 * the next assertion rather than hanging.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The missions under MissionManager, driven from a new game through the events and actions each waits for.
public class MissionTests
{
    static Mission M(string id) { return MissionManager.GetMission(id); }

    static void Click(string name)
    {
        // The message names the button when none of that name could be clicked; the two seconds
        // after let the click's effects play out before the next step.
        Assert.True(Engine.Click(name), "no button " + name);
        Engine.Wait(2);
    }

    static PlanetInteractable Planet(string id)
    {
        return GameWorld.GetPersistent(id).GetComponent<PlanetInteractable>();
    }

    // The ruins scanned and surveyed, as the survey team leaves them, and the survey's next count.
    static void ChartRuins()
    {
        PlanetInteractable ruins = Planet("XENO_START_PLANET_1");
        // The flags are set directly instead of flying to the ruins, and the two seconds let the
        // survey react.
        ruins.IsScanned = true;
        ruins.IsSurveyed = true;
        Engine.Wait(2);
    }

    // The survey done, as the crew says, and reported to the commander.
    static void ReportTheSurvey()
    {
        Assert.True(Play.ScreenShows("Every planet in the system is charted."));
        Play.Press(KeyCode.F10);
        Click("Command");
        Click("Continue");
        Click("On my way to the yard.");
        Assert.True(M("SURVEY").IsComplete);
    }

    // The opening from the arrival to the raiders' attack: the hail waited for and answered.
    static void ToTheFight()
    {
        // Up to 90 seconds, checked once a second, for XENO_ENTRY to pass the hail of phase 8 and
        // reach phase 9; then the hail's text must be on screen before it is answered.
        for (int i = 0; i < 90 && M("XENO_ENTRY").currentPhase < 9; i++)
            Engine.Wait(1);
        Engine.Wait(2);
        Assert.True(Play.ScreenShows("our hive-mother burned"));
        Click("Continue");
        Click("We mean you no harm.");
        Click("Continue");
        for (int i = 0; i < 100 && !Play.ScreenShows("Weapons Hot"); i++)
            Engine.Frames(10);
        Assert.True(Play.ScreenShows("Weapons Hot"));
    }

    [Fact]
    public void TheSurveyHoldsDepartureUntilGivenAndCompletesAtTheCommanderIntoTheOutfit()
    {
        Play.NewGame("SURVEY");
        Assert.True(Play.ScreenShows("Kite Station wants the planets of this system charted."));

        Play.Press(KeyCode.F10);
        // Two Leave clicks before seeing the commander: departure is held, the alert must show,
        // and after OK the game is still in the STATION context.
        Click("Leave");
        Click("Leave");   // again, while the alert shows
        Assert.True(Play.ScreenShows("Check in with the commander before you launch"));
        Click("OK");
        Assert.Equal(GameManager.GameContext.STATION, GameManager.Context);
        Click("Command");
        Assert.True(Play.ScreenShows("Before anything else I need eyes on this system"));
        Click("Continue");
        Click("Understood.");
        // Accepting the orders gives 20 titanium, and only then does Leave take the game back
        // IN_GAME.
        Assert.Equal(20, Player.GetResourceQty(Commodity.TITANIUM));
        Click("Leave");
        Assert.Equal(GameManager.GameContext.IN_GAME, GameManager.Context);

        Engine.Wait(10);   // the orders' hint has had its time: a message showing would block the next
        // Flying to the gas planet and pressing X charts it, leaving the ruins as the one planet
        // left.
        Play.MoveTo("XENO_START_PLANET_2");
        Play.Press(KeyCode.X);
        Engine.Wait(3);
        Assert.True(Play.ScreenShows("One planet left to chart"));
        Engine.Wait(8);
        ChartRuins();
        ReportTheSurvey();
        Assert.True(M("OUTFIT").IsActive);
        // Completing the survey leaves 120 titanium, 100 more than after the orders, and the start
        // nexus active.
        Assert.Equal(120, Player.GetResourceQty(Commodity.TITANIUM));
        Assert.True(((WarpNexus)GameWorld.GetPersistent("XENO_START_NEXUS")).active);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void BothPlanetsChartedBeforeTheOrdersTheSurveyEndsAtItsFirstCount()
    {
        // Starting at REUNION, both planets are charted before the orders are given; after the
        // reunion and the orders, fifteen seconds must bring the report without flying anywhere.
        Play.NewGame("REUNION");
        Planet("XENO_START_PLANET_2").IsScanned = true;
        ChartRuins();
        Play.Press(KeyCode.F10);
        Click("Command");
        Click("Continue");
        Click("Good to be home, Commander.");
        Click("Command");
        Click("Continue");
        Click("Understood.");
        Click("Leave");
        Engine.Wait(15);
        ReportTheSurvey();
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheOutfitHoldsThePlayerInTheShipyardUntilTheBlueprintAndAThirdTurretThenStartsTheResearch()
    {
        Play.NewGame("OUTFIT");
        StationHub hub = Manager<UIManager>.Instance.stationScreen;
        Play.Press(KeyCode.F10);
        Click("Shipyard");
        Assert.True(Play.ScreenShows("Welcome to the yard, Captain."));
        // The leave button stays disabled while the outfit holds the player in the shipyard, and
        // is enabled again only at the end.
        Assert.False(hub.leaveButton.Button.interactable);
        Click("Continue");
        Assert.True(Play.ScreenShows("press Blueprints"));
        Click("Blueprints");
        Assert.True(Play.ScreenShows("Pick the Scout and press Build."));
        Click("Scout");
        Click("Build");
        Assert.True(Play.ScreenShows("Make it three"));
        // Cell (-1, 1) is selected and recycled, then a turret is placed on it, the third turret.
        Play.ClickCell(-1, 1);
        Click("Recycle");
        Click("Turret");
        Play.ClickCell(-1, 1);
        Assert.True(Play.ScreenShows("Three turrets."));
        // Three turrets alone do not end the outfit; the Continue after them does, and starts
        // RESEARCH.
        Assert.True(M("OUTFIT").IsActive);
        Click("Continue");
        Assert.True(M("OUTFIT").IsComplete);
        Assert.True(M("RESEARCH").IsActive);
        Assert.True(hub.leaveButton.Button.interactable);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ResearchWalksThroughTheLabAndCompletesOnlyOnceATechIsResearchedThenTheNexusFollows()
    {
        Play.NewGame("RESEARCH");
        Play.Press(KeyCode.F11);
        Play.Press(KeyCode.F10);
        Click("Research");
        Assert.True(Play.ScreenShows("This is the lab."));
        Click("Continue");
        Assert.True(Play.ScreenShows("Pick a technology and press Start Research."));
        Click("Continue");
        // After the lab's walkthrough and five more seconds the mission is still active: only a
        // researched tech completes it.
        Engine.Wait(5);
        Assert.True(M("RESEARCH").IsActive);
        Click("ENGINES_TURBO");
        Click("Start Research");
        Engine.Wait(3);
        Assert.True(Play.ScreenShows("Research complete!"));
        Click("Continue");
        Assert.True(M("RESEARCH").IsComplete);
        Assert.True(M("NEXUS").IsActive);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TurboWaitsForItsTechThenForShiftHeld()
    {
        Play.NewGame("TURBO");
        // Clearing the crew message keeps an earlier message from hiding the one checked below.
        UIManager.CrewMessage = null;
        // Shift and W held before the tech leave the mission at phase 0; after the tech the hint
        // shows and the same keys complete it.
        Engine.SetKey(KeyCode.LeftShift, true);
        Play.Hold(KeyCode.W, 1);
        Assert.Equal(0, M("TURBO").currentPhase);
        Engine.SetKey(KeyCode.LeftShift, false);
        TechnologyManager.AddTech(Player.Team, TechnologyManager.GetTech("ENGINES_TURBO"));
        Engine.Wait(1);
        Assert.True(Play.ScreenShows("Hold Shift to overdrive the engines"));
        Engine.SetKey(KeyCode.LeftShift, true);
        Play.Hold(KeyCode.W, 1);
        Engine.SetKey(KeyCode.LeftShift, false);
        Assert.True(M("TURBO").IsComplete);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheNexusSwitchesOnItsGateAndCompletesWithADiscoveryOnTheWarpWhichSavesThenTheNavigatorFollows()
    {
        Play.NewGame();
        UIManager.CrewMessage = null;
        WarpNexus nexus = (WarpNexus)GameWorld.GetPersistent("XENO_START_NEXUS");
        // The nexus is switched off first so the mission must be the one to switch it on and mark
        // it an objective on the edgedar.
        nexus.active = false;
        M("NEXUS").Activate();
        Engine.Wait(3);
        Assert.True(nexus.active && nexus.EdgedarTarget.Icon.IsObjective);
        Assert.True(Play.ScreenShows("fly into it to warp to the next system"));
        // Placed at (1000, 0, -100), the ship reaches the gate within three seconds of W, which
        // starts a WarpTransition.
        Player.PlayerShip.transform.position = new Vector3(1000f, 0f, -100f);
        Play.Hold(KeyCode.W, 3);
        Assert.IsType<WarpTransition>(GameManager.Transition);
        for (int i = 0; i < 60 && GameManager.Transition != null; i++)
            Engine.Wait(1);
        Engine.Wait(1);
        Assert.Equal("sector_alpha_1_0", GameWorld.PlayerCoordinates.GetSectorId());
        // The ship must arrive in sector 1_0 within 200 of the nexus destination, at unit scale,
        // with the game saved at the new sector.
        Assert.InRange(SuperCoordinates.Distance(GameWorld.PlayerCoordinates, new SuperCoordinates(nexus.destination)), 0f, 200f);
        Assert.Equal(Vector3.one, Player.PlayerShip.transform.localScale);
        Assert.True(GameManager.GameData.saved);
        Assert.Equal("sector_alpha_1_0", GameManager.GameData.playerData.playerCoordinates.GetSectorId());
        Assert.True(M("NEXUS").IsComplete);
        Assert.True(Play.ScreenShows("Discovery: Warp Travel"));
        Assert.True(M("NEXUS_NAVIGATOR").IsActive);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void SurveyingTheAmbushPlanetSpawnsTheRaidersThereAfterTheDelayAndOnlyThatPlanet()
    {
        Play.NewGame();
        Planet gas = (Planet)GameWorld.GetPersistent("XENO_START_PLANET_2");
        // The gas planet surveyed with no anomaly leaves the ambush at phase 0; only the ruins,
        // with their anomaly, set it off.
        GameEventManager.PlanetSurveyed(gas, null);
        Engine.Wait(1);
        Assert.Equal(0, M("AMBUSH").currentPhase);
        Planet ruins = (Planet)GameWorld.GetPersistent("XENO_START_PLANET_1");
        GameEventManager.PlanetSurveyed(ruins, ruins.Interactable.anomaly);
        // At four seconds no Chitik ship but the hive is out; by seven two raiders stand within
        // 100 of the ruins, so the delay lies between the two.
        Engine.Wait(4);
        Assert.DoesNotContain(GameWorld.ActiveShips, s => s.Owner.teamId == TeamId.CHITIK && s.persistentId != "CHITIK_HIVE_1");
        Engine.Wait(3);
        Assert.True(M("AMBUSH").IsComplete);
        Ship[] raiders = GameWorld.ActiveShips.Where(s => s.prefabName == "Chitik Raider").ToArray();
        Assert.Equal(2, raiders.Length);
        Assert.All(raiders, s => Assert.InRange(Vector3.Distance(s.Position, ruins.Position), 0f, 100f));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheChitikMissionLogsTheHiveRecordsWhoStruckFirstAndCountsTheHiveGoneAsKilled()
    {
        Play.NewGame("CHITIK_CONTACT");
        Assert.True(Play.ScreenShows("long range sensors place an alien hive ship"));
        Assert.Empty(M("CHITIK_CONTACT").missionFlags);
        Ship outpost = (Ship)GameWorld.GetPersistent("CHITIK_OUTPOST_1");
        // The player hits the outpost first and is hit back; only PLAYER_ATTACKED_FIRST is
        // recorded, so the first blow decides the flag.
        outpost.Bridge.Health.TakeDamage(20, Player.Team);
        Player.PlayerShip.Bridge.Health.TakeDamage(20, outpost.Owner.Team);
        Assert.Equal(new[] { "PLAYER_ATTACKED_FIRST" }, M("CHITIK_CONTACT").missionFlags);
        // The hive that the arrival destroys has gone by this point of the campaign; then the outpost goes.
        ((Ship)GameWorld.GetPersistent("CHITIK_HIVE_1")).Bridge.Health.Kill();
        outpost.Bridge.Health.Kill();
        Engine.Wait(4);
        Assert.Contains("CHITIK_KILLED", M("CHITIK_CONTACT").missionFlags);
        Assert.True(M("CHITIK_CONTACT").done);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AMissionSavedMidPhaseLoadsBackActiveAtThatPhaseWithItsFollowUpUnstarted()
    {
        Play.NewGame("SURVEY");
        Engine.Wait(10);
        Play.MoveTo("XENO_START_PLANET_2");
        Play.Press(KeyCode.X);
        Engine.Wait(3);
        Assert.Equal(2, M("SURVEY").currentPhase);
        // F6 saves with SURVEY at phase 2, the gas planet charted and the ruins not; the survey is
        // then finished and OUTFIT started before the later load.
        Play.Press(KeyCode.F6);
        ChartRuins();
        Assert.True(M("SURVEY").done);
        M("SURVEY").CheatComplete();
        Assert.True(M("OUTFIT").IsActive);

        // Loaded with the ruins uncharted again, the survey waits for them.
        Play.Press(KeyCode.F7);
        Engine.Wait(2);
        // The load must bring SURVEY back active at phase 2 and not done, and put OUTFIT back
        // unstarted with its game object inactive.
        Assert.True(M("SURVEY").IsActive);
        Assert.Equal(2, M("SURVEY").currentPhase);
        Assert.False(M("SURVEY").done);
        Assert.Equal(Mission.State.UNSTARTED, M("OUTFIT").CurrentState);
        Assert.False(M("OUTFIT").gameObject.activeSelf);
        Engine.Wait(8);
        ChartRuins();
        Assert.True(Play.ScreenShows("Every planet in the system is charted."));
        Play.Press(KeyCode.F3);
        Engine.Wait(2);
        Assert.True(Play.ScreenShows("Both planets charted."));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheHelpMenuReadForLongLeavesTheOpeningWhole()
    {
        // The hive dies behind the menu, which pauses the world but not the opening's phases.
        Play.NewGame(null, 10);
        // Up to 1000 frames in steps of ten for the opening's line; the message lists the first
        // two exceptions if any were thrown.
        for (int i = 0; i < 100 && !Play.ScreenShows("the engines are wrecked"); i++)
            Engine.Frames(10);
        Assert.True(Play.ScreenShows("the engines are wrecked"));
        Assert.True(Engine.Exceptions.Count == 0, string.Join("\n", Engine.Exceptions.Take(2)));
        Assert.Contains(Player.PlayerShip.Modules, m => m is EngineModule);
    }

    [Fact]
    public void TwoRaidersClosingInAtOnceMoveTheOpeningOnOnePhaseAtATime()
    {
        Play.NewGame(null);
        for (int i = 0; i < 300 && M("XENO_ENTRY").currentPhase < 6; i++)
            Engine.Frames(10);
        Assert.Equal(6, M("XENO_ENTRY").currentPhase);   // waiting for the raiders to come within 250
        // The raiders go 40 to either side of the player, both inside 100 at once, yet each frame
        // moves the phase by one.
        float side = 40;
        foreach (Ship raider in GameWorld.ActiveShips.Where(s => s.prefabName == "Chitik Raider"))
        {
            raider.transform.position = Player.PlayerPosition + new Vector3(side, 0, 0);
            side = -side;
        }
        Engine.Frame();
        Assert.Equal(7, M("XENO_ENTRY").currentPhase);   // and then within 100
        Engine.Frame();
        Assert.Equal(8, M("XENO_ENTRY").currentPhase);   // the hail
    }

    [Fact]
    public void ANewGameArrivesBesideTheHiveWhoseShipsHailThenAttackADeathReplaysItAndOnceShotDownTheCommandersReunionLeadsOn()
    {
        Play.NewGame(null);
        Assert.True(new[] { "STATION_CHANNEL", "TURBO", "XENO_ENTRY" }.All(id => M(id).IsActive));
        // The player ship starts inactive and shows up within eight seconds, by which time the
        // hive is gone.
        Assert.False(Player.PlayerShip.gameObject.activeSelf);
        Engine.Wait(8);
        Assert.True(Player.PlayerShip.gameObject.activeSelf);
        Assert.DoesNotContain(GameWorld.ActiveShips, s => s.persistentId == "CHITIK_HIVE_1");
        Assert.True(Play.ScreenShows("the engines are wrecked"));
        ToTheFight();

        // Shot down in the fight, the ship comes back to the game as it started, the opening with it.
        Play.Press(KeyCode.F9);
        // After the death the opening is active again at phase 0 to 2, and once Close is clicked
        // it plays out to the fight again.
        Engine.Wait(3);
        Assert.True(M("XENO_ENTRY").IsActive);
        Assert.InRange(M("XENO_ENTRY").currentPhase, 0, 2);
        Click("Close");
        Engine.Wait(6);
        Assert.True(Play.ScreenShows("the engines are wrecked"));
        ToTheFight();
        Assert.Equal(2, GameWorld.ActiveShips.Count(s => s.prefabName == "Chitik Raider"));
        // Missiles at the locked raider and the turrets on it, while one is left.
        for (int i = 0; i < 30 && GameWorld.ActiveShips.Any(s => s.prefabName == "Chitik Raider"); i++)
        {
            // Each pass presses Tab to lock and Space to launch, then fires at the first raider
            // left for 1.
            Play.Press(KeyCode.Tab);
            Play.Press(KeyCode.Space);
            Play.Fire(GameWorld.ActiveShips.FirstOrDefault(s => s.prefabName == "Chitik Raider"), 1);
        }
        Engine.Wait(3);
        Assert.True(M("XENO_ENTRY").IsComplete);
        Assert.True(Play.ScreenShows("The last of them is gone."));
        // A later Chitik conversation leaves the finished opening as it is.
        int phase = M("XENO_ENTRY").currentPhase;
        GameEventManager.ConversationEnded("Chitik First Contact", ActorId.CHITIK_OUTPOST, TeamId.CHITIK);
        Assert.Equal(phase, M("XENO_ENTRY").currentPhase);
        Assert.Contains(GameWorld.ActiveShips, s => s.persistentId == "CHITIK_OUTPOST_1");

        // At Kite Station the commander's reunion completes REUNION and leaves SURVEY and AMBUSH
        // active.
        Play.MoveTo("KITE_STATION", 30);
        Play.Press(KeyCode.X);
        Engine.Wait(2);
        Click("Command");
        Click("Continue");
        Click("Good to be home, Commander.");
        Assert.True(M("REUNION").IsComplete);
        Assert.True(M("SURVEY").IsActive && M("AMBUSH").IsActive);
        Assert.Empty(Engine.Exceptions);
    }
}
