// Stand-in for UnityEngine.SceneManagement: scenes come from the build list the host registers;
// a load happens at the start of the next frame.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name => Host.SceneName(buildIndex);
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => LoadScene(Index(sceneName));
        public static void LoadScene(int sceneBuildIndex) => Host.RequestScene(sceneBuildIndex);
        public static AsyncOperation LoadSceneAsync(string sceneName) => Host.RequestScene(Index(sceneName));
        public static Scene GetActiveScene() => new Scene { buildIndex = Host.s_ActiveScene };

        static int Index(string sceneName)
        {
            int index = Host.SceneIndex(sceneName);
            if (index < 0)
                throw new System.ArgumentException("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
            return index;
        }
    }
}
