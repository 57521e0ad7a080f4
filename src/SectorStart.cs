/*
 * Starts a session either at once or from the start menu, then builds and loads a new universe.
 * NewGame fades the mask to black, and after 0.75 s DelayedNewGame takes over. It activates the
 * world, optionally rerolls the seed, generates sectors and player data, and places the player at
 * this object's x/z position. It then loads the data through the game manager, fades back in,
 * starts missions and quicksaves. A ship-kill subscription makes the player ship's death reload
 * the quicksave two seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

public class SectorStart : MonoBehaviour
{
    public StartMenu startMenu;

    public GameStartPrefs startPrefs;
    public TextAsset startingState;
    public bool autostart = false;
    public bool loadMissions = true;
    public bool showHelpAtStart = true;
    public bool showIntroAtStart = true;
    public bool jumpToCurrentSector;
    public Mission testMission;
    public bool preExplored;
    public Ship playerShipPrefab;

    private bool loadPending;

    void Start()
    {
        if (autostart)
        {
            NewGame();
        }
        else
        {
            // Without autostart the world stays inactive and the HUD hidden until DelayedNewGame
            // turns them back on.
            Manager<GameWorld>.Instance.gameObject.SetActive(false);
            UIManager.ShowHUD = false;
            startMenu.Show();
        }

        // Subscribed on both paths, so player death is handled whether or not the game
        // autostarted.
        GameEventManager.ShipKilledEvent += ShipDestroyed;
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void NewGame()
    {
        //Delay starting until after the mask fade completes.
        Manager<UIManager>.Instance.maskCanvas.SetColor(Color.black, 0.4f);
        // The 0.75 s wait outlasts the 0.4 s fade set just above.
        StartCoroutine(DelayedNewGame(0.75f));
    }

    /// <summary>
    /// Fills a fresh GameData from the world's seed and takes the first sector as the player's
    /// start. It copies the player ship data from playerShipPrefab when one is set and snapshots
    /// the technology state. If the first sector is null, it returns without any playerData.
    /// </summary>
    GameData GenerateUniverse()
    {
        GameData gameState = new GameData();

        GameWorld.UniverseGenerator.CreateUniverse(Manager<GameWorld>.Instance.seed, gameState);

        SectorData startingSector = gameState.sectors[0];
        if (startingSector == null)
        {
            Debug.LogError("Generator failed to produce any sectors");
            return gameState;
        }

        SuperCoordinates coordinates = SuperCoordinates.FromSectorId(startingSector.sectorId);

        PlayerData playerData = new PlayerData();

        if (playerShipPrefab != null)
        {
            playerData.playerShipData = playerShipPrefab.GetSaveData() as ShipData;
            playerData.playerShipData.persistentId = "THE PLAYER";
        }

        playerData.playerCoordinates = coordinates;
        gameState.playerData = playerData;

        gameState.technologyData = Manager<TechnologyManager>.Instance.GetSaveData();

        return gameState;
    }

    IEnumerator DelayedNewGame(float delay)
    {
        yield return new WaitForSeconds(delay);
        Stopwatch timer = new Stopwatch();

        Manager<GameWorld>.Instance.gameObject.SetActive(true);
        UIManager.ShowHUD = true;

        if (startPrefs.randomSeed)
        {
            // The new seed is written to the world before GenerateUniverse reads it, so the reroll
            // must happen first; Range with ints never returns int.MaxValue.
            startPrefs.seed = Random.Range(0, int.MaxValue);
            Manager<GameWorld>.Instance.seed = startPrefs.seed;
        }

        // This first timing covers universe generation only; the stopwatch is reused below for
        // loading.
        timer.Start();
        GameData gameState = GenerateUniverse();
        // Only x and z come from this object; the sector comes from the generated start.
        gameState.playerData.playerCoordinates.localX = transform.position.x;
        gameState.playerData.playerCoordinates.localZ = transform.position.z;
        timer.Stop();

        Debug.Log($"Total # sectors: {gameState.sectors.Count},  Universe generation time: {timer.ElapsedMilliseconds} ms");

        gameState.playerData.playerName = startPrefs.playerName;
        gameState.playerData.shipName = startPrefs.shipName;

        // Scans every sector for the game manager's start sector. If several match, the last one
        // wins, and the local x/z is applied again because the coordinates were rebuilt.
        if (jumpToCurrentSector)
        {
            bool foundStarting = false;
            foreach (SectorData sector in gameState.sectors)
            {
                if (sector.sectorPrefab == Manager<GameManager>.Instance.startSector)
                {
                    gameState.playerData.playerCoordinates = SuperCoordinates.FromSectorId(sector.sectorId);
                    gameState.playerData.playerCoordinates.localX = transform.position.x;
                    gameState.playerData.playerCoordinates.localZ = transform.position.z;
                    foundStarting = true;
                }
            }

            if (!foundStarting)
            {
                Debug.LogWarning($"Failed to find {Manager<GameManager>.Instance.startSector} in game sectors");
            }
        }

        // Reset clears the generation time, so the final log reports only LoadFromData.
        timer.Reset();
        timer.Start();
        Manager<GameManager>.Instance.LoadFromData(gameState);
        timer.Stop();

        if (showHelpAtStart)
        {
            StartCoroutine(DelayedMenu(1f));
        }

        Manager<UIManager>.Instance.maskCanvas.SetColor(Color.clear, 2f);

        // A test mission replaces the starting missions; null entries are logged and skipped.
        if (testMission != null)
        {
            testMission.MissionTestSetup();
        }
        else if (loadMissions)
        {
            foreach (Mission mission in startPrefs.startingMissions)
            {
                if (mission == null)
                {
                    Debug.LogWarning("Missing mission");
                    continue;
                }
                else
                {
                    mission.Activate();
                }
            }
        }
        // The new game, its missions begun, is the first save: a death before the first warp
        // reloads the game as it started.
        GameManager.QuickSave();

        Debug.Log($"Game load time: {timer.ElapsedMilliseconds} ms");
    }

    IEnumerator DelayedMenu(float delay)
    {
        yield return new WaitForSeconds(delay);

        Manager<UIManager>.Instance.menuPanel.Show();
    }

    /// <summary>
    /// Only the player ship's death starts a restart; other kills are ignored.
    /// </summary>
    void ShipDestroyed(object sender, ShipKilledEventArgs args)
    {
        if (args.ship == Player.PlayerShip)
        {
            StartCoroutine(DelayedRestart());
        }
    }

    /// <summary>
    /// Reopens the menu and restores the most recent quicksave two seconds after the player ship
    /// dies.
    /// </summary>
    IEnumerator DelayedRestart()
    {
        yield return new WaitForSeconds(2);
        Manager<UIManager>.Instance.menuPanel.Show();
        GameManager.QuickLoad();
        loadPending = false;
    }
}
