// Stand-in for the Unity engine: GameObject, a named, taggable holder of components in a transform hierarchy.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform transformRef;
        internal bool activeSelfFlag = true;
        internal bool pendingDestroy;

        /// <summary>Scene of a root object (children follow their root); null for prefab assets.</summary>
        internal SceneData sceneRef;

        /// <summary>True for prefab assets built by Engine.CreatePrefab: never awakened, never found.</summary>
        internal bool isAsset;

        public string tag = "Untagged";

        public GameObject(string name) : this(name, null)
        {
        }

        /// <summary>Creates an active object; typeof(RectTransform) among the types gives it a RectTransform.</summary>
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            bool rect = components != null && Array.IndexOf(components, typeof(RectTransform)) >= 0;
            Engine.RegisterObject(this);
            transformRef = rect ? new RectTransform() : new Transform();
            Engine.Attach(this, transformRef);
            if (components != null)
            {
                foreach (Type t in components)
                {
                    if (t != typeof(RectTransform) && t != typeof(Transform))
                    {
                        AddComponent(t);
                    }
                }
            }
        }

        public Transform transform
        {
            get { return transformRef; }
        }

        public bool activeSelf
        {
            get { return activeSelfFlag; }
        }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transformRef; t != null; t = t.parentRef)
                {
                    if (!t.gameObjectRef.activeSelfFlag)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>Not destroyed, not a prefab asset, and in a loaded scene.</summary>
        internal bool IsLive
        {
            get
            {
                GameObject root = transformRef.root.gameObjectRef;
                return !destroyed && !root.isAsset && root.sceneRef != null && root.sceneRef.loaded;
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelfFlag == value || destroyed)
            {
                return;
            }
            activeSelfFlag = value;
            Engine.SyncTree(this);
        }

        /// <summary>
        /// This stub compares the string as given for any tag. Unity's CompareTag reports an error
        /// when the tag is not defined in the project.
        /// </summary>
        public bool CompareTag(string tag)
        {
            return this.tag == tag;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        /// <summary>Adds the component (and first any [RequireComponent] type it lacks); Awake/OnEnable run at once on an active object.</summary>
        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(Transform))
            {
                return transformRef;
            }
            if (componentType == typeof(RectTransform))
            {
                return Engine.MakeRectTransform(this);
            }
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(req.m_Type0) == null)
                {
                    AddComponent(req.m_Type0);
                }
            }
            Component c = Engine.CreateComponent(this, componentType);
            Engine.Sync(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T && !c.destroyed)
                {
                    return (T)(object)c;
                }
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c) && !c.destroyed)
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            Collect(found, false, true);
            return found.ToArray();
        }

        /// <summary>Depth first, this object included; inactive objects are skipped.</summary>
        public T GetComponentInChildren<T>()
        {
            T[] all = GetComponentsInChildren<T>(false);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> found = new List<T>();
            Collect(found, includeInactive, false);
            return found.ToArray();
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transformRef; t != null; t = t.parentRef)
            {
                if (t.gameObjectRef.activeInHierarchy)
                {
                    T c = t.gameObjectRef.GetComponent<T>();
                    if (c != null)
                    {
                        return c;
                    }
                }
            }
            return default(T);
        }

        void Collect<T>(List<T> found, bool includeInactive, bool selfOnly)
        {
            if (!includeInactive && !selfOnly && !activeInHierarchy)
            {
                return;
            }
            foreach (Component c in components)
            {
                if (c is T && !c.destroyed)
                {
                    found.Add((T)(object)c);
                }
            }
            if (!selfOnly)
            {
                foreach (Transform child in transformRef.children)
                {
                    child.gameObjectRef.Collect(found, includeInactive, false);
                }
            }
        }

        /// <summary>The first active object of a loaded scene with this name; "root/child" walks down from a root.</summary>
        public static GameObject Find(string name)
        {
            string[] path = name.TrimStart('/').Split(new[] { '/' }, 2);
            foreach (GameObject go in Engine.LiveObjects())
            {
                if (path.Length == 1 && go.name == path[0] && go.activeInHierarchy)
                {
                    return go;
                }
                if (path.Length == 2 && go.name == path[0] && go.transformRef.parentRef == null)
                {
                    Transform t = go.transformRef.Find(path[1]);
                    if (t != null && t.gameObjectRef.activeInHierarchy)
                    {
                        return t.gameObjectRef;
                    }
                }
            }
            return null;
        }
    }
}
