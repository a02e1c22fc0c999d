// Stand-in for Unity (UnityEngine.SceneManagement): SceneManager.LoadScene (at the end of the frame) and the active scene's name.
using System;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal Scene(string name) => this.name = name;

        public string name { get; }
    }

    public static class SceneManager
    {
        /// <summary>Takes effect at the end of the frame: objects not kept are destroyed, then the scene is built.</summary>
        public static void LoadScene(string sceneName) => Host.RequestScene(sceneName);

        public static Scene GetActiveScene() => new Scene(Host.SceneName);
    }
}
