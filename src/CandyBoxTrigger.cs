/*
 * Forwards trigger enter and exit events from colliders tagged Player or Enemy to the linked
 * CandyBox, passing the collider for occupant details.
 */
using UnityEngine;

public class CandyBoxTrigger : MonoBehaviour
{
    public CandyBox candyBox;

	void OnTriggerEnter (Collider _collider) 
	{
        if (_collider.CompareTag("Player") || _collider.CompareTag("Enemy"))
        {
            candyBox.OccupyEnter(_collider);
        }
	}
		
	void OnTriggerExit (Collider _collider) 
	{
        if (_collider.CompareTag("Player") || _collider.CompareTag("Enemy"))
        {
            candyBox.OccupyExit(_collider);
        }
	}
}
