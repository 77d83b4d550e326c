/*
 * Relays trigger events to a CandyBox_Plane, but only for Player- or Enemy-tagged colliders whose
 * object is the plane's current target.
 */
using UnityEngine;

public class CandyBoxTrigger_Plane : MonoBehaviour
{
    public CandyBox_Plane candyBox;

    void OnTriggerEnter(Collider _collider)
    {
        if (_collider.CompareTag("Player") || _collider.CompareTag("Enemy"))
        {
            if (isMyPlane(_collider))
            {
                candyBox.OccupyEnter();
            }
        }
    }

    void OnTriggerExit(Collider _collider)
    {
        if (_collider.CompareTag("Player") || _collider.CompareTag("Enemy"))
        {
            if (isMyPlane(_collider))
            {
                candyBox.OccupyExit();
            }
        }
    }

    /// <summary>
    /// Identity is checked by object name, not reference: false without CharacterCast on the
    /// collider, otherwise true when its name equals the plane target's name.
    /// </summary>
    bool isMyPlane(Collider other)
    {
        CharacterCast cast = other.GetComponent<CharacterCast>();
        if (cast == null)
        {
            return false;
        }
        else
        {
            GameObject target = candyBox.plane.target;
            // Stays empty when the plane has no target carrying CharacterCast.
            string targetName = string.Empty;
            if (target != null && target.GetComponent<CharacterCast>() != null)
            {
                targetName = candyBox.plane.target.GetComponent<CharacterCast>().name;
            }

            return targetName == cast.name;
        }
    }
}
