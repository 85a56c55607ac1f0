// Stand-in for the Unity engine's scene loading and for the low-level IO namespace one script
// imports.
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

namespace Unity.IO.LowLevel.Unsafe
{
    /// <summary>
    /// GateItem imports this namespace; nothing in it is called.
    /// </summary>
    public static class AsyncReadManager
    {
    }
}
