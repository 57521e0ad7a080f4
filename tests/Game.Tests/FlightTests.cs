/*
 * Each test starts a fresh game, works the player ship through held keys and timed waits, and
 * reads its transform, velocity, reactor energy or screen text to check thrust, turning, cruise,
 * turbo, hop and the sector wrap. Readout fails through Single when no screen line, or more than
 * one, holds the label.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class FlightTests
{
    static string Readout(string label)
    {
        return Engine.ScreenText().Single(line => line.Contains(label));
    }

    [Fact]
    public void ThrustMovesTheShipTurnTurnsItAndTheReactorPaysForIt()
    {
        Play.NewGame();
        Ship ship = Player.PlayerShip;
        Vector3 start = ship.transform.position;
        float full = ship.Reactor.Energy;
        Assert.True(Play.ScreenShows("Player Speed: 0"));
        string position = Readout("Player Position: ");

        Play.Hold(KeyCode.W, 3);
        // Three seconds of W must carry the ship over 50 along z with under 1 of drift on x, so
        // thrust acts straight along the starting heading.
        Assert.True(ship.transform.position.z - start.z > 50f);
        Assert.InRange(ship.transform.position.x - start.x, -1f, 1f);
        Assert.False(Play.ScreenShows("Player Speed: 0"));
        Assert.NotEqual(position, Readout("Player Position: "));
        float drained = ship.Reactor.Energy;
        Assert.True(drained < full - 5f);

        // One second of D must bring the yaw to 20 to 90 degrees, and three idle seconds must win
        // back over 5 energy.
        Play.Hold(KeyCode.D, 1);
        Assert.InRange(ship.transform.eulerAngles.y, 20f, 90f);
        Engine.Wait(3);
        Assert.True(ship.Reactor.Energy > drained + 5f);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void FullThrustHeldPastCruiseDelayCruisesOnUntilPulledBack()
    {
        Play.NewGame();
        Ship ship = Player.PlayerShip;
        // Two seconds of W stop short of the cruise delay and the ship slows under 20; four
        // seconds pass it and speed keeps rising after release, so the delay lies between 2 and 4
        // seconds.
        Play.Hold(KeyCode.W, 2);
        Engine.Wait(3);
        Assert.True(ship.Rigid.velocity.magnitude < 20f);

        Play.Hold(KeyCode.W, 4);
        float released = ship.Rigid.velocity.magnitude;
        Engine.Wait(2);
        Assert.True(ship.Rigid.velocity.magnitude > released);
        Play.Hold(KeyCode.S, 0.5f);
        Engine.Wait(3);
        Assert.True(ship.Rigid.velocity.magnitude < released);
    }

    [Fact]
    public void TurboNeedsTheTechAndBurnsEnergyFaster()
    {
        Play.NewGame();
        Ship ship = Player.PlayerShip;
        Engine.SetKey(KeyCode.W, true);
        Engine.SetKey(KeyCode.LeftShift, true);
        Engine.Wait(1);
        Assert.False(ship.Engines.TurboOn);
        float plain = ship.Reactor.Energy;
        Engine.Wait(1);
        float plainUse = plain - ship.Reactor.Energy;

        // Shift was held a full second without turbo; with the tech one frame must switch it on,
        // and a second of turbo must cost over three times plainUse.
        TechnologyManager.AddTech(Player.Team, TechnologyManager.GetTech("ENGINES_TURBO"));
        Engine.Frame();
        Assert.True(ship.Engines.TurboOn);
        float turbo = ship.Reactor.Energy;
        Engine.Wait(1);
        Assert.True(turbo - ship.Reactor.Energy > 3f * plainUse);
        Engine.SetKey(KeyCode.LeftShift, false);
        Engine.SetKey(KeyCode.W, false);
        Engine.Frame();
        Assert.False(ship.Engines.TurboOn);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void HeldHopJumpsAheadByItsChargeAndATapFizzles()
    {
        Play.NewGame();
        Ship ship = Player.PlayerShip;
        Vector3 start = ship.transform.position;

        // Under a second of charge does not pay the start cost: the hop fizzles where it is.
        Play.Hold(KeyCode.E, 0.5f);
        Assert.True(ship.Engines.HopEngaged);
        Engine.Wait(1.5f);
        Assert.Null(GameManager.Transition);
        Assert.InRange(Vector3.Distance(ship.transform.position, start), 0f, 2f);

        Play.Hold(KeyCode.E, 2);
        Engine.Wait(3);
        Assert.Null(GameManager.Transition);
        // A two-second charge must carry the ship over 200 along z with no transition, and its
        // bridge collider must be enabled once the hop is over.
        Assert.True(ship.transform.position.z - start.z > 200f);
        Assert.True(ship.Bridge.Collider.enabled);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void FlyingPastTheSectorEdgeWrapsIntoTheNeighbour()
    {
        Play.NewGame();
        Ship ship = Player.PlayerShip;
        // The z ranges below put the sector edges at 2000 and -2000; at 1980 one frame still
        // leaves the ship in sector 0_0.
        ship.transform.position = new Vector3(0f, 0f, 1980f);
        Engine.Frame();
        Assert.Equal("sector_alpha_0_0", GameWorld.PlayerCoordinates.GetSectorId());

        Play.Hold(KeyCode.W, 2);
        Assert.Equal("sector_alpha_0_1", GameWorld.PlayerCoordinates.GetSectorId());
        Assert.Equal("Xeno 2", GameWorld.PlayerSector.name);
        // After the wrap z reads between -2000 and -1900 in the new sector, so the position
        // shifted by the 4000 between sector centres.
        Assert.InRange(ship.transform.position.z, -2000f, -1900f);
        Assert.InRange(GameWorld.PlayerCoordinates.localZ, -2000f, -1900f);
        Assert.True(Play.ScreenShows("Player Position: 0.50 x 1.0"));
        // The sector left behind now lies one sector south, and the one beyond is loaded.
        Assert.Equal(new Vector3(0f, 0f, -4000f), GameWorld.GetPersistent("KITE_STATION").transform.parent.position);
        Assert.Contains(Manager<GameWorld>.Instance.GetComponentsInChildren<GameSector>(), s => s.sectorId == "sector_alpha_0_2");
        Assert.Empty(Engine.Exceptions);
    }
}
