// Stand-in for Yarn Spinner's line markup (Yarn.Markup): `[name prop=value]text[/name]`, `[name=value]`, self-closing
// `[name/]` (eats one following space), `[/]` closing all, `\[` escapes, and the implicit `character` attribute over a
// leading `Name: ` with its `name` property.
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace Yarn.Markup
{
    public struct MarkupValue
    {
        public string StringValue { get; internal set; }
    }

    public struct MarkupAttribute
    {
        public string Name { get; internal set; }
        public int Position { get; internal set; }
        public int Length { get; internal set; }
        public IReadOnlyDictionary<string, MarkupValue> Properties { get; internal set; }
    }

    public struct MarkupParseResult
    {
        static readonly Regex Property = new Regex(@"(\w+)\s*=\s*(?:""((?:\\.|[^""\\])*)""|([^\s\]/]+))");

        public string Text { get; internal set; }
        public List<MarkupAttribute> Attributes { get; internal set; }

        public bool TryGetAttributeWithName(string name, out MarkupAttribute attribute)
        {
            attribute = Attributes.Find(a => a.Name == name);
            return attribute.Name == name;
        }

        /// <summary>Removes the attribute and its text; later attributes move back, overlapping ones shrink.</summary>
        public MarkupParseResult DeleteRange(MarkupAttribute attribute)
        {
            int start = attribute.Position, end = start + attribute.Length;
            int Map(int p) => p <= start ? p : p >= end ? p - attribute.Length : start;
            var kept = new List<MarkupAttribute>();
            foreach (var a in Attributes)
            {
                if (a.Name == attribute.Name && a.Position == start && a.Length == attribute.Length) continue;
                int s = Map(a.Position), e = Map(a.Position + a.Length);
                if (a.Position > start && a.Position + a.Length < end || a.Length > 0 && e == s) continue;
                kept.Add(new MarkupAttribute { Name = a.Name, Position = s, Length = e - s, Properties = a.Properties });
            }
            return new MarkupParseResult { Text = Text.Remove(start, attribute.Length), Attributes = kept };
        }

        internal static MarkupParseResult Parse(string line)
        {
            var text = new StringBuilder();
            var attributes = new List<MarkupAttribute>();
            var open = new List<MarkupAttribute>();
            for (int i = 0; i < line.Length; i++)
            {
                char c = line[i];
                if (c == '\\' && i + 1 < line.Length && (line[i + 1] == '[' || line[i + 1] == ']')) { text.Append(line[++i]); continue; }
                int close = c == '[' ? line.IndexOf(']', i) : -1;
                if (close < 0) { text.Append(c); continue; }
                // Tags are parsed even between [nomarkup] and [/nomarkup], so nomarkup is an
                // ordinary attribute here, whereas Yarn Spinner keeps the text inside it literal.
                var tag = line.Substring(i + 1, close - i - 1).Trim();
                i = close;
                if (tag.StartsWith("/"))
                {
                    var name = tag.Substring(1).Trim();
                    for (int k = open.Count - 1; k >= 0; k--)
                    {
                        if (name != "" && open[k].Name != name) continue;
                        var a = open[k];
                        a.Length = text.Length - a.Position;
                        attributes.Add(a);
                        open.RemoveAt(k);
                        if (name != "") break;
                    }
                    continue;
                }
                bool selfClosing = tag.EndsWith("/");
                if (selfClosing) tag = tag.Substring(0, tag.Length - 1).Trim();
                var head = Regex.Match(tag, @"^\w+").Value;
                var props = new Dictionary<string, MarkupValue>();
                foreach (Match m in Property.Matches(tag.StartsWith(head + "=") ? tag : tag.Substring(head.Length)))
                    props[m.Groups[1].Value] = new MarkupValue { StringValue = m.Groups[2].Success ? Regex.Replace(m.Groups[2].Value, @"\\(.)", "$1") : m.Groups[3].Value };
                var attribute = new MarkupAttribute { Name = head, Position = text.Length, Properties = props };
                if (!selfClosing) { open.Add(attribute); continue; }
                attributes.Add(attribute);
                // One following whitespace character is always eaten here; Yarn Spinner keeps it
                // when the tag has trimwhitespace=false, a property this stub does not check.
                if (i + 1 < line.Length && char.IsWhiteSpace(line[i + 1])) i++;
            }
            foreach (var a in open) attributes.Add(new MarkupAttribute { Name = a.Name, Position = a.Position, Length = text.Length - a.Position, Properties = a.Properties });
            var plain = text.ToString();
            var speaker = Regex.Match(plain, @"^([^:]*):\s*");
            if (speaker.Success)
                attributes.Add(new MarkupAttribute { Name = "character", Position = 0, Length = speaker.Length,
                    Properties = new Dictionary<string, MarkupValue> { ["name"] = new MarkupValue { StringValue = speaker.Groups[1].Value } } });
            attributes.Sort((a, b) => a.Position.CompareTo(b.Position));
            return new MarkupParseResult { Text = plain, Attributes = attributes };
        }
    }
}
