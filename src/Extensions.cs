using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// The small extension methods the scripts call.
/// </summary>
public static class GameExtensions
{
    public static string AsFormat(this string format, params object[] args)
    {
        return string.Format(format, args);
    }

    public static bool IsNullOrEmpty(this string text)
    {
        return string.IsNullOrEmpty(text);
    }

    /// <summary>
    /// A shuffled copy; the source is left as it is.
    /// </summary>
    public static List<T> GetShuffle<T>(this IEnumerable<T> source)
    {
        var copy = source.ToList();
        copy.Shuffle();
        return copy;
    }

    /// <summary>
    /// Shuffles in place (Fisher-Yates).
    /// </summary>
    public static void Shuffle<T>(this IList<T> list)
    {
        for (int i = list.Count - 1; i > 0; i--)
        {
            int j = Random.Range(0, i + 1);
            var t = list[i];
            list[i] = list[j];
            list[j] = t;
        }
    }

    public static T RandomIn<T>(this IList<T> list)
    {
        return list[Random.Range(0, list.Count)];
    }

    public static void LogCollection<T>(this IEnumerable<T> source)
    {
        Debug.Log(string.Join(", ", source));
    }

    /// <summary>
    /// Both ends included.
    /// </summary>
    public static bool InRange(this int value, int min, int max)
    {
        return value >= min && value <= max;
    }

    public static bool IndexInRange<T>(this T[] array, int index)
    {
        return array != null && index >= 0 && index < array.Length;
    }

    /// <summary>
    /// A copy with each row reversed (mirrored left to right).
    /// </summary>
    public static int[][] FlipMatrixHorizontally(this int[][] matrix)
    {
        return matrix.Select(row => Enumerable.Reverse(row).ToArray()).ToArray();
    }

    /// <summary>
    /// A copy with the rows in reverse order (mirrored top to bottom).
    /// </summary>
    public static int[][] FlipMatrixVertically(this int[][] matrix)
    {
        return Enumerable.Reverse(matrix).Select(row => row.ToArray()).ToArray();
    }
}
