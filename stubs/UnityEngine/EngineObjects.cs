// Stand-in for the Unity engine: the object registry, the lifecycle calls (found by name) and Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static partial class Engine
    {
        sealed class Callbacks
        {
            public MethodInfo Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy;
        }

        static readonly Dictionary<Type, Callbacks> callbacks = new Dictionary<Type, Callbacks>();
        static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> methods = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();

        /// <summary>The most derived instance method of that name (parameterless, or taking those types), whatever its access, declared by game code.</summary>
        static MethodInfo FindMethod(Type type, string name, params Type[] parameters)
        {
            KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(type, name);
            MethodInfo found;
            if (!methods.TryGetValue(key, out found))
            {
                for (Type t = type; t != null && t.Assembly != typeof(Engine).Assembly && found == null; t = t.BaseType)
                {
                    found = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, parameters, null);
                }
                methods[key] = found;
            }
            return found;
        }

        static Callbacks CallbacksOf(Type type)
        {
            Callbacks cb;
            if (!callbacks.TryGetValue(type, out cb))
            {
                cb = new Callbacks
                {
                    Awake = FindMethod(type, "Awake"),
                    OnEnable = FindMethod(type, "OnEnable"),
                    Start = FindMethod(type, "Start"),
                    Update = FindMethod(type, "Update"),
                    LateUpdate = FindMethod(type, "LateUpdate"),
                    OnDisable = FindMethod(type, "OnDisable"),
                    OnDestroy = FindMethod(type, "OnDestroy"),
                };
                callbacks[type] = cb;
            }
            return cb;
        }

        static object Call(Component c, MethodInfo m, params object[] args)
        {
            if (m == null)
            {
                return null;
            }
            try
            {
                return m.Invoke(c, args);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException ?? e);
                return null;
            }
        }

        /// <summary>Calls the named method on every component of the object that has it (an animation event).</summary>
        internal static void SendMessage(GameObject go, string methodName)
        {
            // A method name that no component declares is skipped here without any message,
            // whereas Unity logs an error when an animation event finds no receiver.
            foreach (Component c in go.components.ToArray())
            {
                if (!c.destroyed)
                {
                    Call(c, FindMethod(c.GetType(), methodName));
                }
            }
        }

        internal static void RegisterObject(GameObject go)
        {
            objects.Add(go);
            if (BuildingPrefab)
            {
                go.isAsset = true;
            }
            else
            {
                go.sceneRef = SceneManager.SceneForNewObject();
            }
        }

        internal static void Attach(GameObject go, Component c)
        {
            c.gameObjectRef = go;
            c.engineId = ++nextId;
            go.components.Add(c);
            components.Add(c);
        }

        internal static Component CreateComponent(GameObject go, Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            Attach(go, c);
            return c;
        }

        /// <summary>Replaces a plain Transform by a RectTransform in place (Unity does this when a UI component is added).</summary>
        internal static RectTransform MakeRectTransform(GameObject go)
        {
            Transform old = go.transformRef;
            if (old is RectTransform)
            {
                return (RectTransform)old;
            }
            RectTransform rt = new RectTransform();
            rt.localPos = old.localPos;
            rt.localRot = old.localRot;
            rt.localScl = old.localScl;
            rt.parentRef = old.parentRef;
            if (old.parentRef != null)
            {
                old.parentRef.children[old.parentRef.children.IndexOf(old)] = rt;
            }
            foreach (Transform child in old.children)
            {
                child.parentRef = rt;
                rt.children.Add(child);
            }
            rt.gameObjectRef = go;
            rt.engineId = old.engineId;
            go.components[go.components.IndexOf(old)] = rt;
            components[components.IndexOf(old)] = rt;
            go.transformRef = rt;
            old.destroyed = true;
            return rt;
        }

        internal static Transform TransformOf(Object o)
        {
            GameObject go = o as GameObject;
            if (go != null)
            {
                return go.transformRef;
            }
            Component c = o as Component;
            return c != null ? c.transform : null;
        }

        /// <summary>
        /// Brings a component's lifecycle in line with its state: Awake the first time its object is
        /// active in the hierarchy, OnEnable/OnDisable as it becomes (in)active or (dis)abled, Start
        /// queued for the next frame; coroutines stop when the object goes inactive.
        /// </summary>
        internal static void Sync(Component c)
        {
            if (c.destroyed)
            {
                return;
            }
            GameObject go = c.gameObjectRef;
            bool active = go.activeInHierarchy && go.IsLive;
            if (c.onEnabled && !(active && c.WantsEnabled))
            {
                c.onEnabled = false;
                Call(c, CallbacksOf(c.GetType()).OnDisable);
                c.EngineDisabled();
            }
            if (!active)
            {
                MonoBehaviour stopped = c as MonoBehaviour;
                if (stopped != null && !(go.activeInHierarchy && go.IsLive))
                {
                    stopped.StopAllCoroutines();
                }
                return;
            }
            if (c.awoken && (c.onEnabled || !c.WantsEnabled))
            {
                return;
            }
            if (holdDepth > 0)
            {
                if (!c.queued)
                {
                    c.queued = true;
                    held.Add(c);
                }
                return;
            }
            if (!c.awoken)
            {
                c.awoken = true;
                Call(c, CallbacksOf(c.GetType()).Awake);
                if (c.destroyed || go.destroyed || !go.activeInHierarchy || !c.WantsEnabled || c.onEnabled)
                {
                    return;
                }
            }
            c.onEnabled = true;
            Call(c, CallbacksOf(c.GetType()).OnEnable);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && !mb.started && !mb.startQueued)
            {
                mb.startQueued = true;
                startQueue.Add(mb);
            }
        }

        /// <summary>Syncs every component of the object and its children, parents first.</summary>
        internal static void SyncTree(GameObject root)
        {
            List<Component> all = new List<Component>();
            CollectTree(root.transformRef, all);
            foreach (Component c in all)
            {
                Sync(c);
            }
        }

        static void CollectTree(Transform t, List<Component> into)
        {
            into.AddRange(t.gameObjectRef.components);
            foreach (Transform child in t.children.ToArray())
            {
                CollectTree(child, into);
            }
        }

        static void RunStarts()
        {
            for (int guard = 0; startQueue.Count > 0 && guard < 100; guard++)
            {
                MonoBehaviour[] batch = startQueue.ToArray();
                startQueue.Clear();
                foreach (MonoBehaviour mb in batch)
                {
                    mb.startQueued = false;
                    if (mb.destroyed || mb.started || !mb.onEnabled)
                    {
                        continue;
                    }
                    mb.started = true;
                    IEnumerator routine = Call(mb, CallbacksOf(mb.GetType()).Start) as IEnumerator;
                    if (routine != null && mb.onEnabled)
                    {
                        mb.StartCoroutine(routine);
                    }
                }
            }
        }

        static void RunUpdates(bool late)
        {
            foreach (Component c in components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && mb.started && mb.onEnabled && !mb.destroyed)
                {
                    Callbacks cb = CallbacksOf(mb.GetType());
                    Call(mb, late ? cb.LateUpdate : cb.Update);
                }
            }
        }

        internal static void Destroy(Object obj)
        {
            if (obj == null)
            {
                return;
            }
            if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                return;
            }
            GameObject go = obj as GameObject;
            if (go != null)
            {
                go.pendingDestroy = true;
            }
            if (!destroyQueue.Contains(obj))
            {
                destroyQueue.Add(obj);
            }
        }

        static void ProcessDestroys()
        {
            while (destroyQueue.Count > 0)
            {
                Object[] batch = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (Object o in batch)
                {
                    DestroyNow(o);
                }
            }
        }

        /// <summary>OnDisable for what was enabled, then OnDestroy for what was awakened; children go with their parent.</summary>
        static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            GameObject go = obj as GameObject;
            List<Component> all = new List<Component>();
            if (go != null)
            {
                CollectTree(go.transformRef, all);
            }
            else if (obj is Component)
            {
                all.Add((Component)obj);
            }
            foreach (Component c in all)
            {
                if (c.onEnabled && !c.destroyed)
                {
                    c.onEnabled = false;
                    Call(c, CallbacksOf(c.GetType()).OnDisable);
                    c.EngineDisabled();
                }
            }
            foreach (Component c in all)
            {
                if (c is MonoBehaviour)
                {
                    ((MonoBehaviour)c).StopAllCoroutines();
                }
                if (c.awoken && !c.destroyed)
                {
                    c.awoken = false;
                    Call(c, CallbacksOf(c.GetType()).OnDestroy);
                }
            }
            if (go != null)
            {
                if (go.transformRef.parentRef != null)
                {
                    go.transformRef.parentRef.children.Remove(go.transformRef);
                    go.transformRef.parentRef = null;
                }
                foreach (Component c in all)
                {
                    c.gameObjectRef.destroyed = true;
                }
            }
            else if (obj is Component)
            {
                ((Component)obj).gameObjectRef.components.Remove((Component)obj);
            }
            foreach (Component c in all)
            {
                c.destroyed = true;
            }
            obj.destroyed = true;
            objects.RemoveAll(o => o.destroyed);
            components.RemoveAll(c => c.destroyed);
        }

        /// <summary>Every GameObject of a loaded scene (no prefab assets, no destroyed ones), in creation order.</summary>
        internal static IEnumerable<GameObject> LiveObjects()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.IsLive)
                {
                    yield return go;
                }
            }
        }

        internal static IEnumerable<Object> FindObjects(Type type)
        {
            foreach (GameObject go in LiveObjects())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                if (type.IsInstanceOfType(go))
                {
                    yield return go;
                }
                foreach (Component c in go.components.ToArray())
                {
                    if (type.IsInstanceOfType(c) && !c.destroyed)
                    {
                        yield return c;
                    }
                }
            }
        }
    }
}
