using UnityEngine;

/// <summary>
/// On/off options of the options panel. Music and Effects are kept by Music.Enabled and Sfx.Enabled
/// (their own saved keys, read on first use); the others are saved here as 1 or 0, unset meaning off.
/// </summary>
public static class UserPrefs
{
    public enum Options
    {
        Music,
        Effects,
        Accelerometer,
        LargeButton,
        TransparentShadow,
    }

    private const string keyPrefix = "UserPrefs.";

    public static bool Get(Options option)
    {
        switch (option)
        {
            case Options.Music:
                return Music.Enabled;
            case Options.Effects:
                return Sfx.Enabled;
            default:
                return PlayerPrefs.GetInt(keyPrefix + option) == 1;
        }
    }

    public static void Set(Options option, bool value)
    {
        switch (option)
        {
            case Options.Music:
                Music.Enabled = value;
                break;
            case Options.Effects:
                Sfx.Enabled = value;
                break;
            default:
                PlayerPrefs.SetInt(keyPrefix + option, value ? 1 : 0);
                break;
        }
        PlayerPrefs.Save();
    }
}
