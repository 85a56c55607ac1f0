// Stand-in for the Unity engine's scene loading.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// At the end of the frame, destroys every root not kept by DontDestroyOnLoad, then builds
        /// the scene through Engine.SceneBuilder.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            Engine.LoadScene(sceneName);
        }
    }
}
