using UnityEngine;

/// <summary>
/// A character in the trigger sets entering; Enter moves it to Destination.
/// </summary>
public class Teleporter : MonoBehaviour
{
    public Transform Destination;
    [HideInInspector]
    public bool entering;
    private GameObject visitor;

    void OnTriggerEnter(Collider other)
    {
        if (other.GetComponent<CharacterSystem>())
        {
            visitor = other.gameObject;
            entering = true;
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.gameObject == visitor)
            entering = false;
    }

    public void Enter()
    {
        entering = false;
        if (visitor && Destination)
            visitor.transform.position = Destination.position;
    }
}
