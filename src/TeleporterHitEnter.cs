/*
 * Teleporter variant that calls Enter every frame while the inherited entering flag is set.
 */
using UnityEngine;

public class TeleporterHitEnter : Teleporter
{
    void Start()
    {

    }

    void Update()
    {
        if (entering)
        {
            Enter();
        }
    }
}
