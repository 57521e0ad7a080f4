/*
 * Singleton that updates every backdrop and the lighting overlay in OrderedUpdate. Each backdrop
 * is moved to the game camera. Coloured backdrops get the summed colour of every registered source
 * that is active in the hierarchy, sampled at the backdrop. The overlay sums the lighting sources
 * sampled at the player. Sources register through the static methods and are removed once their
 * GameObject reads null.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

public class EnvironmentManager : Manager<EnvironmentManager>
{
    public List<Backdrop> backdrops;
    public ColoredBackdrop lightingOverlay;
    public Camera gameCamera;

    public List<IColorSource> colorSources = new List<IColorSource>();
    HashSet<IColorSource> lightingColors = new HashSet<IColorSource>();

    public static void RegisterColorSource(IColorSource source)
    {
        // The check means a source that registers twice is counted once; lighting sources get the
        // same from the HashSet.
        if (!Instance.colorSources.Contains(source))
        {
            Instance.colorSources.Add(source);
        }
    }

    public static void RegisterLightingColor(IColorSource source)
    {
        Instance.lightingColors.Add(source);
    }

    public override void Init()
    {
        // Replaces the list, so sources registered before Init are dropped.
        colorSources = new List<IColorSource>();
    }

    public void OrderedUpdate()
    {
        foreach (var backdrop in backdrops)
        {
            backdrop.Reposition(gameCamera);
            if (backdrop is ColoredBackdrop)
            {
                var cumColor = new Color(0, 0, 0, 0);
                foreach (var source in colorSources)
                {
                    if (source == null || source.GameObject == null || !source.GameObject.activeInHierarchy)
                        continue;
                    cumColor += source.GetColorAt(backdrop.transform.position);
                    // Alpha above 1 is set back to 0.9, and later sources can push it up again.
                    if (cumColor.a > 1f)
                    {
                        Debug.LogWarning("Color overflow");
                        cumColor.a = 0.9f;
                    }
                }
                ((ColoredBackdrop)backdrop).UpdateColor(cumColor);
            }
        }

        lightingOverlay.Reposition(gameCamera);
        var lightingColor = new Color(0, 0, 0, 0);
        foreach (var source in lightingColors)
        {
            if (source == null || source.GameObject == null)
                continue;
            lightingColor += source.GetColorAt(Player.PlayerPosition);
        }
        lightingOverlay.UpdateColor(lightingColor);

        // Removal runs after sampling, so a source destroyed this frame is sampled one last time
        // before it goes.
        colorSources.RemoveAll(delegate (IColorSource item) { return item == null || item.GameObject == null; });
        lightingColors.RemoveWhere(delegate (IColorSource item) { return (item == null || item.GameObject == null); });
    }
}
