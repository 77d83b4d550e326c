/// <summary>
/// Small helpers for the UI.
/// </summary>
public static class Util
{
    /// <summary>
    /// a / b as a float fill amount; 0 when b is 0.
    /// </summary>
    public static float Division(float a, float b)
    {
        return b == 0 ? 0f : a / b;
    }
}
