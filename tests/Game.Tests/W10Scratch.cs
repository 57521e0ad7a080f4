using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class W10Scratch
{
    ITestOutputHelper o; public W10Scratch(ITestOutputHelper o) { this.o = o; }
    [Fact]
    public void Scratch()
    {
        Play.NewGame();
        var p = GameWorld.GetPersistent("XENO_START_PLANET_1");
        Player.PlayerShip.transform.position = p.transform.position + new Vector3(-10, 0, -10);
        Player.PlayerShip.transform.rotation = Quaternion.LookRotation(new Vector3(-0.6f, 0, 0.8f));
        Engine.Wait(2);
        Play.Hold(KeyCode.D, 0.55f); Engine.Wait(1);
        Play.Hold(KeyCode.W, 45); Play.Hold(KeyCode.S, 2); Engine.Wait(2);
        o.WriteLine("ship " + Player.PlayerShip.transform.position + " " + GameWorld.PlayerCoordinates);
        foreach (var s in Object.FindObjectsOfType<LightningStorm>()) o.WriteLine("storm " + s.transform.position + " en " + s.enabled + " p " + s.probability + " active " + s.gameObject.activeInHierarchy);
        float h = Player.PlayerShip.Modules.Sum(m => m.Health.current); for (int i = 0; i < 120; i++) { Engine.Wait(0.5f); float h2 = Player.PlayerShip.Modules.Sum(m => m.Health.current); if (h2 != h) o.WriteLine(i + " damage " + (h - h2)); h = h2; if (Play.ScreenShows("Lightning Storm")) o.WriteLine(i + " disc"); }
        o.WriteLine(string.Join("\n", Engine.ScreenText()));
    }
}
