using System;
using UnityEngine;

/// <summary>
/// The texts of one language, read by Resources.Load from Localizator/&lt;Language&gt;.
/// </summary>
public class LocalizatorData : ScriptableObject
{
    public LocalizatorEntry[] strings;
}

[Serializable]
public class LocalizatorEntry
{
    public LocalizatorStrings key;
    public string text;
}
