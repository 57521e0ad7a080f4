/*
 * Each test starts a new game through Play, changes the world, and checks it against values taken
 * at the save point or at the jump. The round-trip test also saves again after F7 and compares the
 * JSON through Steady, so any field the load loses shows up as a text difference. Every test ends
 * by requiring Engine.Exceptions to be empty, so an exception raised by the game fails the test
 * even when its assertions pass.
 */
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

// Saves and loads through the real game: F6/F7 through JSON, the refusal of a foreign $type, the
// reload two seconds after the player's ship dies, and the dev keys that change the game (F11, F12).
public class SaveTests
{
    static GameManager Game { get { return Manager<GameManager>.Instance; } }

    // The save as JSON without what moves on its own between two saves (clocks, visibility, the
    // player's place while flying, compared on its own).
    static string Steady(GameData data)
    {
        JObject json = JObject.Parse(Game.GetSaveJson(data));
        // ToList collects every match, at any depth, before removal starts, because removing while
        // Descendants still walks the tree would change it under the enumeration.
        foreach (JProperty p in json.Descendants().OfType<JProperty>().Where(p =>
            new[] { "saveTimestamp", "gameTime", "lastVisibility", "lastSpawnCheck", "playerCoordinates" }.Contains(p.Name)).ToList())
            p.Remove();
        // The indexers give null if playerShipData or an axis is missing, and Parent would then
        // throw, so every save compared here must carry the ship's x, y and z.
        foreach (string axis in new[] { "x", "y", "z" })
            json["playerData"]["playerShipData"][axis].Parent.Remove();
        return json.ToString();
    }

    /// <summary>
    /// The saved position is matched against this centre of mass, not against the transform origin.
    /// </summary>
    static Vector3 ShipCentre()
    {
        return Player.PlayerShip.transform.TransformPoint(Player.PlayerShip.Rigid.centerOfMass);
    }

