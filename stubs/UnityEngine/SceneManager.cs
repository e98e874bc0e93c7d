// Stand-in for the engine's scene management: a load by name runs the builder the host registered
// for that scene at the end of the frame.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public Scene(string name) { this.name = name; }

        public string name { get; }
    }

    public static class SceneManager
    {
        public static event UnityEngine.Events.UnityAction<Scene> sceneUnloaded;

        internal static Scene active;

        public static Scene GetActiveScene() { return active; }

        public static void LoadScene(string sceneName) { Engine.pendingScene = sceneName; }

        internal static void RaiseUnloaded(Scene scene) { if (sceneUnloaded != null) sceneUnloaded(scene); }
    }
}
