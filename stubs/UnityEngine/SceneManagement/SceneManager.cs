// Stand-in for UnityEngine.SceneManagement.SceneManager: the game imports the namespace and calls nothing in it.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
    }
}
