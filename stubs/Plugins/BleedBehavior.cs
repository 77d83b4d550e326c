// Stand-in for the BleedBehavior screen-blood effect: holds the blood amounts; draws nothing.
using UnityEngine;

public class BleedBehavior : MonoBehaviour
{
    public static float BloodAmount;
    public static float minBloodAmount;
}
