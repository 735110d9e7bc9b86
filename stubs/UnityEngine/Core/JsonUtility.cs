// Stand-in for UnityEngine.JsonUtility: serialized fields (public or [SerializeField]) of [Serializable] types to JSON and back.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            var sb = new StringBuilder();
            WriteObject(sb, obj, prettyPrint, 0);
            return sb.ToString();
        }
        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            // Any type is built here, including MonoBehaviour and ScriptableObject subclasses,
            // which Unity refuses by throwing an ArgumentException.
            var target = ObjectCopier.NewInstance(type);
            Fill(target, new Parser(json).Value() as Dictionary<string, object>);
            return target;
        }
        public static void FromJsonOverwrite(string json, object objectToOverwrite) => Fill(objectToOverwrite, new Parser(json).Value() as Dictionary<string, object>);

        static IEnumerable<FieldInfo> Fields(Type t)
        {
            var chain = new List<Type>();
            for (var x = t; x != null && x != typeof(object) && x != typeof(Object) && x != typeof(ScriptableObject) && x != typeof(MonoBehaviour); x = x.BaseType) chain.Insert(0, x);
            // Readonly fields are not filtered out in this stub, so they are written and read
            // back, unlike Unity, which never serializes readonly fields.
            return chain.SelectMany(x => x.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                .Where(f => !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && Serializable(f.FieldType));
        }

        static bool Serializable(Type t) =>
            t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) ||
            t.IsArray && t.GetArrayRank() == 1 && !t.GetElementType().IsArray && Serializable(t.GetElementType()) ||
            t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0]) ||
            !t.IsGenericType && !typeof(Delegate).IsAssignableFrom(t) && (t.IsDefined(typeof(SerializableAttribute), false) || t.Namespace == "UnityEngine" && t.IsValueType);

        static void Indent(StringBuilder sb, bool pretty, int depth) { if (pretty) sb.Append('\n').Append(' ', depth * 4); }

        static void WriteObject(StringBuilder sb, object obj, bool pretty, int depth)
        {
            sb.Append('{');
            bool first = true;
            foreach (var f in Fields(obj.GetType()))
            {
                if (!first) sb.Append(',');
                first = false;
                Indent(sb, pretty, depth + 1);
                sb.Append('"').Append(f.Name).Append(pretty ? "\": " : "\":");
                WriteValue(sb, f.GetValue(obj), f.FieldType, pretty, depth + 1);
            }
            if (!first) Indent(sb, pretty, depth);
            sb.Append('}');
        }

        static void WriteValue(StringBuilder sb, object v, Type type, bool pretty, int depth)
        {
            if (type == typeof(string)) { WriteString(sb, (string)v ?? ""); return; }
            if (type == typeof(bool)) { sb.Append((bool)v ? "true" : "false"); return; }
            if (type.IsEnum) { sb.Append(System.Convert.ToInt64(v).ToString(CultureInfo.InvariantCulture)); return; }
            if (type == typeof(float)) { sb.Append(((float)v).ToString("R", CultureInfo.InvariantCulture)); return; }
            if (type == typeof(double)) { sb.Append(((double)v).ToString("R", CultureInfo.InvariantCulture)); return; }
            if (type.IsPrimitive) { sb.Append(System.Convert.ToString(v, CultureInfo.InvariantCulture)); return; }
            if (typeof(Object).IsAssignableFrom(type)) { sb.Append("{\"instanceID\":").Append(v is Object o && o ? o.GetInstanceID() : 0).Append('}'); return; }
            if (type.IsArray || type.IsGenericType)
            {
                var elem = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                sb.Append('[');
                int n = 0;
                foreach (var e in (IEnumerable)v ?? Array.Empty<object>())
                {
                    if (n++ > 0) sb.Append(',');
                    Indent(sb, pretty, depth + 1);
                    WriteValue(sb, e, elem, pretty, depth + 1);
                }
                if (n > 0) Indent(sb, pretty, depth);
                sb.Append(']');
                return;
            }
            WriteObject(sb, v ?? ObjectCopier.NewInstance(type), pretty, depth);
        }

        static void WriteString(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (var c in s)
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    default: if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4")); else sb.Append(c); break;
                }
            sb.Append('"');
        }

        static void Fill(object target, Dictionary<string, object> data)
        {
            if (data == null) return;
            foreach (var f in Fields(target.GetType()))
                if (data.TryGetValue(f.Name, out var raw)) f.SetValue(target, ConvertValue(raw, f.FieldType, f.GetValue(target)));
        }

        static object ConvertValue(object raw, Type type, object existing)
        {
            if (type == typeof(string)) return raw as string ?? raw?.ToString();
            if (type == typeof(bool)) return raw is bool b && b;
            if (type.IsEnum) return Enum.ToObject(type, System.Convert.ToInt64(raw is double d0 ? d0 : 0));
            if (type.IsPrimitive) return System.Convert.ChangeType(raw is double d ? d : 0d, type, CultureInfo.InvariantCulture);
            if (typeof(Object).IsAssignableFrom(type)) return existing;
            if (type.IsArray || type.IsGenericType)
            {
                var elem = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                var items = (raw as List<object> ?? new List<object>()).Select(e => ConvertValue(e, elem, null)).ToList();
                if (type.IsArray) { var arr = Array.CreateInstance(elem, items.Count); for (int i = 0; i < items.Count; i++) arr.SetValue(items[i], i); return arr; }
                var list = (IList)Activator.CreateInstance(type);
                foreach (var e in items) list.Add(e);
                return list;
            }
            var obj = existing ?? ObjectCopier.NewInstance(type);
            Fill(obj, raw as Dictionary<string, object>);
            return obj;
        }

        class Parser
        {
            readonly string s; int i;
            public Parser(string s) { this.s = s; }
            void Ws() { while (i < s.Length && char.IsWhiteSpace(s[i])) i++; }
            public object Value()
            {
                Ws();
                if (i >= s.Length) throw new ArgumentException("JSON parse error: unexpected end");
                char c = s[i];
                if (c == '{')
                {
                    var d = new Dictionary<string, object>(); i++; Ws();
                    if (s[i] == '}') { i++; return d; }
                    while (true)
                    {
                        Ws(); var key = Str(); Ws(); Expect(':'); d[key] = Value(); Ws();
                        if (s[i] == ',') { i++; continue; }
                        Expect('}'); return d;
                    }
                }
                if (c == '[')
                {
                    var l = new List<object>(); i++; Ws();
                    if (s[i] == ']') { i++; return l; }
                    while (true)
                    {
                        l.Add(Value()); Ws();
                        if (s[i] == ',') { i++; continue; }
                        Expect(']'); return l;
                    }
                }
                if (c == '"') return Str();
                if (s.Substring(i).StartsWith("true")) { i += 4; return true; }
                if (s.Substring(i).StartsWith("false")) { i += 5; return false; }
                if (s.Substring(i).StartsWith("null")) { i += 4; return null; }
                int start = i;
                while (i < s.Length && "+-0123456789.eE".IndexOf(s[i]) >= 0) i++;
                if (start == i) throw new ArgumentException($"JSON parse error at {i}");
                return double.Parse(s.Substring(start, i - start), CultureInfo.InvariantCulture);
            }
            void Expect(char c) { if (i >= s.Length || s[i] != c) throw new ArgumentException($"JSON parse error: expected '{c}' at {i}"); i++; }
            string Str()
            {
                Expect('"');
                var sb = new StringBuilder();
                while (s[i] != '"')
                {
                    char c = s[i++];
                    if (c != '\\') { sb.Append(c); continue; }
                    c = s[i++];
                    switch (c)
                    {
                        case 'n': sb.Append('\n'); break;
                        case 'r': sb.Append('\r'); break;
                        case 't': sb.Append('\t'); break;
                        case 'b': sb.Append('\b'); break;
                        case 'f': sb.Append('\f'); break;
                        case 'u': sb.Append((char)int.Parse(s.Substring(i, 4), NumberStyles.HexNumber)); i += 4; break;
                        default: sb.Append(c); break;
                    }
                }
                i++;
                return sb.ToString();
            }
        }
    }
}
