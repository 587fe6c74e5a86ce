// Stand-in for the PreviewLabs PlayerPrefs2 plug-in: Check makes sure the saved prefs are loaded before first use.
using UnityEngine;

namespace PreviewLabs2
{
    public static class PlayerPrefs2
    {
        public static void Check()
        {
            PlayerPrefs.HasKey(string.Empty);
        }
    }
}
