using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <summary>
/// Short on-screen notices, such as pick-ups and new entries of the game's log; each line drops
/// away after lineDuration seconds.
/// </summary>
public class LogPanel : MonoBehaviour
{
    public TextMeshProUGUI text;
    public int maxLines = 5;
    public float lineDuration = 4f;

    private List<string> lines = new List<string>();
    private List<float> times = new List<float>();

    public void LogItem(string message)
    {
        lines.Add(message);
        times.Add(0);
        // The oldest line goes first when the panel is full.
        while (lines.Count > maxLines)
        {
            lines.RemoveAt(0);
            times.RemoveAt(0);
        }
        Refresh();
    }

    void Awake()
    {
        GameEventManager.LogItemEvent += OnLogItem;
    }

    void OnDestroy()
    {
        GameEventManager.LogItemEvent -= OnLogItem;
    }

    void OnLogItem(object sender, LogItemEventArgs args)
    {
        LogItem(args.item.text);
    }

    void Update()
    {
        bool changed = false;
        for (int i = lines.Count - 1; i >= 0; i--)
        {
            times[i] += Time.unscaledDeltaTime;
            if (times[i] > lineDuration)
            {
                lines.RemoveAt(i);
                times.RemoveAt(i);
                changed = true;
            }
        }
        if (changed)
        {
            Refresh();
        }
    }

    void Refresh()
    {
        text.text = string.Join("\n", lines);
    }
}
