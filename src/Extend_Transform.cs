using UnityEngine;

public static class Extend_Transform
{
    /// <summary>
    /// Sets only the z of localEulerAngles, keeping x and y.
    /// </summary>
    public static void SetLocalEulerAnglesZ(this Transform t, float z)
    {
        Vector3 angles = t.localEulerAngles;
        angles.z = z;
        t.localEulerAngles = angles;
    }
}
