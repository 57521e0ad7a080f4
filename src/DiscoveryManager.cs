/*
 * Loads every Discovery asset under the Discoveries resources folder into a lookup keyed by asset
 * name, and records which ones the player has found. Init must run before GetDiscovery, because
 * the lookup stays null until then. Init loads only once, and later calls keep the existing table.
 * The found set is static, so it outlives any one manager instance.
 */
using System.Collections.Generic;
using UnityEngine;

public class DiscoveryManager : Manager<DiscoveryManager>
{
    /// <summary>
    /// Keyed by the asset's object name, not by its discoveryName text.
    /// </summary>
    static Dictionary<string, Discovery> discoveryLookUp;
    static HashSet<string> playerDiscoveries = new HashSet<string>();

    /// <summary>
    /// Only the first report of a given asset name shows the crew message, plays the sound and
    /// grants research points. Repeats and null do nothing.
    /// </summary>
    public static void PlayerDiscovered(Discovery discovery) {
        if(discovery == null) {
            return;
        }
        if(!playerDiscoveries.Contains(discovery.name)) {
            UIManager.CrewMessage = new CrewMessage("Discovery: " + discovery.discoveryName, discovery.description, Crew.SCIENCE_OFFICER, 8, null, discovery.researchPoints + " Research Points");
            SoundManager.PlayUI(UISound.DISCOVERY);
            Player.ResearchPoints += discovery.researchPoints;
            playerDiscoveries.Add(discovery.name);
        }
    }

    public static Discovery GetDiscovery(string id) {
        Discovery discovery = null;
        discoveryLookUp.TryGetValue(id, out discovery);
        return discovery;
    }

    public static bool HasPlayerDiscovered(Discovery discovery) {
        return playerDiscoveries.Contains(discovery.name);
    }

    public override void Init()
    {
        base.Init();
        if(discoveryLookUp ==  null) {
            discoveryLookUp = new Dictionary<string, Discovery>();
            Object[] discoveries = Resources.LoadAll("Discoveries", typeof(Discovery));
            foreach(Object o in discoveries) {
                Discovery d = (Discovery)o;
                // Assets that share a name overwrite each other, and the last one loaded wins.
                discoveryLookUp[d.name] = d;
            }
            Debug.Log("Loaded " + discoveryLookUp.Count + " discoveries");
        }
    }
}
