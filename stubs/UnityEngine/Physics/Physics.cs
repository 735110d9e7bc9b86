// Stand-in for UnityEngine.Physics, RaycastHit and QueryTriggerInteraction: ray/sphere/box casts and overlaps
// against the enabled colliders on active objects, honouring layer masks and triggers; hits sorted by distance.
using System;
using System.Collections.Generic;
using StubPhysics;

namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1, Collide = 2 }

    public struct RaycastHit
    {
        internal Collider m_Collider;
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider => m_Collider;
        public Transform transform => m_Collider != null ? m_Collider.transform : null;
        public Rigidbody rigidbody => m_Collider != null ? m_Collider.attachedRigidbody : null;
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 4;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;
        const float Inf = float.PositiveInfinity;

        static Physics() { PhysicsLoop.Hook(); }

        public static bool queriesHitTriggers { get; set; } = true;
        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        static readonly int[] ignoredLayers = new int[32];
        /// <summary>
        /// The pairs are only recorded in ignoredLayers, and only GetIgnoreLayerCollision reads
        /// them. No cast or overlap here checks them, and nothing here simulates contacts, so in
        /// this stub the setting has no other effect.
        /// </summary>
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if ((uint)layer1 > 31 || (uint)layer2 > 31) throw new ArgumentException("Layer numbers must be between 0 and 31");
            if (ignore) { ignoredLayers[layer1] |= 1 << layer2; ignoredLayers[layer2] |= 1 << layer1; }
            else { ignoredLayers[layer1] &= ~(1 << layer2); ignoredLayers[layer2] &= ~(1 << layer1); }
        }
        public static bool GetIgnoreLayerCollision(int layer1, int layer2) => (uint)layer1 <= 31 && (uint)layer2 <= 31 && (ignoredLayers[layer1] & (1 << layer2)) != 0;
        internal static void ResetState()
        {
            Array.Clear(ignoredLayers, 0, ignoredLayers.Length);
            queriesHitTriggers = true;
            gravity = new Vector3(0f, -9.81f, 0f);
        }

        // ---- Raycast
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Inf, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Raycast(origin, direction, out _, maxDistance, layerMask, queryTriggerInteraction);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Inf, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => First(Cast(Shape.Sphere(new D3(origin), 0), direction, maxDistance, layerMask, queryTriggerInteraction, CastKind.Ray), out hitInfo);
        public static bool Raycast(Ray ray, float maxDistance = Inf, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Raycast(ray.origin, ray.direction, out _, maxDistance, layerMask, queryTriggerInteraction);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Inf, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Inf, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => RaycastAll(ray.origin, ray.direction, maxDistance, layerMask, queryTriggerInteraction);
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Inf, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Cast(Shape.Sphere(new D3(origin), 0), direction, maxDistance, layerMask, queryTriggerInteraction, CastKind.Ray).ToArray();

        // ---- SphereCast
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Inf, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => First(Cast(Shape.Sphere(new D3(origin), Math.Abs(radius)), direction, maxDistance, layerMask, queryTriggerInteraction, CastKind.Single), out hitInfo);
        public static bool SphereCast(Ray ray, float radius, float maxDistance = Inf, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => SphereCast(ray.origin, radius, ray.direction, out _, maxDistance, layerMask, queryTriggerInteraction);
        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance = Inf, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => SphereCast(ray.origin, radius, ray.direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance = Inf, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Cast(Shape.Sphere(new D3(origin), Math.Abs(radius)), direction, maxDistance, layerMask, queryTriggerInteraction, CastKind.All).ToArray();
        public static RaycastHit[] SphereCastAll(Ray ray, float radius, float maxDistance = Inf, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => SphereCastAll(ray.origin, radius, ray.direction, maxDistance, layerMask, queryTriggerInteraction);

        // ---- BoxCast (a default orientation means identity)
        public static bool BoxCast(Vector3 center, Vector3 halfExtents, Vector3 direction, Quaternion orientation = default, float maxDistance = Inf, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => BoxCast(center, halfExtents, direction, out _, orientation, maxDistance, layerMask, queryTriggerInteraction);
        public static bool BoxCast(Vector3 center, Vector3 halfExtents, Vector3 direction, out RaycastHit hitInfo, Quaternion orientation = default, float maxDistance = Inf, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => First(Cast(BoxOf(center, halfExtents, orientation), direction, maxDistance, layerMask, queryTriggerInteraction, CastKind.Single), out hitInfo);
        public static RaycastHit[] BoxCastAll(Vector3 center, Vector3 halfExtents, Vector3 direction, Quaternion orientation = default, float maxDistance = Inf, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Cast(BoxOf(center, halfExtents, orientation), direction, maxDistance, layerMask, queryTriggerInteraction, CastKind.All).ToArray();

        // ---- Overlaps (default mask: all layers)
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Overlap(Shape.Sphere(new D3(position), Math.Abs(radius)), layerMask, queryTriggerInteraction).ToArray();
        public static int OverlapSphereNonAlloc(Vector3 position, float radius, Collider[] results, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Fill(Overlap(Shape.Sphere(new D3(position), Math.Abs(radius)), layerMask, queryTriggerInteraction), results);
        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation = default, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Overlap(BoxOf(center, halfExtents, orientation), layerMask, queryTriggerInteraction).ToArray();

        public static bool ComputePenetration(Collider colliderA, Vector3 positionA, Quaternion rotationA, Collider colliderB, Vector3 positionB, Quaternion rotationB, out Vector3 direction, out float distance)
        {
            direction = Vector3.zero; distance = 0f;
            if (colliderA == null || colliderB == null) return false;
            if (!colliderA.TryGetShape(new D3(positionA), rotationA, new D3(colliderA.transform.lossyScale), out var a)) return false;
            if (!colliderB.TryGetShape(new D3(positionB), rotationB, new D3(colliderB.transform.lossyScale), out var b)) return false;
            if (!Geometry.Penetration(a, b, out var dir, out var depth)) return false;
            direction = dir.V; distance = (float)depth;
            return true;
        }

        // ---- internals
        enum CastKind { Ray, Single, All }

        static Shape BoxOf(Vector3 center, Vector3 halfExtents, Quaternion q)
            => Shape.Box(new D3(center), D3.Rotate(q, new D3(Math.Abs(halfExtents.x), 0, 0)), D3.Rotate(q, new D3(0, Math.Abs(halfExtents.y), 0)), D3.Rotate(q, new D3(0, 0, Math.Abs(halfExtents.z))));

        internal static IEnumerable<(Collider col, Shape shape)> Candidates(int layerMask, QueryTriggerInteraction q)
        {
            bool triggers = q == QueryTriggerInteraction.Collide || q == QueryTriggerInteraction.UseGlobal && queriesHitTriggers;
            foreach (var c in Object.FindObjectsOfType<Collider>())
            {
                if (!c.enabled || c.isTrigger && !triggers) continue;
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                if (c.TryGetShape(out var s)) yield return (c, s);
            }
        }

        static List<RaycastHit> Cast(Shape caster, Vector3 direction, float maxDistance, int layerMask, QueryTriggerInteraction q, CastKind kind)
        {
            var hits = new List<RaycastHit>();
            var u = new D3(direction).Unit;
            if (u.Len2 < 0.5 || !(maxDistance >= 0)) return hits;
            foreach (var (c, s) in Candidates(layerMask, q))
            {
                if (!Geometry.SweptAabb(caster, u, maxDistance, s)) continue;
                if (!Geometry.Sweep(caster, u, maxDistance, s, out var t, out var p, out var n, out var initial)) continue;
                if (initial)
                {
                    if (kind != CastKind.All) continue;
                    hits.Add(new RaycastHit { point = Vector3.zero, normal = (-u).V, distance = 0f, m_Collider = c });
                }
                else hits.Add(new RaycastHit { point = p.V, normal = n.V, distance = (float)t, m_Collider = c });
            }
            // Every cast result is sorted here, so RaycastAll, SphereCastAll and BoxCastAll return
            // hits nearest first, and initial overlaps at distance 0 come at the front. Unity
            // gives no guaranteed order for the All variants.
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits;
        }

        static bool First(List<RaycastHit> hits, out RaycastHit hit)
        {
            hit = hits.Count > 0 ? hits[0] : default;
            return hits.Count > 0;
        }

        static List<Collider> Overlap(Shape shape, int layerMask, QueryTriggerInteraction q)
        {
            var list = new List<Collider>();
            foreach (var (c, s) in Candidates(layerMask, q))
                if (Geometry.AabbOverlap(shape, s) && Geometry.Overlap(shape, s)) list.Add(c);
            return list;
        }

        static int Fill(List<Collider> found, Collider[] results)
        {
            int n = Math.Min(found.Count, results?.Length ?? 0);
            for (int i = 0; i < n; i++) results[i] = found[i];
            return n;
        }
    }
}
