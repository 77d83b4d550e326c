// Stand-in for the Unity engine: Application (level loading through the scenes the host registered).
namespace UnityEngine
{
    /// <summary>
    /// isPlaying is fixed at true here, and async loads finish before they return, unlike Unity.
    /// </summary>
    public static class Application
    {
        public static bool isPlaying { get { return true; } }
        public static int targetFrameRate { get; set; } = -1;

        public static void LoadLevel(string name) { Engine.LoadScene(name, false); }
        public static void LoadLevel(int index) { Engine.LoadScene(Engine.SceneName(index), false); }
        public static AsyncOperation LoadLevelAsync(string name) { LoadLevel(name); return new AsyncOperation(); }
        public static AsyncOperation LoadLevelAsync(int index) { LoadLevel(index); return new AsyncOperation(); }
        public static AsyncOperation LoadLevelAdditiveAsync(string name) { Engine.LoadScene(name, true); return new AsyncOperation(); }
        public static AsyncOperation LoadLevelAdditiveAsync(int index) { return LoadLevelAdditiveAsync(Engine.SceneName(index)); }

        public static int loadedLevel { get { return Engine.SceneIndex(Engine.loadedScene); } }
        public static string loadedLevelName { get { return Engine.loadedScene; } }
        public static int levelCount { get { return Engine.scenes.Count; } }
    }
}
