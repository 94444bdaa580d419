using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Example
{
    /// <summary>
    /// Gives the game's components in a hierarchy what a scene or prefab made in the editor would
    /// hold: each inspector field left unset gets a fresh placeholder of its type, named after the
    /// field. A GameObject or component becomes a child object, a Transform a child RectTransform,
    /// an asset (AudioClip, Sprite...) a blank one, an array two of them. A GameObject field named
    /// *Prefab gets the prefab registered under the field's name in Prefabs, or a blank one. The
    /// objects made go through the same, so the whole hierarchy is filled.
    /// </summary>
    public static class Filler
    {
        private const int ARRAY_LENGTH = 2;
        private static readonly Assembly Game = typeof(RallaLia.DiceBreaker.GameManager).Assembly;

        /// <summary>
        /// The prefabs of the *Prefab fields, by field name.
        /// </summary>
        public static readonly Dictionary<string, GameObject> Prefabs = new Dictionary<string, GameObject>();

        /// <summary>
        /// Names of the objects made for GameObject fields (a lock, a glow, a credits page...):
        /// the view prints them while they are shown.
        /// </summary>
        public static readonly HashSet<string> Marks = new HashSet<string>();

        public static void Fill(GameObject root)
        {
            var pending = new Stack<Transform>();
            pending.Push(root.transform);
            while (pending.Count > 0)
            {
                Transform t = pending.Pop();
                foreach (MonoBehaviour component in t.GetComponents<MonoBehaviour>())
                {
                    FillFields(component);
                }
                for (int i = t.childCount - 1; i >= 0; i--)
                {
                    pending.Push(t.GetChild(i));
                }
            }
        }

        private static void FillFields(MonoBehaviour owner)
        {
            for (Type type = owner.GetType(); type.Assembly == Game; type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool inspector = field.IsPublic ? !field.IsDefined(typeof(NonSerializedAttribute)) && !field.IsInitOnly : field.IsDefined(typeof(SerializeField));
                    object value = field.GetValue(owner);
                    if (!inspector || value is Array || (value is Object && (Object)value != null))
                    {
                        continue;
                    }

                    Type fieldType = field.FieldType;
                    if (fieldType.IsArray && typeof(Object).IsAssignableFrom(fieldType.GetElementType()))
                    {
                        Array placeholders = Array.CreateInstance(fieldType.GetElementType(), ARRAY_LENGTH);
                        for (int i = 0; i < ARRAY_LENGTH; i++)
                        {
                            placeholders.SetValue(Make(fieldType.GetElementType(), field.Name + i, owner.transform), i);
                        }
                        field.SetValue(owner, placeholders);
                    }
                    else if (typeof(Object).IsAssignableFrom(fieldType))
                    {
                        field.SetValue(owner, Make(fieldType, field.Name, owner.transform));
                    }
                }
            }
        }

        private static Object Make(Type type, string name, Transform parent)
        {
            if (type == typeof(GameObject) && name.EndsWith("Prefab"))
            {
                GameObject prefab;
                return Prefabs.TryGetValue(name, out prefab) ? prefab : Engine.CreatePrefab(name.Substring(0, name.Length - 6), null);
            }
            if (type == typeof(GameObject))
            {
                Marks.Add(name);
                return Child(parent, name);
            }
            if (type == typeof(Transform) || type == typeof(RectTransform))
            {
                return Child(parent, name, typeof(RectTransform)).transform;
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                return type.IsAbstract ? null : Child(parent, name).AddComponent(type);
            }
            if (type.GetConstructor(Type.EmptyTypes) == null)
            {
                return null;
            }
            Object asset = (Object)Activator.CreateInstance(type);
            asset.name = name;
            return asset;
        }

        public static GameObject Child(Transform parent, string name, params Type[] components)
        {
            GameObject child = new GameObject(name, components);
            child.transform.SetParent(parent, false);
            return child;
        }
    }
}
