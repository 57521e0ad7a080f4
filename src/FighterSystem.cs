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

            // The index wraps lazily because the module list can shrink between launches.
            if (moduleIndex >= modules.Count) {
                moduleIndex = 0;
            }

            // The launch goes to the next module in turn, even if that module has no wave ready,
            // because WavesReady only counts ready modules across the system.
            FighterModule module = modules[moduleIndex];

            module.LaunchWave(target);
            moduleIndex++;

            return true;
        }
        return false;
    }
}
