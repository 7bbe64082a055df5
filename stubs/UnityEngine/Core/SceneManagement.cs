// Stand-in for UnityEngine.SceneManagement: the game imports the namespace; the single scene is the engine's own (Engine.SceneObjects).
namespace UnityEngine.SceneManagement
{
    internal static class SceneInfo
    {
    }
}
