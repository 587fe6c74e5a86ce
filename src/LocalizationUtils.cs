/*
 * A string extension that returns the translation for a key from a static dictionary, or the key
 * itself when there is no entry. The dictionary starts empty and this class offers no way to add
 * entries.
 */
using System.Collections.Generic;
using UnityEngine;

public static class LocalizationUtils
{
    private static Dictionary<string, string> translates = new Dictionary<string, string>();

    public static string Localize(this string key)
    {
        string value;
        if (getTranslates().TryGetValue(key, out value))
            return value;

        return key;
    }

    private static Dictionary<string, string> getTranslates()
    {
        return translates;
    }
}
