/*
 * Alternates fallback full-screen ads between two networks, using a counter kept in PlayerPrefs.
 */
using UnityEngine;

public class FullScreenAds : MonoBehaviour
{
    public static void showFullScreen()
    {
        int count = PlayerPrefs.GetInt("FullScreenCount", 0);
        if (count % 2 == 0)
        {
            // Показываем рекламу от RevMob
            RevMobManager.showRevmobFullScreen();
        }
        else
        {
            // Показываем рекламу от AppLovin
            AppLovin.ShowInterstitial();
        }
        
        ++count;
        // An even count picks the first network. Wrapping 9 to 0 makes 8 and 0 consecutive evens,
        // so the first network shows twice in a row once per cycle.
        if (count == 9)
            count = 0;
        
        PlayerPrefs.SetInt("FullScreenCount", count);
    }
}
