// Stand-in for Cinemachine's paths and dolly cart: waypoints joined by straight lines in the path's local space, lengths
// measured in world space; the cart moves its transform to the point m_Position along the path (and faces along it).
using System;
using UnityEngine;

namespace Cinemachine
{
    public abstract class CinemachinePathBase : MonoBehaviour
    {
        public enum PositionUnits { PathUnits, Distance, Normalized }

        internal abstract int PointCount { get; }
        internal abstract Vector3 LocalPoint(int i);
        public abstract bool Looped { get; }
        public float MinPos => 0f;
        public float MaxPos => Mathf.Max(0, Looped ? PointCount : PointCount - 1);

        Vector3 WorldPoint(int i) => transform.TransformPoint(LocalPoint(Looped ? (i % PointCount + PointCount) % PointCount : Mathf.Clamp(i, 0, PointCount - 1)));
        float SegmentLength(int i) => Vector3.Distance(WorldPoint(i), WorldPoint(i + 1));
        public float PathLength { get { float d = 0; for (int i = 0; i < MaxPos; i++) d += SegmentLength(i); return d; } }

        public float StandardizeUnit(float pos, PositionUnits units)
        {
            float max = units == PositionUnits.PathUnits ? MaxPos : units == PositionUnits.Distance ? PathLength : 1f;
            if (max <= 0f) return 0f;
            return Looped ? Mathf.Repeat(pos, max) : Mathf.Clamp(pos, 0f, max);
        }
        public float ToNativePathUnits(float pos, PositionUnits units)
        {
            if (units == PositionUnits.PathUnits) return StandardizeUnit(pos, units);
            float length = PathLength;
            float d = StandardizeUnit(units == PositionUnits.Normalized ? pos * length : pos, PositionUnits.Distance);
            for (int i = 0; i < MaxPos; i++)
            {
                float seg = SegmentLength(i);
                if (d <= seg || i == (int)MaxPos - 1) return i + (seg > 0 ? Mathf.Clamp01(d / seg) : 0f);
                d -= seg;
            }
            return 0f;
        }
        public Vector3 EvaluatePosition(float pos)
        {
            if (PointCount == 0) return transform.position;
            pos = StandardizeUnit(pos, PositionUnits.PathUnits);
            int i = Mathf.Min(Mathf.FloorToInt(pos), Mathf.Max(0, (int)MaxPos - 1));
            return Vector3.Lerp(WorldPoint(i), WorldPoint(i + 1), pos - i);
        }
        public Vector3 EvaluateTangent(float pos)
        {
            if (PointCount < 2) return transform.forward;
            int i = Mathf.Min(Mathf.FloorToInt(StandardizeUnit(pos, PositionUnits.PathUnits)), (int)MaxPos - 1);
            return WorldPoint(i + 1) - WorldPoint(i);
        }
        public Quaternion EvaluateOrientation(float pos)
        {
            var t = EvaluateTangent(pos);
            return t.sqrMagnitude < 1e-10f ? transform.rotation : Quaternion.LookRotation(t, transform.up);
        }
        public Vector3 EvaluatePositionAtUnit(float pos, PositionUnits units) => EvaluatePosition(ToNativePathUnits(pos, units));
        public Quaternion EvaluateOrientationAtUnit(float pos, PositionUnits units) => EvaluateOrientation(ToNativePathUnits(pos, units));
    }

    public class CinemachinePath : CinemachinePathBase
    {
        /// <summary>
        /// This stub never reads the tangent or the roll. Cinemachine uses the tangents as Bezier
        /// handles between waypoints and uses the roll to turn the path's orientation.
        /// </summary>
        [Serializable] public struct Waypoint { public Vector3 position; public Vector3 tangent; public float roll; }
        public bool m_Looped;
        public Waypoint[] m_Waypoints = new Waypoint[0];
        public override bool Looped => m_Looped;
        internal override int PointCount => m_Waypoints.Length;
        internal override Vector3 LocalPoint(int i) => m_Waypoints[i].position;
    }

    public class CinemachineSmoothPath : CinemachinePathBase
    {
        /// <summary>
        /// Roll is never read here. Cinemachine joins these waypoints with a smooth spline and
        /// rolls the orientation by it.
        /// </summary>
        [Serializable] public struct Waypoint { public Vector3 position; public float roll; }
        public bool m_Looped;
        public Waypoint[] m_Waypoints = new Waypoint[0];
        public override bool Looped => m_Looped;
        internal override int PointCount => m_Waypoints.Length;
        internal override Vector3 LocalPoint(int i) => m_Waypoints[i].position;
    }

    public class CinemachineDollyCart : MonoBehaviour
    {
        public enum UpdateMethod { Update, FixedUpdate, LateUpdate }
        public CinemachinePathBase m_Path;
        public UpdateMethod m_UpdateMethod = UpdateMethod.Update;
        public CinemachinePathBase.PositionUnits m_PositionUnits = CinemachinePathBase.PositionUnits.Distance;
        public float m_Speed;
        public float m_Position;

        void FixedUpdate() { if (m_UpdateMethod == UpdateMethod.FixedUpdate) SetCartPosition(m_Position + m_Speed * Time.deltaTime); }
        void Update() { if (m_UpdateMethod == UpdateMethod.Update) SetCartPosition(m_Position + m_Speed * Time.deltaTime); }
        void LateUpdate() { if (m_UpdateMethod == UpdateMethod.LateUpdate) SetCartPosition(m_Position + m_Speed * Time.deltaTime); }

        void SetCartPosition(float distanceAlongPath)
        {
            if (m_Path == null) return;
            m_Position = m_Path.StandardizeUnit(distanceAlongPath, m_PositionUnits);
            transform.SetPositionAndRotation(m_Path.EvaluatePositionAtUnit(m_Position, m_PositionUnits), m_Path.EvaluateOrientationAtUnit(m_Position, m_PositionUnits));
        }
    }
}
