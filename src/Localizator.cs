using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// UI texts by key, loaded once from Resources/Localizator/English. A key with no text gives its
/// own name, so a missing text shows up as the key.
/// </summary>
public static class Localizator
{
    private const string path = "Localizator/English";

    private static Dictionary<LocalizatorStrings, string> texts;

    public static string Get(LocalizatorStrings key)
    {
        string text;
        if (getTexts().TryGetValue(key, out text))
            return text;

        return key.ToString();
    }

    private static Dictionary<LocalizatorStrings, string> getTexts()
    {
        if (texts == null)
        {
            texts = new Dictionary<LocalizatorStrings, string>();
            var data = Resources.Load(path, typeof(LocalizatorData)) as LocalizatorData;
            if (data != null && data.strings != null)
            {
                foreach (var entry in data.strings)
                    texts[entry.key] = entry.text;
            }
            else
            {
                Debug.LogError("Localizator: " + path + " not found");
            }
        }
        return texts;
    }
}
