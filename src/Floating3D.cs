/*
 * Moves the object along an accelerating path: PositionMult adds to the direction each second, and
 * the transform eases halfway toward the target point each frame.
 */
using UnityEngine;

public class Floating3D : MonoBehaviour {
	public Vector3 PositionMult;

	public Vector3 PositionDirection;
	Vector3 positionTemp;

	FloatingText floatingtext;

	void Start () {
		positionTemp = transform.position;
	}
	
	void Update () {
		positionTemp += (PositionDirection * Time.deltaTime);
		PositionDirection += (PositionMult * Time.deltaTime);

		transform.position = Vector3.Lerp(transform.position, positionTemp, 0.5f);
	}
}
