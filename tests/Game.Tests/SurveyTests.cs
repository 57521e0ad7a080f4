/*
 * Drives scans, survey landings and anomaly conversations on the starting planets, plus lightning
 * in the storm sector, and checks research points, resources, lore and screen text. Land chains
 * the steps every landing needs: X to scan, three seconds for the scan, X again to launch, then
 * the anomaly's opening line and Continue. Because text is typed out, Shows polls the screen
 * instead of checking once. The landing tests rely on the Ancient Ruins anomaly's first line
 * showing only while it has no visits.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class SurveyTests
{
    // True once the text is on screen (lines are typed out), within 10 seconds.
    static bool Shows(string text)
    {
        // This makes up to 20 checks half a second apart, 10 seconds in all. The final check after
        // the loop gives the result, so text that appears during the last wait still counts.
        for (int i = 0; i < 20 && !Play.ScreenShows(text); i++)
            Engine.Wait(0.5f);
        return Play.ScreenShows(text);
    }

    // Scans, launches the lander and waits for the anomaly's first line on the survey panel.
    static void Land()
    {
        Play.Press(KeyCode.X);
        Engine.Wait(3);
        Play.Press(KeyCode.X);
        Assert.True(Play.ScreenShows("Xeno Prime: Surface anomaly detected"));
        Assert.True(Shows("The survey team sets down among broken towers"));
        Assert.True(Engine.Click("Continue"));
        Engine.Frames(5);
    }

    [Fact]
    public void ScanGrantsTheAnomalysDiscoveryOnceAndABarrenPlanetNothing()
    {
        Play.NewGame();
        PlanetInteractable planet = Play.MoveTo("XENO_START_PLANET_1").GetComponent<PlanetInteractable>();
        Assert.True(Play.ScreenShows("Xeno Prime: Unsurveyed"));
        Assert.True(Play.ScreenShows("Press 'X' to Scan"));
        int points = Player.ResearchPoints;

        Play.Press(KeyCode.X);
        // The scan effect exists right after X and is gone after three seconds, when the scan has
        // finished.
        Assert.NotNull(Object.FindObjectOfType<ScanEffect>());
        Engine.Wait(3);
        Assert.Null(Object.FindObjectOfType<ScanEffect>());
        Assert.True(planet.IsScanned);
        Assert.True(Play.ScreenShows("Discovery: Ancient Ruins"));
        Assert.Equal(points + 50, Player.ResearchPoints);
        Assert.True(Play.ScreenShows("Press 'X' to launch survey team"));

        // Scanned again (as a loaded save with the scan lost would be): the discovery is not paid twice.
        planet.IsScanned = false;
        Play.Press(KeyCode.X);
        Engine.Wait(3);
        Assert.True(planet.IsScanned);
        Assert.Equal(points + 50, Player.ResearchPoints);

        // The gas giant carries no anomaly and can't be landed on: its scan finds nothing and X sends no lander.
        Play.MoveTo("XENO_START_PLANET_2");
        points = Player.ResearchPoints;
        Play.Press(KeyCode.X);
        Engine.Wait(3);
        Assert.True(Play.ScreenShows("Xeno Major: Scan Complete"));
        Assert.True(Play.ScreenShows("Surface Landing Impossible"));
        // On a landable planet, X a second time would launch the lander; here it must not.
        Play.Press(KeyCode.X);
        Engine.Frames(10);
        Assert.Null(Object.FindObjectOfType<SurveyLander>());
        Assert.Equal(points, Player.ResearchPoints);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void SurveyRunsTheAnomalysConversationGivesResourcesAndCompletes()
    {
        Play.NewGame();
        PlanetInteractable planet = Play.MoveTo("XENO_START_PLANET_1").GetComponent<PlanetInteractable>();
        PlanetSurveyArgs surveyed = null;
        // surveyed stays null if the event never fires, and reading its anomaly then throws
        // instead of failing an assertion.
        System.EventHandler<PlanetSurveyArgs> onSurvey = (s, a) => surveyed = a;
        GameEventManager.PlanetSurveyEvent += onSurvey;
        try
        {
            Land();
        }
        finally
        {
            // Unsubscribing in finally keeps the handler off the static event for later tests,
            // even when Land fails.
            GameEventManager.PlanetSurveyEvent -= onSurvey;
        }
        Assert.Equal("Ancient Ruins", surveyed.anomaly.name);
        Assert.Equal(GameManager.GameContext.MODAL_DIALOG, GameManager.Context);
        Assert.True(Play.ScreenShows("Study the glyphs."));
        Assert.True(Engine.Click("Salvage the plating."));
        Assert.True(Shows("The team strips the towers"));
        Assert.Equal(20, Player.GetResourceQty(Commodity.TITANIUM));
        // Platinum is given as a range, so only the bounds are fixed.
        Assert.InRange(Player.GetResourceQty(Commodity.PLATINUM), 5, 10);
        Assert.True(Play.ScreenShows("Value: 20"));

        Assert.True(Engine.Click("Continue"));
        Engine.Wait(1);
        Assert.False(Play.ScreenShows("The team strips the towers"));
        Assert.True(Play.ScreenShows("Xeno Prime: Survey complete"));
        Assert.True(planet.IsExplored);
        // visits counts finished surveys; the load test relies on it going back to the saved
        // value.
        Assert.Equal(1, planet.anomaly.visits);
        // The lander flies back to the ship and is gone; X on a surveyed planet sends no other.
        for (int i = 0; i < 15 && Object.FindObjectOfType<SurveyLander>() != null; i++)
            Engine.Wait(1);
        Assert.Null(Object.FindObjectOfType<SurveyLander>());
        Play.Press(KeyCode.X);
        Engine.Frames(10);
        Assert.Null(Object.FindObjectOfType<SurveyLander>());
        Assert.Equal(GameManager.GameContext.IN_GAME, GameManager.Context);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheGlyphsTellLoreAndLogItAndASecondVisitBranchesOnWhatIsKnown()
    {
        Play.NewGame();
        PlanetInteractable planet = Play.MoveTo("XENO_START_PLANET_1").GetComponent<PlanetInteractable>();
        Land();
        int points = Player.ResearchPoints;
        Assert.True(Engine.Click("Study the glyphs."));
        Engine.Frames(5);
        Assert.True(LoreManager.PlayerKnows(Lore.SAURID_KNOWN));
        // The glyphs pay 25 research points on the first visit only; after the second visit below,
        // the total is still the same +25.
        Assert.Equal(points + 25, Player.ResearchPoints);
        Assert.True(GameWorld.GetPersistent("XENO_START_GATEWAY").HasPlayerDiscovered);
        Assert.Contains(Manager<LogManager>.Instance.logItems, item => item.text == "Ancient ruins: the Saurid built them");
        Assert.True(Play.ScreenShows("Ancient ruins: the Saurid built them"));
        Assert.True(Engine.Click("Continue"));
        Engine.Wait(1);
        Assert.True(Play.ScreenShows("Xeno Prime: Survey complete"));

        // The same anomaly met again, now visited and with the lore known, takes the other branches.
        AnomalyManager.OpenAnomaly(planet.anomaly);
        Assert.True(Shows("another field of broken towers"));
        Assert.True(Engine.Click("Continue"));
        Engine.Frames(5);
        Assert.True(Engine.Click("Study the glyphs."));
        Assert.True(Shows("More Saurid writing"));
        Assert.Equal(5, Player.GetResourceQty(Commodity.ADAMANTINE));
        Assert.Equal(points + 25, Player.ResearchPoints);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ALoadTakesTheAnomalyBackToTheVisitsOfTheSave()
    {
        Play.NewGame();
        Play.MoveTo("XENO_START_PLANET_1");
        // The game is saved before landing, while the anomaly has no visits.
        Play.Press(KeyCode.F6);
        Land();
        Assert.True(Engine.Click("Salvage the plating."));
        Assert.True(Shows("The team strips the towers"));
        Assert.True(Engine.Click("Continue"));
        for (int i = 0; i < 15 && Object.FindObjectOfType<SurveyLander>() != null; i++)
            Engine.Wait(1);

        Play.Press(KeyCode.F7);
        Engine.Wait(1);
        Play.MoveTo("XENO_START_PLANET_1");
        // Land asserts the first-visit opening line, which a second visit replaces with another
        // field of broken towers, so it passes only if F7 reset visits to the save's zero.
        Land();
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void LightningInTheStormSectorDamagesAModuleAndGrantsItsDiscovery()
    {
        Play.NewGame();
        SuperCoordinates here = GameWorld.PlayerCoordinates;
        // The jump is to the sector at (0, 1, 0, 0) of the current universe, where a
        // LightningStorm must exist.
        Player.JumpToSuperCoordinates(new SuperCoordinates(here.universe, 0, 1, 0, 0));
        Engine.Frames(5);
        LightningStorm storm = Object.FindObjectOfType<LightningStorm>();
        Assert.NotNull(storm);
        int points = Player.ResearchPoints;
        // Health is totalled over all modules, so damage to any one module shows as a drop.
        float health = Player.PlayerShip.Modules.Sum(m => m.Health.current);

        // The ship is put where the next bolt appears, before it strikes.
        var seen = new HashSet<Lightning>(Object.FindObjectsOfType<Lightning>());
        Lightning bolt = null;
        // Polls one frame at a time, up to 500 frames, for a bolt that isn't in seen.
        for (int i = 0; i < 500 && bolt == null; i++)
        {
            Engine.Frame();
            bolt = Object.FindObjectsOfType<Lightning>().FirstOrDefault(l => !seen.Contains(l));
        }
        Assert.NotNull(bolt);
        // The ship goes ten units along x from the bolt; half a second later the strike must have
        // cost health.
        Player.PlayerShip.transform.position = bolt.transform.position + new Vector3(10, 0, 0);
        Engine.Wait(0.5f);
        Assert.True(Player.PlayerShip.Modules.Sum(m => m.Health.current) < health);
        Assert.True(Play.ScreenShows("Discovery: Lightning Storm"));
        Assert.Equal(points + 30, Player.ResearchPoints);
        Assert.Empty(Engine.Exceptions);
    }
}
