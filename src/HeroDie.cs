/*
 * When the hero dies, the game ends when this instance owns its NetworkView or no network session
 * is running. The base death handling, random candy drops and blood effect follow. CreateItems
 * spawns the configured drop prefabs with the same rules as enemy drops.
 */
using UnityEngine;

public class HeroDie : CharacterDie 
{
	public GameObject[] ItemDropAfterDead;
	public bool RandamDrop=false;
	public float ItemLifeTime = 5;
	public int score = 1;
	public float dropForce = 50.0f;
	public float dropTorque = 50;
	public float ItemSize= 0.5f;
	
	public override void OnDead()
	{
		// The endgame event fires for the owning peer's hero, or for any hero offline, so remote
		// heroes dying on this machine do not end the game here.
		if( (GetComponent<NetworkView>() && GetComponent<NetworkView>().isMine) || (!Network.isClient && !Network.isServer) ){
			GameManager gm = MainUI.Instance.gameManager;
			if(gm){
				gm.GameEvent("endgame");	
			}
		}
		
		base.OnDead ();
        RandomDropCandys();
        PlayCandyBloodExplode();
	}
	
		
	public void CreateItems()
	{
		if (ItemDropAfterDead.Length > 0) {
				// Random mode drops one uniformly picked prefab, and nothing when that slot is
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
										// Each drop is offset along world x by ItemSize times its
										// index, pushed back and up from the hero's facing, and
										// destroyed after ItemLifeTime seconds.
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
		
	}

}
