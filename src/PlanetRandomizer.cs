/*
 * Test harness that replaces the displayed planet with a new procedurally generated one every
 * delay seconds. Each planet comes from a randomly chosen ProceduralPlanet orbiting a fresh
 * StarData and is loaded into the player's current sector.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/**
 * for testing procedural generation of planets
 */
public class PlanetRandomizer : MonoBehaviour {

    public float delay = 1f;
    public Planet generatedPlanet;
    public List<ProceduralPlanet> proceduralPlanets;

    float timer = 0f;
    PersistentData coreData;
    System.Random random;

    // Start is called before the first frame update
    void Start() {
        random = new System.Random();
        coreData = new StarData();
    }

    // Update is called once per frame
    void Update() {
        // The frame that generates a planet does not add its delta time, and the timer restarts
        // from 0.
        if (timer > delay) {
            GeneratePlanet();
            timer = 0f;
        } else {
            timer += Time.deltaTime;
        }
    }

    void GeneratePlanet() {
        if (generatedPlanet != null) {
            Destroy(generatedPlanet.gameObject);
        }

        // Range with int arguments excludes the maximum, so any list index can be chosen. The list
        // must not be empty.
        var proc = proceduralPlanets[UnityEngine.Random.Range(0, proceduralPlanets.Count)];
        var pData = proc.GenerateOrbit(coreData, 0f, 300f, 0, random) as PlanetData;
        // Scale and a sector-based persistent id are set before loading, and the loaded planet is
        // then parented to the player's sector before FindStar runs.
        pData.scale = 100f;
        pData.persistentId = PersistentObject.GenerateID(GameWorld.PlayerSector.sectorId, "Planet");
        generatedPlanet = (GameWorld.LoadPersistent(pData) as Planet);
        generatedPlanet.transform.parent = GameWorld.PlayerSector.transform;
        generatedPlanet.FindStar();
    }
}
