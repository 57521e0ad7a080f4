/*
 * Launches waves of pooled fighters at a target ship and tracks the ones still alive. LaunchWave
 * arms a wave, and Update then calls Launch every 1/launchRate seconds while the wave is armed.
 * Each fighter takes the previous one as its leader and takes the next formation slot. The wave
 * stops after MaxFighters launches, a count that shrinks with damage through Efficacy. Killed
 * fighters leave the list through their OnKilled subscription, and WaveReady turns true only when
 * none remain.
 */
using System.Collections.Generic;
using UnityEngine;

public class FighterModule : ShipModule {
    public GameObject fighterPrefab;
    public List<Vector3> formationPositions;
    public int maxFighters = 4;
    public float launchRate = 2f;

    private List<Fighter> fighters = new List<Fighter>();
    private bool waveLaunching = false;
    private Ship launchTarget = null;
    private float launchTimer = 0f;
    private float offsetAngle = 0f;
    private int fighterCounter = 0;
    private Fighter leader = null;

    public override float ThreatLevel {
        get {
            Fighter fighter = fighterPrefab.GetComponent<Fighter>();
            // Uses the prefab's attackDamage and the unscaled maxFighters: damage 5 with 4
            // fighters gives 5 × 2 × 4 = 40.
            float dps = fighter.attackDamage * 2 * maxFighters;
            return dps;
        }
    }

    public int MaxFighters {
        get {
            // Damage scales the wave size, e.g. 4 × efficacy 0.6 = 2.4, which rounds to 2
            // fighters.
            return (int)Mathf.Round(maxFighters * Efficacy);
        }
    }

    public bool WaveReady {
        get {
            return (fighters.Count == 0);
        }
    }



    protected void Update() {
        if (!ship.IsAlive)
            return;

        // The timer stops growing once it passes 1/launchRate, so an idle module launches the
        // first fighter of a new wave on the next frame. With launchRate 2, the later fighters
        // follow every 0.5 s.
        if (launchTimer > 1 / launchRate) {
            if (waveLaunching && launchTarget != null) {
                Launch();
            }
        }
        else {
            launchTimer += Time.deltaTime;
        }
    }

    public void LaunchWave(Ship target) {
        launchTarget = target;
        waveLaunching = true;
    }

    void Launch() {
        GameObject obj = PoolingManager.GetInstance(fighterPrefab);
        Fighter fighter = obj.GetComponent<Fighter>();
        fighter.MotherShip = ship;
        fighter.TargetShip = launchTarget;

        fighter.transform.position = transform.position;
        fighter.transform.rotation = transform.rotation;
        fighter.Rigid.velocity = fighter.transform.forward * fighter.Drone.speed;

        if (leader != null) {
            fighter.Drone.Leader = leader.Drone;
        }
        else {
            fighter.Drone.Leader = null;
        }

        // The slot index is the number of living fighters. When no slot exists, the pooled fighter
        // keeps whatever formationPosition it already had.
        if (formationPositions.Count > fighters.Count) {
            fighter.Drone.formationPosition = formationPositions[fighters.Count];
        }


        // Clearing after the move keeps a reused pooled fighter from drawing a trail from where it
        // last was.
        foreach (TrailRenderer trail in fighter.GetComponentsInChildren<TrailRenderer>()) {
            trail.Clear();
        }

        fighter.transform.position += fighter.transform.forward * 0.5f;
        fighter.Owner.teamId = ship.Owner.teamId;
        // Paired with the unsubscribe in OnFighterKilled, so a pooled fighter that is reused is
        // not counted twice.
        fighter.Health.OnKilled += OnFighterKilled;

        fighters.Add(fighter);

        // The wave ends with its MaxFighters-th fighter; a wave launches at least one.
        if (fighterCounter < MaxFighters - 1) {
            fighterCounter++;
            leader = fighter;
        }
        else {
            waveLaunching = false;
            launchTarget = null;
            fighterCounter = 0;
            leader = null;
        }

        // Resetting here makes the next launch wait a full interval.
        launchTimer = 0;
    }

    void OnFighterKilled(Health health) {
        Fighter fighter = health.GetComponent<Fighter>();
        fighters.Remove(fighter);
        health.OnKilled -= OnFighterKilled;
    }
}
