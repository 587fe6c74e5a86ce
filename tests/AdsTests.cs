/*
 * Drive ad scheduling, banner visibility and analytics through the game's static entry points,
 * then check the plugin calls that PluginLog.Calls records as strings. Shown keeps calls
 * containing .Show or .display. Analytics keeps calls starting with GaiBinding. and cuts off that
 * 11-character prefix, leaving entries like TrackPage(Game). MainScene registers the scenes, loads
 * the main scene and steps two frames before returning the UI singleton.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class AdsTests : GameTest
{
    static string[] Shown()
    {
        return PluginLog.Calls.Where(c => c.Contains(".Show") || c.Contains(".display")).ToArray();
    }

    static string[] Analytics()
    {
        return PluginLog.Calls.Where(c => c.StartsWith("GaiBinding.")).Select(c => c.Substring(11)).ToArray();
    }

    static UI MainScene()
    {
        Scenes.Register();
        Engine.LoadScene(ProductInfo.Instance.mainScene);
        Frames(2);
        return UI.instance;
    }

    [Fact]
    public void FullscreenAdArmsAfterThreeAndTenCountsAndAlternatesNetworks()
    {
        new GameObject("Ads", typeof(AdMob), typeof(RevMobManager));
        // Shows are requested after 2, 3, 3 and 6 three-count increments, and exactly two must
        // appear: RevMob first, then AdMobAndroid, whose interstitial is marked ready before the
        // last request.
        for (int i = 0; i < 2; i++) AdMob.IncreaseThreeCount();
        AdMob.ShowFullscreenBanner();
        AdMob.IncreaseThreeCount();
        AdMob.ShowFullscreenBanner();
        AdMob.ShowFullscreenBanner();
        for (int i = 0; i < 3; i++) AdMob.IncreaseThreeCount();
        AdMobAndroid.InterstitialReady = true;
        AdMob.ShowFullscreenBanner();
        Assert.Equal(new[] { "RevMob.ShowFullscreen()", "AdMobAndroid.displayInterstital()" }, Shown());

        PluginLog.Calls.Clear();
        // Here requests follow 3, 9 and 10 ten-count increments, and again exactly two shows are
        // expected, AppLovin before RevMob.
        for (int i = 0; i < 3; i++) AdMob.IncreaseTenCount();
        AdMob.ShowFullscreenBanner10();
        for (int i = 0; i < 6; i++) AdMob.IncreaseTenCount();
        AdMob.ShowFullscreenBanner10();
        AdMob.IncreaseTenCount();
        AdMob.ShowFullscreenBanner10();
        Assert.Equal(new[] { "AppLovin.ShowInterstitial()", "RevMob.ShowFullscreen()" }, Shown());
    }

    [Fact]
    public void FocusReturnsInTheMenuShowFullscreenOnEvenCountsAboveFour()
    {
        MainScene();
        // Focus returns in the menu are counted in steps: six give one show, eight still give one,
        // and nine give a second.
        for (int i = 0; i < 6; i++) Engine.SendApplicationFocus(true);
        Assert.Single(Shown());
        Engine.SendApplicationFocus(true);
        Engine.SendApplicationFocus(true);
        Assert.Single(Shown());
        Engine.SendApplicationFocus(true);
        Assert.Equal(2, Shown().Length);
        // The UI keeps the screen awake longer while the game is in the background.
        Assert.Equal(15, Screen.sleepTimeout);
        Engine.SendApplicationFocus(false);
        Assert.Equal(180, Screen.sleepTimeout);
    }

    [Fact]
    public void BannersFollowPanelsUntilAllPacksAreBought()
    {
        var ui = MainScene();
        var evader = ui.menu.moneys.GetComponent<UIAdsEvader>();
        Assert.True(AdMobAndroid.BannerVisible);
        var options = ui.GetComponentsInChildren<UIOptions>(true)[0];
        // With hideAdMob set on the options frame, opening it must hide the banner; the menu
        // brings the banner back and leaves the evader 55 units down.
        options.GetComponent<UIFrame>().hideAdMob = true;
        ui.ShowPanel(options);
        Assert.False(AdMobAndroid.BannerVisible);
        ui.ShowPanel(ui.menu);
        Assert.True(AdMobAndroid.BannerVisible);
        Assert.Equal(new Vector3(0, -55, 0), evader.transform.localPosition);

        ui.LoadLevel(ProductInfo.Instance.packages[0].levels[0]);
        Seconds(2);
        Component fail = ui.GetComponentsInChildren<UIFail>(true)[0], finish = ui.GetComponentsInChildren<UIFinish>(true)[0];
        // Each pass shows the game panel, where the banner must be hidden, then pause, fail,
        // finish or pause again, where it must be visible; the panel name labels a failing check.
        foreach (var panel in new Component[] { ui.pause, fail, finish, ui.pause })
        {
            ui.ShowPanel(ui.game);
            Assert.False(AdMobAndroid.BannerVisible);
            ui.ShowPanel(panel);
            Assert.True(AdMobAndroid.BannerVisible, panel.name);
        }

        // Marking the all-packs product paid before Purchase must hide banners from then on and
        // log the sale with order.1 and 3.99; later the evader must be back at zero.
        var all = ProductInfo.Instance.unlockAllPacks;
        GoogleIAB.TestMarkPaid(all.androidID);
        all.Purchase();
        Assert.False(AdMobAndroid.BannerVisible);
        Assert.Contains("TrackIap(order.1, All packs, 3.99, TX3 COINS)", Analytics());
        ui.ShowPanel(ui.pause);
        ui.LoadMainMenu();
        Seconds(1);
        Assert.False(AdMobAndroid.BannerVisible);
        Assert.Equal(Vector3.zero, evader.transform.localPosition);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AnalyticsTrackSessionClicksShopsAndLevelEnds()
    {
        // GAClick shares the controller's object, so SendMessage OnClick reaches it; one frame
        // runs first, and the expected log opens with StartSession and TrackPage(Game).
        var controller = new GameObject("GA", typeof(GAController));
        var click = controller.AddComponent<GAClick>();
        click.Action = GA.Actions.GetMoreCoins;
        click.Label = "1000 coins";
        Frames(1);
        controller.SendMessage("OnClick");
        // The shop flag picks the event action, CharacterShopFinish when false and
        // BikeShopMainMenu when true, with one event per bought item.
        GA.CharacterShopFromMenu = false;
        GA.CharacterShopPurchase(new[] { "Helmet" });
        GA.CharacterShopFromMenu = true;
        GA.BikeShopPurchase(new[] { "Bike2", "Blue" });

        // The level is logged as Hills#2. Two deaths, stars at positions 1, 1 and 4, a finish and
        // a forced exit come before two seconds of play. The expected values are 2 for Finish and
        // FinishStar, 0 for Exit and 2 for TimePlayed.
        UI.CurrentLevel = ProductInfo.Instance.packages[0].levels[1];
        var stars = new GameObject("Stars");
        Messenger<GSBike>.Invoke("BikeDied", null);
        Messenger<GSBike>.Invoke("BikeDied", null);
        foreach (var position in new[] { 1, 1, 4 })
        {
            var star = stars.AddComponent<GSBonus>();
            star.Position = (GSBonusPositions)position;
            Messenger<GSBonus>.Invoke("OnBonus", star);
        }
        Messenger<GSFinishPoint>.Invoke("FinishPoint", null);
        Messenger.Invoke("OnForceLevelExit");
        Seconds(2);
        controller.SendMessage("OnApplicationQuit");
        Assert.Equal(new[]
        {
            "StartSession()", "TrackPage(Game)", "TrackEvent(Click, GetMoreCoins, 1000 coins)",
            "TrackEvent(Click, CharacterShopFinish, Helmet)", "TrackEvent(Click, BikeShopMainMenu, Bike2)",
            "TrackEvent(Click, BikeShopMainMenu, Blue)", "TrackEvent(Event, Finish, Hills#2, 2)",
            "TrackEvent(Event, FinishStar, Hills#2, 2)", "TrackEvent(Event, Exit, Hills#2, 0)",
            "TrackEvent(Event, TimePlayed, Time, 2)", "TrackPage(End)", "EndSession()"
        }, Analytics());
    }
}
