/*
 * Starts the "bgm" background music when this object starts.
 */
using UnityEngine;

public class AudioStart : MonoBehaviour
{
    void Start()
    {
        AudioController.PlayMusic("bgm");
    }

    void OnDestroy()
    {
    }
}
