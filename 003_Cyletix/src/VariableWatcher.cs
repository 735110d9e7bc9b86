using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Debug watch: keeps the latest value reported under each key until StopWatch removes it.
/// </summary>
public static class VariableWatcher
{
    static readonly Dictionary<string, Cyletix.Watch> watches = new Dictionary<string, Cyletix.Watch>();

    public static IEnumerable<Cyletix.Watch> Watches => watches.Values;

    public static void Watch(string key, object value, string extra = "")
    {
        if (!watches.TryGetValue(key, out var watch))
        {
            watch = new Cyletix.Watch(key);
            watches.Add(key, watch);
        }
        watch.value = value;
        watch.extra = extra;
    }

    public static void StopWatch(string key)
    {
        watches.Remove(key);
    }

    /// <summary>
    /// Logs every watched value, one per line sorted by key, and returns the text.
    /// </summary>
    public static string Print()
    {
        var keys = new List<string>(watches.Keys);
        keys.Sort(string.CompareOrdinal);
        var builder = new StringBuilder();
        foreach (var key in keys)
        {
            builder.AppendLine(watches[key].ToString());
        }
        var text = builder.ToString();
        Debug.Log(text);
        return text;
    }
}

/// <summary>
/// Watch calls made through an owner are keyed by the owner's type name, so two classes can both
/// watch "State" without overwriting each other.
/// </summary>
public static class WatchExtensions
{
    public static void Watch(this object owner, string key, object value)
    {
        VariableWatcher.Watch(KeyOf(owner, key), value);
    }

    public static void StopWatch(this object owner, string key)
    {
        VariableWatcher.StopWatch(KeyOf(owner, key));
    }

    static string KeyOf(object owner, string key)
    {
        return owner.GetType().Name + "." + key;
    }
}
