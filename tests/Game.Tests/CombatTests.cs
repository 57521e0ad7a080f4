using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class CombatTests
{
    readonly ITestOutputHelper output;
    public CombatTests(ITestOutputHelper output) { this.output = output; }

    // A CHITIK raider placed as an encounter places it: registered in the player's sector.
    static Ship SpawnRaider(Vector3 offset)
    {
        Ship ship = (Ship)GameWorld.SpawnPersistent("Chitik Raider", GameWorld.PlayerSector);
        ship.transform.position = Player.PlayerShip.Position + offset;
        Engine.Frames(2);
        return ship;
    }

    // Holds a key or mouse button while the mouse follows the target, as a person would.
    static void HoldAimed(KeyCode key, Ship target, float seconds)
    {
        Engine.SetKey(key, true);
        for (float t = 0; t < seconds; t += Time.fixedDeltaTime)
        {
            if (target != null)
                Engine.SetMousePosition(Camera.main.WorldToScreenPoint(Lead(target)));
            Engine.Frame();
        }
        Engine.SetKey(key, false);
        Engine.Frame();
    }

    // Where to aim so that a bolt meets the target: ahead of it on its course.
    static Vector3 Lead(Ship target)
    {
        Ship player = Player.PlayerShip;
        return Intercept.FirstOrderIntercept(player.Position, player.Rigid.velocity, player.Turrets.ProjectileSpeed, target.Position, target.Rigid.velocity);
    }

    [Fact]
    public void Probe()
    {
        Play.NewGame();
        Ship raider = SpawnRaider(new Vector3(0, 0, 35));
        output.WriteLine("player " + Player.PlayerShip.Position + " raider " + raider.Position + " disp " + TeamManager.GetDisposition(TeamId.CHITIK, TeamId.PLAYER));
        for (int i = 0; i < 15 && raider != null; i++)
        {
            HoldAimed(KeyCode.Mouse0, raider, 1);
            if (raider == null) break;
            output.WriteLine(i + ": raider " + raider.Position + " " + string.Join(", ", raider.Modules.Select(m => m.name + "=" + m.Health.current)) +
                " | player " + string.Join(", ", Player.PlayerShip.Modules.Select(m => m.name + "=" + m.Health.current)) + " disp " + TeamManager.GetDisposition(TeamId.CHITIK, TeamId.PLAYER));
        }
        output.WriteLine("drops " + Object.FindObjectsOfType<Drop>().Length);
        foreach (var l in Engine.Log.Skip(0)) output.WriteLine("LOG " + l);
        foreach (var e in Engine.Exceptions) output.WriteLine("EXC " + e);
    }
}
