/*
 * Each test starts a fresh game with Play.NewGame, mostly spawns one raider with SpawnRaider, acts
 * through simulated input or direct calls on Health, then checks hull, modules, drops or
 * dispositions. Most end by asserting Engine.Exceptions empty, so an exception thrown in any
 * simulated frame fails the test even when the visible checks pass.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Combat through the real prefabs: turrets, missile locks, module break-up with drops, kills, armor and dispositions.
public class CombatTests
{
    // A CHITIK raider placed as an encounter places it: registered in the player's sector.
    static Ship SpawnRaider(Vector3 offset)
    {
        Ship ship = (Ship)GameWorld.SpawnPersistent("Chitik Raider", GameWorld.PlayerSector);
        ship.transform.position = Player.PlayerShip.Position + offset;
        Engine.Frames(2);
        return ship;
    }


    [Fact]
    public void TabAndRightClickLockTheRaiderAndSpaceLaunchesAMissileThatDetonatesOnIt()
    {
        Play.NewGame();
        Ship raider = SpawnRaider(new Vector3(0, 0, 45));
        // The raider holds its fire, so none of its bolts meets the missile on the way.
        raider.GetComponent<ShipAI>().enabled = false;
        InputController input = Object.FindObjectOfType<InputController>();
        Edgedar edgedar = Manager<UIManager>.Instance.edgedar;

        // The cursor sits at a fixed screen point here, and the null check requires that a click
        // there locks nothing.
        Engine.SetMousePosition(new Vector3(100, 100, 0));
        Play.Press(KeyCode.Mouse1);
        Assert.Null(input.MissileLock);
        Play.Aim(raider);
        Play.Press(KeyCode.Mouse1);
        Assert.Same(raider, input.MissileLock);
        // Clicking away from the raider and then Tab must leave both the input controller and the
        // edgedar locked on it.
        Engine.SetMousePosition(new Vector3(100, 100, 0));
        Play.Press(KeyCode.Mouse1);
        Engine.Wait(0.3f);
        Play.Press(KeyCode.Tab);
        Assert.Same(raider, input.MissileLock);
        Assert.Same(raider, edgedar.MissileLock);

        float before = Play.Hull(raider);
        int missiles = Player.PlayerShip.Commodities.Missiles;
        Play.Press(KeyCode.Space);
        Assert.Equal(missiles - 1, Player.PlayerShip.Commodities.Missiles);
        // Single throws unless exactly one Missile is active, so the launch must put one live
        // missile in the world.
        Missile missile = Object.FindObjectsOfType<Missile>().Single(m => m.gameObject.activeInHierarchy);
        Assert.Same(raider.Bridge.Health, missile.Target);

        for (int i = 0; i < 250 && Play.Hull(raider) == before; i++)
            Engine.Frame();
        Assert.True(Play.Hull(raider) < before - 5, "hull " + Play.Hull(raider) + " of " + before);
        Assert.Contains(Object.FindObjectsOfType<AOEBurst>(), b => b.gameObject.activeInHierarchy);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AKilledModuleBreaksOffWithItsOrphansAndLeavesDrops()
    {
        Play.NewGame();
        Ship raider = SpawnRaider(new Vector3(0, 0, 70));
        ShipModule reactor = raider.Modules.Single(m => m is ReactorModule);
        ShipModule engine = raider.Modules.Single(m => m is EngineModule);

        reactor.Health.TakeDamage(100, Player.Team);

        // Sorted names make the check order-free; the engine is gone along with the reactor, so it
        // counted as hanging from it.
        Assert.Equal(new[] { "Bridge", "Turret" }, raider.Modules.Select(m => m.name).OrderBy(n => n));
        Assert.Equal(0, raider.Engines.ModuleCount);
        // The engine lives on under a ModuleDestruction parent, broken off rather than deleted.
        Assert.NotNull(engine.GetComponentInParent<ModuleDestruction>());
        Assert.True(raider.IsAlive);

        Engine.Wait(4);
        Drop[] drops = Object.FindObjectsOfType<Drop>();
        Assert.Equal(2, drops.Length);
        Assert.All(drops, d => Assert.Equal(0f, d.transform.position.y));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void HeldMouseFiresTurretBoltsUntilTheHullCollapsesKillsTheRaiderAndAngersItsTeam()
    {
        Play.NewGame();
        Ship raider = SpawnRaider(new Vector3(0, 0, 35));
        float disposition = TeamManager.GetDisposition(TeamId.CHITIK, TeamId.PLAYER);
        Ship killed = null;
        System.EventHandler<ShipKilledEventArgs> onKilled = (sender, args) => killed = args.ship;
        // The handler is removed in finally so a failure inside Fire never leaves it on the static
        // event for later tests.
        GameEventManager.ShipKilledEvent += onKilled;
        try
        {
            Play.Fire(raider, 30);
        }
        finally
        {
            GameEventManager.ShipKilledEvent -= onKilled;
        }

        Assert.NotNull(killed);
        // The local reference is never reassigned, so this passes only if the == used for Ship
        // reports the destroyed ship as null.
        Assert.True(raider == null);
        Assert.DoesNotContain(killed, GameWorld.ActiveShips);
        Assert.NotNull(Player.PlayerShip);
        Assert.True(TeamManager.GetDisposition(TeamId.CHITIK, TeamId.PLAYER) < disposition);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ArmorShieldsNeighboursOnlyAndNeverStopsAHitWhole()
    {
        Play.NewGame();
        Ship ship = Player.PlayerShip;
        Health turret = ship.Modules.Single(m => m is TurretModule).Health;   // beside the armor plate
        Health reactor = ship.Modules.Single(m => m is ReactorModule).Health; // not beside it
        Assert.Equal(20, turret.armorRating);
        Assert.Equal(0, reactor.armorRating);

        // Ten damage each: the unarmored reactor must read 30 afterwards, while the turret, 30
        // before the hit by this assertion, loses only 6.5 to 7.5.
        turret.TakeDamage(10);
        reactor.TakeDamage(10);
        Assert.InRange(30 - turret.current, 6.5f, 7.5f);
        Assert.Equal(30f, reactor.current, 3);

        // Even a million armor lets 1% through: the 10-point hit takes 0.1, 30 to 29.9.
        reactor.armorRating = 1000000;
        reactor.TakeDamage(10);
        Assert.Equal(29.9f, reactor.current, 3);
    }

    [Fact]
    public void DamageLowersTheVictimsDispositionButNotBelowOnePointOfDamage()
    {
        Play.NewGame();
        Ship raider = SpawnRaider(new Vector3(0, 0, 70));
        Health bridge = raider.Bridge.Health;
        float start = TeamManager.GetDisposition(TeamId.CHITIK, TeamId.PLAYER);

        // Each point of damage from the player's team costs 0.01 both ways, so 30 damage lowers
        // each direction by 0.3.
        bridge.TakeDamage(30, Player.Team);
        Assert.Equal(start - 0.3f, TeamManager.GetDisposition(TeamId.CHITIK, TeamId.PLAYER), 3);
        Assert.Equal(start - 0.3f, TeamManager.GetDisposition(TeamId.PLAYER, TeamId.CHITIK), 3);

        // With huge armor a 30 hit gets 0.3 through, under one point, so neither this nor the
        // teamless hit moves the disposition.
        bridge.armorRating = 1000000;
        bridge.TakeDamage(30, Player.Team);
        bridge.TakeDamage(30);
        Assert.Equal(start - 0.3f, TeamManager.GetDisposition(TeamId.CHITIK, TeamId.PLAYER), 3);

        bridge.armorRating = 0;
        // The 0.294 is 29.4 points at 0.01: what the bridge still had after taking 30, 0.3 and
        // 0.3.
        bridge.TakeDamage(250, Player.Team);
        // A killing hit counts only the health it took.
        Assert.Equal(start - 0.3f - 0.294f, TeamManager.GetDisposition(TeamId.CHITIK, TeamId.PLAYER), 3);
    }

    // A bolt over two of the raider's modules at once strikes one: spent, it takes no second trigger.
    [Fact]
    public void OneBoltDamagesOneModule()
    {
        Play.NewGame();
        Ship raider = SpawnRaider(new Vector3(0, 0, 35));
        float before = Play.Hull(raider);
        Projectile bolt = Player.PlayerShip.GetComponentInChildren<TurretModule>().Fire(raider.Position);
        bolt.damage = 10;
        // Halfway between the bridge and the module at hex (0, 1), the bolt overlaps both before
        // the frame runs.
        bolt.transform.position = (raider.Bridge.transform.position + raider.GetModuleAt(new HexCoordinates(0, 1)).transform.position) / 2;
        Engine.Frame();
        // Close to 10 and not 20 lost: the bolt hit only one module.
        Assert.InRange(before - Play.Hull(raider), 9.9f, 10f);
        Assert.Empty(Engine.Exceptions);
    }
}
