/*
 * Development overlay and hotkeys. Every frame it averages recent frame times into an FPS readout.
 * In debug builds it also shows player speed and position and handles keys for thrust, time scale,
 * switching ships, HUD and AI toggles, hailing, spawning, a detection boost, in-memory quicksave
 * and load, killing the player ship, the station menu, free resources and sector jumps. It
 * registers itself as a stat modifier on whichever ship the player controls, so the detection
 * boost follows ship changes.
 */
using UnityEngine;
using UnityEngine.UI;

/**
 * For storing various visible, development-related
 * GameObjects.
 */
public class DevUtil : MonoBehaviour, IStatModifier {

    public Text fpsDisplay;
    public Text playerSpeed;
    public Text playerCoordinates;
    public GameObject testSpawn;

    /// <summary>
    /// Read once in Start to size the sample buffers. Changing it later does not change their
    /// length.
    /// </summary>
    public int sampleSize = 10;
    public bool writeSaves = false;

    private float[] fps1Samples;
    private float[] fps2Samples;
    int fpsIndex;
    GameData quickSave;
    string lastJson;
    Ship playerShip;
    int detectionBoost = 0;

    // Start is called before the first frame update
    void Start() {
        fps1Samples = new float[sampleSize];
        fps2Samples = new float[sampleSize];
    }

    // Update is called once per frame
    void Update() {

        // update the FPS display
        FpsSample();

        // Only the FPS readout runs outside debug builds; everything below is debug-only.
        if (!Debug.isDebugBuild) return;

        // update player speed display
        if (playerShip != Player.PlayerShip) {
            // Moves the modifier registration from the previous ship to the new one, so the boost
            // stays on the ship the player currently controls.
            if (playerShip != null) {
                playerShip.Stats.RemoveStatModifier(this);
            }
            playerShip = Player.PlayerShip;
            if (playerShip != null) {
                playerShip.Stats.AddStatModifier(this);
            }
        }
        if (playerShip != null) {
            playerSpeed.text = "Player Speed: " + playerShip.Rigid.velocity.magnitude;
        }

        if (GameWorld.PlayerCoordinates != null) {
            playerCoordinates.text = "Player Position: " + GameWorld.PlayerCoordinates.DisplayFormat;
        }

        // thruster key
        if (Input.GetKey(KeyCode.C) && Player.PlayerShip != null) {
            Player.PlayerShip.Rigid.AddForce(Player.PlayerShip.transform.forward * 10f, ForceMode.VelocityChange);
        }

        // slow motion button
        if (Input.GetKeyDown(KeyCode.KeypadMinus)) {
            GameManager.unpausedTimeScale *= 0.75f;
            // The factors 0.75 and 1.333 nearly cancel, so a value within 0.1 of 1 snaps to
            // exactly 1. For example, 1 × 0.75 × 1.333 = 0.99975, which becomes 1.
            if (Mathf.Abs(GameManager.unpausedTimeScale - 1f) < 0.1f) GameManager.unpausedTimeScale = 1f;
        }

        // fast forward mode
        if (Input.GetKeyDown(KeyCode.KeypadPlus)) {
            GameManager.unpausedTimeScale *= 1.333f;
            if (Mathf.Abs(GameManager.unpausedTimeScale - 1f) < 0.1f) GameManager.unpausedTimeScale = 1f;
            Debug.Log(GameManager.unpausedTimeScale);
        }

        // target next available ship
        if (Input.GetKeyDown(KeyCode.KeypadEnter)) {
            if (Player.PlayerShip != null) {
                // Cycles through a copy of the active ships, wrapping from the last to the first.
                // If the player ship is not in the list, nothing changes.
                var ships = new System.Collections.Generic.List<Ship>(GameWorld.ActiveShips);
                var index = ships.IndexOf(Player.PlayerShip);
                if (index >= 0) {
                    // set the player ship to the next one available
                    ++index;
                    if (index >= ships.Count) {
                        index = 0;
                    }
                    Player.PlayerShip = ships[index];
                }
            }
        }

        // toggle the HUD
        if (Input.GetKeyDown(KeyCode.F1)) {
            UIManager.ShowHUD = !UIManager.ShowHUD;
        }

        // toggle AI visualization
        if (Input.GetKeyDown(KeyCode.F2)) {
            Manager<TeamManager>.Instance.visualizeAI = !Manager<TeamManager>.Instance.visualizeAI;
        }

        // hail the Station
        if (Input.GetKeyDown(KeyCode.F3)) {
            ConversationManager.OpenConversation(ActorId.STATION, "Channel Open");
        }

        // spawn something
        if (Input.GetKeyDown(KeyCode.F4)) {
            if (testSpawn != null) {
                Instantiate(testSpawn, Player.PlayerPosition, Quaternion.identity,
                    Manager<GameManager>.Instance.transients);
            }
        }

        // dev detection bonus
        if (Input.GetKeyDown(KeyCode.F5)) {
            // Cycles through 0, 500, 1000, 1500 and 2000, then back to 0. GetModifier adds this
            // value to the player ship's DETECTION_RANGE.
            detectionBoost += 500;
            if (detectionBoost > 2000) detectionBoost = 0;
        }

        // quicksave
        if (Input.GetKeyDown(KeyCode.F6)) {
            // The save is held only as JSON in memory, and F7 rebuilds game data from that string.
            quickSave = GameManager.QuickSave();
            lastJson = Manager<GameManager>.Instance.GetSaveJson(quickSave);
            if (writeSaves) {
                CreateGameState(lastJson);
            }
        }

        // quickload
        if (Input.GetKeyDown(KeyCode.F7)) {
            // Returning here skips the rest of Update for this frame, including the later hotkeys.
            if (lastJson == null) return;
            var d = Manager<GameManager>.Instance.GameDataFromJson(lastJson);
            Manager<GameManager>.Instance.LoadFromData(d);
        }

        // kill it
        if (Input.GetKeyDown(KeyCode.F9)) {
            if (Player.PlayerShip != null) {
                Player.PlayerShip.GetModuleAt(HexCoordinates.Origin).Health.Kill();
            }
        }

        // station menu
        if (Input.GetKeyDown(KeyCode.F10)) {
            Manager<UIManager>.Instance.stationScreen.OpenStation();
        }

        // give dev resources
        if (Input.GetKeyDown(KeyCode.F11)) {
            Player.ResearchPoints += 500;
            Player.PlayerShip.Commodities.Adjust(Commodity.TITANIUM, 500);
            Player.PlayerShip.Commodities.Adjust(Commodity.NEUTRONIUM, 500);
            Player.PlayerShip.Commodities.Adjust(Commodity.ADAMANTINE, 500);
            Player.PlayerShip.Commodities.Adjust(Commodity.GOLD, 500);
            Player.PlayerShip.Commodities.Adjust(Commodity.PLATINUM, 500);
            Player.PlayerShip.Commodities.Adjust(Commodity.YTTRIUM, 500);
            Player.PlayerShip.Commodities.Adjust(Commodity.CHIRALITE, 500);
            Player.PlayerShip.Commodities.Adjust(Commodity.COBALT_60, 500);
            TechnologyManager.AddTech(Player.Team, TechnologyManager.GetTech("_DEV_CHEAT"));
        }

        if (Input.GetKeyDown(KeyCode.F12)) {
            var gameData = GameManager.GameData;
            var currentId = GameWorld.PlayerSector.sectorId;
            var index = -1;

            // If the sector id is not found, index stays at -1. That passes the bound check and
            // selects sectors[0]. The last sector also wraps to the first: with 3 sectors at index
            // 2, 2 < 2 fails and sectors[0] is chosen.
            for (var i = 0; i < gameData.sectors.Count; ++i) {
                if (gameData.sectors[i].sectorId == currentId) {
                    index = i;
                    break;
                }
            }

            string nextId = "";
            if (index < gameData.sectors.Count - 1) {
                nextId = gameData.sectors[index + 1].sectorId;
            } else {
                nextId = gameData.sectors[0].sectorId;
            }

            Debug.Log("Jumping from " + currentId + " to " + nextId);
            GameWorld.PlayerCoordinates = SuperCoordinates.FromSectorId(nextId);
        }
    }

