// Stand-in for the Unity engine: Instantiate, a deep copy of a GameObject hierarchy and of its components' fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    public static partial class Engine
    {
        static readonly Dictionary<Type, FieldInfo[]> copiedFields = new Dictionary<Type, FieldInfo[]>();

        /// <summary>
        /// Copies the hierarchy of a GameObject. Every instance field of every component is copied,
        /// public or private, inherited ones included, except [NonSerialized] ones (which keep the value the constructor
        /// gave them, as in Unity) and UnityEvents (runtime listeners are not copied, as in Unity). A
        /// reference to an object inside the copied hierarchy points at its copy; arrays, lists and
        /// instances of [Serializable] classes are copied element by element (field by field) with
        /// the same remapping; other references are shared.
        /// Awake/OnEnable of the copies run, in creation order, once the whole copy exists.
        /// </summary>
        internal static Object Clone(Object original, Transform parent)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = (GameObject)original;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy;
            Hold();
            try
            {
                copy = CopyTree(source, parent, map);
                copy.name = source.name + "(Clone)";
                foreach (KeyValuePair<Object, Object> pair in map)
                {
                    Component from = pair.Key as Component;
                    if (from != null && !(from is Transform))
                    {
                        CopyFields(from, (Component)pair.Value, map);
                    }
                }
                SyncTree(copy);
            }
            finally
            {
                Release();
            }
            return copy;
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            Transform st = source.transformRef;
            GameObject copy = st is RectTransform ? new GameObject(source.name, typeof(RectTransform)) : new GameObject(source.name);
            copy.tag = source.tag;
            copy.activeSelfFlag = source.activeSelfFlag;
            Transform ct = copy.transformRef;
            map[source] = copy;
            map[st] = ct;
            if (parent != null)
            {
                ct.SetParent(parent, false);
            }
            ct.localPos = st.localPos;
            ct.localRot = st.localRot;
            ct.localScl = st.localScl;
            if (st is RectTransform)
            {
                ((RectTransform)ct).hasRect = ((RectTransform)st).hasRect;
                ((RectTransform)ct).rectValue = ((RectTransform)st).rectValue;
            }
            foreach (Component c in source.components.ToArray())
            {
                if (!(c is Transform) && !c.destroyed)
                {
                    map[c] = CreateComponent(copy, c.GetType());
                }
            }
            foreach (Transform child in st.children.ToArray())
            {
                CopyTree(child.gameObjectRef, ct, map);
            }
            return copy;
        }

        static FieldInfo[] FieldsToCopy(Type type)
        {
            FieldInfo[] fields;
            if (!copiedFields.TryGetValue(type, out fields))
            {
                List<FieldInfo> list = new List<FieldInfo>();
                for (Type t = type; t != typeof(Component) && t != null; t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly && !typeof(UnityEventBase).IsAssignableFrom(f.FieldType))
                        {
                            list.Add(f);
                        }
                    }
                }
                fields = list.ToArray();
                copiedFields[type] = fields;
            }
            return fields;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in FieldsToCopy(from.GetType()))
            {
                f.SetValue(to, CopyValue(f.GetValue(from), map));
            }
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            Object o = value as Object;
            if (!ReferenceEquals(o, null))
            {
                Object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : o;
            }
            Array array = value as Array;
            if (array != null)
            {
                Array copy = (Array)array.Clone();
                if (!array.GetType().GetElementType().IsValueType)
                {
                    for (int i = 0; i < copy.Length; i++)
                    {
                        copy.SetValue(CopyValue(copy.GetValue(i), map), i);
                    }
                }
                return copy;
            }
            if (value != null && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in (IList)value)
                {
                    copy.Add(CopyValue(item, map));
                }
                return copy;
            }
            // An instance of a [Serializable] class (not one of the runtime's own) is serialized by
            // value, as in Unity: copied field by field with the same remapping.
            if (value != null && value.GetType().IsClass && value.GetType().IsDefined(typeof(SerializableAttribute), false) && value.GetType().Assembly != typeof(object).Assembly)
            {
                object copy = Activator.CreateInstance(value.GetType());
                foreach (FieldInfo f in value.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (!f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly)
                    {
                        f.SetValue(copy, CopyValue(f.GetValue(value), map));
                    }
                }
                return copy;
            }
            return value;
        }
    }
}
