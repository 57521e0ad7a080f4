// Stand-in for UnityEngine.SceneManagement.SceneManager: the game has one scene; loading it reloads it.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName)
        {
            Engine.ReloadScene();
        }
    }
}
