// Stand-in for the Unity engine: Resources, reading TextAssets from the Resources folder beside the program and asking the host for the rest.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal bool done;

        public bool isDone
        {
            get { return done; }
        }

        public float progress
        {
            get { return done ? 1f : 0.9f; }
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object loaded;

        /// <summary>The loaded asset (null until isDone).</summary>
        public Object asset
        {
            get { return done ? loaded : null; }
        }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();
        static readonly List<Func<string, Type, Object>> loaders = new List<Func<string, Type, Object>>();
        static readonly List<ResourceRequest> pending = new List<ResourceRequest>();

        /// <summary>Host: the folder of TextAsset files; by default "Resources" beside the running program.</summary>
        public static string Folder = DefaultFolder();

        static string DefaultFolder()
        {
            return Path.Combine(AppContext.BaseDirectory, "Resources");
        }

        /// <summary>Host: serves this asset (a prefab, a sprite...) for Load(path).</summary>
        public static void Register(string path, Object asset)
        {
            registered[path] = asset;
        }

        /// <summary>Host: asked (path, requested type) for assets not registered; return null to pass.</summary>
        public static void RegisterLoader(Func<string, Type, Object> loader)
        {
            loaders.Add(loader);
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        /// <summary>Registered assets first, then the host's loaders, then a text file (path + .txt, .json, .bytes, or path itself).</summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            Object found;
            if (registered.TryGetValue(path, out found) && systemTypeInstance.IsInstanceOfType(found))
            {
                return found;
            }
            foreach (Func<string, Type, Object> loader in loaders.ToArray())
            {
                found = loader(path, systemTypeInstance);
                if (found != null && systemTypeInstance.IsInstanceOfType(found))
                {
                    return found;
                }
            }
            if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
            {
                foreach (string ext in new[] { ".txt", ".json", ".bytes", "" })
                {
                    string file = Path.Combine(Folder, path + ext);
                    if (File.Exists(file))
                    {
                        TextAsset asset = new TextAsset(File.ReadAllBytes(file));
                        asset.name = Path.GetFileName(path);
                        return asset;
                    }
                }
            }
            return null;
        }

        /// <summary>Loads at once; the request reads as done from the next frame on.</summary>
        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            ResourceRequest request = new ResourceRequest();
            request.loaded = Load(path, typeof(T));
            pending.Add(request);
            return request;
        }

        internal static void CompleteRequests()
        {
            foreach (ResourceRequest r in pending)
            {
                r.done = true;
            }
            pending.Clear();
        }

        internal static void Reset()
        {
            registered.Clear();
            loaders.Clear();
            pending.Clear();
            Folder = DefaultFolder();
        }
    }
}
