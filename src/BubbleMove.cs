/*
 * Bobs the object up and down along its local up axis, reversing direction every half second of
 * accumulated time.
 */
using UnityEngine;

public class BubbleMove : MonoBehaviour
{
    private Vector3 m_orignal;
    private Vector3 m_target;
    private float m_passTime;
    public float Speed = 0.2f; 
    private Vector3 forward;
	void Start () {  
       m_orignal = this.transform.position;
       forward = Vector3.up;
	}  
    // Update is called once per frame  
    void Update () {
        this.transform.Translate(forward * Time.deltaTime * Speed);
        m_passTime += Time.deltaTime;
        // At Speed 0.2 each half-second leg covers about 0.1 units, so the motion stays centred
        // near the start point.
        if (m_passTime >= 0.5f)
        {
            m_passTime = 0;
            if(forward == Vector3.up)
            {
                forward = Vector3.down;
            }
            else
            {
                forward = Vector3.up;
            }
        }
	}  
}  
