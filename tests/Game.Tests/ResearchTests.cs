using UnityEngine;
using Xunit;

// The research area at the station: the tech tree's buttons, the details popup, payment, the
// techs' stat effects, the refusals and the techs in a save.
public class ResearchTests
{
    // A new game with the research area open (DevUtil F10 docks; F11 first gives 500 RP if asked).
    static ResearchScreen OpenResearch(bool givePoints)
    {
        Play.NewGame();
        if (givePoints)
            Play.Hold(KeyCode.F11, 0.05f);
        Play.Hold(KeyCode.F10, 0.05f);
        Assert.True(Engine.Click("Research"));
        Engine.Frames(3);
        return Object.FindObjectOfType<ResearchScreen>();
    }

    // Clicks the tech's button, then the popup's Research button; true when that button took the click.
    static bool Research(string techId)
    {
        Assert.True(Engine.Click(techId));
        Engine.Frame();
        bool clicked = Engine.Click("Start Research");
        Engine.Frame();
        return clicked;
    }

    static float Damage()
    {
        return Player.PlayerShip.Turrets.Damage;
    }

    [Fact]
    public void ResearchPaysThePointsAndAppliesTheTechAfterResearchTime()
    {
        ResearchScreen screen = OpenResearch(true);
        float damage = Damage();
        Assert.True(Play.ScreenShows("Research Screen/Points: 500"));

        Assert.True(Engine.Click("PLASMA_DMG_1"));
        Engine.Frame();
        Assert.True(Play.ScreenShows("Details/Name: Plasma Damage I"));
        Assert.True(Play.ScreenShows("Details/Cost: Cost: 40 RP"));
        Assert.True(Engine.Click("Start Research"));
        Engine.Frame();
        Assert.Equal(460, Player.ResearchPoints);
        Assert.True(Play.ScreenShows("Research Screen/Points: 460"));
        Assert.False(Player.PlayerHasTech("PLASMA_DMG_1"));

        Engine.Wait(screen.researchTime + 0.2f);
        Assert.True(Player.PlayerHasTech("PLASMA_DMG_1"));
        Assert.Equal(damage + 5, Damage());
        Assert.True(Play.ScreenShows("PLASMA_DMG_1/Complete/Label: Researched"));
        Assert.True(Play.ScreenShows("Details/Complete: Researched"));
        Assert.Equal(460, Player.ResearchPoints);
        Assert.Empty(Engine.Exceptions);
    }

    // Too few points, a missing prerequisite, and a second research while one runs are refused
    // with nothing paid.
    [Fact]
    public void ResearchIsRefusedWithoutPointsPrerequisiteOrWhileAnotherRuns()
    {
        ResearchScreen screen = OpenResearch(false);
        int points = Player.ResearchPoints;
        Assert.True(points < 40);
        Assert.True(Research("PLASMA_DMG_1"));
        Assert.True(Play.ScreenShows("Start Research/Text: Insufficient RP"));
        Engine.Wait(screen.researchTime + 0.2f);
        Assert.False(Player.PlayerHasTech("PLASMA_DMG_1"));
        Assert.Equal(points, Player.ResearchPoints);
        Assert.True(Play.ScreenShows("Start Research/Text: Research"));

        Play.Hold(KeyCode.F11, 0.05f);
        Assert.False(Research("PLASMA_DMG_2"));
        Assert.True(Play.ScreenShows("Details/Prerequisite: Requires Plasma Damage I"));
        Assert.False(screen.CanResearch(screen.techDetails.TechNode));

        Assert.True(Research("PLASMA_DMG_1"));
        Assert.True(Research("ENGINES_TURBO"));
        Assert.Equal(points + 500 - 40, Player.ResearchPoints);
        Engine.Wait(screen.researchTime + 0.2f);
        Assert.True(Player.PlayerHasTech("PLASMA_DMG_1"));
        Assert.False(Player.PlayerHasTech("ENGINES_TURBO"));
        Assert.Empty(Engine.Exceptions);
    }

    // A load gives back the saved techs and their stat effects: a tech researched after the save
    // is gone, with its effect.
    [Fact]
    public void TechsAndTheirEffectsAreKeptThroughSaveAndLoad()
    {
        ResearchScreen screen = OpenResearch(true);
        float damage = Damage();
        Assert.True(Research("PLASMA_DMG_1"));
        Engine.Wait(screen.researchTime + 0.2f);
        GameManager.QuickSave();
        Assert.True(Research("PLASMA_DMG_2"));
        Engine.Wait(screen.researchTime + 0.2f);
        Assert.Equal(damage + 10, Damage());

        GameManager.QuickLoad();
        Engine.Frames(10);
        Assert.True(Player.PlayerHasTech("PLASMA_DMG_1"));
        Assert.False(Player.PlayerHasTech("PLASMA_DMG_2"));
        Assert.Equal(damage + 5, Damage());
        Assert.Empty(Engine.Exceptions);
    }

    // Each hull size needs the one before and lets the ship take more modules.
    [Fact]
    public void HullSizesAreResearchedInOrderAndGrowTheShip()
    {
        ResearchScreen screen = OpenResearch(true);
        Assert.False(Research("HULL_SIZE_3"));
        Assert.True(Research("HULL_SIZE_2"));
        Engine.Wait(screen.researchTime + 0.2f);
        Assert.True(Research("HULL_SIZE_3"));
        Engine.Wait(screen.researchTime + 0.2f);
        Assert.Equal(16, Player.PlayerShip.Stats.GetStatValue(Stat.MAX_SHIP_SIZE));
        Assert.Empty(Engine.Exceptions);
    }
}
