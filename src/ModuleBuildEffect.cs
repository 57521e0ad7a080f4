/*
 * Animates a module being built. The effect moves to the target cell, the module starts at zero
 * scale, and after buildDelay it grows to full size over 0.25 s. moduleInstance and buildTarget
 * must be set before Start.
 */
using UnityEngine;

public class ModuleBuildEffect : MonoBehaviour {

    public float buildDelay;
    float timer = 0f;

    public ShipGridCell buildTarget;
    public ShipModule moduleInstance;

    void Start()
    {
        if (moduleInstance == null)
        {
            enabled = false;
            return;
        }
        transform.position = buildTarget.transform.position;
        moduleInstance.transform.localScale = new Vector3(0f, 0f, 0f);
        SoundManager.PlayUI(UISound.MODULE_BUILD);
    }

    void Update()
    {
        // A blueprint or a load that rebuilt the ship took the module with it.
        if (moduleInstance == null) { Destroy(gameObject); return; }
        // Unscaled time keeps the animation running even when the time scale is zero.
        timer += Time.unscaledDeltaTime;
        if (timer > buildDelay)
        {
            // With buildDelay 0.5, a timer of 0.6 gives scale 0.4. Full size is reached only if
            // buildDelay is at most 2.25, because the effect is removed at 2.5 s.
            float t = Mathf.Clamp01((timer - buildDelay) * 4f);
            moduleInstance.transform.localScale = new Vector3(t, t, t);
        }
        if (timer > 2.5f)
        {
            Destroy(gameObject);
        }
    }
}
