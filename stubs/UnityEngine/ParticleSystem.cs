// Stand-in for the Unity engine: ParticleSystem (play state over time, no particles) and ParticleSystemRenderer.
namespace UnityEngine
{
    // Plays when its object becomes active if playOnAwake; a system that does not loop stops emitting after duration.
    public class ParticleSystem : Component
    {
        public float startSize = 1f, duration = 5f;
        public bool loop = true, playOnAwake = true, enableEmission = true;
        bool m_Playing;
        float m_Start;

        public bool isPlaying { get { return m_Playing && (loop || Time.time - m_Start < duration); } }
        public bool isEmitting { get { return isPlaying; } }

        public void Play() { m_Playing = true; m_Start = Time.time; }
        public void Stop() { m_Playing = false; }

        void OnEnable() { if (playOnAwake) Play(); }
        void OnDisable() { m_Playing = false; }
    }

    public class ParticleSystemRenderer : Renderer
    {
        public float lengthScale = 2f, velocityScale;
    }
}
