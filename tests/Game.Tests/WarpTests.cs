/*
 * Drives map mode and gateway warping end to end through the game's play harness. One test checks
 * which map icons a new game shows and that a discovery reveals a hidden one. The other takes the
 * navigator mission from meeting the gateway, through fitting the tech and picking a destination
 * on the map, to the jump. Helpers find icons and nexuses by persistent id and poll until a warp
 * transition ends, and both tests finish by asserting the engine logged no exceptions.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class WarpTests
{
    static MapIcon Icon(string persistentId)
    {
        // Single throws when no icon or more than one icon carries the id, so every lookup also
        // asserts that the icon is unique.
        return Object.FindObjectsOfType<MapIcon>().Single(icon => icon.Persistent != null && icon.Persistent.persistentId == persistentId);
    }

    static WarpNexus Nexus(string persistentId)
    {
        // The cast throws if the persistent with this id is not a WarpNexus.
        return (WarpNexus)GameWorld.GetPersistent(persistentId);
    }

    static void WaitForWarp()
    {
        // Waits one unit at a time for at most 60 rounds, and the assertion below fails the test
        // if the transition is still set after that.
        for (int i = 0; i < 60 && GameManager.Transition != null; i++)
            Engine.Wait(1);
        Assert.Null(GameManager.Transition);
    }

    [Fact]
    public void MapModeShowsIconsOnlyForWhatThePlayerHasSeenOrDiscovered()
    {
        Play.NewGame();
        Play.Press(KeyCode.Mouse2);
        Assert.True(MapManager.IsMapMode);
        Engine.Wait(3);

        Camera mapCamera = Manager<MapManager>.Instance.mapCameraTexture.sourceCamera;
        Vector3 playerOnMap = GameWorld.PlayerCoordinates.MapCoordinates;
        // The camera must sit between 0.4 and 0.6 in height, and its position with y dropped must
        // lie within 0.01 of the player's map coordinates.
        Assert.InRange(mapCamera.transform.position.y, 0.4f, 0.6f);
        Assert.InRange(Vector3.Distance(new Vector3(mapCamera.transform.position.x, 0f, mapCamera.transform.position.z), playerOnMap), 0f, 0.01f);

        foreach (string near in new[] {"KITE_STATION", "XENO_START_STAR", "XENO_START_PLANET_1", "XENO_START_NEXUS", "XENO_START_GATEWAY", "THE PLAYER"})
        {
            Assert.True(Icon(near).IsVisible, near);
            Assert.Equal(1f, Icon(near).alpha);
        }
        Assert.IsType<PlayerShipIcon>(Icon("THE PLAYER"));
        Assert.IsType<NebulaIcon>(Object.FindObjectsOfType<MapIcon>().Single(icon => icon.Persistent is Nebula));
        // Icons whose persistent id contains sector_alpha_1_0 count as far, and NotEmpty matters
        // because Assert.All passes on an empty array.
        MapIcon[] far = Object.FindObjectsOfType<MapIcon>().Where(icon => icon.Persistent != null && icon.Persistent.persistentId.Contains("sector_alpha_1_0")).ToArray();
        Assert.NotEmpty(far);
        Assert.All(far, icon => Assert.Equal(0f, icon.alpha));

        // A discovery reveals a far icon for good.
        GameWorld.MarkDiscovered(far[0].Persistent.persistentId);
        Engine.Wait(1);
        Assert.True(far[0].IsVisible);
        Assert.True(far[0].alpha > 0f);

        Play.Press(KeyCode.Mouse2);
        Assert.False(MapManager.IsMapMode);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheNavigatorMissionMeetsTheGatewayThatNeedsTheTechThenTakesItsDestinationFromTheMapAndJumps()
    {
        Play.NewGame();
        UIManager.CrewMessage = null;
        Mission mission = MissionManager.GetMission("NEXUS_NAVIGATOR");
        mission.Activate();
        WarpNexus gateway = Nexus("XENO_START_GATEWAY");
        Assert.False(gateway.active);
        Play.MoveTo("XENO_START_GATEWAY", 15);
        Engine.Wait(2);
        Assert.True(Play.ScreenShows("A navigator gateway, Captain."));
        Assert.True(LoreManager.PlayerKnows(Lore.GATEWAY_DISCOVERED));
        // Before the tech is fitted, X neither opens the map nor activates the gateway.
        Play.Press(KeyCode.X);
        Assert.False(MapManager.IsMapMode);
        Assert.False(gateway.active);

        Engine.Wait(6);
        TechnologyManager.AddTech(Player.Team, TechnologyManager.GetTech("NEXUS_NAVIGATOR"));
        Engine.Wait(6);
        Assert.True(gateway.active);
        Assert.True(Play.ScreenShows("The Nexus Navigator is fitted."));
        Assert.True(LoreManager.PlayerKnows(Lore.GATEWAY_ACTIVATED));
        Assert.True(mission.IsActive);
        Play.Press(KeyCode.X);
        Assert.True(MapManager.IsMapMode);
        Assert.False(gateway.DestinationSet);
        // The scroll axis is held at -3 for a single frame and then zeroed, after which the
        // mission must be complete and SAURID_CONTACT active.
        Engine.SetAxis("Mouse ScrollWheel", -3f);
        Engine.Frame();
        Engine.SetAxis("Mouse ScrollWheel", 0f);
        Engine.Wait(2);
        Assert.True(mission.IsComplete);
        Assert.True(MissionManager.GetMission("SAURID_CONTACT").IsActive);

        // A click off any icon leaves the destination unset; a click on a nexus icon sets it.
        Engine.SetMousePosition(new Vector3(960f, 100f, 0f));
        Play.Press(KeyCode.Mouse0);
        Assert.False(gateway.DestinationSet);
        Camera mapCamera = Manager<MapManager>.Instance.mapCameraTexture.sourceCamera;
        // The navigator mission has revealed the gateway of Xeno 2.
        MapIcon far = Icon("XENO_2_GATEWAY");
        Vector3 onScreen = Play.OnScreen(mapCamera, far.transform.position);
        // The projected screen point is rounded to whole pixels before the mouse is placed on the
        // icon.
        Engine.SetMousePosition(new Vector3(Mathf.Round(onScreen.x), Mathf.Round(onScreen.y), 0f));
        Play.Press(KeyCode.Mouse0);
        Assert.True(far.IsVisible);
        Assert.True(gateway.DestinationSet);
        // The chosen destination must lie within 5 units of the far gateway's coordinates.
        Assert.InRange(SuperCoordinates.Distance(gateway.destination, far.Persistent.SuperCoordinates), 0f, 5f);
        Assert.True(Play.ScreenShows("Press 'X' Again to Begin Jump"));

        // With the destination set, the second X press starts a WarpTransition, and once it ends
        // the player must be in sector_alpha_0_1 within 200 units of (-1000, 0, -1400).
        Play.Press(KeyCode.X);
        Assert.IsType<WarpTransition>(GameManager.Transition);
        WaitForWarp();
        Assert.Equal("sector_alpha_0_1", GameWorld.PlayerCoordinates.GetSectorId());
        Assert.InRange(Vector3.Distance(Player.PlayerShip.transform.position, new Vector3(-1000f, 0f, -1400f)), 0f, 200f);
        Assert.Empty(Engine.Exceptions);
    }
}
