using UnityEngine;

/// <summary>
/// An offset in spherical form: Azimuth around the y axis and Zenith above the ground plane, both
/// in radians, at distance Length. (0, 0, 1) is one unit along +z.
/// </summary>
[System.Serializable]
public class SphericalVector
{
    public float Azimuth;
    public float Zenith;
    public float Length;

    public SphericalVector(float azimuth, float zenith, float length)
    {
        Azimuth = azimuth;
        Zenith = zenith;
        Length = length;
    }

    public Vector3 Position
    {
        get
        {
            float ground = Length * Mathf.Cos(Zenith);
            return new Vector3(ground * Mathf.Sin(Azimuth), Length * Mathf.Sin(Zenith), ground * Mathf.Cos(Azimuth));
        }
    }
}
