using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Drives the game as the start does: the root prefab, frames, keys and clicks.
static class Play
{
    public static GameObject Load()
    {
        Engine.Reset();
        GameObject root = Engine.LoadRoot("Game");
        Engine.Frames(5);
        return root;
    }

    // A new game from the start menu, with the help menu that opens on it closed again. A test at a later point
    // of the campaign starts there through the game's own test mission; null starts the campaign.
    public static void NewGame(string testMission = "AMBUSH", float menuSeconds = 3)
    {
        Load();
        if (testMission != null)
            Object.FindObjectOfType<SectorStart>().testMission = MissionManager.GetMission(testMission);
        Assert.True(Engine.Click("New Game"));
        Engine.Wait(menuSeconds);
        Assert.True(Engine.Click("Close"));
        Engine.Frames(30);
    }

    public static void Hold(KeyCode key, float seconds)
    {
        Engine.SetKey(key, true);
        Engine.Wait(seconds);
        Engine.SetKey(key, false);
        Engine.Frame();
    }

    public static void Press(KeyCode key)
    {
        Engine.SetKey(key, true);
        Engine.Frame();
        Engine.SetKey(key, false);
        Engine.Frame();
    }

    // Where the world point shows on the screen, in pixels.
    public static Vector3 OnScreen(Camera camera, Vector3 position)
    {
        Vector3 at = camera.WorldToViewportPoint(position);
        return new Vector3(at.x * Screen.width, at.y * Screen.height, 0f);
    }

    // Where a person aims so that a bolt meets a moving target.
    static Vector3 Lead(Ship target)
    {
        Ship player = Player.PlayerShip;
        return Intercept.FirstOrderIntercept(player.Position, player.Rigid.velocity, player.Turrets.ProjectileSpeed, target.Position, target.Rigid.velocity);
    }

    public static void Aim(Ship target)
    {
        Engine.SetMousePosition(OnScreen(Camera.main, Lead(target)));
    }

    // Holds the fire button with the mouse on the target, for up to the given time or until it is gone.
    public static void Fire(Ship target, float seconds)
    {
        Engine.SetKey(KeyCode.Mouse0, true);
        for (float t = 0; t < seconds && target != null; t += Time.fixedDeltaTime)
        {
            Aim(target);
            Engine.Frame();
        }
        Engine.SetKey(KeyCode.Mouse0, false);
        Engine.Frame();
    }

    // Moves the mouse to where the cell shows in the shipyard's view of the ship and clicks it.
    public static void ClickCell(int x, int y)
    {
        CameraTexture view = Object.FindObjectOfType<ShipyardScreen>().cameraTexture;
        Vector3 at = view.sourceCamera.WorldToViewportPoint(Manager<Shipbuilder>.Instance.shipGrid.GetCell(new HexCoordinates(x, y)).transform.position);
        Rect r = view.screenRect;
        Engine.SetMousePosition(new Vector3((r.x + at.x * r.width) * Screen.width, (r.y + at.y * r.height) * Screen.height, 0f));
        Engine.Frame();
        Press(KeyCode.Mouse0);
    }

    // The ship stopped beside the persistent object.
    public static PersistentObject MoveTo(string id, float offset = 5)
    {
        PersistentObject target = GameWorld.GetPersistent(id);
        Player.PlayerShip.transform.position = target.transform.position + new Vector3(offset, 0, offset);
        Player.PlayerShip.Rigid.velocity = Vector3.zero;
        Engine.Frames(5);
        return target;
    }

    public static float Hull(Ship ship)
    {
        return ship.Modules.Sum(m => m.Health.current);
    }

    public static bool ScreenShows(string text)
    {
        return Engine.ScreenText().Any(line => line.Contains(text));
    }
}
