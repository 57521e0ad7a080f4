/*
 * Exposes game actions to dialogue Lua scripts. OnEnable registers public methods by name as Lua
 * functions that read and change missions, lore, discovered objects, the player ship's
 * commodities, technology and the log. ConversationManager calls StartInteraction before starting
 * a conversation. That call records the panel container where Give and Take add CommodityDelta
 * entries and clears entries left from earlier dialogues.
 */
using UnityEngine;
using PixelCrushers.DialogueSystem;

/**
 * Handles shared LUA functions across multiple managers
 */
public class SharedLUAUtil : Manager<SharedLUAUtil> {

    public static void StartInteraction(RectTransform resourceContainer) {

        // Kept for later Give and Take calls. Destroy takes effect at the end of the frame, so the
        // old children remain until then.
        Instance.resourceContainer = resourceContainer;
        // Destroy any children
        foreach (Transform child in resourceContainer) {
            GameObject.Destroy(child.gameObject);
        }

        DialogueLua.SetVariable("playerName", Manager<Player>.Instance.playerName);
        DialogueLua.SetVariable("shipName", Manager<Player>.Instance.shipName);
    }

    private void OnEnable() {
        Debug.Log("Registering LUA functions");
        // Names are looked up by reflection, so each string must match a public method of this
        // class; renaming that method breaks the Lua function.
        Lua.RegisterFunction("ActivateMission", this,
            typeof(SharedLUAUtil).GetMethod("ActivateMission"));

        Lua.RegisterFunction("GetMissionState", this,
            typeof(SharedLUAUtil).GetMethod("GetMissionState"));

        Lua.RegisterFunction("GetMissionFlag", this,
            typeof(SharedLUAUtil).GetMethod("GetMissionFlag"));

        Lua.RegisterFunction("SetMissionFlag", this,
            typeof(SharedLUAUtil).GetMethod("SetMissionFlag"));

        Lua.RegisterFunction("MarkDiscovered", this,
            typeof(SharedLUAUtil).GetMethod("MarkDiscovered"));

        Lua.RegisterFunction("PlayerKnows", this,
            typeof(SharedLUAUtil).GetMethod("PlayerKnows"));

        Lua.RegisterFunction("TellPlayer", this,
            typeof(SharedLUAUtil).GetMethod("TellPlayer"));

        Lua.RegisterFunction("Give", this,
            typeof(SharedLUAUtil).GetMethod("Give"));

        Lua.RegisterFunction("GiveRange", this,
            typeof(SharedLUAUtil).GetMethod("GiveRange"));

        Lua.RegisterFunction("GetResources", this,
            typeof(SharedLUAUtil).GetMethod("GetResources"));

        Lua.RegisterFunction("Take", this,
            typeof(SharedLUAUtil).GetMethod("Take"));

        Lua.RegisterFunction("TakeRange", this,
            typeof(SharedLUAUtil).GetMethod("TakeRange"));

        Lua.RegisterFunction("GivePlayerTech", this,
            typeof(SharedLUAUtil).GetMethod("GivePlayerTech"));

        Lua.RegisterFunction("Log", this,
            typeof(SharedLUAUtil).GetMethod("Log"));

        Lua.RegisterFunction("LuaDebug", this,
            typeof(SharedLUAUtil).GetMethod("LuaDebug"));
    }

    public void ActivateMission(string missionId) {
        var mission = MissionManager.GetMission(missionId);

        if(mission == null) {
            Debug.LogWarning("No such mission: " + missionId);
        } else {
            // Only an UNSTARTED mission is activated. Repeat calls from a script only log a
            // warning.
            if(mission.CurrentState == Mission.State.UNSTARTED) {
                mission.Activate();
            } else {
                Debug.LogWarning("Mission already activated");
            }
        }
    }

    public string GetMissionState(string missionId) {
        var mission = MissionManager.GetMission(missionId);

        string result;

        if (mission == null) {
            Debug.LogWarning("No such mission: " + missionId);
            // Scripts receive "ERROR" for an unknown mission and otherwise the state enum's name,
            // such as UNSTARTED.
            result = "ERROR";
        } else {
            result = mission.CurrentState.ToString();
        }

        return result;
    }

