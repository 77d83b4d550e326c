// Stand-in for the Unity engine: AudioClip and AudioSource; nothing is played, a one-shot sound prints one line.
namespace UnityEngine
{
    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
            if (clip) Debug.Log("Sound: " + clip.name);
        }
    }
}
