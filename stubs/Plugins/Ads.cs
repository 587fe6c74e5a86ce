// Stand-in for the ad plug-ins (AdMobAndroid, RevMob, AppLovin, TapJoyHandler): calls are recorded in PluginLog, nothing is shown.
using System.Collections.Generic;

public enum AdMobAndroidAd { phone320x50, tablet468x60, smartBanner }

public enum AdMobAdPlacement { TopCenter, Centered }

public static class AdMobAndroid
{
    // A banner exists and is not hidden.
    public static bool BannerVisible;
    // Whether a requested interstitial has arrived; none does unless a test sets it. Showing one clears it.
    public static bool InterstitialReady;
    static bool banner;

    internal static void ResetState()
    {
        banner = BannerVisible = InterstitialReady = false;
    }

    public static void init(string publisherId)
    {
        PluginLog.Add("AdMobAndroid.init", publisherId);
    }

    public static void createBanner(AdMobAndroidAd type, AdMobAdPlacement placement)
    {
        PluginLog.Add("AdMobAndroid.createBanner", type, placement);
        banner = BannerVisible = true;
    }

    public static void hideBanner(bool shouldHide)
    {
        PluginLog.Add("AdMobAndroid.hideBanner", shouldHide);
        BannerVisible = banner && !shouldHide;
    }

    public static void destroyBanner()
    {
        PluginLog.Add("AdMobAndroid.destroyBanner");
        banner = BannerVisible = false;
    }

    public static void requestInterstital(string interstitialUnitId)
    {
        PluginLog.Add("AdMobAndroid.requestInterstital", interstitialUnitId);
    }

    public static bool isInterstitalReady()
    {
        return InterstitialReady;
    }

    public static void displayInterstital()
    {
        PluginLog.Add("AdMobAndroid.displayInterstital");
        InterstitialReady = false;
    }
}

public class RevMob
{
    public static RevMob Start(Dictionary<string, string> appIds, string gameObjectName)
    {
        PluginLog.Add("RevMob.Start", gameObjectName);
        return new RevMob();
    }

    public void ShowFullscreen()
    {
        PluginLog.Add("RevMob.ShowFullscreen");
    }
}

public static class AppLovin
{
    public static void ShowInterstitial()
    {
        PluginLog.Add("AppLovin.ShowInterstitial");
    }
}

public static class TapJoyHandler
{
    public static void startOfferWall()
    {
        PluginLog.Add("TapJoyHandler.startOfferWall");
    }
}
