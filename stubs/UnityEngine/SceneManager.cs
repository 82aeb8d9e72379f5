// Stands in for Unity: scenes, built by the builder registered under each scene's name.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }
    public enum UnloadSceneOptions { None, UnloadAllEmbeddedSceneObjects }

    internal sealed class SceneData
    {
        private static int nextHandle;
        public readonly string name;
        public readonly int handle = ++nextHandle;
        public bool loaded;

        public SceneData(string name)
        {
            this.name = name;
        }
    }

    public struct Scene : IEquatable<Scene>
    {
        internal readonly SceneData data;

        internal Scene(SceneData data)
        {
            this.data = data;
        }

        public string name => data?.name;
        /// <summary>
        /// The path is always Assets/Scenes/ plus the name and .unity, while in Unity it is
        /// wherever the scene asset actually lives.
        /// </summary>
        public string path => data == null ? "" : "Assets/Scenes/" + data.name + ".unity";
        public bool isLoaded => data != null && data.loaded;
        public int handle => data?.handle ?? 0;
        public int buildIndex => data == null ? -1 : SceneManager.builderNames.IndexOf(data.name);
        public bool IsValid() => data != null && SceneManager.scenes.Contains(data);
        public GameObject[] GetRootGameObjects()
        {
            var d = data;
            return EngineLoop.objects.Where(g => g.transform.parent == null && g.sceneData == d && !g.destroyed).ToArray();
        }
        public bool Equals(Scene other) => data == other.data;
        public override bool Equals(object obj) => obj is Scene s && Equals(s);
        public override int GetHashCode() => handle;
        public static bool operator ==(Scene a, Scene b) => a.data == b.data;
        public static bool operator !=(Scene a, Scene b) => a.data != b.data;
    }

    public static class SceneManager
    {
        private static readonly Dictionary<string, Action<Scene>> builders = new Dictionary<string, Action<Scene>>();
        internal static readonly List<string> builderNames = new List<string>();
        internal static readonly List<SceneData> scenes = new List<SceneData>();
        internal static SceneData activeScene;
        internal static SceneData loadingScene;
        internal static SceneData dontDestroyScene = new SceneData("DontDestroyOnLoad");

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;
        public static event UnityAction<Scene, Scene> activeSceneChanged;

        public static int sceneCount => scenes.Count;

        public static void Register(string sceneName, Action<Scene> builder)
        {
            if (!builders.ContainsKey(sceneName)) builderNames.Add(sceneName);
            builders[sceneName] = builder;
        }

        public static Scene GetActiveScene() => new Scene(activeScene);
        public static Scene GetSceneAt(int index) => new Scene(scenes[index]);
        public static Scene GetSceneByName(string name) => new Scene(scenes.FirstOrDefault(s => s.name == name));
        public static Scene GetSceneByPath(string path) => new Scene(scenes.FirstOrDefault(s => new Scene(s).path == path));

        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.IsValid()) return false;
            var previous = GetActiveScene();
            activeScene = scene.data;
            activeSceneChanged?.Invoke(previous, scene);
            return true;
        }

        /// <summary>
        /// LoadScene shares the async path, so the scene is built no earlier than the third
        /// OnPreUpdate tick. In Unity, LoadScene finishes in the next frame.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => LoadSceneAsync(sceneName, mode);

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            string key = builders.Keys.FirstOrDefault(k => k == sceneName || "Assets/Scenes/" + k + ".unity" == sceneName || System.IO.Path.GetFileNameWithoutExtension(sceneName) == k);
            if (key == null)
            {
                Debug.LogError($"Scene '{sceneName}' couldn't be loaded because it has not been added to the build settings.");
                return null;
            }
            var op = new AsyncOperation();
            int frames = 0;
            void Progress()
            {
                frames++;
                op.progress = Mathf.Min(0.9f, frames * 0.3f);
                if (frames < 3 || !op.allowSceneActivation) return;
                EngineLoop.OnPreUpdate -= Progress;
                Build(key, mode);
                op.Complete();
            }
            EngineLoop.OnPreUpdate += Progress;
            return op;
        }

        private static void Build(string sceneName, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (var s in scenes.ToArray()) Unload(s);
            }
            var data = new SceneData(sceneName);
            scenes.Add(data);
            var previous = loadingScene;
            loadingScene = data;
            EngineLoop.loading++;
            try
            {
                builders[sceneName](new Scene(data));
                foreach (var go in EngineLoop.objects.ToArray())
                {
                    if (go.sceneData == data || go.IsPrefab)
                    {
                        foreach (var c in go.components.ToArray()) Cloner.FillBlanks(c);
                    }
                }
            }
            finally
            {
                EngineLoop.loading--;
                loadingScene = previous;
            }
            data.loaded = true;
            if (mode == LoadSceneMode.Single || activeScene == null) SetActiveScene(new Scene(data));
            Debug.Log("[Scene] loaded " + sceneName);
            foreach (var root in new Scene(data).GetRootGameObjects()) EngineLoop.RefreshTree(root);
            sceneLoaded?.Invoke(new Scene(data), mode);
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName) => UnloadSceneAsync(GetSceneByName(sceneName));
        public static AsyncOperation UnloadSceneAsync(string sceneName, UnloadSceneOptions options) => UnloadSceneAsync(GetSceneByName(sceneName));
        /// <summary>
        /// Both overloads that take options ignore them. In Unity, UnloadAllEmbeddedSceneObjects
        /// also unloads the objects embedded in the scene.
        /// </summary>
        public static AsyncOperation UnloadSceneAsync(Scene scene, UnloadSceneOptions options) => UnloadSceneAsync(scene);

        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            // Any valid scene can be unloaded here, even the only one left, which leaves no active
            // scene. Unity refuses to unload the last loaded scene.
            if (!scene.IsValid()) return null;
            var op = new AsyncOperation();
            void Finish()
            {
                EngineLoop.OnPreUpdate -= Finish;
                Unload(scene.data);
                op.Complete();
            }
            EngineLoop.OnPreUpdate += Finish;
            return op;
        }

        private static void Unload(SceneData data)
        {
            foreach (var root in new Scene(data).GetRootGameObjects()) EngineLoop.DestroyNow(root);
            scenes.Remove(data);
            data.loaded = false;
            if (activeScene == data) activeScene = scenes.FirstOrDefault();
            Debug.Log("[Scene] unloaded " + data.name);
            sceneUnloaded?.Invoke(new Scene(data));
        }

        internal static void ResetScenes()
        {
            scenes.Clear();
            activeScene = loadingScene = null;
            dontDestroyScene = new SceneData("DontDestroyOnLoad");
        }
    }
}
