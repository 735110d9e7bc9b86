// Stand-in for RotaryHeart's Physics Debug Extension: the same queries as UnityEngine.Physics with debug-drawing
// arguments (preview condition, duration, colours) accepted; the queries forward to UnityEngine.Physics, nothing is drawn.
using UnityEngine;
using UPhysics = UnityEngine.Physics;

namespace RotaryHeart.Lib.PhysicsExtension
{
    public enum PreviewCondition { None, Editor, Game, Both }

    public static class Physics
    {
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask,
            PreviewCondition preview = PreviewCondition.None, float drawDuration = 0, Color hitColor = default, Color noHitColor = default) =>
            UPhysics.Raycast(origin, direction, out hitInfo, maxDistance, layerMask);

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask,
            QueryTriggerInteraction queryTriggerInteraction, PreviewCondition preview = PreviewCondition.None, float drawDuration = 0,
            Color hitColor = default, Color noHitColor = default) =>
            UPhysics.SphereCast(origin, radius, direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);

        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance, int layerMask,
            PreviewCondition preview = PreviewCondition.None, float drawDuration = 0, Color hitColor = default, Color noHitColor = default) =>
            UPhysics.SphereCast(ray, radius, out hitInfo, maxDistance, layerMask);

        public static RaycastHit[] SphereCastAll(Ray ray, float radius, float maxDistance, int layerMask,
            PreviewCondition preview = PreviewCondition.None, float drawDuration = 0, Color hitColor = default, Color noHitColor = default) =>
            UPhysics.SphereCastAll(ray, radius, maxDistance, layerMask);

        public static bool BoxCast(Vector3 center, Vector3 halfExtents, Vector3 direction, out RaycastHit hitInfo, Quaternion orientation,
            float maxDistance, int layerMask, PreviewCondition preview = PreviewCondition.None, float drawDuration = 0,
            Color hitColor = default, Color noHitColor = default) =>
            UPhysics.BoxCast(center, halfExtents, direction, out hitInfo, orientation, maxDistance, layerMask);

        public static RaycastHit[] BoxCastAll(Vector3 center, Vector3 halfExtents, Vector3 direction, Quaternion orientation, float maxDistance,
            int layerMask, PreviewCondition preview = PreviewCondition.None, float drawDuration = 0, Color hitColor = default, Color noHitColor = default) =>
            UPhysics.BoxCastAll(center, halfExtents, direction, orientation, maxDistance, layerMask);

        public static int OverlapSphereNonAlloc(Vector3 position, float radius, Collider[] results, int layerMask,
            PreviewCondition preview = PreviewCondition.None, float drawDuration = 0, Color hitColor = default, Color noHitColor = default) =>
            UPhysics.OverlapSphereNonAlloc(position, radius, results, layerMask);
    }
}
