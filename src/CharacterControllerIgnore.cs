/*
 * Disables collision detection on the assigned CharacterController at startup, if one is set.
 */
using UnityEngine;

public class CharacterControllerIgnore : MonoBehaviour {
	
	public CharacterController cc;

	void Start () {
		if(cc)
		{
			cc.detectCollisions = false;
		}
	}


}
