/*
 * Per frame, not per second, moves forward Speed units and turns yRotation degrees about local up.
 */
using UnityEngine;

public class AlwaysForward : MonoBehaviour
{
    public float Speed;
    public float yRotation;

    void Update()
    {
        transform.position += transform.forward * Speed;
        transform.Rotate(Vector3.up, yRotation);
    }
}
