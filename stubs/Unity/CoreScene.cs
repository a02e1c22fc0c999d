// Stand-in for Unity (UnityEngine.SceneManagement): SceneManager.LoadScene (at the end of the frame).
using System;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Takes effect at the end of the frame: objects not kept are destroyed, then the scene is built.</summary>
        public static void LoadScene(string sceneName) => Host.RequestScene(sceneName);
    }
}
