using UnityEngine;

/// <summary>
/// Numbered by hundreds per group; order of values here does not follow the numbers.
/// </summary>
public enum TeamId
{
    NEUTRAL = 0,

    // Default blockade teams
    OBSTACLE = 100,
    PLAYER = 200,

    // Neutral
    STARCOM = 300,

    // Known factions
    CHITIK = 1100,
    SAURID = 1200,

    /// <summary>
    /// Secondary antagonist of entire story.
    /// </summary>
    LEGION = 1500,

    /// <summary>
    /// Opening antagonist that isn't technically hostile. Just seek to cull unfit species. Never heard of them since.
    /// </summary>
    WRAE = 1400,
}
