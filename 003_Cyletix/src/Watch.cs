/*
 * Holds one watched value under a fixed key with an optional extra note; ToString gives "key:
 * value", adding " (extra)" only when extra is neither null nor empty.
 */
namespace Cyletix
{
    /// <summary>
    /// One watched value of VariableWatcher.
    /// </summary>
    public class Watch
    {
        public readonly string key;
        public object value;
        public string extra;

        public Watch(string key)
        {
            this.key = key;
        }

        public override string ToString()
        {
            return string.IsNullOrEmpty(extra) ? $"{key}: {value}" : $"{key}: {value} ({extra})";
        }
    }
}
