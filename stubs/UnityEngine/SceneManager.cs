// Stand-in for the Unity engine: SceneManager.LoadScene through the scenes the host registered.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { Engine.LoadScene(sceneName, false); }
    }
}
