// Stand-in for UnityEngine.AnimationCurve, Keyframe, WrapMode and WeightedMode: keys kept, cubic Hermite evaluation.
using System;
using System.Collections.Generic;
namespace UnityEngine
{
    public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }
    public enum WeightedMode { None = 0, In = 1, Out = 2, Both = 3 }

    [Serializable]
    public struct Keyframe
    {
        float m_Time, m_Value, m_InTangent, m_OutTangent; int m_WeightedMode; float m_InWeight, m_OutWeight;
        public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }
        public Keyframe(float time, float value, float inTangent, float outTangent) : this(time, value, inTangent, outTangent, 1f / 3f, 1f / 3f) { }
        public Keyframe(float time, float value, float inTangent, float outTangent, float inWeight, float outWeight)
        {
            m_Time = time; m_Value = value; m_InTangent = inTangent; m_OutTangent = outTangent; m_WeightedMode = 0; m_InWeight = inWeight; m_OutWeight = outWeight;
        }
        public float time { get => m_Time; set => m_Time = value; }
        public float value { get => m_Value; set => m_Value = value; }
        public float inTangent { get => m_InTangent; set => m_InTangent = value; }
        public float outTangent { get => m_OutTangent; set => m_OutTangent = value; }
        public float inWeight { get => m_InWeight; set => m_InWeight = value; }
        public float outWeight { get => m_OutWeight; set => m_OutWeight = value; }
        public WeightedMode weightedMode { get => (WeightedMode)m_WeightedMode; set => m_WeightedMode = (int)value; }
    }

    // Weighted tangents are kept but evaluated as plain (unweighted) Hermite segments.
    [Serializable]
    public class AnimationCurve : IEquatable<AnimationCurve>
    {
        Keyframe[] m_Keys;
        public WrapMode preWrapMode = WrapMode.ClampForever;
        public WrapMode postWrapMode = WrapMode.ClampForever;
        public AnimationCurve() { m_Keys = new Keyframe[0]; }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
        public Keyframe[] keys
        {
            get => (Keyframe[])m_Keys.Clone();
            set { var l = new List<Keyframe>(value ?? new Keyframe[0]); Sort(l); m_Keys = l.ToArray(); }
        }
        static void Sort(List<Keyframe> l) { for (int i = 1; i < l.Count; i++) { var k = l[i]; int j = i - 1; while (j >= 0 && l[j].time > k.time) { l[j + 1] = l[j]; j--; } l[j + 1] = k; } }
        public int length => m_Keys.Length;
        public Keyframe this[int index] => m_Keys[index];
        public int AddKey(float time, float value)
        {
            int i = AddKey(new Keyframe(time, value));
            if (i >= 0) SmoothTangents(i, 0f);
            return i;
        }
        public int AddKey(Keyframe key)
        {
            foreach (var k in m_Keys) if (k.time == key.time) return -1;
            var l = new List<Keyframe>(m_Keys) { key }; Sort(l); m_Keys = l.ToArray();
            return Array.IndexOf(m_Keys, key);
        }
        public int MoveKey(int index, Keyframe key)
        {
            var l = new List<Keyframe>(m_Keys); l.RemoveAt(index);
            foreach (var k in l) if (k.time == key.time) return index;
            l.Add(key); Sort(l); m_Keys = l.ToArray();
            return Array.IndexOf(m_Keys, key);
        }
        public void RemoveKey(int index) { var l = new List<Keyframe>(m_Keys); l.RemoveAt(index); m_Keys = l.ToArray(); }
        public void ClearKeys() { m_Keys = new Keyframe[0]; }
        /// <summary>
        /// The weight argument is ignored in this stub: both tangents become the slope between the
        /// two neighbouring keys, or 0 at either end of the curve, whereas Unity uses weight to
        /// shape the smoothing.
        /// </summary>
        public void SmoothTangents(int index, float weight)
        {
            Keyframe k = m_Keys[index]; float t = 0f;
            if (index > 0 && index < m_Keys.Length - 1)
            {
                Keyframe p = m_Keys[index - 1], n = m_Keys[index + 1];
                if (n.time - p.time > 0f) t = (n.value - p.value) / (n.time - p.time);
            }
            k.inTangent = t; k.outTangent = t; m_Keys[index] = k;
        }
        public float Evaluate(float time)
        {
            int n = m_Keys.Length;
            if (n == 0) return 0f;
            if (n == 1) return m_Keys[0].value;
            float start = m_Keys[0].time, end = m_Keys[n - 1].time, len = end - start;
            if (time < start) time = WrapTime(time, start, len, preWrapMode);
            else if (time > end) time = WrapTime(time, start, len, postWrapMode);
            if (time <= start) return m_Keys[0].value;
            if (time >= end) return m_Keys[n - 1].value;
            int i = 0; while (i < n - 2 && time > m_Keys[i + 1].time) i++;
            Keyframe a = m_Keys[i], b = m_Keys[i + 1];
            float dt = b.time - a.time;
            if (dt <= 0f) return b.value;
            if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;
            float s = (time - a.time) / dt, s2 = s * s, s3 = s2 * s;
            return (2f * s3 - 3f * s2 + 1f) * a.value + (s3 - 2f * s2 + s) * a.outTangent * dt + (-2f * s3 + 3f * s2) * b.value + (s3 - s2) * b.inTangent * dt;
        }
        static float WrapTime(float time, float start, float len, WrapMode mode)
        {
            if (len <= 0f) return start;
            if (mode == WrapMode.Loop) return start + Mathf.Repeat(time - start, len);
            if (mode == WrapMode.PingPong) return start + Mathf.PingPong(time - start, len);
            return time;
        }
        public static AnimationCurve Constant(float timeStart, float timeEnd, float value) => Linear(timeStart, value, timeEnd, value);
        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd) return new AnimationCurve(new Keyframe(timeStart, valueStart));
            float t = (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, t), new Keyframe(timeEnd, valueEnd, t, 0f));
        }
        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd) return new AnimationCurve(new Keyframe(timeStart, valueStart));
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));
        }
        public bool Equals(AnimationCurve o)
        {
            if (o is null) return false; if (ReferenceEquals(this, o)) return true;
            if (preWrapMode != o.preWrapMode || postWrapMode != o.postWrapMode || m_Keys.Length != o.m_Keys.Length) return false;
            for (int i = 0; i < m_Keys.Length; i++) if (!m_Keys[i].Equals(o.m_Keys[i])) return false;
            return true;
        }
        public override bool Equals(object o) => o is AnimationCurve c && Equals(c);
        public override int GetHashCode() { int h = 17; foreach (var k in m_Keys) h = h * 31 + k.GetHashCode(); return h; }
    }
}
