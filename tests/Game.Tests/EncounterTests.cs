using System.Linq;
using UnityEngine;
using Xunit;

// Encounters, the hostile ships' AI, fighters and the tractor beam, through the real prefabs.
public class EncounterTests
{
    static Ship[] Hostiles()
    {
        return GameWorld.ActiveShips.Where(s => s != null && s.GetComponent<ShipAI>() != null).ToArray();
    }

    // A hostile ship spawned into the player's sector as an encounter would, at an offset from the player.
    static Ship SpawnNear(string prefabName, Vector3 offset)
    {
        Ship ship = (Ship)GameWorld.SpawnPersistent(prefabName, GameWorld.PlayerSector);
        ship.transform.position = Player.PlayerPosition + offset;
        Engine.Frames(2);
        return ship;
    }

    static Fighter[] Fighters()
    {
        return Object.FindObjectsOfType<Fighter>().Where(f => f.gameObject.activeInHierarchy && f.Health.IsAlive).ToArray();
    }

    [Fact]
    public void WaitingInASectorWithAnEncounterTableSpawnsHostiles()
    {
        Play.NewGame();
        Engine.Wait(5);
        Assert.Empty(Hostiles());   // the start sector has no encounter table

        // Fly on past the sector's east edge into "Xeno 1", whose generator gives it a table.
        Player.PlayerShip.transform.position = new Vector3(2050, 0, 0);
        Engine.Frames(5);
        Assert.Equal(EncounterTable.EARLY_INTERMEDIARY, GameWorld.PlayerSector.EncounterTable);
        Engine.Wait(5);

        Assert.Contains(Engine.Log, l => l == "Spawning starting for EARLY_INTERMEDIARY");
        Ship[] hostiles = Hostiles();
        Assert.NotEmpty(hostiles);
        foreach (Ship ship in hostiles)
        {
            Assert.Equal(TeamId.CHITIK, ship.Owner.teamId);
            Assert.Same(GameWorld.PlayerSector.transform, ship.transform.parent);
            Assert.True(ship.gameObject.activeSelf);   // the ship spawn let it in
            Assert.Equal(1f, ship.Scale, 2);            // and grew it to full size
        }
        Assert.True(Engine.Exceptions.Count == 0, string.Join("\n", Engine.Exceptions.Take(2)));
    }

    [Fact]
    public void RaiderAttacksThenFleesWhenHurt_F2ShowsTheChoice()
    {
        Play.NewGame();
        Ship raider = SpawnNear("Chitik Raider", new Vector3(0, 0, 300));
        Play.Hold(KeyCode.F2, 0.1f);
        Engine.Wait(4);
        Assert.True(Play.ScreenShows("Command: Attack Player Ship"));
        float distance = Vector3.Distance(raider.Position, Player.PlayerPosition);
        Engine.Wait(1);
        Assert.True(Vector3.Distance(raider.Position, Player.PlayerPosition) < distance);

        // Hurt by the player before it is in close (each module down to 55%): it turns and runs.
        foreach (ShipModule module in raider.Modules.ToList())
        {
            module.Health.TakeDamage(module.Health.current - module.Health.maxHealth * 0.55f, Player.Team);
        }
        Engine.Wait(5);
        Assert.True(Play.ScreenShows("Command: Flee Player Ship"));
        distance = Vector3.Distance(raider.Position, Player.PlayerPosition);
        Engine.Wait(3);
        Assert.True(Vector3.Distance(raider.Position, Player.PlayerPosition) > distance);

        // F2 again takes the visualizer away.
        Play.Hold(KeyCode.F2, 0.1f);
        Assert.False(Play.ScreenShows("Command: "));

        // The ship it flees from is shot down: it stops running.
        Play.Press(KeyCode.F9);
        Engine.Wait(1);
        Assert.True(Engine.Exceptions.Count == 0, string.Join("\n", Engine.Exceptions.Take(2)));
    }

