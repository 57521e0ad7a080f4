using UnityEngine;

/// <summary>
/// When a piece of interface or log information is shown and when it drops away.
/// </summary>
public enum UIVisibility
{
    /// <summary>
    /// Some information is imporant to gathering additional context in the logs and missions. It is expected to drop
    /// when the status of gameplay or the fact of information has been superceded.
    /// 
    /// For example, a mission description would disappear because the goals of a mission were achieved and new goals
    /// of a new mission have taken its place.
    /// </summary>
    OnlyDuringContent,

    /// <summary>
    /// Some information is important to gathering additional context in the logs and missions. It is expected to drop
    /// when the status of gameplay or the fact of information has been superceded.
    /// 
    /// For example, a mission description would disappear because the goals of a mission were achieved and new goals
    /// of a new mission have taken its place.
    /// </summary>
    UntilSuperceded,


    /// <summary>
    /// Some information is important enough to always be represented after it has come into play, and should remain
    /// for the duration of gameplay.
    /// 
    /// For example, the ship repair button is useful to repair the hull from the beginning--your hull may take damage
    /// at any point after the tutorial. The player won't want to turn it off.
    /// </summary>
    AlwaysOnceShown,


    /// <summary>
    /// Some information is important enough to be represented before it applies. This may be due to limited screen
    /// room or user preference. Usually, it's because it's something the player has expressed an interest in
    /// controlling.
    /// 
    /// For example, the ship repair button is useful to repair the hull from the beginning--your hull may take damage
    /// at any point after the tutorial. It takes up too much room while sensors are so valuable in visual near the
    /// entrance of the game while repairs are useless.
    /// </summary>
    AlwaysFromStart,
}
