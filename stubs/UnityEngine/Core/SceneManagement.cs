// Stand-in for Unity's SceneManagement: the build list the host declares; loads take effect at the end of the frame.
using System;

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// A scene is only an index and a name here, and sceneLoaded always reports Single mode, unlike
    /// Unity, which reports the mode used.
    /// </summary>
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public Scene(int buildIndex, string name) { this.buildIndex = buildIndex; this.name = name; }
        public int buildIndex { get; }
        public string name { get; }
    }

    public static class SceneManager
    {
        internal static Scene activeScene = new Scene(-1, "");
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() { return activeScene; }

        public static void LoadScene(int sceneBuildIndex) { EngineLoop.pendingScene = sceneBuildIndex; }
        public static void LoadScene(string sceneName) { LoadScene(IndexOf(sceneName)); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            return EngineLoop.pendingAsync = new AsyncOperation { sceneIndex = sceneBuildIndex };
        }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(IndexOf(sceneName)); }

        static int IndexOf(string sceneName)
        {
            int index = EngineLoop.buildList.IndexOf(sceneName);
            if (index < 0) Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
            return index;
        }

        internal static void RaiseSceneLoaded() { sceneLoaded?.Invoke(activeScene, LoadSceneMode.Single); }
        internal static void ResetStandIn() { activeScene = new Scene(-1, ""); sceneLoaded = null; }
    }
}
