// Stand-in for the Unity engine (not on this machine): scenes are not written; a scene is built from
// the root component type that the host registered for its name (see SceneBuilder).
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        private static readonly Dictionary<string, Type> Roots = new Dictionary<string, Type>();
        private static Scene _active;

        /// <summary>Host side: the root component type of the named scene; null builds it empty.</summary>
        public static void Register(string sceneName, Type rootComponent) { Roots[sceneName] = rootComponent; }

        public static Scene GetActiveScene() { return _active; }

        public static void LoadScene(string sceneName)
        {
            if (!Roots.ContainsKey(sceneName)) throw new ArgumentException("Scene '" + sceneName + "' is not registered by the host");
            foreach (GameObject go in GameObject.All.ToArray())
                if (!go.KeepOnLoad && go.transform.parent == null) go.DestroyNow();
            Debug.Log("Loading scene " + sceneName);
            SceneBuilder.Build(sceneName, Roots[sceneName]);
            _active = new Scene { name = sceneName };
        }
    }
}
