// Stand-in for the AudioController plug-in (the audio device): records what plays and for how long.
// Sounds last SoundLength seconds; music loops until stopped or replaced.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class AudioController
{
    public const float SoundLength = 1f;

    // Every id played, in order.
    public static readonly List<string> History = new List<string>();

    class Sound
    {
        public string id;
        public float start, length;
    }

    static readonly List<Sound> sounds = new List<Sound>();

    public static void Play(string id) { Start(id, SoundLength); }

    public static void Play(string id, Vector3 position, Transform parent) { Start(id, SoundLength); }

    public static void PlayMusic(string id)
    {
        sounds.RemoveAll(s => float.IsPositiveInfinity(s.length));
        Start(id, float.PositiveInfinity);
    }

    public static void Stop(string id) { sounds.RemoveAll(s => s.id == id); }

    public static bool IsPlaying(string id)
    {
        float now = Time.time;
        return sounds.Exists(s => s.id == id && now >= s.start && now < s.start + s.length);
    }

    static void Start(string id, float length)
    {
        float now = Time.time;
        sounds.RemoveAll(s => now >= s.start + s.length);
        sounds.Add(new Sound { id = id, start = now, length = length });
        History.Add(id);
        Console.WriteLine("[audio] play " + id);
    }
}
