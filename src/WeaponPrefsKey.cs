/*
 * String constants naming stored keys for the last weapon and last fury value.
 */
using UnityEngine;

public class WeaponPrefsKey
{
    public static string LastWeaponName = "LastWeaponName";
    public static string LastFuryValue = "LastFuryValue";

}
