using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

/// <summary>
/// Per-sector encounter spawner. Start spawns up to encounterRolls encounters and then marks the
/// initial encounter done, and Update adds one roll per period.
/// </summary>
public class SectorEncounters : MonoBehaviour
{
    //chance for each encounter happening
    public int encounterRolls = 1; //how many times we roll for encounters
    public List<EncounterChoice> choices;

    public float randomEncounterPeriod = 15; //how frequently we roll for new encounters

    public int maxShips = 20;
    [ReadOnly] public int currentShips;

    [ReadOnly] public float maxThreat; //how much should the player have to potentially be attacked
    [ReadOnly] public float currentThreat;

    float lastRandomCheck = 0; //last time we checked for a random encounter

    GameSector _sector;

    GameSector Sector
    {
        get
        {
            if (_sector == null)
            {
                _sector = GetComponent<GameSector>();
            }

            return _sector;
        }
    }

    private void Start()
    {
        Init();

        GenerateEncounters();
        

        // Set only after the first GenerateEncounters, because that method refuses to spawn once
        // the flag is true.
        Sector.HasInitialEncounter = true;
    }

    private void Update()
    {
        if (GameManager.GameTime > lastRandomCheck + randomEncounterPeriod)
        {
            // Rolls are queued here and consumed by GenerateEncounters.
            encounterRolls++;
            GenerateEncounters();
            lastRandomCheck = GameManager.GameTime;
        }
    }

    List<Planet> planets;
    WeightedSelector<Encounter> encounterSelector;
    /// <summary>
    /// Planets are cached once at Init, so planets added to the sector later are never chosen as
    /// spawn spots.
    /// </summary>
    void Init()
    {
        encounterSelector = new WeightedSelector<Encounter>();

        foreach (EncounterChoice choice in choices)
        {
            if (choice.encounter == null)
            {
                encounterSelector.SetDefaultFrequency(choice.frequency);
            }
            else
            {
                encounterSelector[choice.encounter] = choice.frequency;
            }
        }

        planets = new List<Planet>();

        foreach (Transform child in transform)
        {
            Planet planet = child.GetComponent<Planet>();

            if(planet != null)
            {
                planets.Add(planet);
            }
        }
    }

    protected void UpdateThreatLevel()
    {
        currentThreat = 0;
        currentShips = 0;

        foreach (Transform child in transform)
        {
            Ship ship = child.GetComponent<Ship>();

            if (ship != null)
            {
                currentThreat += ship.threatLevel;
                currentShips++;
            }
        }
    }

    protected virtual void GenerateEncounters()
    {
        while (encounterRolls > 0)
        {
            // Every queued roll is used up whether or not it spawns.
            encounterRolls--;

            //update threat
            UpdateThreatLevel();

            //choose a type of encounter
            Encounter encounter = encounterSelector.ChooseElement();

            // Unlike EncounterManager, this rejects an encounter that would push the ship count
            // past maxShips before spawning.
            if (encounter != null && currentShips + encounter.ships.Count > maxShips)
            {
                //don't spawn anymore.  too many ships!
                encounter = null;
            }


            //don't spawn any more once the initial encounter has been generated
            if (encounter != null)
            {
                if (Sector.HasInitialEncounter)
                {
                    encounter = null;
                }
            }

            //if it's not null, spawn it somewhere
            if (encounter != null)
            {
                //find location
                //evalutate planets to see where it should go
                float best = 0;

                Planet spot = null;

                foreach (Planet planet in planets)
                {
                    float vote = EvaluateLocation(encounter, planet);

                    // Votes start above zero, so with any planet present a spot is found unless
                    // every vote is exactly 0.
                    if (vote > best)
                    {
                        best = vote;
                        spot = planet;
                    }
                }

                if (spot != null)
                {
                    encounter.SpawnEncounter(Sector, spot);
                }

            }

        }
    }

    protected virtual float EvaluateLocation(Encounter encounter, Planet planet)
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
