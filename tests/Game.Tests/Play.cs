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

    public static bool ScreenShows(string text)
    {
        return Engine.ScreenText().Any(line => line.Contains(text));
    }
}
