/*
 * Decides what the player can detect. Apparent distance divides real distance by 2^visibility.
 * Ship sight compares detection range against apparent distance, and map detection does the same
 * after converting map coordinates back to world units. It also keeps a list of visibility
 * modifiers summed by distance and pruned each frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class VisibilityManager : Manager<VisibilityManager>
{
    public List<IVisibilityModifier> visibilityModifiers = new List<IVisibilityModifier>();


    /// <summary>
    /// A duplicate is logged and not added again.
    /// </summary>
    public static void RegisterModifier(IVisibilityModifier modifier)
    {
        if (Instance.visibilityModifiers.Contains(modifier))
            Debug.LogWarning("Duplicate modifier: " + modifier);
        else
            Instance.visibilityModifiers.Add(modifier);
    }

    /// <summary>
    /// Sums the contributions of modifiers whose persistent exists and is active; with none, the
    /// result is 0.
    /// </summary>
    public static float GetModifierAt(Vector3 position)
    {
        float modifier = 0f;
        foreach (IVisibilityModifier mod in Instance.visibilityModifiers)
        {
            if (mod.Persistent == null || !mod.Persistent.gameObject.activeInHierarchy)
                continue;

            float distance = Vector3.Distance(position, mod.Persistent.Position);
            modifier += mod.GetModifierAt(distance);
        }

        return modifier;
    }

    /// <summary>
    /// Seen only when apparent visibility exceeds 1; without a player ship, nothing is seen.
    /// </summary>
    public static bool CanPlayerSee(Visible visible)
    {
        if (Player.PlayerShip == null)
            return false;

        float appVis = GetApparentVisibility(Player.PlayerShip, visible);

        if (appVis > 1f)
            return true;
        else
            return false;
    }

    public static bool CanShipSee(Ship ship, Visible visible)
    {
        float appVis = GetApparentVisibility(ship, visible);

        if (appVis > 1f)
            return true;
        else
            return false;
    }

    /// <summary>
    /// Multiplying the map distance by SECTOR_SIZE converts it to world units. Anything within 1
    /// unit counts as seen. Detection range defaults to 1 without a player ship, and nothing is
    /// seen without player coordinates.
    /// </summary>
    public static bool IsMapVisible(Vector3 subjectMapCoord, float subjectVisibility)
    {
        float detectionMaxDistance = 1f;
        if (Player.PlayerShip != null)
            detectionMaxDistance = Player.PlayerShip.Stats.GetStatValue(Stat.DETECTION_RANGE);

        if (GameWorld.PlayerCoordinates != null)
        {
            float distance = Vector3.Distance(GameWorld.PlayerCoordinates.MapCoordinates, subjectMapCoord) * SuperCoordinates.SECTOR_SIZE;

            if (distance < 1f)
                return true;

            float appDist = GetApparentDistance(distance, subjectVisibility);
            if (appDist < detectionMaxDistance)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Returns detection range divided by apparent distance. For example, range 1000, distance 4000
    /// and visibility 1 give 2000 apparent and a ratio of 0.5, which is not seen. An apparent
    /// distance under 1 returns MaxValue.
    /// </summary>
    public static float GetApparentVisibility(Ship viewer, Visible visible)
    {
        if (visible == null)
            return 0f;

        if (!visible.gameObject.activeInHierarchy)
            return 0f;

        if (viewer == null)
            return 0f;

         float detectionRange = viewer.Stats.GetStatValue(Stat.DETECTION_RANGE);
        float distance = Vector3.Distance(viewer.Position, visible.transform.position);

        float apparentDistance = GetApparentDistance(distance, visible.Visibility);
        if (apparentDistance < 1f)
            return float.MaxValue;

        return detectionRange / apparentDistance;
    }

    /// <summary>
    /// Visibility 0 keeps the distance; each +1 halves it and each -1 doubles it.
    /// </summary>
    public static float GetApparentDistance(float distance, float visibility)
    {
        return distance / Mathf.Pow(2f, visibility);
    }

    // Update is called once per frame
    void Update()
    {
        // Unity's == treats destroyed objects as null, so modifiers whose persistent was destroyed
        // are dropped too.
        Instance.visibilityModifiers.RemoveAll(item => item.Persistent == null);
    }

    public override void Init()
    {
        
    }
}
