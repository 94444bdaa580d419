// Stand-in for the Unity engine: Component and Behaviour, the parts attached to a GameObject.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        [NonSerialized] internal GameObject gameObjectRef;
        [NonSerialized] internal int engineId;
        [NonSerialized] internal bool awoken;
        [NonSerialized] internal bool onEnabled;
        [NonSerialized] internal bool queued;

        public GameObject gameObject
        {
            get { return gameObjectRef; }
        }

        public Transform transform
        {
            get { return ReferenceEquals(gameObjectRef, null) ? null : gameObjectRef.transformRef; }
        }

        public bool CompareTag(string tag)
        {
            return gameObjectRef.CompareTag(tag);
        }

        public T GetComponent<T>() { return gameObjectRef.GetComponent<T>(); }
        public T[] GetComponents<T>() { return gameObjectRef.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return gameObjectRef.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return gameObjectRef.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObjectRef.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return gameObjectRef.GetComponentInParent<T>(); }

        /// <summary>Whether the engine should have this component enabled (OnEnable called) when its object is active.</summary>
        internal virtual bool WantsEnabled
        {
            get { return true; }
        }

        /// <summary>Called by the engine after OnDisable, when the component stops being active.</summary>
        internal virtual void EngineDisabled()
        {
        }
    }

    public class Behaviour : Component
    {
        bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled != value)
                {
                    _enabled = value;
                    Engine.Sync(this);
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get { return _enabled && !ReferenceEquals(gameObjectRef, null) && gameObjectRef.activeInHierarchy; }
        }

        internal override bool WantsEnabled
        {
            get { return _enabled; }
        }
    }
}
