// Stand-in for TextMeshPro (TMPro): text components keep text, colour and size; preferred sizes and text bounds come
// from a plain estimate (a character is 0.5 em wide, a CJK one 1 em, a line 1.2 em plus lineSpacing/100 em; words wrap
// at the rect width). Rich-text tags are not measured. Nothing is drawn.
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public enum VerticalAlignmentOptions { Top = 0x100, Middle = 0x200, Bottom = 0x400, Baseline = 0x800, Geometry = 0x1000, Capline = 0x2000 }
    public enum HorizontalAlignmentOptions { Left = 0x1, Center = 0x2, Right = 0x4, Justified = 0x8, Flush = 0x10, Geometry = 0x20 }

    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] protected string m_text = "";
        [SerializeField] protected float m_fontSize = 36f;
        [SerializeField] protected float m_lineSpacing;
        [SerializeField] protected bool m_enableWordWrapping = true;
        [SerializeField] protected VerticalAlignmentOptions m_VerticalAlignment = VerticalAlignmentOptions.Top;
        [SerializeField] protected HorizontalAlignmentOptions m_HorizontalAlignment = HorizontalAlignmentOptions.Left;
        [System.NonSerialized] Mesh m_mesh;

        public virtual string text { get => m_text; set => m_text = value ?? ""; }
        public float fontSize { get => m_fontSize; set => m_fontSize = value; }
        public float lineSpacing { get => m_lineSpacing; set => m_lineSpacing = value; }
        public bool enableWordWrapping { get => m_enableWordWrapping; set => m_enableWordWrapping = value; }
        public VerticalAlignmentOptions verticalAlignment { get => m_VerticalAlignment; set => m_VerticalAlignment = value; }
        public HorizontalAlignmentOptions horizontalAlignment { get => m_HorizontalAlignment; set => m_HorizontalAlignment = value; }
        public float alpha { get => color.a; set { var c = color; c.a = value; color = c; } }
        public Mesh mesh => m_mesh ??= new Mesh();

        public float preferredWidth => Measure(false).width;
        public float preferredHeight => Measure(true).height;
        public float renderedWidth => Measure(true).width;
        public float renderedHeight => Measure(true).height;

        // Bounds of the laid-out text in local space, placed in the rect by the alignment.
        public Bounds textBounds
        {
            get
            {
                var (w, h) = Measure(true);
                var r = rectTransform != null ? rectTransform.rect : new Rect(0, 0, 0, 0);
                float x = m_HorizontalAlignment == HorizontalAlignmentOptions.Right ? r.xMax - w / 2
                    : m_HorizontalAlignment == HorizontalAlignmentOptions.Center ? r.center.x : r.xMin + w / 2;
                float y = m_VerticalAlignment == VerticalAlignmentOptions.Bottom ? r.yMin + h / 2
                    : m_VerticalAlignment == VerticalAlignmentOptions.Top ? r.yMax - h / 2 : r.center.y;
                return new Bounds(new Vector3(x, y, 0), new Vector3(w, h, 0));
            }
        }
        public Bounds bounds => textBounds;

        static readonly Regex Tags = new Regex("<[^<>]*>");
        static bool Wide(char c) => c >= 0x2E80 && c <= 0xFFEF || char.IsSurrogate(c);
        float CharWidth(char c) => (Wide(c) ? 1f : 0.5f) * m_fontSize;

        (float width, float height) Measure(bool wrap)
        {
            var plain = Tags.Replace(m_text ?? "", "");
            if (plain.Length == 0) return (0, 0);
            float maxWidth = wrap && m_enableWordWrapping && rectTransform != null && rectTransform.rect.width > 0 ? rectTransform.rect.width : float.MaxValue;
            float widest = 0; int lines = 0;
            foreach (var paragraph in plain.Replace("\r", "").Split('\n'))
                foreach (var w in WrapLine(paragraph, maxWidth)) { widest = Mathf.Max(widest, w); lines++; }
            return (widest, lines * m_fontSize * (1.2f + m_lineSpacing * 0.01f));
        }

        // Widths of the lines one paragraph wraps into: breaks at spaces and around wide characters, and inside a word
        // only when the word alone is wider than the line.
        IEnumerable<float> WrapLine(string s, float maxWidth)
        {
            float line = 0, space = 0; bool content = false;
            for (int i = 0; i < s.Length;)
            {
                float w = 0;
                if (s[i] == ' ') { if (content) space += CharWidth(' '); i++; continue; }
                if (Wide(s[i])) { w = m_fontSize; i += char.IsHighSurrogate(s[i]) ? 2 : 1; }
                else while (i < s.Length && s[i] != ' ' && !Wide(s[i])) w += CharWidth(s[i++]);
                if (content && line + space + w > maxWidth) { yield return line; line = 0; content = false; }
                if (!content) { space = 0; while (w > maxWidth) { yield return maxWidth; w -= maxWidth; } }
                line += space + w; space = 0; content = true;
            }
            yield return line;
        }
    }

    public class TextMeshProUGUI : TMP_Text { }
    public class TextMeshPro : TMP_Text { }
}
