using UnityEngine;

public static class ArrayUtils
{
    /// <summary>
    /// One item picked with UnityEngine.Random; a null or empty array gives the default value.
    /// </summary>
    public static T RandomItem<T>(this T[] items)
    {
        if (items == null || items.Length == 0)
            return default(T);

        return items[Random.Range(0, items.Length)];
    }
}
