// Stand-in for Unity's serializer as used by Instantiate: copies a GameObject tree with its components' serialized
// fields, remapping references inside the copied tree to the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace UnityEngine
{
    internal static class ObjectCopier
    {
        static readonly Assembly stubs = typeof(Object).Assembly;
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        public static object NewInstance(Type t)
        {
            try { return Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { return FormatterServices.GetUninitializedObject(t); }
        }

        public static GameObject CopyTree(GameObject source, Dictionary<object, object> map)
        {
            var pairs = new List<(Component from, Component to)>();
            var root = CopyObjects(source, null, map, pairs);
            foreach (var (from, to) in pairs) CopyFields(from, to, map);
            return root;
        }

        static GameObject CopyObjects(GameObject source, Transform parent, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var go = new GameObject(source.name, source.transform.GetType());
            map[source] = go;
            go.layer = source.layer;
            go.tag = source.tag;
            go.SetActive(source.activeSelf);
            var st = source.transform; var t = go.transform;
            map[st] = t;
            if (parent != null) t.SetParent(parent, false);
            t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
            pairs.Add((st, t));
            foreach (var c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                var copy = go.AddComponent(c.GetType());
                if (c is Behaviour b) ((Behaviour)copy).enabled = b.enabled; // Unity keeps each component's enabled flag
                map[c] = copy;
                pairs.Add((c, copy));
            }
            foreach (Transform child in st) CopyObjects(child.gameObject, t, map, pairs);
            return go;
        }

        static FieldInfo[] Fields(Type type)
        {
            if (fieldCache.TryGetValue(type, out var f)) return f;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                if (t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(Transform) || t == typeof(GameObject) || t == typeof(ScriptableObject)) continue;
                foreach (var fi in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (fi.IsNotSerialized || fi.IsInitOnly && t.Assembly != stubs) continue;
                    bool serialized = t.Assembly == stubs || fi.IsPublic || fi.IsDefined(typeof(SerializeField), true) || fi.IsDefined(typeof(SerializeReference), true);
                    if (serialized && !typeof(Delegate).IsAssignableFrom(fi.FieldType)) list.Add(fi);
                }
            }
            return fieldCache[type] = list.ToArray();
        }

        static readonly object Skip = new object();

        public static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            foreach (var fi in Fields(from.GetType()))
            {
                var v = CopyValue(fi.GetValue(from), map, 0, fi.DeclaringType.Assembly == stubs);
                if (v != Skip) fi.SetValue(to, v);
            }
        }

        static object CopyValue(object v, Dictionary<object, object> map, int depth, bool engineOwned)
        {
            if (v == null) return null;
            var type = v.GetType();
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            if (type.IsPrimitive || type.IsEnum || v is string || depth > 8) return v;
            // A struct is returned as one boxed copy, so a List or class object inside it stays
            // shared with the original, whereas Unity's serializer copies a serializable struct
            // field by field.
            if (type.IsValueType) return v;
            if (v is Array arr)
            {
                var copy = Array.CreateInstance(type.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(CopyValue(arr.GetValue(i), map, depth + 1, engineOwned), i);
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (var e in (IList)v) copy.Add(CopyValue(e, map, depth + 1, engineOwned));
                return copy;
            }
            if (engineOwned && v is IDictionary dict)
            {
                var copy = (IDictionary)Activator.CreateInstance(type);
                foreach (DictionaryEntry e in dict) copy[e.Key] = CopyValue(e.Value, map, depth + 1, true);
                return copy;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false) && !(v is Delegate))
            {
                // The map gives one copy for a [Serializable] object reached twice, so both copies
                // share it, unlike Unity, which serializes plain [Serializable] class fields
                // inline and gives each reference its own copy.
                if (map.TryGetValue(v, out var done)) return done;
                var copy = NewInstance(type);
                map[v] = copy;
                CopyFields(v, copy, map);
                return copy;
            }
            // Inside a List or array an element of a non-serializable class becomes null, so the
            // copy holds a list of nulls, unlike Unity, which does not serialize such a list and
            // leaves the field at its initial value.
            return engineOwned ? v : depth == 0 ? Skip : null;
        }
    }
}
