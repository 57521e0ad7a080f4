// The host's part, as the Unity player does it: load the game's root object, run frames, deliver keyboard
// and mouse from typed commands, show the screen's text.
using System;
using System.Globalization;
using UnityEngine;

class Program
{
    /// <summary>
    /// Invariant culture, so "0.5" reads the same under any locale; bad text throws
    /// FormatException, which Main reports.
    /// </summary>
    static float Number(string s)
    {
        return float.Parse(s, CultureInfo.InvariantCulture);
    }

    static KeyCode Key(string name)
    {
        // Key names match without regard to case, so "space" gives KeyCode.Space; an unknown name
        // throws ArgumentException.
        return (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
    }

    static void Main()
    {
        Engine.LoadRoot("Game");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Runs of spaces collapse, so "press   Space" yields two words; lines starting with #
            // are skipped as comments.
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#"))
                continue;
            try
            {
                switch (words[0])
                {
                    case "frames":
                        Engine.Frames(int.Parse(words[1]));
                        break;
                    case "wait":
                        Engine.Wait(Number(words[1]));
                        break;
                    // The key is down for one frame and up for the next, so both its press and its
                    // release are seen.
                    case "press":
                        Engine.SetKey(Key(words[1]), true);
                        Engine.Frame();
                        Engine.SetKey(Key(words[1]), false);
                        Engine.Frame();
                        break;
                    case "hold":
                        Engine.SetKey(Key(words[1]), true);
                        Engine.Wait(Number(words[2]));
                        Engine.SetKey(Key(words[1]), false);
                        Engine.Frame();
                        break;
                    case "axis":
                        // Every word between the command and the last joins into the axis name,
                        // e.g. "axis Mouse X 0.5" sets "Mouse X" to 0.5.
                        Engine.SetAxis(string.Join(" ", words, 1, words.Length - 2), Number(words[words.Length - 1]));
                        break;
                    case "mouse":
                        Engine.SetMousePosition(new Vector3(Number(words[1]), Number(words[2]), 0f));
                        Engine.Frame();
                        break;
                    case "click":
                        // The name may hold spaces; a frame still runs when no button matches.
                        if (!Engine.Click(string.Join(" ", words, 1, words.Length - 1)))
                            Console.WriteLine("No active, interactable button " + string.Join(" ", words, 1, words.Length - 1));
                        Engine.Frame();
                        break;
                    case "screen":
                        foreach (string text in Engine.ScreenText())
                            Console.WriteLine(text);
                        break;
                    case "quit":
                        return;
                    default:
                        Console.WriteLine("Commands: frames N, wait SECONDS, press KEY, hold KEY SECONDS, axis NAME VALUE, mouse X Y, click NAME, screen, quit");
                        break;
                }
            }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
            {
                // A missing argument, such as "frames" alone, lands here as
                // IndexOutOfRangeException; the loop then reads the next line.
                Console.WriteLine("Bad command: " + line + " (" + e.Message + ")");
            }
        }
    }
}