    [Fact]
    public void CarrierLaunchesAFighterWave_NextWaveOnlyWhenItIsGone()
    {
        Play.NewGame();
        Ship carrier = SpawnNear("Chitik Carrier", new Vector3(0, 0, 250));
        FighterModule bay = carrier.GetComponentInChildren<FighterModule>();
        Engine.Wait(14);

        Fighter[] wave = Fighters();
        Assert.Equal(bay.MaxFighters, wave.Length);
        // Each follows the one launched before it; the head can't follow its own tail.
        Drone head = wave.Single(f => f.Drone.Leader == null).Drone;
        Drone tail = wave.Single(f => !wave.Any(o => o.Drone.Leader == f.Drone)).Drone;
        head.Leader = tail;
        Assert.Null(head.Leader);
        foreach (Fighter fighter in wave)
        {
            Assert.Equal(TeamId.CHITIK, fighter.Owner.teamId);
            Assert.Same(Player.PlayerShip, fighter.TargetShip);
        }
        float before = Play.Hull(Player.PlayerShip);
        Engine.Wait(6);
        Assert.True(wave.Min(f => Vector3.Distance(f.transform.position, Player.PlayerPosition)) < 60);
        Assert.True(Play.Hull(Player.PlayerShip) < before);
        Assert.False(bay.WaveReady);

        // No second wave while one of the first flies; one follows once all are shot down.
        Engine.Wait(10);
        Assert.Equal(wave.Length, Fighters().Length);
        foreach (Fighter fighter in wave)
        {
            fighter.Health.TakeDamage(fighter.Health.maxHealth, Player.Team);
        }
        wave[0].Health.TakeDamage(10, Player.Team);   // a second bolt in the same frame
        Assert.Single(wave[0].GetComponents<SmoothRemove>());
        Engine.Wait(1);
        Assert.Empty(Fighters());
        Engine.Wait(12);
        Assert.Equal(wave.Length, Fighters().Length);
        Assert.True(Engine.Exceptions.Count == 0, string.Join("\n", Engine.Exceptions.Take(2)));
    }

    static Drop DropNearPlayer(string prefab, Vector3 offset)
    {
        Drop drop = Object.Instantiate(Resources.Load<Drop>(prefab), GameManager.Instance.transients);
        drop.transform.position = Player.PlayerPosition + offset;
        return drop;
    }

    [Fact]
    public void TractorBeamPullsInAResourceDrop()
    {
        Play.NewGame();
        ShipCommodities cargo = Player.PlayerShip.Commodities;
        Drop far = DropNearPlayer("Prefabs/Drops/Resource Drop", new Vector3(40, 0, 0));
        ResourceDrop drop = (ResourceDrop)DropNearPlayer("Prefabs/Drops/Resource Drop", new Vector3(0, 0, 10));
        int before = cargo.GetCurrent(drop.commodity);
        Engine.Frames(3);
        Assert.NotNull(Object.FindObjectOfType<TractorBeam>());

        Engine.Wait(2);
        int gained = cargo.GetCurrent(drop.commodity) - before;
        Assert.InRange(gained, drop.minAmount, drop.maxAmount - 1);
        Assert.True(Play.ScreenShows("Picked up " + gained + " " + drop.commodity));
        Assert.Null(Object.FindObjectOfType<TractorBeam>());
        Assert.True(far.Collider.enabled);   // out of pickup range: left alone
        Assert.True(Engine.Exceptions.Count == 0, string.Join("\n", Engine.Exceptions.Take(2)));
    }

    [Fact]
    public void TractorBeamPullsInAPowerUpForItsTime()
    {
        Play.NewGame();
        PowerUpDrop drop = (PowerUpDrop)DropNearPlayer("Prefabs/Drops/Power Up Drop", new Vector3(-8, 0, 0));
        ShipPowerUp powerUp = drop.powerUpPrefab;
        EntityStats stats = Player.PlayerShip.Stats;
        int before = stats.GetStatValue(powerUp.stat);

        Engine.Wait(2);
        Assert.Equal(before + powerUp.amount, stats.GetStatValue(powerUp.stat));
        Engine.Wait(powerUp.duration);
        Assert.Equal(before, stats.GetStatValue(powerUp.stat));
        Assert.True(Engine.Exceptions.Count == 0, string.Join("\n", Engine.Exceptions.Take(2)));
    }
}
