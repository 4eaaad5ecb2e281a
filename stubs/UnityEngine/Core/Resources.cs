// Stand-in for Unity's Resources and TextAsset (engine stand-in, stubs/UnityEngine). Assets come from
// 001_Game/Resources: a TextAsset is a file of any extension, a prefab is the view <path>.view.json, and an
// art asset (sprite, texture, clip, material, font, ...) is a blank placeholder named after its path.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] data;

        public TextAsset() : this(string.Empty) { }

        public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text ?? string.Empty); }

        internal TextAsset(byte[] bytes) { data = bytes; }

        public string text => Encoding.UTF8.GetString(data).TrimStart('\uFEFF');

        public byte[] bytes => data;

        public override string ToString() => text;
    }

    public static class Resources
    {
        static readonly Dictionary<(string, Type), Object> cache = new Dictionary<(string, Type), Object>();

        internal static void ClearCache() => cache.Clear();

        static string Normalize(string path) => path.Replace('\\', '/').Trim('/');

        internal static string FullPath(string path) => Path.Combine(Engine.ResourcesRoot, Normalize(path));

        static string FindFile(string path)
        {
            var full = FullPath(path);
            var dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            var name = Path.GetFileName(full);
            return Directory.GetFiles(dir, name + ".*").Where(f => Path.GetFileNameWithoutExtension(f) == name).OrderBy(f => f).FirstOrDefault();
        }

        static bool IsArt(Type type) => !typeof(GameObject).IsAssignableFrom(type) && !typeof(Component).IsAssignableFrom(type)
            && !typeof(TextAsset).IsAssignableFrom(type) && type != typeof(Object) && !type.IsAbstract;

        public static Object Load(string path) => Load(path, typeof(Object));

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type type)
        {
            path = Normalize(path);
            if (cache.TryGetValue((path, type), out var hit) && !Object.IsNull(hit)) return hit;
            Object result = null;
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type) || type == typeof(Object))
            {
                var prefab = Views.LoadPrefab(path);
                result = prefab == null || type == typeof(GameObject) || type == typeof(Object) ? prefab : prefab.GetComponent(type);
            }
            if (result == null && (type == typeof(TextAsset) || type == typeof(Object)))
            {
                var file = FindFile(path);
                if (file != null && !file.EndsWith(Views.Extension)) result = new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
            }
            // An art type with no file on disk still gets a blank placeholder here, whereas Unity
            // returns null for an asset it cannot find.
            if (result == null && IsArt(type))
            {
                result = (Object)Activator.CreateInstance(type, true);
                result.name = Path.GetFileName(path);
            }
            if (result != null) cache[(path, type)] = result;
            return result;
        }

        public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();

        public static Object[] LoadAll(string path) => LoadAll(path, typeof(Object));

        public static Object[] LoadAll(string path, Type type)
        {
            var dir = FullPath(path);
            if (!Directory.Exists(dir)) return new[] { Load(path, type) }.Where(o => o != null).ToArray();
            var names = Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(f => f)
                .Select(f => Path.GetRelativePath(Engine.ResourcesRoot, f).Replace('\\', '/'))
                .Select(f => f.EndsWith(Views.Extension) ? f.Substring(0, f.Length - Views.Extension.Length) : f.Substring(0, f.Length - Path.GetExtension(f).Length))
                .Distinct();
            return names.Select(n => Load(n, type)).Where(o => o != null && type.IsInstanceOfType(o)).ToArray();
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object => LoadAsync(path, typeof(T));

        public static ResourceRequest LoadAsync(string path, Type type)
        {
            // The load runs synchronously and the request is completed before it is returned,
            // unlike Unity, which loads in the background.
            var request = new ResourceRequest { asset = Load(path, type) };
            request.Complete();
            return request;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // This completes at once without freeing anything, unlike Unity, which unloads
            // unreferenced assets asynchronously.
            var op = new AsyncOperation();
            op.Complete();
            return op;
        }

        /// <summary>
        /// The body is empty, so nothing is unloaded, unlike Unity, which frees the asset from
        /// memory.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload) { }
    }
}