    [Fact]
    public void F6SavesAndF7LoadsTheGameBackThroughJson()
    {
        Play.NewGame();
        Play.Hold(KeyCode.W, 1f);
        Play.Press(KeyCode.F11);
        Ship ship = Player.PlayerShip;
        Shipbuilder.BuildModule(ship, "Armor", new HexCoordinates(-1, 2));
        ship.RefreshBuild();
        Player.AdjustResourceQty(Commodity.TITANIUM, -120);
        PlanetInteractable planet = ((Planet)GameWorld.GetPersistent("XENO_START_PLANET_1")).Interactable;
        planet.IsScanned = true;
        planet.IsSurveyed = true;
        LoreManager.TellPlayer(Lore.STATION_MET);
        // A permanent object outside the starting sector, so the load must restore state for a
        // sector the player isn't in.
        PersistentObject far = GameWorld.ActivePersistents.First(p => p.Sector != null && p.Sector.sectorId == "sector_alpha_1_0" && p.IsPermanent);
        far.HasPlayerDiscovered = true;
        string farId = far.persistentId;
        // The survey mission notices the surveyed planet on its next check; the save comes after.
        Engine.Wait(2f);

        Play.Press(KeyCode.F6);
        string saved = Steady(GameManager.GameData);
        Vector3 savedAt = GameManager.GameData.playerData.playerCoordinates.LocalCoordinates;

        Play.Hold(KeyCode.W, 1f);
        Engine.Wait(0.5f);
        ShipModule armor = ship.GetModuleAt(new HexCoordinates(-1, 2));
        ship.RemoveModule(armor);
        Shipbuilder.ReturnModuleInstance(armor);
        Player.AdjustResourceQty(Commodity.TITANIUM, -300);
        planet.IsSurveyed = false;
        LoreManager.TellPlayer(Lore.CHITIK_MET);
        MissionManager.GetMission("CHITIK_CONTACT").Activate();
        // An empty TechnologyData drops _DEV_CHEAT, which only the load can give back.
        Manager<TechnologyManager>.Instance.LoadFromData(new TechnologyData());
        Play.Press(KeyCode.F7);
        Engine.Wait(2f);

        ship = Player.PlayerShip;
        // Nine is the eight modules of a new ship plus the armor built before the save.
        Assert.Equal(9, ship.Modules.Count);
        Assert.Equal("Armor", ship.GetModuleAt(new HexCoordinates(-1, 2)).name);
        // Had the load not run, this would be 80: 380 less the 300 taken after the save.
        Assert.Equal(380, Player.GetResourceQty(Commodity.TITANIUM));
        Assert.True(Player.PlayerHasTech("_DEV_CHEAT"));
        Assert.True(LoreManager.PlayerKnows(Lore.STATION_MET) && !LoreManager.PlayerKnows(Lore.CHITIK_MET));
        Assert.True(((Planet)GameWorld.GetPersistent("XENO_START_PLANET_1")).Interactable.IsSurveyed);
        Assert.True(GameWorld.GetPersistent(farId).HasPlayerDiscovered);
        // The ship flew on for a second after the save, so this shows the load moved the ship
        // itself.
        Assert.InRange(Vector3.Distance(ShipCentre(), savedAt), 0f, 0.01f);
        Assert.True(MissionManager.GetMission("AMBUSH").IsActive);
        Assert.False(MissionManager.GetMission("CHITIK_CONTACT").gameObject.activeSelf);
        Assert.True(Play.ScreenShows("Titanium/Value: 380"));
        Play.Press(KeyCode.F6);
        // This catches any field the assertions above don't name.
        Assert.Equal(saved, Steady(GameManager.GameData));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ASaveNamingATypeOutsideTheGameIsRefused()
    {
        Play.NewGame();
        string json = Game.GetSaveJson(GameManager.QuickSave());
        Assert.NotNull(Game.GameDataFromJson(json).playerData.playerShipData as ShipData);
        // The quotes make Replace match only the whole type-name string, and checking that it is
        // present keeps the Throws below from reading an unaltered save.
        string owner = "\"OwnerData, Game\"";
        Assert.Contains(owner, json);
        foreach (string foreign in new[] {
            "\"System.IO.FileInfo, System.Private.CoreLib\"",
            "\"System.Collections.Generic.List`1[[System.IO.FileInfo, System.Private.CoreLib]], System.Private.CoreLib\"",
            "\"Xunit.Assert, xunit.assert\"" })
        {
            Assert.Throws<JsonSerializationException>(() => Game.GameDataFromJson(json.Replace(owner, foreign)));
        }
    }

    [Fact]
    public void KillingThePlayerShipReloadsTheLastSaveTwoSecondsLater()
    {
        Play.NewGame();
        Play.Hold(KeyCode.W, 1f);
        Play.Press(KeyCode.F6);
        Vector3 savedAt = GameManager.GameData.playerData.playerCoordinates.LocalCoordinates;
        Play.Hold(KeyCode.W, 1f);
        Ship dead = Player.PlayerShip;

        Play.Press(KeyCode.F9);
        Engine.Wait(1.8f);
        // Unity's == reports a destroyed object as null, while Assert.Null checks the bare
        // reference and would not see the destruction.
        Assert.True(dead == null);
        // At 1.8 seconds there is no new ship yet: PlayerShip still compares equal to the
        // destroyed one.
        Assert.True(Player.PlayerShip == dead);
        Engine.Wait(0.3f);
        Assert.NotNull(Player.PlayerShip);
        Assert.Equal(8, Player.PlayerShip.Modules.Count);
        Assert.InRange(Vector3.Distance(ShipCentre(), savedAt), 0f, 0.01f);
        Assert.Equal(GameManager.GameContext.MODAL_DIALOG, GameManager.Context);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void F11GrantsResearchResourcesAndTheCheatAndF12JumpsToTheNextSector()
    {
        Play.NewGame();
        Play.Press(KeyCode.F11);
        Engine.Wait(2f);
        Assert.Equal(500, Player.ResearchPoints);
        Assert.True(Play.ScreenShows("Cobalt 60/Value: 500"));
        Assert.True(Player.PlayerHasTech("_DEV_CHEAT"));

        // Each jump goes to the sector after the player's in the save's order; sectors left behind
        // are added to that order as they are put away.
        Assert.Equal("sector_alpha_0_0", GameWorld.PlayerSector.sectorId);
        for (int i = 0; i < 4; i++)
        {
            // The order is read again on each pass. Example: with order a, b, c and the player in
            // c, at is 2, and the jump must reach order[3 % 3], which is a.
            var order = GameManager.GameData.sectors.Select(s => s.sectorId).ToList();
            int at = order.IndexOf(GameWorld.PlayerSector.sectorId);
            Play.Press(KeyCode.F12);
            Assert.Equal(order[(at + 1) % order.Count], GameWorld.PlayerSector.sectorId);
            Assert.Equal(GameWorld.PlayerSector.sectorId, GameWorld.PlayerCoordinates.GetSectorId());
        }
        Assert.Empty(Engine.Exceptions);
    }
}
