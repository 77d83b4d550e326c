/*
 * When an enemy dies, it spawns drop items, pushes them back and up from its facing, destroys them
 * after ItemLifeTime, adds its score to the game manager and then runs the base death handling.
 */
using UnityEngine;

public class EnemyDie : CharacterDie {
	public GameObject[] ItemDropAfterDead;
	public bool RandamDrop=false;
	public float ItemLifeTime = 5;
	public int score = 1;
	public float dropForce = 50.0f;
	public float dropTorque = 50;
	public float ItemSize= 0.5f;
	
	public override void OnDead()
	{
		if (ItemDropAfterDead.Length > 0) {
				// Random mode drops one prefab picked uniformly, and nothing when that slot is
				// null; otherwise every non-null prefab is dropped.
				if (RandamDrop) {
						int i = Random.Range (0, ItemDropAfterDead.Length);
						if (ItemDropAfterDead [i] != null) {
						
								GameObject gameObj = GameObject.Instantiate (ItemDropAfterDead [i], gameObject.transform.position + Vector3.up * 2, gameObject.transform.rotation);
								if (gameObj.GetComponent<Rigidbody>()) {
										gameObj.GetComponent<Rigidbody>().AddForce ((-transform.forward + Vector3.up) * dropForce);
										gameObj.GetComponent<Rigidbody>().AddTorque ((-transform.forward + Vector3.up) * dropTorque);
								}
								Object.Destroy (gameObj, ItemLifeTime);
						}

				} else {
						for (int i=0; i<ItemDropAfterDead.Length; i++) {
								GameObject item = ItemDropAfterDead [i];
								if (item != null) {
										// Drops are spread along world x by ItemSize times the
										// slot index. Example: slot 2 with ItemSize 0.5 lands 1
										// unit to the side.
										GameObject gameObj = Instantiate (item, gameObject.transform.position + Vector3.up * 2+ new Vector3 (ItemSize * i, 0, 0), gameObject.transform.rotation);
										if (gameObj.GetComponent<Rigidbody> ()) {
												gameObj.GetComponent<Rigidbody> ().AddForce ((-transform.forward + Vector3.up) * dropForce);
												gameObj.GetComponent<Rigidbody> ().AddTorque ((-transform.forward + Vector3.up) * dropTorque);
										}
										Destroy (gameObj, ItemLifeTime);
								}
						}
				}
		}
		GameManager gm = MainUI.Instance.gameManager;
		if(gm){
			gm.Score += score;
		}
		
	
		base.OnDead ();
	}
}
