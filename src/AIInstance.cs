/*
 * Component whose attribute forces an AICharacterController onto its object.
 */
using UnityEngine;

[RequireComponent(typeof(AICharacterController))]
public class AIInstance : MonoBehaviour {

	void Start () {
	
	}
}
