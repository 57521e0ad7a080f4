using UnityEngine;

/**
 * FlareLight scales a ProFlare effect based on the intensity of a
 * light source.
 */
public class FlareLight : MonoBehaviour {

    public UnityEngine.Light sourceLight;

    ProFlare _flare;
    float scale;
    float startFlareScale;
    float startLightIntensity;
    
    // Awake is called before the first frame update
    private void Awake() {
        _flare = GetComponent<ProFlare>();
        startFlareScale = _flare.GlobalScale;
        // The light's intensity at Awake is the reference; if it is zero the scale divides by
        // zero.
        startLightIntensity = sourceLight.intensity;
        scale = startFlareScale;
    }

    // Update is called once per frame
    void Update() {
        // Flare scales in proportion to the light, e.g. light at half its start intensity halves
        // the flare.
        scale = sourceLight.intensity / startLightIntensity * startFlareScale;
        _flare.GlobalScale = scale;
    }
}
