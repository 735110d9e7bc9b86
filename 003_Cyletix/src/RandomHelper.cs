using System.Collections.Generic;
using UnityEngine;

public static class RandomHelper
{
    /// <summary>
    /// Picks one option other than exclude. When every option equals exclude, exclude itself is
    /// returned; an empty array gives default.
    /// </summary>
    public static T RandomChoose<T>(T[] options, T exclude)
    {
        var candidates = new List<T>();
        foreach (var option in options)
        {
            if (!EqualityComparer<T>.Default.Equals(option, exclude))
                candidates.Add(option);
        }
        if (candidates.Count == 0)
            return options.Length > 0 ? exclude : default;
        return candidates[Random.Range(0, candidates.Count)];
    }

    /// <summary>
    /// Fisher-Yates shuffle in place.
    /// </summary>
    public static void Shuffle<T>(T[] array)
    {
        for (int i = array.Length - 1; i > 0; i--)
        {
            int j = Random.Range(0, i + 1);
            var tmp = array[i];
            array[i] = array[j];
            array[j] = tmp;
        }
    }

    public static float Range(Cyletix.Range range)
    {
        return Random.Range(range.from, range.to);
    }

    /// <summary>
    /// True with probability rate: 0 never, 1 always.
    /// </summary>
    public static bool GetRandomRateResult(float rate)
    {
        return Random.value < rate;
    }
}
