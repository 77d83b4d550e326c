/*
 * On start, caches the object's CharacterSystem and tags the object "Player".
 */
using UnityEngine;

public class PlayerInstance : MonoBehaviour {
	public CharacterSystem character;
	
	void Start () {
		character = GetComponent<CharacterSystem>();
        this.gameObject.tag = "Player";
	}
}
