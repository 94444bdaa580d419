// Stand-in for the Unity engine: Engine, the host's side of the stand-in (frame loop, prefabs, reset).
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// What the host calls to do the engine's part: step frames, build prefab assets, deliver input,
    /// and start clean. Each Step runs, in order: Start of newly enabled scripts, Update, the trigger
    /// contacts, the coroutines whose wait is over (yield null, WaitForSeconds, finished requests),
    /// the Animators, LateUpdate, the WaitForEndOfFrame coroutines, then the destroys asked for
    /// during the frame.
    /// </summary>
    public static partial class Engine
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Component> components = new List<Component>();
        static readonly List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static List<Component> held = new List<Component>();
        static int nextId;
        static int holdDepth;
        static int prefabDepth;

        internal static bool InStep;
        internal static bool AtEndOfFrame;

        /// <summary>Exceptions thrown by game callbacks and coroutines: logged (as Unity does) and kept here for tests.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        /// <summary>Set by Application.Quit: the host should stop.</summary>
        public static bool QuitRequested
        {
            get { return Application.isQuitRequested; }
        }

        /// <summary>Advances one frame by deltaTime seconds (scaled by Time.timeScale).</summary>
        public static void Step(float deltaTime)
        {
            InStep = true;
            AtEndOfFrame = false;
            try
            {
                Time.Advance(deltaTime);
                Input.BeginFrame();
                Resources.CompleteRequests();
                RunStarts();
                RunUpdates(false);
                RunTriggerContacts();
                Coroutine.ResumeAll(false);
                foreach (Component c in components.ToArray())
                {
                    Animator a = c as Animator;
                    if (a != null && !a.destroyed && a.onEnabled)
                    {
                        a.Tick(Time.deltaTime);
                    }
                }
                RunUpdates(true);
                AtEndOfFrame = true;
                Coroutine.ResumeAll(true);
                ProcessDestroys();
            }
            finally
            {
                InStep = false;
                AtEndOfFrame = false;
            }
        }

        /// <summary>Steps frames of `step` seconds until `seconds` have passed (or Application.Quit was called).</summary>
        public static void Run(float seconds, float step = 1f / 60f)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / step));
            for (int i = 0; i < frames && !QuitRequested; i++)
            {
                Step(step);
            }
        }

        /// <summary>
        /// Builds a prefab asset: `build` fills the returned object (add components, children, set
        /// fields). Assets belong to no scene, get no lifecycle calls and are never found; only their
        /// Instantiate copies live.
        /// </summary>
        public static GameObject CreatePrefab(string name, Action<GameObject> build)
        {
            prefabDepth++;
            try
            {
                GameObject go = new GameObject(name);
                if (build != null)
                {
                    build(go);
                }
                return go;
            }
            finally
            {
                prefabDepth--;
            }
        }

        /// <summary>Destroys every object and clears all engine state: scenes and their builders, prefabs, resources, time, input, PlayerPrefs cache.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.destroyed && go.transformRef.parentRef == null)
                {
                    DestroyNow(go);
                }
            }
            Coroutine.Reset();
            objects.Clear();
            components.Clear();
            startQueue.Clear();
            destroyQueue.Clear();
            touching.Clear();
            held = new List<Component>();
            nextId = 0;
            holdDepth = 0;
            prefabDepth = 0;
            Exceptions.Clear();
            SceneManager.Reset();
            Resources.Reset();
            Time.Reset();
            Input.Reset();
            PlayerPrefs.Reset();
            Application.Reset();
            Screen.Reset();
            Animator.Reset();
            Camera.Reset();
            Random.Reset();
            EventSystems.PointerEventData.Reset();
        }

        internal static void Report(Exception e)
        {
            Exceptions.Add(e);
            Debug.LogException(e);
        }

        /// <summary>Holds Awake/OnEnable back while a scene or a copy is being built; Release runs them in creation order.</summary>
        internal static void Hold()
        {
            holdDepth++;
        }

        internal static void Release()
        {
            holdDepth--;
            if (holdDepth > 0)
            {
                return;
            }
            while (held.Count > 0)
            {
                List<Component> batch = held;
                held = new List<Component>();
                batch.Sort((a, b) => a.engineId.CompareTo(b.engineId));
                foreach (Component c in batch)
                {
                    c.queued = false;
                }
                foreach (Component c in batch)
                {
                    Sync(c);
                }
            }
        }

        internal static bool BuildingPrefab
        {
            get { return prefabDepth > 0; }
        }
    }
}
