/*
 * Bobs the object up and down in world space at one unit per second, reversing direction every
 * half second.
 */
using UnityEngine;

public class EnergyItemMove : MonoBehaviour {

    private Vector3 m_orignal;
    private Vector3 m_target;

    private float m_passTime = 0;
    private Vector3 direction;
    // Use this for initialization
    void Start () {
        m_orignal = this.transform.position;
        m_target = m_orignal + new Vector3(0, 1.5f, 0);
        direction = Vector3.up;
    }
	
	// Update is called once per frame
	void Update () {
        this.transform.Translate(direction * Time.deltaTime, Space.World);
        m_passTime += Time.deltaTime;
        // Each leg lasts 0.5 s at speed 1, so the object rises 0.5 units above its start and comes
        // back.
        if(m_passTime >=0.5f)
        {
            m_passTime = 0;
            if(direction == Vector3.up)
            {
                direction = Vector3.down;
            }else
            {
                direction = Vector3.up;
            }
        
        }
    }
}
