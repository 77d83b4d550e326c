/*
 * On start, adds a flat quad ten units above the object on layer 8, parented to it, with any
 * collider removed so it takes no part in physics.
 */
using UnityEngine;

public class MiniMapPoint : MonoBehaviour {
	public Vector3 Scale = Vector3.one;
	
	void Start () {
		GameObject point = GameObject.CreatePrimitive(PrimitiveType.Quad);
		point.transform.Rotate(new Vector3(90, 0, 0));
		point.transform.position = transform.position + Vector3.up * 10;
		point.layer = 8;
		point.transform.parent = transform;
        if (point.GetComponent<Collider>())
            Destroy(point.GetComponent<Collider>());
	
	}
	
	void Update () {
	
	}
}
