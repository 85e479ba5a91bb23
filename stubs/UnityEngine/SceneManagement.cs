/* Stand-in of the Unity engine: UnityEngine.SceneManagement; the host builds each scene's objects. */
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
        internal Scene(string name)
        {
            this.name = name;
        }

        public string name { get; }
    }

    public static class SceneManager
    {
        internal static string _active;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        internal static void ClearListeners() => sceneLoaded = null;

        // Ends the current scene's objects (not those kept by DontDestroyOnLoad), has the host build the
        // named scene, wakes its objects, then tells the listeners.
        public static void LoadScene(string sceneName)
        {
            foreach (var g in Engine.All.ToArray())
            {
                if (!g._destroyed && g.transform._parent == null && !g._keep && !g.IsPrefab) Engine.DestroyNow(g);
            }
            _active = sceneName;
            long first = Engine.NextId;
            Engine.Building = true;
            try
            {
                EngineHost.SceneBuilder?.Invoke(sceneName);
            }
            finally
            {
                Engine.Building = false;
            }
            foreach (var g in Engine.All.ToArray())
            {
                if (g._id >= first && Engine.Live(g) && g.activeInHierarchy) Engine.WakeObject(g);
            }
            sceneLoaded?.Invoke(new Scene(sceneName), LoadSceneMode.Single);
        }
    }
}
