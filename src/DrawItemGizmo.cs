/*
 * Draws a red sphere of the set radius at this object's position in the editor scene view.
 */
using UnityEngine;

public class DrawItemGizmo : MonoBehaviour {

    public float radius = 0.2f;
    
    void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawSphere(transform.position, radius);
    }


}
