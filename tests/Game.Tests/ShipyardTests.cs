using System.Linq;
using UnityEngine;
using Xunit;

// Docking at the station, the hub, and the shipyard: placing, rotating and recycling modules
// through the mouse over the ship grid, the build rules, and the blueprints.
public class ShipyardTests
{
    // A new game docked (DevUtil F10) with the shipyard open.
    static ShipyardScreen OpenShipyard()
    {
        Play.NewGame();
        Play.Hold(KeyCode.F10, 0.05f);
        Engine.Wait(1);
        Assert.True(Engine.Click("Shipyard"));
        Engine.Frames(3);
        return Object.FindObjectOfType<ShipyardScreen>();
    }

    static Ship Ship { get { return Player.PlayerShip; } }

    static int Titanium { get { return Player.GetResourceQty(Commodity.TITANIUM); } }

    [Fact]
    public void FlyingToTheStationAndPressingXDocksAndLeaveStationUndocks()
    {
        Play.NewGame();
        Play.Hold(KeyCode.D, 0.8f);
        Engine.Wait(1);
        Play.Hold(KeyCode.W, 2f);
        Engine.Wait(2);
        Assert.True(Play.ScreenShows("Interaction Prompt/Action: Press 'X' to Dock"));
        Play.Hold(KeyCode.X, 0.05f);
        Assert.Equal(GameManager.GameContext.STATION, GameManager.Context);
        Assert.True(Play.ScreenShows("Station/Shipyard/Text: Shipyard"));
        Assert.False(Play.ScreenShows("HUD/"));

        StationHub hub = Manager<UIManager>.Instance.stationScreen;
        hub.departureCheck = null;   // the survey's hold on departure is the mission's job
        Assert.True(Engine.Click("Leave Station"));
        Assert.Equal(GameManager.GameContext.IN_GAME, GameManager.Context);
        Assert.False(hub.gameObject.activeSelf);
        Assert.True(Play.ScreenShows("HUD/Commodities/Titanium/Value"));
        Assert.Empty(Engine.Exceptions);
    }

    // Recycling the armor pays its 12 titanium back; a turret (8) then goes on a free cell next to
    // the ship, turns with the brackets and goes back with Delete for its refund.
    [Fact]
    public void ModulesAreBuiltRotatedAndRecycledThroughTheMouse()
    {
        OpenShipyard();
        Assert.True(Play.ScreenShows("Module List/Module Selection(Clone)/Name: Turret"));
        Play.ClickCell(-1, 1);
        Assert.True(Play.ScreenShows("Instance Details/Name: Armor"));
        Play.Press(KeyCode.Delete);
        Assert.Equal(12, Titanium);
        Assert.Equal(7, Ship.Modules.Count);

        Assert.True(Engine.Click("Turret"));
        Play.ClickCell(0, 2);
        ShipModule turret = Ship.GetModuleAt(new HexCoordinates(0, 2));
        Assert.IsType<TurretModule>(turret);
        Assert.Equal(8, Ship.Modules.Count);
        Assert.Equal(4, Titanium);
        Engine.Frames(20);
        Assert.True(Play.ScreenShows("Shipyard Screen/Resources/Titanium/Value: 4"));

        Play.Press(KeyCode.RightBracket);
        Assert.Equal(60, turret.Rotation);
        Play.Press(KeyCode.LeftBracket);
        Assert.Equal(0, turret.Rotation);

        Play.Press(KeyCode.Delete);
        Play.Press(KeyCode.Delete);
        Assert.Equal(12, Titanium);
        Assert.Equal(7, Ship.Modules.Count);
        Engine.Wait(3.5f);
        Assert.True(turret == null);
        Assert.Empty(Engine.Exceptions);
    }

