// Stand-in for UnityEngine.Color, Color32 and ColorUtility: RGBA colour values, conversions, HSV and HTML strings.
using System;
using System.Globalization;
namespace UnityEngine
{
    [Serializable]
    public struct Color : IEquatable<Color>, IFormattable
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public Color(float r, float g, float b) : this(r, g, b, 1f) { }
        public float this[int index]
        {
            get { switch (index) { case 0: return r; case 1: return g; case 2: return b; case 3: return a; default: throw new IndexOutOfRangeException("Invalid Color index(" + index + ")!"); } }
            set { switch (index) { case 0: r = value; break; case 1: g = value; break; case 2: b = value; break; case 3: a = value; break; default: throw new IndexOutOfRangeException("Invalid Color index(" + index + ")!"); } }
        }
        public static Color red => new Color(1f, 0f, 0f, 1f);
        public static Color green => new Color(0f, 1f, 0f, 1f);
        public static Color blue => new Color(0f, 0f, 1f, 1f);
        public static Color white => new Color(1f, 1f, 1f, 1f);
        public static Color black => new Color(0f, 0f, 0f, 1f);
        public static Color yellow => new Color(1f, 0.92156863f, 0.015686275f, 1f);
        public static Color cyan => new Color(0f, 1f, 1f, 1f);
        public static Color magenta => new Color(1f, 0f, 1f, 1f);
        public static Color gray => new Color(0.5f, 0.5f, 0.5f, 1f);
        public static Color grey => new Color(0.5f, 0.5f, 0.5f, 1f);
        public static Color clear => new Color(0f, 0f, 0f, 0f);
        public float grayscale => 0.299f * r + 0.587f * g + 0.114f * b;
        public float maxColorComponent => Math.Max(Math.Max(r, g), b);
        public Color linear => new Color(Mathf.GammaToLinearSpace(r), Mathf.GammaToLinearSpace(g), Mathf.GammaToLinearSpace(b), a);
        public Color gamma => new Color(Mathf.LinearToGammaSpace(r), Mathf.LinearToGammaSpace(g), Mathf.LinearToGammaSpace(b), a);
        public static Color Lerp(Color x, Color y, float t) => LerpUnclamped(x, y, Mathf.Clamp01(t));
        public static Color LerpUnclamped(Color x, Color y, float t) => new Color(x.r + (y.r - x.r) * t, x.g + (y.g - x.g) * t, x.b + (y.b - x.b) * t, x.a + (y.a - x.a) * t);
        public static void RGBToHSV(Color c, out float H, out float S, out float V)
        {
            float max = c.maxColorComponent, min = Math.Min(Math.Min(c.r, c.g), c.b), d = max - min;
            V = max; S = max > 0f ? d / max : 0f;
            if (d <= 0f) { H = 0f; return; }
            float h = max == c.r ? (c.g - c.b) / d : max == c.g ? 2f + (c.b - c.r) / d : 4f + (c.r - c.g) / d;
            h /= 6f; if (h < 0f) h += 1f; H = h;
        }
        public static Color HSVToRGB(float H, float S, float V) => HSVToRGB(H, S, V, true);
        public static Color HSVToRGB(float H, float S, float V, bool hdr)
        {
            Color c = new Color(V, V, V, 1f);
            if (S != 0f)
            {
                float h = (H - (float)Math.Floor(H)) * 6f; int i = (int)Math.Floor(h); float f = h - i;
                float p = V * (1f - S), q = V * (1f - S * f), t = V * (1f - S * (1f - f));
                switch (i % 6) { case 0: c = new Color(V, t, p); break; case 1: c = new Color(q, V, p); break; case 2: c = new Color(p, V, t); break; case 3: c = new Color(p, q, V); break; case 4: c = new Color(t, p, V); break; default: c = new Color(V, p, q); break; }
            }
            if (!hdr) { c.r = Mathf.Clamp01(c.r); c.g = Mathf.Clamp01(c.g); c.b = Mathf.Clamp01(c.b); }
            return c;
        }
        public static Color operator +(Color x, Color y) => new Color(x.r + y.r, x.g + y.g, x.b + y.b, x.a + y.a);
        public static Color operator -(Color x, Color y) => new Color(x.r - y.r, x.g - y.g, x.b - y.b, x.a - y.a);
        public static Color operator *(Color x, Color y) => new Color(x.r * y.r, x.g * y.g, x.b * y.b, x.a * y.a);
        public static Color operator *(Color x, float d) => new Color(x.r * d, x.g * d, x.b * d, x.a * d);
        public static Color operator *(float d, Color x) => x * d;
        public static Color operator /(Color x, float d) => new Color(x.r / d, x.g / d, x.b / d, x.a / d);
        public static bool operator ==(Color x, Color y) => (Vector4)x == (Vector4)y;
        public static bool operator !=(Color x, Color y) => !(x == y);
        public static implicit operator Vector4(Color c) => new Vector4(c.r, c.g, c.b, c.a);
        public static implicit operator Color(Vector4 v) => new Color(v.x, v.y, v.z, v.w);
        public bool Equals(Color o) => r == o.r && g == o.g && b == o.b && a == o.a;
        public override bool Equals(object o) => o is Color c && Equals(c);
        public override int GetHashCode() => ((Vector4)this).GetHashCode();
        public override string ToString() => ToString(null, null);
        public string ToString(string format) => ToString(format, null);
        public string ToString(string format, IFormatProvider fp)
        {
            if (string.IsNullOrEmpty(format)) format = "F3"; fp ??= CultureInfo.InvariantCulture.NumberFormat;
            return "RGBA(" + r.ToString(format, fp) + ", " + g.ToString(format, fp) + ", " + b.ToString(format, fp) + ", " + a.ToString(format, fp) + ")";
        }
    }

    [Serializable]
    public struct Color32 : IFormattable
    {
        public byte r, g, b, a;
        public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public byte this[int index]
        {
            get { switch (index) { case 0: return r; case 1: return g; case 2: return b; case 3: return a; default: throw new IndexOutOfRangeException("Invalid Color32 index(" + index + ")!"); } }
            set { switch (index) { case 0: r = value; break; case 1: g = value; break; case 2: b = value; break; case 3: a = value; break; default: throw new IndexOutOfRangeException("Invalid Color32 index(" + index + ")!"); } }
        }
        static byte ToByte(float f) => (byte)Math.Round(Mathf.Clamp01(f) * 255f);
        public static implicit operator Color32(Color c) => new Color32(ToByte(c.r), ToByte(c.g), ToByte(c.b), ToByte(c.a));
        public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
        public static Color32 Lerp(Color32 x, Color32 y, float t) => LerpUnclamped(x, y, Mathf.Clamp01(t));
        public static Color32 LerpUnclamped(Color32 x, Color32 y, float t) => new Color32((byte)(x.r + (y.r - x.r) * t), (byte)(x.g + (y.g - x.g) * t), (byte)(x.b + (y.b - x.b) * t), (byte)(x.a + (y.a - x.a) * t));
        public override string ToString() => ToString(null, null);
        public string ToString(string format) => ToString(format, null);
        public string ToString(string format, IFormatProvider fp)
        {
            fp ??= CultureInfo.InvariantCulture.NumberFormat;
            return "RGBA(" + r.ToString(format, fp) + ", " + g.ToString(format, fp) + ", " + b.ToString(format, fp) + ", " + a.ToString(format, fp) + ")";
        }
    }

    public static class ColorUtility
    {
        static readonly System.Collections.Generic.Dictionary<string, string> named = new System.Collections.Generic.Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            ["red"] = "#FF0000FF", ["cyan"] = "#00FFFFFF", ["blue"] = "#0000FFFF", ["darkblue"] = "#0000A0FF", ["lightblue"] = "#ADD8E6FF",
            ["purple"] = "#800080FF", ["yellow"] = "#FFFF00FF", ["lime"] = "#00FF00FF", ["fuchsia"] = "#FF00FFFF", ["white"] = "#FFFFFFFF",
            ["silver"] = "#C0C0C0FF", ["grey"] = "#808080FF", ["gray"] = "#808080FF", ["black"] = "#000000FF", ["orange"] = "#FFA500FF",
            ["brown"] = "#A52A2AFF", ["maroon"] = "#800000FF", ["green"] = "#008000FF", ["olive"] = "#808000FF", ["navy"] = "#000080FF",
            ["teal"] = "#008080FF", ["aqua"] = "#00FFFFFF", ["magenta"] = "#FF00FFFF",
        };
        public static bool TryParseHtmlString(string htmlString, out Color color)
        {
            color = new Color(0f, 0f, 0f, 1f);
            if (string.IsNullOrEmpty(htmlString)) return false;
            string s = htmlString.Trim();
            if (s[0] != '#') { if (!named.TryGetValue(s, out s)) return false; }
            s = s.Substring(1);
            if (s.Length == 3 || s.Length == 4) { var e = new System.Text.StringBuilder(); foreach (char ch in s) e.Append(ch).Append(ch); s = e.ToString(); }
            if (s.Length != 6 && s.Length != 8) return false;
            if (!uint.TryParse(s, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out uint v)) return false;
            if (s.Length == 6) v = (v << 8) | 0xFF;
            color = new Color32((byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v);
            return true;
        }
        public static string ToHtmlStringRGB(Color color) { Color32 c = color; return c.r.ToString("X2") + c.g.ToString("X2") + c.b.ToString("X2"); }
        public static string ToHtmlStringRGBA(Color color) { Color32 c = color; return c.r.ToString("X2") + c.g.ToString("X2") + c.b.ToString("X2") + c.a.ToString("X2"); }
    }
}
