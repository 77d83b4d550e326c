// Stand-in for the Reporter (in-game log viewer) plug-in: draws nothing.
using UnityEngine;

public class Reporter : MonoBehaviour
{
    public void OnGUIDraw()
    {
    }
}
