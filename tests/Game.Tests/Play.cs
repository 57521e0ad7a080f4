using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Drives the game as the start does: the root prefab, frames, keys and clicks.
static class Play
{
    public static GameObject Load()
    {
        Engine.Reset();
        GameObject root = Engine.LoadRoot("Game");
        Engine.Frames(5);
        return root;
    }

    // A new game from the start menu, with the help menu that opens on it closed again.
    public static void NewGame()
    {
        Load();
        Assert.True(Engine.Click("New Game"));
        Engine.Wait(3);
        Assert.True(Engine.Click("Close"));
        Engine.Frames(30);
    }

    public static void Hold(KeyCode key, float seconds)
    {
        Engine.SetKey(key, true);
        Engine.Wait(seconds);
        Engine.SetKey(key, false);
        Engine.Frame();
    }

    public static bool ScreenShows(string text)
    {
        return Engine.ScreenText().Any(line => line.Contains(text));
    }
}
