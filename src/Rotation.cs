/*
 * Spins the object each frame by RotationAxis, read as degrees per second.
 */
using UnityEngine;

public class Rotation : MonoBehaviour {
	public Vector3 RotationAxis;
	
	void Start () {
	
	}
	
	void Update () {
		transform.Rotate( RotationAxis * Time.deltaTime );
	}
}
