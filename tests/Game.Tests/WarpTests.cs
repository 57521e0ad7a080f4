using System.Linq;
using UnityEngine;
using Xunit;

public class WarpTests
{
    static void Press(KeyCode key)
    {
        Engine.SetKey(key, true);
        Engine.Frame();
        Engine.SetKey(key, false);
        Engine.Frame();
    }

    static MapIcon Icon(string persistentId)
    {
        return Object.FindObjectsOfType<MapIcon>().Single(icon => icon.Persistent != null && icon.Persistent.persistentId == persistentId);
    }

    static WarpNexus Nexus(string persistentId)
    {
        return (WarpNexus)GameWorld.GetPersistent(persistentId);
    }

    static void WaitForWarp()
    {
        for (int i = 0; i < 60 && GameManager.Transition != null; i++)
            Engine.Wait(1);
        Assert.Null(GameManager.Transition);
    }

    [Fact]
    public void FlyingIntoTheStartNexusWarpsToTheLinkedSectorAndSaves()
    {
        Play.NewGame();
        WarpNexus nexus = Nexus("XENO_START_NEXUS_2");
        SuperCoordinates destination = new SuperCoordinates(nexus.destination);
        Assert.Equal("sector_alpha_0_1", destination.GetSectorId());
        Player.PlayerShip.transform.position = new Vector3(0f, 0f, 900f);

        Play.Hold(KeyCode.W, 3);
        Assert.IsType<WarpTransition>(GameManager.Transition);
        Assert.Contains(Engine.Log, line => line.StartsWith("Start: sector_alpha_0_0 0 x 1000 End: sector_alpha_0_1"));
        WaitForWarp();

        Assert.Equal("sector_alpha_0_1", GameWorld.PlayerCoordinates.GetSectorId());
        Assert.InRange(SuperCoordinates.Distance(GameWorld.PlayerCoordinates, destination), 0f, 200f);
        Assert.False(MapManager.IsMapMode);
        Assert.Equal(Vector3.one, Player.PlayerShip.transform.localScale);
        Assert.True(GameManager.GameData.saved);
        Assert.Equal("sector_alpha_0_1", GameManager.GameData.playerData.playerCoordinates.GetSectorId());
        Assert.True(Play.ScreenShows("Player Position: 0."));
        Assert.True(Play.ScreenShows(" x 1."));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void MapModeShowsIconsOnlyForWhatThePlayerHasSeenOrDiscovered()
    {
        Play.NewGame();
        Press(KeyCode.Mouse2);
        Assert.True(MapManager.IsMapMode);
        Engine.Wait(3);

        Camera mapCamera = Manager<MapManager>.Instance.mapCameraTexture.sourceCamera;
        Vector3 playerOnMap = GameWorld.PlayerCoordinates.MapCoordinates;
        Assert.InRange(mapCamera.transform.position.y, 0.4f, 0.6f);
        Assert.InRange(Vector3.Distance(new Vector3(mapCamera.transform.position.x, 0f, mapCamera.transform.position.z), playerOnMap), 0f, 0.01f);

        foreach (string near in new[] {"KITE_STATION", "XENO_START_STAR", "XENO_START_PLANET_1", "XENO_START_NEXUS", "XENO_START_GATEWAY", "THE PLAYER"})
        {
            Assert.True(Icon(near).IsVisible, near);
            Assert.Equal(1f, Icon(near).alpha);
        }
        Assert.IsType<PlayerShipIcon>(Icon("THE PLAYER"));
        Assert.IsType<NebulaIcon>(Object.FindObjectsOfType<MapIcon>().Single(icon => icon.Persistent is Nebula));
        MapIcon[] far = Object.FindObjectsOfType<MapIcon>().Where(icon => icon.Persistent != null && icon.Persistent.persistentId.Contains("sector_alpha_1_0")).ToArray();
        Assert.NotEmpty(far);
        Assert.All(far, icon => Assert.Equal(0f, icon.alpha));

        // A discovery reveals a far icon for good.
        GameWorld.MarkDiscovered(far[0].Persistent.persistentId);
        Engine.Wait(1);
        Assert.True(far[0].IsVisible);
        Assert.True(far[0].alpha > 0f);

        Press(KeyCode.Mouse2);
        Assert.False(MapManager.IsMapMode);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void NavigatorNeedsTheTechThenTakesItsDestinationFromTheMapAndJumps()
    {
        Play.NewGame();
        MissionManager.GetMission("NEXUS_NAVIGATOR").Activate();
        WarpNexus gateway = Nexus("XENO_START_GATEWAY");
        Assert.False(gateway.active);
        Player.PlayerShip.transform.position = gateway.transform.position + new Vector3(0f, 0f, 20f);
        Engine.Wait(1);
        Press(KeyCode.X);
        Assert.False(MapManager.IsMapMode);
        Assert.False(gateway.active);

        TechnologyManager.AddTech(Player.Team, TechnologyManager.GetTech("NEXUS_NAVIGATOR"));
        Engine.Wait(1);
        Assert.True(gateway.active);
        Press(KeyCode.X);
        Assert.True(MapManager.IsMapMode);
        Assert.False(gateway.DestinationSet);
        Engine.SetAxis("Mouse ScrollWheel", -3f);
        Engine.Frame();
        Engine.SetAxis("Mouse ScrollWheel", 0f);
        Engine.Wait(2);

        // A click off any icon leaves the destination unset; a click on a nexus icon sets it.
        Engine.SetMousePosition(new Vector3(960f, 100f, 0f));
        Press(KeyCode.Mouse0);
        Assert.False(gateway.DestinationSet);
        Camera mapCamera = Manager<MapManager>.Instance.mapCameraTexture.sourceCamera;
        // The navigator mission has revealed the gateway of Xeno 2.
        MapIcon far = Icon("XENO_2_GATEWAY");
        Vector3 onScreen = mapCamera.WorldToScreenPoint(far.transform.position);
        Engine.SetMousePosition(new Vector3(Mathf.Round(onScreen.x), Mathf.Round(onScreen.y), 0f));
        Press(KeyCode.Mouse0);
        Assert.True(far.IsVisible);
        Assert.True(gateway.DestinationSet);
        Assert.InRange(SuperCoordinates.Distance(gateway.destination, far.Persistent.SuperCoordinates), 0f, 5f);
        Assert.True(Play.ScreenShows("Press 'X' Again to Begin Jump"));

        Press(KeyCode.X);
        Assert.IsType<WarpTransition>(GameManager.Transition);
        WaitForWarp();
        Assert.Equal("sector_alpha_0_1", GameWorld.PlayerCoordinates.GetSectorId());
        Assert.InRange(Vector3.Distance(Player.PlayerShip.transform.position, new Vector3(-1000f, 0f, -1400f)), 0f, 200f);
        Assert.Empty(Engine.Exceptions);
    }
}
