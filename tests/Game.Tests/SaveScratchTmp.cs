using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class SaveScratchTmp
{
    ITestOutputHelper o; public SaveScratchTmp(ITestOutputHelper o) { this.o = o; }
    [Theory]
    [InlineData(0.54f, 9.0f)]
    [InlineData(0.54f, 8.6f)]
    [InlineData(0.56f, 8.8f)]
    public void Scratch(float a, float w)
    {
        Play.NewGame();
        Play.Hold(KeyCode.A, a); Engine.Wait(1); Play.Hold(KeyCode.W, w); Engine.Wait(6);
        var p = GameWorld.GetPersistent("XENO_START_PLANET_1");
        o.WriteLine(a + " " + w + " planet1 " + p.transform.position + " ship " + Player.PlayerPosition + " d " + Vector3.Distance(p.transform.position, Player.PlayerPosition) + " " + string.Join("|", Engine.ScreenText().Where(l => l.Contains("Prompt"))));
    }
}