    public bool GetMissionFlag(string missionId, string flag) {

        var mission = MissionManager.GetMission(missionId);

        bool result;

        if (mission == null) {
            Debug.LogWarning("No such mission: " + missionId);
            result = false;
        } else {
            // An unknown mission reads as the flag not being set.
            result = mission.missionFlags.Contains(flag);
        }

        return result;
    }

    public void SetMissionFlag(string missionId, string flag) {

        var mission = MissionManager.GetMission(missionId);

        if (mission == null) {
            Debug.LogWarning("No such mission: " + missionId);
            return;
        }

        mission.missionFlags.Add(flag);
    }

    public void MarkDiscovered(string persistentId) {
        GameWorld.MarkDiscovered(persistentId);
    }

    /// <summary>
    /// Shares LoreManager with AlienInteractable's met check, so a script can test a team's "_MET"
    /// entry.
    /// </summary>
    public bool PlayerKnows(string loreId) {
        return LoreManager.PlayerKnows(loreId);
    }

    public void TellPlayer(string loreId) {
        LoreManager.TellPlayer(loreId);
    }

    public double GetResources(string commodity) {
        // Enum.Parse is case-sensitive and throws on a name that is not a Commodity member. The
        // player ship must exist.
        Commodity enumVal = (Commodity)System.Enum.Parse(
            typeof(Commodity), commodity);

        return Player.PlayerShip.Commodities.GetCurrent(enumVal);
    }

    public void Give(string commodity, double amount) {
        // Negative amounts are clamped to 0, so Give cannot remove anything. The int cast
        // truncates, so 2.7 gives 2.
        if (amount < 0d) amount = 0d;
        Commodity enumVal = (Commodity)System.Enum.Parse(
            typeof(Commodity), commodity);

        var quantity = (int)amount;

        Player.PlayerShip.Commodities.Adjust(enumVal, quantity);

        // resource change UI
        if (amount != 0d && resourceContainer != null && commodityDeltaPrefab != null) {
            var delta = Instantiate(commodityDeltaPrefab, resourceContainer, false);
            delta.Quantity = new CommodityQuantity(enumVal, quantity);       
        }
    }

    public void GiveRange(string commodity, double min, double max) {
        // The float range includes both ends and is rounded to a whole amount. For example, min 10
        // and max 20 drawing 14.6 gives 15.
        var amount = Mathf.Round(UnityEngine.Random.Range((float)min, (float)max));
        this.Give(commodity, amount);
    }

    public void Take(string commodity, double amount) {
        if (amount < 0d) amount = 0d;
        // Negative input is clamped to 0 first, then negated for Adjust. So Take with 5 passes -5,
        // and the UI entry shows a negative change.
        var quantity = (int)-amount;

        Commodity enumVal = (Commodity)System.Enum.Parse(
            typeof(Commodity), commodity);

        Player.PlayerShip.Commodities.Adjust(enumVal, quantity);

        // resource change UI
        if (amount != 0d && resourceContainer != null && commodityDeltaPrefab != null) {
            var delta = Instantiate(commodityDeltaPrefab, resourceContainer, false);
            delta.Quantity = new CommodityQuantity(enumVal, quantity);
        }
    }

    public void TakeRange(string commodity, double min, double max) {
        var amount = Mathf.Round(UnityEngine.Random.Range((float)min, (float)max));
        this.Take(commodity, amount);
    }

    /// <summary>
    /// Gives a technology to the player without any cost.
    /// </summary>
    public void GivePlayerTech(string techId) {
        // An unknown tech id only logs a warning.
        var tech = TechnologyManager.GetTech(techId);

        if(tech == null) {
            Debug.LogWarning("No such tech: " + techId);
        } else {
            TechnologyManager.AddTech(Player.Team, tech);
        }
    }

    public void Log(string news) {
        LogManager.AddItem(news);
    }

    public void LuaDebug(string message) {
        Debug.Log("From LUA: " + message);
    }

    /// <summary>
    /// Set by StartInteraction and kept between dialogues until the next call.
    /// </summary>
    public RectTransform resourceContainer;
    public CommodityDelta commodityDeltaPrefab;
}
