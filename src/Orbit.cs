/*
 * Each frame, places the object at the position computed from Data.
 */
using UnityEngine;

public class Orbit : MonoBehaviour {
	public SphericalVector Data = new SphericalVector(0,0,1);
	
	protected virtual void Update() {
		gameObject.transform.position = Data.Position;
	}
}
