// Stand-in for UnityEngine.Material, Shader and MaterialPropertyBlock: property values kept in dictionaries keyed by Shader.PropertyToID ids.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [Serializable]
    internal sealed class PropertyValues
    {
        public Dictionary<int, float> floats = new Dictionary<int, float>();
        public Dictionary<int, Vector4> vectors = new Dictionary<int, Vector4>();
        public Dictionary<int, Texture> textures = new Dictionary<int, Texture>();
        public Dictionary<int, float[]> floatArrays = new Dictionary<int, float[]>();
        public Dictionary<int, Vector4[]> vectorArrays = new Dictionary<int, Vector4[]>();
        public Dictionary<int, Matrix4x4> matrices = new Dictionary<int, Matrix4x4>();
        public bool Has(int id) => floats.ContainsKey(id) || vectors.ContainsKey(id) || textures.ContainsKey(id) || floatArrays.ContainsKey(id) || vectorArrays.ContainsKey(id) || matrices.ContainsKey(id);
        public bool empty => !(floats.Count > 0 || vectors.Count > 0 || textures.Count > 0 || floatArrays.Count > 0 || vectorArrays.Count > 0 || matrices.Count > 0);
        public void Clear() { floats.Clear(); vectors.Clear(); textures.Clear(); floatArrays.Clear(); vectorArrays.Clear(); matrices.Clear(); }
        public void CopyFrom(PropertyValues o)
        {
            floats = new Dictionary<int, float>(o.floats); vectors = new Dictionary<int, Vector4>(o.vectors); textures = new Dictionary<int, Texture>(o.textures);
            floatArrays = o.floatArrays.ToDictionary(k => k.Key, k => (float[])k.Value.Clone());
            vectorArrays = o.vectorArrays.ToDictionary(k => k.Key, k => (Vector4[])k.Value.Clone());
            matrices = new Dictionary<int, Matrix4x4>(o.matrices);
        }
        public float F(int id) => floats.TryGetValue(id, out var f) ? f : 0f;
        public Vector4 V(int id) => vectors.TryGetValue(id, out var v) ? v : Vector4.zero;
        public Texture T(int id) => textures.TryGetValue(id, out var t) ? t : null;
    }

    public sealed class Shader : Object
    {
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
        static readonly PropertyValues globals = new PropertyValues();
        static Shader() { PlayerLoop.OnReset += () => globals.Clear(); }
        Shader() { }

        public static Shader Find(string name)
        {
            if (name == null) return null;
            // Any non-null name gives a Shader in this stub, made on first request and reused
            // after that, unlike Unity, whose Shader.Find returns null when no shader of that name
            // exists.
            if (!shaders.TryGetValue(name, out var s) || s == null) shaders[name] = s = new Shader { name = name };
            return s;
        }
        public static int PropertyToID(string name)
        {
            lock (ids)
            {
                if (!ids.TryGetValue(name ?? "", out var id)) ids[name ?? ""] = id = ids.Count + 1;
                return id;
            }
        }
        /// <summary>
        /// isSupported is always true and renderQueue is always 2000 here, unlike Unity, where
        /// support depends on the hardware and the queue comes from the shader's Queue tag.
        /// </summary>
        public bool isSupported => true;
        public int renderQueue => 2000;
        public static void SetGlobalFloat(string name, float value) => SetGlobalFloat(PropertyToID(name), value);
        public static void SetGlobalFloat(int nameID, float value) => globals.floats[nameID] = value;
        public static void SetGlobalInt(string name, int value) => SetGlobalFloat(PropertyToID(name), value);
        public static void SetGlobalInt(int nameID, int value) => SetGlobalFloat(nameID, value);
        public static void SetGlobalVector(string name, Vector4 value) => SetGlobalVector(PropertyToID(name), value);
        public static void SetGlobalVector(int nameID, Vector4 value) => globals.vectors[nameID] = value;
        public static void SetGlobalColor(string name, Color value) => SetGlobalVector(PropertyToID(name), value);
        public static void SetGlobalColor(int nameID, Color value) => SetGlobalVector(nameID, value);
        public static void SetGlobalTexture(string name, Texture value) => SetGlobalTexture(PropertyToID(name), value);
        public static void SetGlobalTexture(int nameID, Texture value) => globals.textures[nameID] = value;
        public static float GetGlobalFloat(string name) => globals.F(PropertyToID(name));
        public static float GetGlobalFloat(int nameID) => globals.F(nameID);
        public static int GetGlobalInt(string name) => (int)globals.F(PropertyToID(name));
        public static int GetGlobalInt(int nameID) => (int)globals.F(nameID);
        public static Vector4 GetGlobalVector(string name) => globals.V(PropertyToID(name));
        public static Vector4 GetGlobalVector(int nameID) => globals.V(nameID);
        public static Color GetGlobalColor(string name) => globals.V(PropertyToID(name));
        public static Color GetGlobalColor(int nameID) => globals.V(nameID);
        public static Texture GetGlobalTexture(string name) => globals.T(PropertyToID(name));
        public static Texture GetGlobalTexture(int nameID) => globals.T(nameID);
    }

    public class Material : Object
    {
        static readonly int _Color = Shader.PropertyToID("_Color"), _MainTex = Shader.PropertyToID("_MainTex");
        internal PropertyValues values = new PropertyValues();
        readonly List<string> keywords = new List<string>();
        int queue = -1;
        internal Object instanceOwner;

        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
        public Material(Material source)
        {
            shader = source.shader; name = source.name; queue = source.queue;
            values.CopyFrom(source.values); keywords.AddRange(source.keywords);
        }
        public Shader shader { get; set; }
        public int renderQueue { get => queue >= 0 ? queue : shader != null ? shader.renderQueue : 2000; set => queue = value; }
        /// <summary>
        /// passCount is fixed at 1 and SetPass always returns true without binding anything, unlike
        /// Unity, which counts the shader's passes and sets up GPU state in SetPass.
        /// </summary>
        public int passCount => 1;
        public bool enableInstancing { get; set; }
        public Color color { get => GetColor(_Color); set => SetColor(_Color, value); }
        public Texture mainTexture { get => GetTexture(_MainTex); set => SetTexture(_MainTex, value); }
        public string[] shaderKeywords { get => keywords.ToArray(); set { keywords.Clear(); if (value != null) keywords.AddRange(value.Distinct()); } }
        public void EnableKeyword(string keyword) { if (!keywords.Contains(keyword)) keywords.Add(keyword); }
        public void DisableKeyword(string keyword) => keywords.Remove(keyword);
        public bool IsKeywordEnabled(string keyword) => keywords.Contains(keyword);
        public bool SetPass(int pass) => true;
        public void CopyPropertiesFromMaterial(Material mat) { values.CopyFrom(mat.values); }

        public bool HasProperty(string name) => HasProperty(Shader.PropertyToID(name));
        /// <summary>
        /// HasProperty is true in this stub only once a value of any kind has been set under that
        /// id on this material, unlike Unity, which answers from the properties the shader
        /// declares, so a fresh Material reports false for "_Color" here.
        /// </summary>
        public bool HasProperty(int nameID) => values.Has(nameID);
        public void SetFloat(string name, float value) => SetFloat(Shader.PropertyToID(name), value);
        public void SetFloat(int nameID, float value) => values.floats[nameID] = value;
        public float GetFloat(string name) => GetFloat(Shader.PropertyToID(name));
        public float GetFloat(int nameID) => values.F(nameID);
        public void SetInt(string name, int value) => SetFloat(Shader.PropertyToID(name), value);
        public void SetInt(int nameID, int value) => SetFloat(nameID, value);
        public int GetInt(string name) => (int)GetFloat(name);
        public int GetInt(int nameID) => (int)GetFloat(nameID);
        public void SetColor(string name, Color value) => SetColor(Shader.PropertyToID(name), value);
        public void SetColor(int nameID, Color value) => values.vectors[nameID] = value;
        public Color GetColor(string name) => GetColor(Shader.PropertyToID(name));
        public Color GetColor(int nameID) => values.V(nameID);
        public void SetVector(string name, Vector4 value) => SetVector(Shader.PropertyToID(name), value);
        public void SetVector(int nameID, Vector4 value) => values.vectors[nameID] = value;
        public Vector4 GetVector(string name) => GetVector(Shader.PropertyToID(name));
        public Vector4 GetVector(int nameID) => values.V(nameID);
        public void SetTexture(string name, Texture value) => SetTexture(Shader.PropertyToID(name), value);
        public void SetTexture(int nameID, Texture value) => values.textures[nameID] = value;
        public Texture GetTexture(string name) => GetTexture(Shader.PropertyToID(name));
        public Texture GetTexture(int nameID) => values.T(nameID);
    }

    public sealed class MaterialPropertyBlock
    {
        internal PropertyValues values = new PropertyValues();
        public bool isEmpty => values.empty;
        public void Clear() => values.Clear();
        public void SetFloat(string name, float value) => SetFloat(Shader.PropertyToID(name), value);
        public void SetFloat(int nameID, float value) => values.floats[nameID] = value;
        public float GetFloat(string name) => values.F(Shader.PropertyToID(name));
        public float GetFloat(int nameID) => values.F(nameID);
        public void SetInt(string name, int value) => SetFloat(Shader.PropertyToID(name), value);
        public void SetInt(int nameID, int value) => SetFloat(nameID, value);
        public int GetInt(string name) => (int)GetFloat(name);
        public int GetInt(int nameID) => (int)GetFloat(nameID);
        public void SetColor(string name, Color value) => SetColor(Shader.PropertyToID(name), value);
        public void SetColor(int nameID, Color value) => values.vectors[nameID] = value;
        public Color GetColor(string name) => values.V(Shader.PropertyToID(name));
        public Color GetColor(int nameID) => values.V(nameID);
        public void SetVector(string name, Vector4 value) => SetVector(Shader.PropertyToID(name), value);
        public void SetVector(int nameID, Vector4 value) => values.vectors[nameID] = value;
        public Vector4 GetVector(string name) => values.V(Shader.PropertyToID(name));
        public Vector4 GetVector(int nameID) => values.V(nameID);
        public void SetTexture(string name, Texture value) => SetTexture(Shader.PropertyToID(name), value);
        public void SetTexture(int nameID, Texture value) => values.textures[nameID] = value;
        public Texture GetTexture(string name) => values.T(Shader.PropertyToID(name));
        public Texture GetTexture(int nameID) => values.T(nameID);
        public void SetVectorArray(string name, Vector4[] values) => SetVectorArray(Shader.PropertyToID(name), values);
        public void SetVectorArray(int nameID, Vector4[] values) => this.values.vectorArrays[nameID] = (Vector4[])values.Clone();
        public void SetVectorArray(int nameID, List<Vector4> values) => SetVectorArray(nameID, values.ToArray());
        public Vector4[] GetVectorArray(string name) => GetVectorArray(Shader.PropertyToID(name));
        public Vector4[] GetVectorArray(int nameID) => values.vectorArrays.TryGetValue(nameID, out var a) ? (Vector4[])a.Clone() : null;
        public void SetFloatArray(int nameID, float[] values) => this.values.floatArrays[nameID] = (float[])values.Clone();
        public float[] GetFloatArray(int nameID) => values.floatArrays.TryGetValue(nameID, out var a) ? (float[])a.Clone() : null;
    }
}
