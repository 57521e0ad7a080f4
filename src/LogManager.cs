using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Log entries about events in the game world. 
/// </summary>
public class LogManager : Manager<LogManager> {

    // all logged news items
    public List<LogItem> logItems = new List<LogItem>();

    /// <summary>
    /// Factory function for creaing log items
    /// </summary>
    public static void AddItem(string news, LogType type = LogType.CAPTAIN) {
        LogItem item = new LogItem();
        item.type = type;
        // GameTime is truncated to whole seconds.
        item.timestamp = (int) GameManager.GameTime;
        item.text = news;
        Instance.logItems.Add(item);
        // Listeners are told after the item is stored, so they can already find it in logItems.
        GameEventManager.LogItem(item);
    }
}

[System.Serializable]
public class LogItem {
    // time the notice was made, in seconds
    public int timestamp;
    // the actual text of the thing that was logged
    [TextArea(2, 4)]
    public string text;
    // category of the notice
    public LogType type = LogType.STATION;
}
