// Stand-in for UnityEngine.Collider, BoxCollider, SphereCollider, CapsuleCollider, MeshCollider and PhysicMaterial:
// shapes in world space from the transform (position, rotation, lossyScale); queries only, no dynamics.
using System;
using StubPhysics;

namespace UnityEngine
{
    public class PhysicMaterial : Object
    {
        public PhysicMaterial() { }
        public PhysicMaterial(string name) { this.name = name; }
        public float dynamicFriction { get; set; } = 0.6f;
        public float staticFriction { get; set; } = 0.6f;
        public float bounciness { get; set; }
    }

    public abstract class Collider : Component
    {
        static Collider() { PhysicsLoop.Hook(); }
        protected Collider() { PhysicsLoop.Hook(); }

        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public PhysicMaterial sharedMaterial { get; set; }
        /// <summary>
        /// In this stub, reading material returns sharedMaterial itself, and setting it replaces
        /// sharedMaterial. Unity's material getter instead makes an instance of the shared material
        /// on first use, so that changes affect only this collider.
        /// </summary>
        public PhysicMaterial material { get => sharedMaterial; set => sharedMaterial = value; }

        public Rigidbody attachedRigidbody => transform.GetComponentInParent<Rigidbody>(true);

        public Bounds bounds => TryGetShape(out var s) ? s.ToBounds() : new Bounds(transform.position, Vector3.zero);

        public Vector3 ClosestPoint(Vector3 position) => TryGetShape(out var s) ? Geometry.ClosestPoint(s, new D3(position)).V : position;

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            if (!enabled || gameObject == null || !gameObject.activeInHierarchy || !TryGetShape(out var s)) return false;
            var u = new D3(ray.direction).Unit;
            if (u.Len2 < 0.5) return false;
            var caster = Shape.Sphere(new D3(ray.origin), 0);
            if (!Geometry.Sweep(caster, u, maxDistance, s, out var t, out var p, out var n, out var initial) || initial) return false;
            hitInfo = new RaycastHit { point = p.V, normal = n.V, distance = (float)t, m_Collider = this };
            return true;
        }

        internal bool TryGetShape(out Shape shape)
        {
            var t = transform;
            if (t == null) { shape = default; return false; }
            return TryGetShape(new D3(t.position), t.rotation, new D3(t.lossyScale), out shape);
        }

        // World shape for a pose (position, rotation) and a world scale.
        internal abstract bool TryGetShape(D3 pos, Quaternion rot, D3 scale, out Shape shape);

        internal static D3 Local(D3 pos, Quaternion rot, D3 scale, Vector3 p) => pos + D3.Rotate(rot, new D3(p.x * scale.x, p.y * scale.y, p.z * scale.z));

        internal static bool BoxShape(D3 pos, Quaternion rot, D3 scale, Vector3 center, Vector3 size, out Shape shape)
        {
            var c = Local(pos, rot, scale, center);
            shape = Shape.Box(c,
                D3.Rotate(rot, new D3(Math.Abs(size.x * scale.x) * 0.5, 0, 0)),
                D3.Rotate(rot, new D3(0, Math.Abs(size.y * scale.y) * 0.5, 0)),
                D3.Rotate(rot, new D3(0, 0, Math.Abs(size.z * scale.z) * 0.5)));
            return true;
        }

        internal static double MaxAbs(D3 s) => Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public Vector3 size { get; set; } = Vector3.one;
        internal override bool TryGetShape(D3 pos, Quaternion rot, D3 scale, out Shape shape) => BoxShape(pos, rot, scale, center, size, out shape);
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public float radius { get; set; } = 0.5f;
        internal override bool TryGetShape(D3 pos, Quaternion rot, D3 scale, out Shape shape)
        {
            shape = Shape.Sphere(Local(pos, rot, scale, center), Math.Abs(radius) * MaxAbs(scale));
            return true;
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int direction { get; set; } = 1;
        internal override bool TryGetShape(D3 pos, Quaternion rot, D3 scale, out Shape shape)
        {
            int d = direction < 0 || direction > 2 ? 1 : direction;
            double axisScale = Math.Abs(scale[d]);
            double radScale = Math.Max(Math.Abs(scale[(d + 1) % 3]), Math.Abs(scale[(d + 2) % 3]));
            double r = Math.Abs(radius) * radScale;
            double half = Math.Max(Math.Abs(height) * axisScale * 0.5 - r, 0);
            var c = Local(pos, rot, scale, center);
            var axis = D3.Rotate(rot, new D3(d == 0 ? 1 : 0, d == 1 ? 1 : 0, d == 2 ? 1 : 0)) * half;
            shape = Shape.Capsule(c - axis, c + axis, r);
            return true;
        }
    }

    // Tested by the box of its mesh's bounds.
    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }
        public bool convex { get; set; }
        /// <summary>
        /// The convex flag is never read, so convex and non-convex colliders give the same box.
        /// Unity instead tests the mesh's triangles, or its convex hull when convex is set.
        /// </summary>
        internal override bool TryGetShape(D3 pos, Quaternion rot, D3 scale, out Shape shape)
        {
            var mesh = sharedMesh;
            if (mesh == null) { var mf = GetComponent<MeshFilter>(); if (mf != null) mesh = mf.sharedMesh; }
            if (mesh == null) { shape = default; return false; }
            var b = mesh.bounds;
            return BoxShape(pos, rot, scale, b.center, b.size, out shape);
        }
    }
}
