// Stand-in for Unity's SceneManager (engine stand-in, stubs/UnityEngine): a scene is built from the view
// Resources/Scenes/<name>.view.json at the start of the next frame, or destroyed with its root objects.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public Scene(string name) { this.name = name; }

        public string name { get; }

        public bool isLoaded => SceneManager.loaded.Contains(name);

        public int buildIndex => SceneManager.loaded.IndexOf(name);

        public bool IsValid() => name != null;

        public GameObject[] GetRootGameObjects()
        {
            var n = name;
            return Object.FindObjectsOfType<Transform>(true).Where(t => t.parent == null && t.gameObject.sceneName == n).Select(t => t.gameObject).ToArray();
        }
    }

    public static class SceneManager
    {
        internal const string DontDestroyOnLoadScene = "DontDestroyOnLoad";
        internal static readonly List<string> loaded = new List<string>();
        static readonly List<(string name, bool load, LoadSceneMode mode, AsyncOperation op)> pending = new List<(string, bool, LoadSceneMode, AsyncOperation)>();
        static string active = "Untitled";

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;

        public static int sceneCount => loaded.Count;

        public static Scene GetActiveScene() => new Scene(active);

        public static bool SetActiveScene(Scene scene)
        {
            if (!loaded.Contains(scene.name)) return false;
            active = scene.name;
            return true;
        }

        public static Scene GetSceneByName(string name) => new Scene(loaded.Contains(name) ? name : null);

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);

        public static void LoadScene(string sceneName, LoadSceneMode mode) => LoadSceneAsync(sceneName, mode);

        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            pending.Add((sceneName, true, mode, op));
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            pending.Add((sceneName, false, LoadSceneMode.Additive, op));
            return op;
        }

        internal static void ProcessPending()
        {
            var now = pending.ToArray();
            pending.Clear();
            foreach (var p in now)
            {
                if (p.load) Load(p.name, p.mode);
                else Unload(p.name);
                p.op.Complete();
            }
        }

        static void DestroyRoots(Func<string, bool> which)
        {
            foreach (var t in Object.FindObjectsOfType<Transform>(true).Where(t => t.parent == null && which(t.gameObject.sceneName)).ToArray())
                Engine.DestroyNow(t.gameObject);
        }

        static void Load(string name, LoadSceneMode mode)
        {
            var view = Views.Read("Scenes/" + name);
            if (view == null)
            {
                Debug.LogError($"Scene '{name}' couldn't be loaded: no view Scenes/{name}");
                return;
            }
            if (mode == LoadSceneMode.Single)
            {
                foreach (var s in loaded.ToArray()) sceneUnloaded?.Invoke(new Scene(s));
                DestroyRoots(s => s != DontDestroyOnLoadScene);
                loaded.Clear();
                active = name;
                Time.LevelLoaded();
            }
            loaded.Add(name);
            Views.BuildScene(view.Value, name);
            sceneLoaded?.Invoke(new Scene(name), mode);
        }

        static void Unload(string name)
        {
            DestroyRoots(s => s == name);
            loaded.Remove(name);
            sceneUnloaded?.Invoke(new Scene(name));
        }

        internal static void Reset()
        {
            loaded.Clear();
            pending.Clear();
            active = "Untitled";
        }
    }
}
