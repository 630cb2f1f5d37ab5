// Stand-in for the Unity engine (UnityEngine.SceneManagement), not Unity itself: one game file
// imports this namespace and uses nothing of it; scenes load through Application.LoadLevel.
namespace UnityEngine.SceneManagement
{
    internal static class SceneManager
    {
    }
}
