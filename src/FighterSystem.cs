/*
 * Counts the fighter modules with a wave ready each frame and launches waves by taking turns
 * across the modules.
 */
using UnityEngine;

public class FighterSystem : ShipSystem<FighterModule> {

    public int WavesReady {
        get {
            return _wavesReady;
        }
    }

    private int _wavesReady = 0;
    private int moduleIndex = 0;

    void Update() {
        _wavesReady = 0;
        foreach (FighterModule module in modules) {
            if (module.WaveReady) {
                _wavesReady++;
            }
        }
    }

    public bool LaunchWave(Ship target) {
        if (WavesReady > 0) {

            // The index wraps here because it can run one past the last module, or the list can
            // shrink on refresh.
            if (moduleIndex >= modules.Count) {
                moduleIndex = 0;
            }

            // The launch goes to the next module in turn that has a wave ready.
            for (int i = 0; i < modules.Count && !modules[moduleIndex].WaveReady; i++) {
                moduleIndex = (moduleIndex + 1) % modules.Count;
            }
            FighterModule module = modules[moduleIndex];

            module.LaunchWave(target);
            // Stepping past the module that just launched makes the next launch start from the
            // following module.
            moduleIndex++;

            return true;
        }
        return false;
    }
}
