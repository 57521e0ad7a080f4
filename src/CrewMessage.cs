using System;
using UnityEngine;

/// <summary>
/// A message from a crew member shown by UIManager.CrewMessage; it clears itself after duration
/// seconds, or waits for the player to continue when continueAction is set.
/// </summary>
[Serializable]
public class CrewMessage {

    public string title;
    [TextArea(2, 4)]
    public string text;
    public Crew crew;
    // seconds shown; 0 or less stays until replaced or cleared
    public float duration = 8;
    public Sprite portrait;
    // a short line under the text, e.g. a reward
    public string subtext;

    /// <summary>
    /// Run when the player presses continue; set by Mission.ShowCrewMessage, never saved.
    /// </summary>
    [NonSerialized]
    public Action continueAction;

    public CrewMessage() {
    }

    public CrewMessage(string title, string text, Crew crew, float duration, Sprite portrait, string subtext) {
        this.title = title;
        this.text = text;
        this.crew = crew;
        this.duration = duration;
        this.portrait = portrait;
        this.subtext = subtext;
    }

    public override string ToString() {
        return crew + " - " + title + ": " + text;
    }
}
