using UnityEngine;

/**
 * Called to destroy a GameObject after a certain time
 */
public class EffectFade : MonoBehaviour {
    
    public float duration = 1f;
    Light _light;   // some destrution effects include a light
    float intensity;
    float elapsed = 0f;

    // Start is called before the first frame update
    void Start() {
        _light = GetComponentInChildren<Light>();
        if(_light != null) {
            intensity = _light.intensity;
        }

        // stop all children particle systems
        var systems = GetComponentsInChildren<ParticleSystem>();
        foreach(var system in systems) {
            // Stops emission but existing particles live on until the object is destroyed.
            system.Stop();
        }
    }

    // Update is called once per frame
    void Update() {
        // Destroy is called one frame after elapsed reaches duration; a zero duration destroys on
        // the first frame.
        if(elapsed < duration) {
            elapsed += Time.deltaTime;
        } else {
            Destroy(gameObject);
        }

        // Light fades linearly, e.g. halfway through the duration it is at half intensity.
        float ratio = Mathf.Clamp(1f - (elapsed / duration), 0f, 1f);

        if(_light != null) {
            _light.intensity = intensity * (ratio);
        }
    }
}
