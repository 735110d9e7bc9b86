// Stand-in for UnityEngine.Transform: the hierarchy and local/world position, rotation and scale.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum Space { World, Self }

    public class Transform : Component, IEnumerable
    {
        Vector3 localPos;
        Quaternion localRot = Quaternion.identity;
        Vector3 localScl = Vector3.one;
        Transform parentTransform;
        readonly List<Transform> children = new List<Transform>();
        internal List<Transform> Children => children;

        public Vector3 localPosition { get => localPos; set { localPos = value; hasChanged = true; } }
        public Quaternion localRotation { get => localRot; set { localRot = value.normalized; hasChanged = true; } }
        public Vector3 localScale { get => localScl; set { localScl = value; hasChanged = true; } }
        public Vector3 localEulerAngles { get => localRot.eulerAngles; set => localRotation = Quaternion.Euler(value); }
        public bool hasChanged { get; set; }

        public Vector3 position
        {
            get => parentTransform == null ? localPos : parentTransform.TransformPoint(localPos);
            set => localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => parentTransform == null ? localRot : parentTransform.rotation * localRot;
            set => localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        /// <summary>
        /// lossyScale here is the componentwise product of the parents' scales with rotation
        /// ignored, while Unity derives it from the world matrix, so results can differ under
        /// rotated, non-uniformly scaled parents.
        /// </summary>
        public Vector3 lossyScale => parentTransform == null ? localScl : Vector3.Scale(parentTransform.lossyScale, localScl);
        public void SetPositionAndRotation(Vector3 position, Quaternion rotation) { this.position = position; this.rotation = rotation; }

        public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
        public Vector3 right { get => rotation * Vector3.right; set => rotation = Quaternion.FromToRotation(Vector3.right, value); }
        public Vector3 up { get => rotation * Vector3.up; set => rotation = Quaternion.FromToRotation(Vector3.up, value); }

        public Matrix4x4 localToWorldMatrix => parentTransform == null ? Matrix4x4.TRS(localPos, localRot, localScl) : parentTransform.localToWorldMatrix * Matrix4x4.TRS(localPos, localRot, localScl);
        public Matrix4x4 worldToLocalMatrix => localToWorldMatrix.inverse;

        public Vector3 TransformPoint(Vector3 p)
        {
            var local = localPos + localRot * Vector3.Scale(localScl, p);
            return parentTransform == null ? local : parentTransform.TransformPoint(local);
        }
        public Vector3 TransformPoint(float x, float y, float z) => TransformPoint(new Vector3(x, y, z));
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (parentTransform != null) p = parentTransform.InverseTransformPoint(p);
            return Divide(Quaternion.Inverse(localRot) * (p - localPos), localScl);
        }
        public Vector3 TransformDirection(Vector3 d) => rotation * d;
        public Vector3 InverseTransformDirection(Vector3 d) => Quaternion.Inverse(rotation) * d;
        public Vector3 TransformVector(Vector3 v) => TransformPoint(v) - TransformPoint(Vector3.zero);
        public Vector3 InverseTransformVector(Vector3 v) => InverseTransformPoint(v) - InverseTransformPoint(Vector3.zero);
        static Vector3 Divide(Vector3 a, Vector3 b) => new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);

        public void Translate(Vector3 translation, Space relativeTo = Space.Self) => position += relativeTo == Space.Self ? TransformDirection(translation) : translation;
        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
        {
            var q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self) localRotation = localRot * q;
            else rotation = q * rotation;
        }
        public void Rotate(float x, float y, float z, Space relativeTo = Space.Self) => Rotate(new Vector3(x, y, z), relativeTo);
        public void Rotate(Vector3 axis, float angle, Space relativeTo = Space.Self)
        {
            if (relativeTo == Space.Self) localRotation = localRot * Quaternion.AngleAxis(angle, axis);
            else rotation = Quaternion.AngleAxis(angle, axis) * rotation;
        }
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            var q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }
        public void LookAt(Transform target) => LookAt(target.position, Vector3.up);
        public void LookAt(Transform target, Vector3 worldUp) => LookAt(target.position, worldUp);
        public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, Vector3.up);
        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            var dir = worldPosition - position;
            if (dir.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(dir, worldUp);
        }

        public Transform parent { get => parentTransform; set => SetParent(value, true); }
        public Transform root => parentTransform == null ? this : parentTransform.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        /// <summary>
        /// For a root transform this stub reports sibling index 0, and SetSiblingIndex returns
        /// without effect, unlike Unity, which orders root objects within their scene.
        /// </summary>
        public int GetSiblingIndex() => parentTransform == null ? 0 : parentTransform.children.IndexOf(this);
        public void SetSiblingIndex(int index) { if (parentTransform == null) return; var s = parentTransform.children; s.Remove(this); s.Insert(Mathf.Clamp(index, 0, s.Count), this); }
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public bool IsChildOf(Transform p) => this == p || parentTransform != null && parentTransform.IsChildOf(p);
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (var part in n.Split('/')) { t = t.children.FirstOrDefault(c => c.name == part); if (t == null) return null; }
            return t;
        }
        public void DetachChildren() { foreach (var c in children.ToArray()) c.SetParent(null, true); }

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentTransform) return;
            Vector3 pos = position, scale = lossyScale; Quaternion rot = rotation;
            bool before = gameObject.activeInHierarchy;
            parentTransform?.children.Remove(this);
            parentTransform = p;
            if (p != null) { p.children.Add(this); gameObject.MoveToScene(p.gameObject.sceneHandle); }
            if (worldPositionStays)
            {
                localRot = p == null ? rot : Quaternion.Inverse(p.rotation) * rot;
                localScl = p == null ? scale : Divide(scale, p.lossyScale);
                localPos = p == null ? pos : p.InverseTransformPoint(pos);
            }
            hasChanged = true;
            if (before != gameObject.activeInHierarchy) PlayerLoop.ActivationChanged(gameObject, !before);
        }

        internal void Detach() { parentTransform?.children.Remove(this); parentTransform = null; }

        internal void CopyHierarchyFrom(Transform old)
        {
            localPos = old.localPos; localRot = old.localRot; localScl = old.localScl;
            parentTransform = old.parentTransform;
            if (parentTransform != null) parentTransform.children[parentTransform.children.IndexOf(old)] = this;
            children.AddRange(old.children);
            foreach (var c in children) c.parentTransform = this;
        }

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        public T GetComponentInChildren<T>(bool includeInactive = false) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        public Component GetComponentInChildren(System.Type type, bool includeInactive = false)
        {
            if (!includeInactive && !gameObject.activeInHierarchy) return null;
            var c = gameObject.GetComponent(type);
            if (c != null) return c;
            foreach (var child in children)
                if ((c = child.GetComponentInChildren(type, includeInactive)) != null) return c;
            return null;
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var result = new List<T>();
            Collect(this, includeInactive, result);
            return result.ToArray();
        }
        static void Collect<T>(Transform t, bool includeInactive, List<T> result)
        {
            if (!includeInactive && !t.gameObject.activeInHierarchy) return;
            result.AddRange(t.gameObject.GetComponents<T>());
            foreach (var c in t.children) Collect(c, includeInactive, result);
        }
        public T GetComponentInParent<T>(bool includeInactive = false)
        {
            for (var t = this; t != null; t = t.parentTransform)
                if (includeInactive || t.gameObject.activeInHierarchy) { var c = t.gameObject.GetComponent<T>(); if (c != null) return c; }
            return default;
        }
        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var result = new List<T>();
            for (var t = this; t != null; t = t.parentTransform)
                if (includeInactive || t.gameObject.activeInHierarchy) result.AddRange(t.gameObject.GetComponents<T>());
            return result.ToArray();
        }
    }
}
