// Stands in for UnityEngine.Resources: Load reads the UNITY_RESOURCES folder (png/jpg as
// Texture2D or Sprite, wav as AudioClip); what is not there loads as a blank placeholder asset of
// the asked type. The same path and type give the same object until it is unloaded.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        static Resources() { Engine.Resetting += loaded.Clear; }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path, Type systemTypeInstance)
        {
            string dir = Environment.GetEnvironmentVariable("UNITY_RESOURCES") ?? "Resources";
            string key = Path.GetFullPath(Path.Combine(dir, path)) + "|" + systemTypeInstance.FullName;
            Object obj;
            if (loaded.TryGetValue(key, out obj) && obj != null) return obj;
            obj = Read(Path.Combine(dir, path), systemTypeInstance);
            string name = Path.GetFileName(path);
            if (obj == null) obj = (Object)Engine.CreatePlaceholder(systemTypeInstance, name);
            if (obj == null) return null;
            obj.name = name;
            loaded[key] = obj;
            return obj;
        }

        static Object Read(string basePath, Type type)
        {
            foreach (string ext in new[] { ".png", ".jpg", ".jpeg", ".wav" })
            {
                string file = basePath + ext;
                if (!File.Exists(file)) continue;
                byte[] data = File.ReadAllBytes(file);
                if (ext == ".wav")
                    return type.IsAssignableFrom(typeof(AudioClip)) ? AudioClip.FromWav(data, Path.GetFileName(basePath)) : null;
                if (type == typeof(Sprite))
                {
                    Texture2D t = new Texture2D(2, 2);
                    t.LoadImage(data);
                    return Sprite.Create(t, new Rect(0, 0, t.width, t.height), new Vector2(0.5f, 0.5f));
                }
                if (type.IsAssignableFrom(typeof(Texture2D)))
                {
                    Texture2D t = new Texture2D(2, 2);
                    t.LoadImage(data);
                    return t;
                }
            }
            return null;
        }

        public static void UnloadAsset(Object assetToUnload)
        {
            foreach (string key in loaded.Where(p => ReferenceEquals(p.Value, assetToUnload)).Select(p => p.Key).ToList())
                loaded.Remove(key);
        }

        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { done = true }; }
    }
}
