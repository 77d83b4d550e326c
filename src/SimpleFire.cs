using UnityEngine;

// A very simple fire script that can be used for low-powered devices.
public class SimpleFire : MonoBehaviour {
	[SerializeField]
	private int damage = 10;
	[SerializeField]
	private float damageDelay = 1.0f;
	
	private float lastDamageTime;

	void OnTriggerStay (Collider other) {
		DoDamage(other);
	}
	
	void DoDamage(Collider other) {
		// One timer for all colliders inside, so at most one hit per damageDelay seconds in total.
		if(Time.time > lastDamageTime + damageDelay) {
			other.SendMessageUpwards("Damage", damage);
			lastDamageTime = Time.time;
		}
	}
}
