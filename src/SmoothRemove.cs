/*
 * Fades out an effect object before it is removed. Start stops its particle systems and records
 * the normal light intensity, scale, trail times and flare scale. Each frame these are scaled by a
 * ratio that falls from 1 to 0 over minLife. Once minLife has passed and no particle system is
 * alive, it restores the recorded values, invokes OnRemoveComplete and removes only this
 * component; with no callback set it destroys the whole object instead. Disabling the object also
 * restores the values and removes the component.
 */
using System;
using UnityEngine;

public class SmoothRemove : MonoBehaviour {
    public float minLife = 0.5f;

    public Action OnRemoveComplete {
        get {
            return _onRemoveComplete;
        }
        set {
            _onRemoveComplete = value;
        }
    }

    private ParticleSystem[] particleSystems;
    private TrailRenderer[] trailRenderers;
    private float[] normalTrailTimes;
    private Light _light;
    private float normalLightIntensity;
    private Vector3 normalScale;
    private ProFlare flare;
    private float flareScale;

    private float age = 0.0f;
    private Action _onRemoveComplete;

    void Start() {
        particleSystems = GetComponentsInChildren<ParticleSystem>();

        foreach (ParticleSystem system in particleSystems) {
            system.Stop();
        }

        _light = GetComponentInChildren<Light>();
        if (_light != null) {
            normalLightIntensity = _light.intensity;
        }

        normalScale = transform.localScale;

        trailRenderers = GetComponentsInChildren<TrailRenderer>();
        normalTrailTimes = new float[trailRenderers.Length];
        for (int i = 0; i < trailRenderers.Length; i++) {
            normalTrailTimes[i] = trailRenderers[i].time;
        }

        flare = GetComponentInChildren<ProFlare>();
        if (flare != null) {
            flareScale = flare.GlobalScale;
        }
    }

    void Update() {
        bool alive = false;

        age += Time.deltaTime;

        // With minLife 0.5, an age of 0.2 gives a ratio of 0.6, and the ratio stays 0 after 0.5
        // seconds.
        float ratio = Mathf.Clamp(1 - (age / minLife), 0, 1);

        if (_light != null) {
            _light.intensity = normalLightIntensity * ratio;
        }

        transform.localScale = new Vector3(normalScale.x * ratio, normalScale.y * ratio, normalScale.z * ratio);

        for (int i = 0; i < trailRenderers.Length; i++) {
            trailRenderers[i].time = normalTrailTimes[i] * ratio;
        }

        if (flare != null) {
            flare.GlobalScale = flareScale * ratio;
        }

        if (age < minLife) {
            alive = true;
        } else {
            // The particle systems were stopped in Start, so this waits only for particles already
            // emitted to die out.
            foreach (ParticleSystem system in particleSystems) {
                if (system.IsAlive()) {
                    alive = true;
                }
            }
        }

        if (!alive) {
            if (OnRemoveComplete != null) {
                // Values are restored before the callback runs, so the callback sees the object at
                // normal size and brightness.
                Reset();
                OnRemoveComplete.Invoke();
                Destroy(this);
            } else {
                Debug.LogWarning(this + " did not have an OnRemoveComplete action");
                Destroy(gameObject);
            }
        }
    }

    void OnDisable() {
        Reset();
        // Because the component removes itself when disabled, each fade needs a new SmoothRemove.
        Destroy(this);
    }

    public void Reset() {
        if (_light != null) {
            _light.intensity = normalLightIntensity;
        }

        if (particleSystems != null) {
            // Clearing and replaying undoes the Stop that Start applied.
            foreach (ParticleSystem system in particleSystems) {
                system.Clear();
                system.Play();
            }
        }

        // Before Start the normal scale is not read yet, so the scale is left as it is.
        if (normalScale != Vector3.zero) {
            transform.localScale = normalScale;
        }

        if (trailRenderers != null) {
            for (int i = 0; i < trailRenderers.Length; i++) {
                trailRenderers[i].Clear();
                trailRenderers[i].time = normalTrailTimes[i];
            }
        }

        if (flare != null) {
            flare.GlobalScale = flareScale;
        }
    }
}
