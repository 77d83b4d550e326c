using UnityEngine;

public class ShakeCamera : MonoBehaviour
{
    public float Magnitude = 1f;
    public float Duration = 1f;

    public static ShakeCamera Shake(float magnitude, float duration)
    {
        var op = GameManager.orbit;
        if (op)
        {
            // Each call adds a separate component. Stacked shakes all write ShakeVal.y, and the
            // last one to update wins.
            var shakeCamera = op.gameObject.AddComponent<ShakeCamera>();
            shakeCamera.Magnitude = magnitude;
            shakeCamera.Duration = duration;
            return shakeCamera;

        }
        return null;
    }

    void Update()
    {
        Duration -= Time.deltaTime;
        if (Duration < 0)
        {
            // Destroy takes effect at the end of the frame, so the write below still runs once
            // more, with no time left, and clears the offset.
            Duration = 0;
            Destroy(this);
        }

        var orbit = GameManager.orbit;
        if (orbit)
        {
            // Amplitude fades linearly with remaining time. For example, magnitude 2 and duration
            // 1 give 2 at start and 1 halfway through.
            orbit.ShakeVal.y = Mathf.Sin(1000*Time.time)*Duration*Magnitude;
        }
    }
}