    // Each rule refuses with its message and builds and charges nothing; the dev cheat tech
    // (F11) lifts them and lists the modules it gates.
    [Fact]
    public void BuildingIsRefusedByEachRule()
    {
        OpenShipyard();
        Assert.False(Play.ScreenShows("Name: Fighter Bay"));
        Assert.True(Engine.Click("Turret"));
        Play.ClickCell(0, 2);
        Assert.True(Play.ScreenShows("Build Error/Text: Need more Titanium"));

        Player.SetResourceQty(Commodity.TITANIUM, 100);
        Player.SetResourceQty(Commodity.NEUTRONIUM, 10);
        Play.ClickCell(0, 2);
        Assert.True(Play.ScreenShows("Build Error/Text: Current max ship size is 8"));

        TechnologyManager.AddTech(Player.Team, TechnologyManager.GetTech("HULL_SIZE_2"));
        Play.ClickCell(0, 5);
        Play.ClickCell(0, -3);
        Assert.True(Play.ScreenShows("Build Error/Text: Modules cannot be placed behind engines"));
        Play.ClickCell(1, 1);
        Assert.True(Play.ScreenShows("Build Error/Text: Modules cannot be placed in front of missiles"));
        Assert.True(Engine.Click("Engine"));
        Play.ClickCell(1, 1);
        Assert.True(Play.ScreenShows("Build Error/Text: Engines must be behind all other modules"));
        Assert.True(Engine.Click("Missile Launcher"));
        Play.ClickCell(-1, -1);
        Assert.True(Play.ScreenShows("Build Error/Text: Missiles must be placed in front of all other modules"));

        Assert.Equal(8, Ship.Modules.Count);
        Assert.Equal(100, Titanium);
        Assert.True(Engine.Click("Turret"));
        Play.ClickCell(0, 2);
        Assert.Equal(9, Ship.Modules.Count);
        Assert.Equal(92, Titanium);

        Play.Hold(KeyCode.F11, 0.05f);
        Assert.True(Engine.Click("Research"));
        Assert.True(Engine.Click("Shipyard"));
        Engine.Frames(3);
        Assert.True(Play.ScreenShows("Name: Fighter Bay"));
        Assert.True(Engine.Click("Turret"));
        Play.ClickCell(0, 5);
        Assert.IsType<TurretModule>(Ship.GetModuleAt(new HexCoordinates(0, 5)));
        Assert.Empty(Engine.Exceptions);
    }

    // The reactor holds the engine on: recycling it breaks the engine off too, with both refunds.
    // The bridge stays.
    [Fact]
    public void RecyclingRefundsTheModuleAndItsOrphansButNotTheBridge()
    {
        OpenShipyard();
        Play.ClickCell(0, 0);
        Play.Press(KeyCode.Delete);
        Assert.True(Play.ScreenShows("Build Error/Text: Bridge cannot be recycled"));
        Assert.Equal(8, Ship.Modules.Count);

        ShipModule engine = Ship.GetModuleAt(new HexCoordinates(0, -2));
        Play.ClickCell(0, -1);
        Assert.True(Engine.Click("Recycle"));
        Assert.Equal(20, Titanium);
        Assert.Equal(2, Player.GetResourceQty(Commodity.NEUTRONIUM));
        Assert.Equal(6, Ship.Modules.Count);
        Assert.Null(Ship.GetModuleAt(new HexCoordinates(0, -2)));
        Engine.Wait(3.5f);
        Assert.True(engine == null);
        Assert.Empty(Engine.Exceptions);
    }

    // Sorted by normalized cost (titanium + 4 x neutronium); the Frigate lacks a tech of its own,
    // the hull size for ten modules and titanium; the Scout is paid for by the ship's own modules.
    [Fact]
    public void BlueprintsAreSortedShowWhatIsMissingAndRebuildTheShip()
    {
        OpenShipyard();
        Assert.Equal(new[] { "Scout", "Frigate" }, Shipbuilder.Blueprints.Select(b => b.bluePrintName));
        Assert.Equal(new[] { 70, 104 }, Shipbuilder.Blueprints.Select(b => b.normalizedCost));

        Assert.True(Engine.Click("Blueprints"));
        Assert.True(Engine.Click("Frigate"));
        Assert.True(Play.ScreenShows("Techs needed: Plasma Damage I Hull Size II"));
        Assert.True(Play.ScreenShows("Resources needed: TITANIUM: 24"));
        Assert.False(Engine.Click("Build"));

        Assert.True(Engine.Click("Scout"));
        Assert.True(Engine.Click("Build"));
        Engine.Frames(3);
        Assert.Equal(8, Ship.Modules.Count);
        Assert.Equal(2, Ship.Modules.Count(m => m is TurretModule));
        Assert.Null(Ship.GetModuleAt(new HexCoordinates(1, 0)) as MissileModule);
        Assert.Equal(2, Titanium);
        Assert.Equal(2, Player.GetResourceQty(Commodity.NEUTRONIUM));
        Assert.Empty(Engine.Exceptions);
    }

    // A blueprint built while a placed module still grows takes that module; its effect ends.
    [Fact]
    public void ABlueprintBuiltWhileAModuleGrowsEndsTheBuildEffect()
    {
        OpenShipyard();
        Play.ClickCell(-1, 1);
        Play.Press(KeyCode.Delete);
        Assert.True(Engine.Click("Turret"));
        Play.ClickCell(-1, 1);
        Assert.True(Engine.Click("Blueprints"));
        Assert.True(Engine.Click("Scout"));
        Assert.True(Engine.Click("Build"));
        Engine.Wait(3);
        Assert.Null(Object.FindObjectOfType<ModuleBuildEffect>());
        Assert.Empty(Engine.Exceptions);
    }
}
