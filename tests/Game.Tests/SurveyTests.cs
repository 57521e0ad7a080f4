using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class SurveyTests
{
    ITestOutputHelper o; public SurveyTests(ITestOutputHelper o) { this.o = o; }
    [Fact]
    public void Scratch()
    {
        Play.NewGame();
        var n = GameWorld.GetPersistent("XENO_START_NEXUS_2");
        o.WriteLine("nexus " + n.transform.position);
        Engine.SetKey(KeyCode.W, true);
        for (int i = 0; i < 25; i++) { Engine.Wait(1); o.WriteLine(i + " ship " + Player.PlayerShip.transform.position + " " + GameWorld.PlayerCoordinates + " fwd " + Player.PlayerShip.transform.forward); }
        Engine.SetKey(KeyCode.W, false);
        Engine.Wait(3);
        foreach (var s in Object.FindObjectsOfType<LightningStorm>()) o.WriteLine("storm " + s.transform.position + " range " + s.GetComponent<Nebula>().maxRange + " p " + s.probability);
        o.WriteLine("ship " + Player.PlayerShip.transform.position + " " + GameWorld.PlayerCoordinates);
        for (int i = 0; i < 30; i++) { Engine.Wait(1); foreach (var l in Object.FindObjectsOfType<Lightning>()) o.WriteLine(i + " bolt " + l.transform.position + " d " + Vector3.Distance(l.transform.position, Player.PlayerShip.transform.position)); }
        foreach (var l in Engine.Log) o.WriteLine(l);
    }
}
