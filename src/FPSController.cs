/*
 * Sets camera and weapon animator flags from the W and Space keys each frame and, while W is held,
 * moves the object forward at moveSpeed units per second.
 */
using UnityEngine;

public class FPSController : MonoBehaviour
{
    public Animator CamAnimator;
    public Animator WeaponAnimator;
    public float moveSpeed;

    // Use this for initialization
    void Start()
    {

    }
	
    // Update is called once per frame
    void Update()
    {
        CamAnimator.SetBool("Running", Input.GetKey(KeyCode.W));
        WeaponAnimator.SetBool("Fire", Input.GetKey(KeyCode.Space));
        if (Input.GetKey(KeyCode.W))
        {
            transform.position += transform.forward * moveSpeed * Time.deltaTime;
        }
    }
}
