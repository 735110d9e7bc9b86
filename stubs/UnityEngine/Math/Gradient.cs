// Stand-in for UnityEngine.Gradient, GradientColorKey, GradientAlphaKey and GradientMode: key lists and Evaluate.
using System;
namespace UnityEngine
{
    public enum GradientMode { Blend = 0, Fixed = 1 }

    [Serializable]
    public struct GradientColorKey
    {
        public Color color; public float time;
        public GradientColorKey(Color col, float time) { color = col; this.time = time; }
    }

    [Serializable]
    public struct GradientAlphaKey
    {
        public float alpha; public float time;
        public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
    }

    [Serializable]
    public class Gradient : IEquatable<Gradient>
    {
        GradientColorKey[] m_ColorKeys = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
        GradientAlphaKey[] m_AlphaKeys = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };
        public GradientMode mode = GradientMode.Blend;
        public GradientColorKey[] colorKeys
        {
            get => (GradientColorKey[])m_ColorKeys.Clone();
            set { var k = (GradientColorKey[])(value ?? new GradientColorKey[0]).Clone(); Array.Sort(k, (a, b) => a.time.CompareTo(b.time)); m_ColorKeys = k; }
        }
        public GradientAlphaKey[] alphaKeys
        {
            get => (GradientAlphaKey[])m_AlphaKeys.Clone();
            set { var k = (GradientAlphaKey[])(value ?? new GradientAlphaKey[0]).Clone(); Array.Sort(k, (a, b) => a.time.CompareTo(b.time)); m_AlphaKeys = k; }
        }
        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys) { this.colorKeys = colorKeys; this.alphaKeys = alphaKeys; }
        // Finds the keys around t: lo/hi indices and the blend factor (Fixed mode takes the later key).
        bool Find(float[] times, float t, out int lo, out int hi, out float f)
        {
            int n = times.Length; lo = hi = 0; f = 0f;
            if (n == 0) return false;
            if (t <= times[0]) return true;
            if (t >= times[n - 1]) { lo = hi = n - 1; return true; }
            int i = 0; while (i < n - 2 && t > times[i + 1]) i++;
            lo = i; hi = i + 1; float span = times[hi] - times[lo];
            f = mode == GradientMode.Fixed ? 1f : span > 0f ? (t - times[lo]) / span : 1f;
            return true;
        }
        public Color Evaluate(float time)
        {
            time = Mathf.Clamp01(time);
            Color c = Color.white; float a = 1f;
            if (Find(Array.ConvertAll(m_ColorKeys, k => k.time), time, out int cl, out int ch, out float cf))
                c = Color.LerpUnclamped(m_ColorKeys[cl].color, m_ColorKeys[ch].color, cf);
            if (Find(Array.ConvertAll(m_AlphaKeys, k => k.time), time, out int al, out int ah, out float af))
                a = Mathf.LerpUnclamped(m_AlphaKeys[al].alpha, m_AlphaKeys[ah].alpha, af);
            c.a = a;
            return c;
        }
        public bool Equals(Gradient o) => o is not null && (ReferenceEquals(this, o) || (mode == o.mode && ((System.Collections.IStructuralEquatable)m_ColorKeys).Equals(o.m_ColorKeys, System.Collections.StructuralComparisons.StructuralEqualityComparer) && ((System.Collections.IStructuralEquatable)m_AlphaKeys).Equals(o.m_AlphaKeys, System.Collections.StructuralComparisons.StructuralEqualityComparer)));
        public override bool Equals(object o) => o is Gradient g && Equals(g);
        public override int GetHashCode() => mode.GetHashCode() ^ m_ColorKeys.Length ^ (m_AlphaKeys.Length << 8);
    }
}
