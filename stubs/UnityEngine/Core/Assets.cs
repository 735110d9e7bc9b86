// Stand-in for UnityEngine.ScriptableObject, TextAsset and Resources: assets are plain objects; Resources.Load reads
// files under the game's Resources folder (next to the program) and gives a blank placeholder for missing art.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        internal static readonly List<ScriptableObject> all = new List<ScriptableObject>();
        public ScriptableObject() { all.Add(this); }
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)ObjectCopier.NewInstance(type);
            so.name = type.Name;
            var awake = type.GetMethod("Awake", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
            awake?.Invoke(so, null);
            var onEnable = type.GetMethod("OnEnable", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
            onEnable?.Invoke(so, null);
            return so;
        }
        internal override void DestroyNow() { base.DestroyNow(); all.Remove(this); }
    }

    public class TextAsset : Object
    {
        readonly byte[] data;
        public TextAsset() : this("") { }
        public TextAsset(string text) { data = System.Text.Encoding.UTF8.GetBytes(text); }
        internal TextAsset(byte[] bytes) { data = bytes; }
        public string text => System.Text.Encoding.UTF8.GetString(data).TrimStart('\uFEFF');
        public byte[] bytes => data;
        public long dataSize => data.Length;
        public override string ToString() => text;
    }

    public static class Resources
    {
        /// <summary>The game's Resources folder; Game.csproj copies 001_Cooking/Resources next to the program.</summary>
        public static string root { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");
        static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();

        /// <summary>Host side: an asset (a prefab, a config) that Resources.Load gives for this path.</summary>
        public static void Register(string path, Object asset) => registered[path] = asset;

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path) => Load(path, typeof(Object));
        public static Object Load(string path, Type type)
        {
            if (registered.TryGetValue(path, out var asset) && type.IsInstanceOfType(asset)) return asset;
            var file = Directory.Exists(Path.GetDirectoryName(Path.Combine(root, path)))
                ? Directory.GetFiles(Path.GetDirectoryName(Path.Combine(root, path)), Path.GetFileName(path) + ".*").FirstOrDefault(f => !f.EndsWith(".meta"))
                : null;
            if (type == typeof(TextAsset) || type == typeof(Object) && file != null && !IsImage(file))
                return file == null ? null : new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
            if (type == typeof(Texture2D) || type == typeof(Texture) || type == typeof(Sprite))
            {
                // A missing file still yields a blank 4 by 4 texture or sprite, where Unity's
                // Resources.Load returns null.
                var tex = new Texture2D(4, 4) { name = Path.GetFileName(path) };
                if (file != null && IsImage(file)) tex.LoadImage(File.ReadAllBytes(file));
                if (type == typeof(Sprite)) return Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                return tex;
            }
            return null;
        }
        /// <summary>
        /// Only assets given to Register are returned; files under the Resources folder are never
        /// read here, unlike Unity.
        /// </summary>
        public static T[] LoadAll<T>(string path) where T : Object => registered.Where(kv => kv.Key.StartsWith(path) && kv.Value is T).Select(kv => (T)kv.Value).ToArray();
        public static void UnloadUnusedAssets() { }
        static bool IsImage(string file) => file.EndsWith(".png") || file.EndsWith(".jpg");
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public static void SetInt(string key, int value) => values[key] = value;
        public static void SetFloat(string key, float value) => values[key] = value;
        public static void SetString(string key, string value) => values[key] = value;
        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static bool HasKey(string key) => values.ContainsKey(key);
        public static void DeleteKey(string key) => values.Remove(key);
        public static void DeleteAll() => values.Clear();
        /// <summary>
        /// Values live only in memory for this run; Save writes nothing, unlike Unity, which keeps
        /// them between sessions.
        /// </summary>
        public static void Save() { }
    }
}
