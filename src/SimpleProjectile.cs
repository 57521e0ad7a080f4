/*
 * Projectile that fades its tint alpha and shortens its trail over the last fadeTime seconds of
 * life, and restores both on reuse.
 */
using UnityEngine;
using Sirenix.OdinInspector;

public class SimpleProjectile : Projectile {



    #region Colors
    public Renderer visual;
    public float fadeTime = 0.1f;
    Color _normalColor;
    
    #endregion

    #region Trail
    public TrailRenderer trail;
    float trailTime;

    #endregion

    #region Lights

    public Light _light;

    #endregion

    protected override void Awake() {
        base.Awake();
        // The base colour is read once from the material's _TintColor, and Recommission writes it
        // back.
        _normalColor = visual.material.GetColor("_TintColor");
        if(trail != null) {
            trailTime = trail.time;
            trail.Clear();
        }
    }

    protected override void Update() {
        base.Update();
        if(Age > maxLife - fadeTime) {
            // Example: maxLife 2 and fadeTime 0.1. At age 1.95, alphaPercent is 0.5, which halves
            // the alpha and the trail time.
            float alphaPercent = (maxLife - Age) / fadeTime;
            Color fadedColor = _normalColor;
            fadedColor.a = fadedColor.a * alphaPercent;
            visual.material.SetColor("_TintColor", fadedColor);
            
            if(trail != null) {
                trail.time = trailTime * alphaPercent;
            }
        }
    }

    public override void Recommission() {
        base.Recommission();
        visual.material.SetColor("_TintColor", _normalColor);
        if(trail != null) {
            trail.time = trailTime;
            // Clearing removes trail points left from the previous flight.
            trail.Clear();
        }
    }
}
