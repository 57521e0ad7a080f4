/*
 * Checks what a new game builds and how the modal context scales time, driving the game through
 * Play and Engine. Universe flattens the generated sectors into one string so that two new games
 * can be compared for equality.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests
{
    static string Universe()
    {
        // Each sector becomes id:prefab@x,z entries joined by commas, and sectors are joined by
        // semicolons; y isn't included.
        return string.Join(";", GameManager.GameData.sectors.Select(s => s.sectorId + ":" +
            string.Join(",", s.persistents.Select(p => p.prefabName + "@" + p.x + "," + p.z))));
    }

    [Fact]
    public void NewGameBuildsTheSeededUniverseAndThePlayerShipNearTheStation()
    {
        Play.Load();
        Assert.True(Play.ScreenShows("New Game"));
        Play.NewGame();
        string first = Universe();
        Assert.Contains(Engine.Log, line => line.StartsWith("Total # sectors: 3"));
        Ship ship = Player.PlayerShip;
        Assert.Equal("Player Ship", ship.prefabName);
        Assert.Equal(8, ship.Modules.Count);
        Assert.NotNull(ship.Bridge);
        Assert.InRange(Vector3.Distance(ship.transform.position, GameWorld.GetPersistent("KITE_STATION").transform.position), 0f, 500f);
        Assert.True(Play.ScreenShows("Crew: 10"));
        Assert.Empty(Engine.Exceptions);

        // A second new game must rebuild the same sectors and positions, so generation is seeded
        // rather than random per run.
        Play.NewGame();
        Assert.Equal(first, Universe());
    }

    [Fact]
    public void BetaGeneratorInPlaceOfTheXenoOneGeneratesFromItsBranches()
    {
        Play.Load();
        GameObject world = Manager<GameWorld>.Instance.gameObject;
        // DestroyImmediate removes the Xeno generator at once, before New Game is clicked, whereas
        // Destroy would only take effect at the end of the frame.
        Object.DestroyImmediate(world.GetComponent<XenoUniverseGenerator>());
        world.AddComponent<BetaUniverseGenerator>().mainBranch = Resources.Load<SectorBranchDefinition>("Procedural/Main Branch");
        Assert.True(Engine.Click("New Game"));
        Engine.Wait(3);
        Assert.True(GameManager.GameData.sectors.Count > 3);
        Assert.Contains(GameManager.GameData.sectors, s => s.sectorPrefab == "Storm System");
        Assert.NotNull(Player.PlayerShip);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ModalContextEasesTimeToZeroAndBack()
    {
        Play.Load();
        GameManager.Context = GameManager.GameContext.MODAL_DIALOG;
        Engine.Frames(10);
        // After 10 frames time is part way down, between 0.5 and 0.7, and by 25 frames it reaches
        // 0; GameTime then stands still.
        Assert.InRange(Time.timeScale, 0.5f, 0.7f);
        Engine.Frames(15);
        Assert.Equal(0f, Time.timeScale);
        float paused = GameManager.GameTime;
        Engine.Frames(10);
        Assert.Equal(paused, GameManager.GameTime);

        // Paused again while time eases back up, it still comes back to full speed.
        GameManager.Context = GameManager.GameContext.IN_GAME;
        Engine.Frames(5);
        GameManager.Context = GameManager.GameContext.MODAL_DIALOG;
        Engine.Frames(30);
        GameManager.Context = GameManager.GameContext.IN_GAME;
        Engine.Frames(30);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(GameManager.GameTime > paused);
    }
}
