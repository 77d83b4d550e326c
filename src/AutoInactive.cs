/*
 * Deactivates its GameObject a fixed delay after each time it is enabled.
 */
using UnityEngine;

public class AutoInactive : MonoBehaviour
{
    public float delay = 0.5f;

    void OnEnable()
    {
        Invoke("Inactive", delay);
    }
    void Inactive()
    {
        gameObject.SetActive(false);
    }
}
