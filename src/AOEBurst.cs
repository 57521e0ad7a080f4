/*
 * Applies one delayed blast of damage that falls off with distance to every live Health in a
 * sphere; Recommission resets the timer so the same burst can fire again.
 */
using System;
using UnityEngine;

public class AOEBurst : MonoBehaviour, IPoolableComponent {
    [NonSerialized]
    public float maxDamage;
    public float blastRadius;
    public float damageDelay;
	
	public LayerMask damageLayers;
    private float _damage;
    public Team team;
    private float age;
    private bool damageDealt = false;
    void Update(){
        age += Time.deltaTime;
        if (age > damageDelay && !damageDealt){
            DealDamage();
		damageDealt = true;
        } 
	}
	private void DealDamage(){
        Collider[] hits = Physics.OverlapSphere(transform.position, blastRadius, damageLayers);
		foreach(var hit in hits) {
			Health otherHealth = hit.GetComponent<Health>();
			if(otherHealth != null && otherHealth.IsAlive) {
				float distance = Vector3.Distance(transform.position, otherHealth.transform.position);
				if (distance < blastRadius){
					// Falloff curve: at half the radius s is 0.5^1.5 ≈ 0.354, so damage is about
					// 65% of maxDamage, and it reaches zero at the edge.
					float s = Mathf.Pow(distance/blastRadius, 1.5f);
                    float damage = Mathf.Lerp(maxDamage, 0, s);
					otherHealth.TakeDamage(damage, team);
				}
			}
		}
	}

	public void Recommission()
    {
		age = 0;
		damageDealt = false;
	}
}
