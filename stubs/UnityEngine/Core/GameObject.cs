// Stand-in for UnityEngine.GameObject: components, activation with OnEnable/OnDisable, layer, tag, scenes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal int sceneHandle;
        bool active = true;
        int layerIndex;
        string tagName = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, typeof(Transform)) { }
        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            sceneHandle = SceneManager.GetActiveScene().handle;
            all.Add(this);
            var transformType = types.FirstOrDefault(t => typeof(Transform).IsAssignableFrom(t)) ?? typeof(Transform);
            AddComponent(transformType);
            foreach (var t in types) if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }

        public GameObject gameObject => this;
        public Transform transform => (Transform)components[0];
        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        /// <summary>
        /// Any number is stored here, while Unity rejects layers outside 0 to 31 with an error.
        /// </summary>
        public int layer { get => layerIndex; set => layerIndex = value; }
        /// <summary>
        /// Any string is accepted as a tag in this stub, unlike Unity, which throws for a tag that
        /// is not defined in the project.
        /// </summary>
        public string tag { get => tagName; set => tagName = value; }
        public bool CompareTag(string t) => tagName == t;
        public bool isStatic { get; set; }
        public Scene scene => new Scene(sceneHandle);

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool before = activeInHierarchy;
            active = value;
            if (before != activeInHierarchy) PlayerLoop.ActivationChanged(this, !before);
        }

        internal void MoveToScene(int handle)
        {
            foreach (var t in transform.GetComponentsInChildren<Transform>(true)) t.gameObject.sceneHandle = handle;
        }

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type) && components.Count > 0)
            {
                if (type == components[0].GetType()) return null;
                return ReplaceTransform(type);
            }
            var c = (Component)ObjectCopier.NewInstance(type);
            c.go = this;
            c.name = name;
            components.Add(c);
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var rt in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (rt != null && GetComponent(rt) == null) AddComponent(rt);
            PlayerLoop.ComponentAdded(c);
            return c;
        }
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        Component ReplaceTransform(Type type)
        {
            var old = (Transform)components[0];
            var t = (Transform)ObjectCopier.NewInstance(type);
            t.go = this; t.name = name;
            t.CopyHierarchyFrom(old);
            old.destroyed = true;
            components[0] = t;
            return t;
        }

        public Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(string type) => components.FirstOrDefault(c => c.GetType().Name == type);
        public bool TryGetComponent<T>(out T component) { component = GetComponent<T>(); return component != null; }
        public T[] GetComponents<T>() => components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray();
        public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(GetComponents<T>()); }
        public Component[] GetComponents(Type type) => components.Where(c => type.IsInstanceOfType(c) && !c.destroyed).ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => transform.GetComponentInChildren<T>(includeInactive);
        public Component GetComponentInChildren(Type type, bool includeInactive = false) => transform.GetComponentInChildren(type, includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => transform.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>(bool includeInactive = false) => transform.GetComponentInParent<T>(includeInactive);
        public T[] GetComponentsInParent<T>(bool includeInactive = false) => transform.GetComponentsInParent<T>(includeInactive);

        public static GameObject Find(string name) => all.FirstOrDefault(g => !g.destroyed && g.activeInHierarchy && (g.name == name || PathOf(g) == name.TrimStart('/')));
        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
        public static GameObject FindGameObjectWithTag(string tag) => all.FirstOrDefault(g => !g.destroyed && g.activeInHierarchy && g.tag == tag);
        public static GameObject[] FindGameObjectsWithTag(string tag) => all.Where(g => !g.destroyed && g.activeInHierarchy && g.tag == tag).ToArray();
        internal static string PathOf(GameObject g) => g.transform.parent == null ? g.name : PathOf(g.transform.parent.gameObject) + "/" + g.name;

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var go = new GameObject(type.ToString());
            // Every shape except the sphere gets the cube mesh, and every shape except Sphere and
            // Capsule gets a BoxCollider; Unity's CreatePrimitive gives each shape its own mesh, a
            // CapsuleCollider to Cylinder and a MeshCollider to Plane and Quad.
            var mesh = type == PrimitiveType.Sphere ? PrimitiveMeshes.Sphere() : PrimitiveMeshes.Cube();
            go.AddComponent<MeshFilter>().sharedMesh = mesh;
            go.AddComponent<MeshRenderer>();
            if (type == PrimitiveType.Sphere) go.AddComponent<SphereCollider>();
            else if (type == PrimitiveType.Capsule) go.AddComponent<CapsuleCollider>();
            else go.AddComponent<BoxCollider>();
            return go;
        }

        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (var c in components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || c.destroyed) continue;
                received |= PlayerLoop.Call(mb, methodName, value);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError($"SendMessage {methodName} has no receiver!");
        }
        /// <summary>
        /// The options argument is ignored here, so no error is ever logged, while Unity logs one
        /// under RequireReceiver when no object in the hierarchy has the method.
        /// </summary>
        public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            foreach (var t in transform.GetComponentsInChildren<Transform>()) t.gameObject.SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
        }

        internal override void DestroyNow()
        {
            if (destroyed) return;
            if (activeInHierarchy) PlayerLoop.ActivationChanged(this, false);
            foreach (Transform child in transform.Children.ToArray()) child.gameObject.DestroyNow();
            foreach (var c in components.ToArray()) PlayerLoop.ComponentDestroyed(c);
            transform.Detach();
            foreach (var c in components) c.destroyed = true;
            destroyed = true;
            all.Remove(this);
        }
    }
}
