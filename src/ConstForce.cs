using UnityEngine;
using PigeonCoopToolkit.Effects.Trails;

public class ConstForce : MonoBehaviour
{
    public float speed;

    // Use this for initialization
    void Start()
    {
	
    }
	
    // Update is called once per frame
    void Update()
    {
        // Reapplied every frame to every SmokePlume here so the force follows the object's current
        // facing.
        SmokePlume[] plumes = this.gameObject.GetComponents<SmokePlume>();
        foreach (var sp in plumes)
        {
            sp.ConstantForce = transform.forward * speed;
        }
    }
}
