// Stand-in for UnityEngine.Object: names, fake null after destruction, Instantiate as a deep copy, deferred Destroy.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [Flags] public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }

    public class Object
    {
        static int nextId;
        readonly int instanceId = ++nextId;
        internal bool destroyed;
        internal bool destroyPending;
        string objectName = "";

        public virtual string name { get => objectName; set => objectName = value ?? ""; }
        public HideFlags hideFlags { get; set; }
        public int GetInstanceID() => instanceId;
        public override string ToString() => $"{name} ({GetType().FullName})";
        public override int GetHashCode() => instanceId;
        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            if (t > 0f) { PlayerLoop.DestroyLater(obj, Time.time + t); return; }
            if (obj.destroyPending) return;
            obj.destroyPending = true;
            PlayerLoop.destroyQueue.Add(obj);
        }
        /// <summary>
        /// The allowDestroyingAssets argument is ignored here, so any object is destroyed at once,
        /// unlike Unity, which refuses to destroy an asset unless this argument is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false) { if (!IsNull(obj)) obj.DestroyNow(); }
        internal virtual void DestroyNow() { destroyed = true; }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            // A child object moves its whole root hierarchy to the DontDestroyOnLoad scene here,
            // unlike Unity, which only logs a warning that DontDestroyOnLoad works for root
            // GameObjects.
            go.transform.root.gameObject.MoveToScene(SceneManagement.SceneManager.dontDestroyScene);
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
        public static T FindObjectOfType<T>(bool includeInactive) where T : Object => FindObjectsOfType<T>(includeInactive).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType<T>(false);
        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object => FindObjectsOfType(typeof(T), includeInactive).Cast<T>().ToArray();
        public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
        public static Object[] FindObjectsOfType(Type type) => FindObjectsOfType(type, false);
        public static Object[] FindObjectsOfType(Type type, bool includeInactive)
        {
            var result = new List<Object>();
            foreach (var go in GameObject.all.ToArray())
            {
                if (go.destroyed || !(includeInactive || go.activeInHierarchy)) continue;
                if (type.IsInstanceOfType(go)) result.Add(go);
                foreach (var c in go.components)
                    if (type.IsInstanceOfType(c) && !c.destroyed) result.Add(c);
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type))
                result.AddRange(ScriptableObject.all.Where(s => !s.destroyed && type.IsInstanceOfType(s)));
            return result.ToArray();
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, null, null, false);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent, null, null, false);
        public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object => (T)Clone(original, parent, null, null, instantiateInWorldSpace);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Clone(original, null, position, rotation, true);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Clone(original, parent, position, rotation, true);
        public static Object Instantiate(Object original) => Clone(original, null, null, null, false);

        static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation, bool worldSpace)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is ScriptableObject so)
            {
                var copy = (ScriptableObject)ObjectCopier.NewInstance(so.GetType());
                ObjectCopier.CopyFields(so, copy, new Dictionary<object, object>());
                copy.name = so.name + "(Clone)";
                return copy;
            }
            var sourceGo = original as GameObject ?? ((Component)original).gameObject;
            PlayerLoop.BeginLoad();
            var map = new Dictionary<object, object>();
            var root = ObjectCopier.CopyTree(sourceGo, map);
            root.name = sourceGo.name + "(Clone)";
            if (parent != null) root.transform.SetParent(parent, worldSpace);
            else if (!position.HasValue) { root.transform.localPosition = sourceGo.transform.position; root.transform.localRotation = sourceGo.transform.rotation; root.transform.localScale = sourceGo.transform.lossyScale; }
            if (position.HasValue) root.transform.position = position.Value;
            if (rotation.HasValue) root.transform.rotation = rotation.Value;
            PlayerLoop.EndLoad();
            return (Object)map[original];
        }
    }
}
