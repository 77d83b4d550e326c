/*
 * Marks this object to survive scene loads as soon as it wakes.
 */
using UnityEngine;

public class DontDestroy : MonoBehaviour {

	void Awake () {
        Object.DontDestroyOnLoad(this);
	}
}
