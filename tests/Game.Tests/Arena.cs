// The tests' helper: a fresh arena scene of the start (example/Scene.cs), with the player's character.
using System.IO;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

public static class Arena
{
    public static PlayerManager Start(int frames = 10)
    {
        Engine.Reset();
        Random.InitState(1);
        PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), "arena-test-prefs-" + System.Environment.ProcessId + ".txt");
        PlayerPrefs.DeleteAll();
        Scene.Build();
        Engine.Run(frames);
        return MainUI.Instance.playerManager;
    }
}
