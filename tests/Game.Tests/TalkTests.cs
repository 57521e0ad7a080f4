/*
 * Drives hails and dialogue choices with simulated keys and clicks, and checks what each choice
 * changes in dispositions, missions, lore and resources. Talk and Hail each wait two seconds so
 * that typed lines finish before the next screen check. AssertClosed is the shared end of every
 * conversation: the panel is hidden, the context is back to IN_GAME, and the time scale is back at
 * 1.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Conversations through the real dialogue panel and database: the station by F3, the Chitik hive by X.
public class TalkTests
{
    // Lets the teletype finish the line.
    static void Talk(string click)
    {
        Assert.True(Engine.Click(click), "no button " + click);
        Engine.Wait(2);
    }

    static void Hail(KeyCode key)
    {
        // A key held for exactly one frame and then released reads as a single press.
        Engine.SetKey(key, true);
        Engine.Frame();
        Engine.SetKey(key, false);
        Engine.Wait(2);
    }

    static bool PanelOpen
    {
        get { return Manager<ConversationManager>.Instance.dialoguePanel.gameObject.activeInHierarchy; }
    }

    /// <summary>
    /// This is the value the refusal test compares with minHailDisposition.
    /// </summary>
    static float Chitik
    {
        get { return TeamManager.GetDisposition(TeamId.CHITIK, TeamId.PLAYER); }
    }

    // Beside the outpost, as flying there would leave the ship, until the hail prompt shows.
    static void ToOutpost()
    {
        Ship outpost = (Ship)GameWorld.GetPersistent("CHITIK_OUTPOST_1");
        // Thirty units short of the outpost along x, close enough for the hail prompt to show
        // after one second.
        Player.PlayerShip.transform.position = outpost.Position + new Vector3(-30, 0, 0);
        Engine.Wait(1);
        Assert.True(Play.ScreenShows("Press 'X' to Hail"));
    }

    static void AssertClosed()
    {
        // The two-second wait lets time ease back up; after it the panel, context and time scale
        // must all be restored.
        Engine.Wait(2);
        Assert.False(PanelOpen);
        Assert.Equal(GameManager.GameContext.IN_GAME, GameManager.Context);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void HailingTheHiveTalksThroughTheMissionsConversationAndItsScriptsMoveDispositionAndMissions()
    {
        Play.NewGame("STATION_CHANNEL");
        // Only log lines written after this point are checked for warnings and errors at the end.
        int logged = Engine.Log.Count;
        var started = new List<string>();
        var ended = new List<string>();
        // Each start is recorded as conversation/actor/team, so the order and participants can be
        // compared at the end.
        System.EventHandler<ConversationArgs> onStart = (s, a) => started.Add(a.conversationId + "/" + a.actorId + "/" + a.teamId);
        System.EventHandler<ConversationArgs> onEnd = (s, a) => ended.Add(a.conversationId);
        GameEventManager.ConversationStartedEvent += onStart;
        GameEventManager.ConversationEndedEvent += onEnd;
        try
        {
            Mission contact = MissionManager.GetMission("CHITIK_CONTACT");
            Hail(KeyCode.F3);
            Talk("Continue");
            // Asking for news is what activates CHITIK_CONTACT.
            Talk("Any news?");
            Assert.Equal(Mission.State.ACTIVE, contact.CurrentState);
            Talk("Continue");
            AssertClosed();

            ToOutpost();
            Assert.True(Play.ScreenShows("Alien Hive ("));
            float before = Chitik;
            Hail(KeyCode.X);
            Assert.True(Play.ScreenShows("Small ship. You are far from your hive."));
            Assert.Equal(GameManager.GameContext.MODAL_DIALOG, GameManager.Context);
            Assert.Equal(0f, Time.timeScale);
            Talk("Continue");
            // The trade option is only offered after the greeting choice.
            Assert.False(Play.ScreenShows("Will you trade with us?"));
            Talk("We come in peace. Kite Station sends greetings.");
            Assert.Equal(before + 5f, Chitik);
            Talk("Continue");
            Talk("Will you trade with us?");
            Assert.Equal(10, Player.GetResourceQty(Commodity.CHIRALITE));
            Talk("Continue");
            Talk("Farewell.");
            AssertClosed();
            Assert.True(LoreManager.PlayerKnows(Lore.CHITIK_MET));
            Assert.True(TeamManager.GetTeam(TeamId.CHITIK).IsFriend(TeamId.PLAYER));

            // The mission's station conversation outranks the standing channel until it completes it.
            Hail(KeyCode.F3);
            Assert.True(Play.ScreenShows("You made friends with the Chitik?"));
            Talk("Continue");
            Talk("Thank you, Commander.");
            Assert.Equal(Mission.State.COMPLETE, contact.CurrentState);
            Assert.Equal(30, Player.GetResourceQty(Commodity.TITANIUM));
            AssertClosed();
            Hail(KeyCode.F3);
            Assert.True(Play.ScreenShows("Kite Station here."));
            Talk("Continue");
            // Once the mission is complete, the standing channel no longer offers the news
            // question.
            Assert.False(Play.ScreenShows("Any news?"));
            Talk("How do the Chitik regard us?");
            Assert.True(Play.ScreenShows("Warmly, for once."));
            Talk("Continue");
            AssertClosed();

            Assert.Equal(new[] { "Station Channel/STATION/STARCOM", "Chitik First Contact/CHITIK_OUTPOST/CHITIK",
                "Chitik Report/STATION/STARCOM", "Station Channel/STATION/STARCOM" }, started);
            // Every conversation that started also ended, in the same order.
            Assert.Equal(new[] { "Station Channel", "Chitik First Contact", "Chitik Report", "Station Channel" }, ended);
        }
        finally
        {
            // Removed in finally so that a failed assertion doesn't leave these handlers on the
            // static events.
            GameEventManager.ConversationStartedEvent -= onStart;
            GameEventManager.ConversationEndedEvent -= onEnd;
        }
        Assert.DoesNotContain(Engine.Log.Skip(logged), line => line.StartsWith("Warning") || line.StartsWith("Error"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AHiveInsultedBelowMinHailDispositionRefusesTheHailUntilRaisedToIt()
    {
        Play.NewGame("STATION_CHANNEL");
        ToOutpost();
        Team chitik = TeamManager.GetTeam(TeamId.CHITIK);
        // Each insult costs 5, so the loop ends on the first hail that leaves disposition below
        // minHailDisposition.
        while (Chitik >= chitik.minHailDisposition)
        {
            float before = Chitik;
            Hail(KeyCode.X);
            Assert.True(Play.ScreenShows("State your purpose."));
            Talk("Continue");
            Talk("Keep your distance, bug.");
            Assert.Equal(before - 5f, Chitik);
            Talk("Continue");
            AssertClosed();
        }

        Hail(KeyCode.X);
        Assert.False(PanelOpen);
        Assert.True(Play.ScreenShows("CHITIK Hive (Hostile)"));
        Assert.True(Play.ScreenShows("Our hail was ignored"));
        Assert.Equal(GameManager.GameContext.IN_GAME, GameManager.Context);

        // At exactly minHailDisposition the hail is taken.
        chitik.AdjustDisposition(TeamId.PLAYER, chitik.minHailDisposition - Chitik);
        Hail(KeyCode.X);
        Assert.True(PanelOpen);
        Assert.Empty(Engine.Exceptions);
    }
}
