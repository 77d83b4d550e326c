using UnityEngine;

/// <summary>
/// Adds nothing to AvatarAnimCtrl, so its Play methods are the empty base ones.
/// </summary>
public class AvatarAnimCtrl4EgUp : AvatarAnimCtrl {

 	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
