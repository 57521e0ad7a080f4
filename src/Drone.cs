using System.Collections.Generic;
using UnityEngine;

public class Drone : MonoBehaviour, IPoolableComponent {
    public float turnRate;
    public float speed;
    public List<DronePattern> patterns;
    public Vector3 formationPosition;


    public Drone _leader;
    private Transform _target;
    private Rigidbody _rigid;
    private Health _health;
    private Rigidbody _targetRigid;
    DronePattern current;
    int patternIndex = 0;
    public Drone Leader { 
        get { 
            return _leader; 
        }
        // Self-leadership is rejected, and so is a new leader whose chain leads back to this drone
        // or runs deeper than 20.
        set { 
            if(value == this)
            {
                Debug.LogError("Drone cannot lead itself");
                return;
            }
            int loops = 0;
            var testLeader = value;
            while(testLeader != null)
            {
                testLeader = testLeader.Leader;
                loops++;
                if(loops > 20 || testLeader == this)
                {
                    Debug.LogWarning("Proable circlular leader reference, aborting");
                    return;
				}
            }
            _leader = value; 
        } 
    }
    public Vector3 TargetPos {
        get {
            // With no target, the drone aims one unit ahead of itself.
            return _target != null && _target.gameObject != null ? _target.position:transform.position + transform.forward;
        }
    }
    /// <summary>
    /// The walk goes up to the first leader that is active and alive. A dead or inactive leader is
    /// skipped, and its followers treat themselves as head.
    /// </summary>
    public Drone Head {
        get {
            var leader = Leader;
            if(leader == null || !leader.gameObject.activeSelf || !leader.IsAlive)
            {
                return this;
            }
            return leader.Head;
        } 
    }
    /// <summary>
    /// Returns the position that drone needs to be in to match it's position in the formation,
    /// this assumes that the chain of drones is in proper display, if the leader is no longer
    /// on screen, trust that the lead was unable to maintain formation
    /// </summary>
    public Vector3 FormationPosition {
        get {
            if(Head == this)
            {
                return transform.forward;
            }
            return Head.transform.TransformDirection(formationPosition);
        }
    }
    public Transform Target { 
        get { 
            return _target; 
        } 
        set {
            _target = value; 
            // This must not be set to null, because GetComponent would be called on it.
            _targetRigid = _target.GetComponent<Rigidbody>(); 
        } 
    }
    public Rigidbody TargetRigid { 
        get { 
            return _targetRigid;  
        }
    }
    public Rigidbody Rigid
    { 
        get { 
            if(_rigid == null){
                _rigid = GetComponent<Rigidbody>();
            }
            return _rigid; 
        }
    }
    public Health Health
    { 
        get { 
            if(_health == null){
                _health = GetComponent<Health>();
            }
            return _health; 
        }
    }
    public bool IsAlive {
        get{ 
            return Health.IsAlive; 
        }
    }
    void Awake(){
        // A drone with no patterns is disabled, because NextPattern would index an empty list.
        if(patterns == null || patterns.Count == 0){
            Debug.LogWarning("No patterns, disabling");
            enabled = false;
        }
    }

    /// <summary>
    /// Execute the current attack pattern to update the state of this drone
    /// </summary>
	void Update(){
        if (this == null || gameObject == null)
            return;
        if(current == null){
            NextPattern();
        }
        current.UpdatePattern();
        if(current.IsComplete){
            NextPattern();
        }
	}
    protected void NextPattern(){
        if(patternIndex >= patterns.Count){
            patternIndex = 0;
        }
        // Each pattern asset is cloned so that per-drone state such as timers does not leak
        // between drones, and the spent clone is destroyed. The list cycles in order.
        if (current != null) Destroy(current);
        current = Instantiate(patterns[patternIndex]);
        current.Init(this);
        patternIndex++;
    }

    /// <summary>
    /// Pooled reuse restarts the pattern cycle, clears the target and leader, and drops the current
    /// clone.
    /// </summary>
    public void Recommission()
    {
		_target = null;
		_targetRigid = null;
		if (current != null) Destroy(current);
		current = null;
		_leader = null;
		formationPosition = Vector3.zero;
		patternIndex = 0;
	}
}
