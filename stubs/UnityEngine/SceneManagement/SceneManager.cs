// Stand-in for the Unity engine (UnityEngine.SceneManagement): scenes are builders that the host registers by name.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive,
    }

    internal sealed class SceneData
    {
        public readonly string name;
        public bool loaded = true;

        public SceneData(string name)
        {
            this.name = name;
        }
    }

    public struct Scene
    {
        readonly SceneData _data;

        internal Scene(SceneData data)
        {
            _data = data;
        }

        public string name
        {
            get { return _data == null ? null : _data.name; }
        }

        /// <summary>The scene's root objects in creation order.</summary>
        public GameObject[] GetRootGameObjects()
        {
            List<GameObject> roots = new List<GameObject>();
            foreach (GameObject go in Engine.LiveObjects())
            {
                if (go.transformRef.parentRef == null && go.sceneRef == _data)
                {
                    roots.Add(go);
                }
            }
            return roots.ToArray();
        }
    }

    public static class SceneManager
    {
        const string DontDestroyName = "DontDestroyOnLoad";
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly List<SceneData> scenes = new List<SceneData>();
        static SceneData _active;
        static SceneData _building;

        /// <summary>Host: the builder that creates the objects of the scene with this name.</summary>
        public static void RegisterScene(string sceneName, Action build)
        {
            builders[sceneName] = build;
        }

        public static int sceneCount
        {
            get { return scenes.Count; }
        }

        public static Scene GetSceneAt(int index)
        {
            return new Scene(scenes[index]);
        }

        public static Scene GetActiveScene()
        {
            return new Scene(_active);
        }

        public static void LoadScene(string sceneName)
        {
            LoadScene(sceneName, LoadSceneMode.Single);
        }

        /// <summary>
        /// Runs the registered builder at once. Single first unloads the other scenes (their objects
        /// are destroyed at the end of the frame). Objects created during the build belong to the new
        /// scene, which becomes the active one; their Awake/OnEnable run when the build is over.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            Action build;
            if (!builders.TryGetValue(sceneName, out build))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been registered.");
                return;
            }
            if (mode == LoadSceneMode.Single)
            {
                foreach (SceneData s in scenes.ToArray())
                {
                    if (s.name != DontDestroyName)
                    {
                        Unload(s);
                    }
                }
            }
            SceneData scene = new SceneData(sceneName);
            scenes.Add(scene);
            _active = scene;
            SceneData outer = _building;
            _building = scene;
            Engine.Hold();
            try
            {
                build();
            }
            finally
            {
                _building = outer;
                Engine.Release();
            }
        }

        /// <summary>Destroys the root objects of the last loaded scene with this name (at the end of the frame).</summary>
        public static bool UnloadScene(string sceneName)
        {
            for (int i = scenes.Count - 1; i >= 0; i--)
            {
                if (scenes[i].name == sceneName)
                {
                    Unload(scenes[i]);
                    return true;
                }
            }
            return false;
        }

        /// <summary>The scene's objects are disabled at once (OnDisable) and destroyed at the end of the frame.</summary>
        static void Unload(SceneData scene)
        {
            GameObject[] roots = new Scene(scene).GetRootGameObjects();
            scene.loaded = false;
            foreach (GameObject root in roots)
            {
                Engine.SyncTree(root);
                Object.Destroy(root);
            }
            scenes.Remove(scene);
            if (_active == scene)
            {
                _active = null;
                for (int i = scenes.Count - 1; i >= 0 && _active == null; i--)
                {
                    if (scenes[i].name != DontDestroyName)
                    {
                        _active = scenes[i];
                    }
                }
            }
        }

        /// <summary>The scene being built, else the active scene, else a new default scene.</summary>
        internal static SceneData SceneForNewObject()
        {
            if (_building != null)
            {
                return _building;
            }
            if (_active == null)
            {
                _active = new SceneData("Default");
                scenes.Add(_active);
            }
            return _active;
        }

        internal static void Reset()
        {
            builders.Clear();
            scenes.Clear();
            _active = null;
            _building = null;
        }
    }
}
