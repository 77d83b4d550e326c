/*
 * Duck gun level settings: bullet prefabs for the local player and for other owners, and the fan
 * width.
 */
using UnityEngine;
using System.Collections.Generic;
using NorriLia;

[System.Serializable]
public class DuckGunLevelArgs : WeaponLevelArgs
{
    public List<GameObject> bullets;
    public List<GameObject> enemyBullets;

    public float fireAreaAngle = 30f;
}
