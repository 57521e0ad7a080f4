/*
 * Turns damage particle effects on or off as a ship's health ratio changes. Each effect is enabled
 * once the ratio is at or below its minHealth threshold, and disabled above it.
 */
using System.Collections.Generic; 
using UnityEngine; 
 
/** 
 * For animating ship destruction 
 */ 
public class BurnEffect : MonoBehaviour { 
 
    public List<DamageEffect> damageEffects; 
 
    ParticleSystem.EmissionModule[] emissions; 
    float _ratio; 
     
    public float HealthRatio { 
        set { 
            // An unchanged value skips the loop. Because _ratio starts at 0, a first assignment of
            // 0 leaves every emission as it was configured.
            if (_ratio != value) {
                for (int i = 0; i < damageEffects.Count; ++i) {

                    DamageEffect d = damageEffects[i];
                    ParticleSystem.EmissionModule e = emissions[i];

                    if (value > d.minHealth) {
                        e.enabled = false;
                    } else {
                        e.enabled = true;
                    }
                }
                _ratio = value;
            }
        } 
    } 
 
    void Awake() { 
        // emissions[i] pairs with damageEffects[i], so the list must keep the same length after
        // Awake.
        emissions = new ParticleSystem.EmissionModule[damageEffects.Count]; 
        for(int i = 0; i < damageEffects.Count; ++i) { 
            emissions[i] = damageEffects[i].particleSystem.emission; 
        } 
    } 
} 
