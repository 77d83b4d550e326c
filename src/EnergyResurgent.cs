/*
 * Registers its spawn position with EnergyResurgentManager on Awake, unregisters on destroy, and
 * draws a blue sphere in the editor.
 */
using UnityEngine;

public class EnergyResurgent : MonoBehaviour {

    public Vector3 m_position;
    public GameObject m_object;

    void Awake()
    {
        m_object = this.gameObject;
        // The position is captured once, so later moves of the object don't change the stored
        // spawn point.
        m_position = m_object.transform.position;
        EnergyResurgentManager.AddResurgent(this);
    }

    void OnDestroy()
    {
        EnergyResurgentManager.Remove(this);
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.blue;
        Gizmos.DrawSphere(this.transform.position, 0.5f);
    }
}