    void FpsSample() {
        // Ring buffer: the write index wraps before use, so each frame overwrites the oldest
        // sample.
        if (fpsIndex >= fps1Samples.Length) {
            fpsIndex = 0;
        }

        fps1Samples[fpsIndex] = Time.unscaledDeltaTime;
        fps2Samples[fpsIndex] = Manager<GameTaskManager>.Instance.lastFrameTime;
        float timeSum1 = 0;
        float timeSum2 = 0;

        for (int i = 0; i < fps1Samples.Length; ++i) {
            timeSum1 += fps1Samples[i];
            timeSum2 += fps2Samples[i];
        }

        // Average FPS is the sample count divided by the summed frame time. For example, ten
        // frames of 0.02 s sum to 0.2 s, giving 50. Until the buffer fills, unwritten slots count
        // as zero time, so early readings are higher.
        var fps1 = (int)(fps1Samples.Length / timeSum1);
        var fps2 = (int)(fps2Samples.Length / timeSum2);

        ++fpsIndex;

        // The first figure uses unscaled frame time; the second uses GameTaskManager's
        // lastFrameTime.
        if (fpsDisplay != null) fpsDisplay.text = "FPS: " + fps1 + " / " + fps2;
    }

    void CreateGameState(string gameJson) {
    }

    private System.Collections.Generic.List<Stat> modifies;

    /// <summary>
    /// Built once on first call. Only DETECTION_RANGE is reported as modified.
    /// </summary>
    public System.Collections.Generic.List<Stat> GetModifies() {
        if (modifies == null) {
            modifies = new System.Collections.Generic.List<Stat>();
            modifies.Add(Stat.DETECTION_RANGE);
        }
        return modifies;
    }

    public int GetModifier(Stat stat) {
        if (stat == Stat.DETECTION_RANGE) return detectionBoost;
        return 0;
    }

    /// <summary>
    /// The position-dependent form adds nothing.
    /// </summary>
    public int GetModifier(Stat stat, Vector3 coordinates) {
        return 0;
    }
}
