// Stand-in for UnityEngine.SceneManagement: scenes by build index, built by the host's registered builders.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal Scene(int handle) { this.handle = handle; }
        public int handle { get; }
        public int buildIndex => SceneManager.infos.TryGetValue(handle, out var i) ? i.buildIndex : -1;
        public string name => SceneManager.infos.TryGetValue(handle, out var i) ? i.name : "";
        public bool isLoaded => SceneManager.infos.ContainsKey(handle);
        public bool IsValid() => isLoaded;
        public int rootCount => GetRootGameObjects().Length;
        public GameObject[] GetRootGameObjects() { var h = handle; return GameObject.all.Where(g => !g.destroyed && g.sceneHandle == h && g.transform.parent == null).ToArray(); }
        public static bool operator ==(Scene a, Scene b) => a.handle == b.handle;
        public static bool operator !=(Scene a, Scene b) => a.handle != b.handle;
        public override bool Equals(object o) => o is Scene s && s.handle == handle;
        public override int GetHashCode() => handle;
    }

    public static class SceneManager
    {
        internal static readonly Dictionary<int, (int buildIndex, string name)> infos = new Dictionary<int, (int, string)>();
        static readonly SortedDictionary<int, (string name, Action build)> buildScenes = new SortedDictionary<int, (string, Action)>();
        internal const int dontDestroyScene = -1;
        static int activeHandle, nextHandle;
        static (int index, AsyncOperation op)? pending;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;
        public static event Action<Scene, Scene> activeSceneChanged;
        /// <summary>
        /// There is always one scene here, and GetSceneAt ignores its index, unlike Unity, which
        /// counts every loaded scene.
        /// </summary>
        public static int sceneCount => 1;
        public static int sceneCountInBuildSettings => buildScenes.Count;

        static SceneManager() => ResetAll();

        /// <summary>Host side: the scene of a build index and the code that builds its objects.</summary>
        public static void RegisterScene(int buildIndex, string name, Action build) => buildScenes[buildIndex] = (name, build);

        public static Scene GetActiveScene() => new Scene(activeHandle);
        public static Scene GetSceneByBuildIndex(int buildIndex) => new Scene(infos.FirstOrDefault(kv => kv.Value.buildIndex == buildIndex).Key);
        public static Scene GetSceneAt(int index) => GetActiveScene();

        /// <summary>
        /// The mode argument is ignored, so every load unloads the active scene as Single does and
        /// sceneLoaded always reports Single, unlike Unity, where Additive keeps the loaded scenes.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) => pending = (sceneBuildIndex, new AsyncOperation());
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => LoadScene(IndexOf(sceneName), mode);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) { var op = new AsyncOperation { progress = 0.9f }; pending = (sceneBuildIndex, op); return op; }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => LoadSceneAsync(IndexOf(sceneName), mode);

        static int IndexOf(string sceneName)
        {
            foreach (var kv in buildScenes) if (kv.Value.name == sceneName) return kv.Key;
            throw new ArgumentException($"Scene '{sceneName}' couldn't be loaded because it has not been added to the build settings");
        }

        internal static void ProcessPendingLoad()
        {
            if (pending == null || !pending.Value.op.allowSceneActivation) return;
            var (index, op) = pending.Value;
            pending = null;
            LoadNow(index);
            op.Complete();
        }

        /// <summary>Unloads the active scene (objects not kept by DontDestroyOnLoad are destroyed) and builds the scene of this build index.</summary>
        public static void LoadNow(int buildIndex)
        {
            if (!buildScenes.TryGetValue(buildIndex, out var scene)) throw new ArgumentException($"Scene with build index {buildIndex} is not in the build");
            var old = GetActiveScene();
            foreach (var go in old.GetRootGameObjects()) go.DestroyNow();
            PlayerLoop.FlushDestroyed();
            infos.Remove(old.handle);
            sceneUnloaded?.Invoke(old);
            activeHandle = ++nextHandle;
            infos[activeHandle] = (buildIndex, scene.name);
            Time.levelLoadTime = Time.time;
            activeSceneChanged?.Invoke(old, GetActiveScene());
            PlayerLoop.BeginLoad();
            try { scene.build(); }
            finally { PlayerLoop.EndLoad(); }
            sceneLoaded?.Invoke(GetActiveScene(), LoadSceneMode.Single);
        }

        internal static void ResetAll()
        {
            infos.Clear();
            pending = null;
            activeHandle = nextHandle = 1;
            infos[activeHandle] = (-1, "Untitled");
            infos[dontDestroyScene] = (-1, "DontDestroyOnLoad");
        }
    }
}
