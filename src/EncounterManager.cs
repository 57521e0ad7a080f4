/*
 * Spawns ship encounters in the player's current sector on a schedule. A periodic check counts
 * ships directly under the sector. The first time a sector is seen, it rolls starting encounters;
 * afterwards it rolls wandering encounters at intervals that stretch as more spawn. A sector's
 * EncounterTable keys the SectorEncounterTables entry whose weighted selectors pick encounters,
 * and each spawns at a randomly voted planet.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EncounterManager : Manager<EncounterManager>
{
    /// <summary>
    /// Keyed by a sector's EncounterTable; a table with no entry here means no spawns for that
    /// sector.
    /// </summary>
    public Dictionary<EncounterTable, SectorEncounterTables> sectorEncounters;
    
    private void Start()
    {
        GameTaskManager.ScheduleTask(RandomEncounterCheck, 1, 0.5f, 1);
    }

    IEnumerable RandomEncounterCheck()
    {
        if (GameWorld.PlayerSector != null)
        {
            //count the ships to see if we can spawn more
            int shipCount = 0;

            // Only direct children of the sector transform that carry a Ship component count
            // toward the cap.
            foreach (Transform objTran in GameWorld.PlayerSector.transform)
            {
                Ship ship = objTran.GetComponent<Ship>();

                if (ship != null)
                {
                    shipCount++;
                }
            }

            if (!GameWorld.PlayerSector.HasInitialEncounter)
            {
                SpawnStarting(GameWorld.PlayerSector, shipCount);
            }
            else
            {
                SpawnWandering(GameWorld.PlayerSector, shipCount);
            }
        }

        yield return null;
    }

    /// <summary>
    /// Rolls up to startingRolls times, adding each spawned encounter's ship count and stopping
    /// once the total exceeds maxShips. Both flags are set even when the table has no entry, so the
    /// starting roll happens only once per sector.
    /// </summary>
    void SpawnStarting(GameSector sector, int shipCount)
    {
        EncounterTable table = sector.EncounterTable;
        
        if (Instance.sectorEncounters.ContainsKey(table))
        {
            Debug.Log("Spawning starting for " + table);

            SectorEncounterTables tables = Instance.sectorEncounters[table];

            for (int i = 0; i < tables.startingRolls; i++)
            {
                Encounter encounter = tables.ChooseStarting();

                if (encounter != null)
                {
                    Instance.SpawnEncounter(sector, encounter);

                    shipCount += encounter.ships.Count;
                }

                //don't roll again if there are too many ships already
                if (shipCount > tables.maxShips)
                {
                    break;
                }
            }
        }

        sector.lastSpawnCheck = GameManager.GameTime;
        sector.HasInitialEncounter = true;
    }

    void SpawnWandering(GameSector sector, int shipCount)
    {
        EncounterTable table = sector.EncounterTable;

        if (Instance.sectorEncounters.ContainsKey(table))
        {
            SectorEncounterTables tables = Instance.sectorEncounters[table];

            if (shipCount < tables.maxShips)
            {
                float diff = GameManager.GameTime - sector.lastSpawnCheck;

                // The interval eases from initialRollDelay toward maxRollDelay as
                // wanderingEncounters grows. With defaults 15 and 300, zero encounters give 15,
                // while ten give prog = 1 - 0.9^10 ≈ 0.65 and a timer near 201.
                float prog = 1f - Mathf.Pow(0.9f, sector.wanderingEncounters);

                float timer = Mathf.Lerp(tables.initialRollDelay, tables.maxRollDelay, prog);

                if (diff > timer)
                {
                    // Each full interval since lastSpawnCheck earns one roll, so diff 40 with
                    // timer 15 gives 2. lastSpawnCheck resets only when a roll is due, so shorter
                    // waits accumulate.
                    int rolls = (int)(diff / timer);

                    //now that we know how many rolls, do it!
                    for (int i = 0; i < rolls; i++)
                    {
                        Encounter encounter = tables.ChooseWandering();

                        if (encounter != null)
                        {
                            Instance.SpawnEncounter(sector, encounter);

                            shipCount += encounter.ships.Count;

                            sector.wanderingEncounters++;
                        }

                        //don't roll again if there are too many ships already
                        if (shipCount >= tables.maxShips)
                        {
                            // This cap uses >=, while the starting rolls stop only once the count
                            // is above maxShips.
                            break;
                        }
                    }

                    sector.lastSpawnCheck = GameManager.GameTime;
                }
            }
        }
    }

    /// <summary>
    /// Picks the sector's planet child with the highest vote. Each planet draws a uniform 0–1
    /// value, multiplied by 4 when its environments include the team's preferred one, so a
    /// preferred planet drawing 0.3 scores 1.2 and beats a plain one drawing 0.9. With no planet,
    /// it only logs a warning.
    /// </summary>
    void SpawnEncounter(GameSector sector, Encounter encounter)
    {
        if (encounter == null)
        {
            return;
        }

        Planet best = null;
        float bestVotes = 0;

        //find a good point to spawn the thing
        foreach (Transform child in sector.transform)
        {
            Planet planet = child.GetComponent<Planet>();

            if (planet != null)
            {
                float votes = UnityEngine.Random.Range(0, 1f);

                Team team = TeamManager.GetTeam(encounter.teamId);

                //boost votes if it's a prefered planet for their team stance
                if (planet.environments.Contains(team.preferedEnvironment))
                {
                    votes *= 4;
                }

                if (votes > bestVotes)
                {
                    best = planet;
                    bestVotes = votes;
                }
            }
        }

        if (best != null)
        {
            //do it
            encounter.SpawnEncounter(sector, best);
        }
        else
        {
            Debug.LogWarning("Failed to find location to spawn " + encounter);
        }

    }

    /// <summary>
    /// Scores one planet with the same vote that SpawnEncounter computes inline.
    /// </summary>
    float EvaluateLocation(Encounter encounter, Planet planet)
    {
        float votes = UnityEngine.Random.Range(0, 1f);

        Team team = TeamManager.GetTeam(encounter.teamId);

        //boost votes if it's a prefered planet for their team stance
        if (planet.environments.Contains(team.preferedEnvironment))
        {
            votes *= 4;
        }

        return votes;
    }
}

/// <summary>
/// Per-table spawn settings plus weighted starting and wandering lists, which are turned into
/// selectors on the first choice.
/// </summary>
[Serializable]
public class SectorEncounterTables
{
    public int startingRolls;
    public float initialRollDelay = 15;
    public float maxRollDelay = 300;

    public int maxShips;

    public List<EncounterChoice> starting;
    public List<EncounterChoice> wandering;

    WeightedSelector<Encounter> startingSelector;
    WeightedSelector<Encounter> wanderingSelector;

    bool initialized = false;

    public void Init()
    {
        if (initialRollDelay < 1)
        {
            initialRollDelay = 1;
        }

        startingSelector = new WeightedSelector<Encounter>();

        foreach (EncounterChoice choice in starting)
        {
            if (choice.encounter != null)
            {
                startingSelector[choice.encounter] = choice.frequency;
            }
            else
            {
                // An entry with no encounter sets the selector's default frequency instead of
                // adding an element.
                startingSelector.SetDefaultFrequency(choice.frequency);
            }
        }

        wanderingSelector = new WeightedSelector<Encounter>();

        foreach (EncounterChoice choice in wandering)
        {
            if (choice.encounter != null)
            {
                wanderingSelector[choice.encounter] = choice.frequency;
            }
            else
            {
                wanderingSelector.SetDefaultFrequency(choice.frequency);
            }
        }

        // Lets ChooseStarting and ChooseWandering build the selectors only once.
        initialized = true;
    }

    public Encounter ChooseStarting()
    {
        if (!initialized)
        {
            Init();
        }

        return startingSelector.ChooseElement();
    }

    public Encounter ChooseWandering()
    {
        if (!initialized)
        {
            Init();
        }

        return wanderingSelector.ChooseElement();
    }
}

[Serializable]
public class EncounterChoice
{
    /// <summary>
    /// Pairs an encounter with its integer weight; a null encounter sets the default weight.
    /// </summary>
    public Encounter encounter;
    public int frequency;
}
