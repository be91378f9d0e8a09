// Stand-in for the Unity engine (not on this machine): scenes are not written; a scene is built from
// the root component type that the host registered for its name (see SceneBuilder).
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
        public bool isLoaded { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public class AsyncOperation : CustomYieldInstruction
    {
        public bool isDone { get; internal set; } = true;
        public float progress { get { return isDone ? 1f : 0f; } }
        public bool allowSceneActivation { get; set; } = true;
        public override bool keepWaiting { get { return !isDone; } }
    }

    public static class SceneManager
    {
        private static readonly Dictionary<string, Type> Roots = new Dictionary<string, Type>();
        private static Scene _active;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>Host side: the root component type of the named scene; null builds it empty.</summary>
        public static void Register(string sceneName, Type rootComponent) { Roots[sceneName] = rootComponent; }

        public static Scene GetActiveScene() { return _active; }

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            if (!Roots.ContainsKey(sceneName)) throw new ArgumentException("Scene '" + sceneName + "' is not registered by the host");
            if (mode == LoadSceneMode.Single)
                foreach (GameObject go in GameObject.All.ToArray())
                    if (!go.KeepOnLoad && go.transform.parent == null) go.DestroyNow();
            Debug.Log("Loading scene " + sceneName);
            SceneBuilder.Build(sceneName, Roots[sceneName]);
            _active = new Scene { name = sceneName, isLoaded = true };
            sceneLoaded?.Invoke(_active, mode);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            LoadScene(sceneName, mode);
            return new AsyncOperation();
        }
    }
}
