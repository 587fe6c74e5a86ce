/*
 * Each test quits and relaunches the app on its saved prefs, then drives the main scene's UI by
 * clicking named buttons and reading which panels are active. `Launch` resets engine, log and
 * audio state, registers servers, applies per-test setup, and loads the main scene.
 * `LaunchToMenu`, `Shown`, `Click` and `Panel` let tests dismiss the first prompt, press buttons,
 * and compare the visible panel list. Prefs survive between launches, so one test can check how
 * launch counts and stored options behave across ten restarts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Launches of the app on this install's saved data: the main scene as host/ builds it, fresh server stand-ins.
/// </summary>
public abstract class MainSceneTest : GameTest
{
    protected static UI ui { get { return UI.instance; } }

    // Quits the running app (Quit saves the prefs) and starts it again.
    protected static void Launch(Action extra = null, Action beforeLoad = null)
    {
        Application.Quit();
        Engine.Reset();
        PluginLog.Reset();
        // The audio enabled flags are cleared through reflection so each launch starts from an
        // unset state.
        SetStatic(typeof(Music), "enabled", null);
        SetStatic(typeof(Sfx), "enabled", null);
        Servers.Register();
        // beforeLoad runs after servers are registered and before scenes are registered and
        // loaded, so the network state or web answers it sets are in place when startup code runs.
        if (beforeLoad != null) beforeLoad();
        Scenes.Register(extra);
        Engine.LoadScene(ProductInfo.Instance.mainScene);
        // Ten frames give the scene's startup code time to show its first panel before the test
        // inspects it.
        Frames(10);
    }

    // The first launch shows the Facebook prompt; this passes it to the menu.
    protected static void LaunchToMenu()
    {
        Launch();
        Click(ui.facebookConnection, "NoThanks");
        Assert.Equal("Menu", Shown());
    }

    protected static string Shown()
    {
        // Panels count by their own activeSelf flag and keep ui.panels order; with only the menu
        // up the result is "Menu", and with none it is an empty string.
        return string.Join(",", ui.panels.Where(p => p.gameObject.activeSelf).Select(p => p.name));
    }

    protected static void Click(Component panel, string button)
    {
        // Inactive children are searched too, and names match case-insensitively; First throws if
        // no child has that name.
        Click(panel.GetComponentsInChildren<Transform>(true).First(t => string.Equals(t.name, button, StringComparison.OrdinalIgnoreCase)).gameObject);
    }

    protected static void Click(GameObject button)
    {
        button.SendMessage("OnClick");
        // Two frames let the panel switch started by OnClick finish before the next check.
        Frames(2);
    }

    protected static UIPanel Panel(string name)
    {
        return ui.panels.First(p => p.name == name);
    }

    protected static bool Active(Component c)
    {
        // activeInHierarchy is false when the object or any parent is inactive, unlike the
        // activeSelf test in Shown.
        return c.gameObject.activeInHierarchy;
    }
}

public class StartTests : MainSceneTest
{
    class TimeAnswer : IWebServer
    {
        /// <summary>
        /// Each request gets this text back as a successful answer, whatever it asks.
        /// </summary>
        public string Text;
        public WebResponse Handle(WebRequest request) { return WebResponse.Ok(Text); }
    }

    [Theory]
    [InlineData(true, null, "Parse answer error, try later!")]
    [InlineData(false, null, "Internet connection required!")]
    [InlineData(true, "01.x.2030", "Parse answer error, try later!")]
    [InlineData(true, "15.06.2030", "Testing period is end, thx for test.")]
    public void ExpiryCheckQuitsThreeSecondsAfterItsMessage(bool online, string answer, string message)
    {
        LaunchAppRestriction check = null;
        Launch(() => check = new GameObject("LaunchAppRestriction").AddComponent<LaunchAppRestriction>(), () =>
        {
            Application.internetReachability = online ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
            if (answer != null) WebHosts.Table["time-service.example"] = new TimeAnswer { Text = answer };
        });
        Seconds(2.5f);
        // The message sits in a private field, so reflection reads it from the component created
        // in the extra setup.
        Assert.Equal(message, typeof(LaunchAppRestriction).GetField("warningMessage", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(check));
        Assert.False(Engine.QuitRequested);
        Seconds(1);
        // Checking at 2.5 s and again at 3.5 s brackets the moment the quit is requested.
        Assert.True(Engine.QuitRequested);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void FirstPanelFollowsLaunchCountAndDefaultsAreSetOnce()
    {
        var first = new List<string>();
        for (int launch = 1; launch <= 10; launch++)
        {
            Launch();
            first.Add(Shown());
            if (launch == 1)
            {
                Assert.True(UserPrefs.Get(UserPrefs.Options.Accelerometer) && UserPrefs.Get(UserPrefs.Options.LargeButton));
                UserPrefs.Set(UserPrefs.Options.Accelerometer, false);
            }
            // Whatever prompt is up, its NoThanks button is pressed so every launch ends on the
            // menu.
            if (Shown() != "Menu") Click(ui.panels.First(p => p.gameObject.activeSelf), "NoThanks");
            Assert.Equal("Menu", Shown());
        }
        // Only launch one shows the connect prompt, and the rate prompt comes on launches four and
        // ten.
        Assert.Equal(new[] { "FacebookConnection", "Menu", "Menu", "Rate", "Menu", "Menu", "Menu", "Menu", "Menu", "Rate" }, first);
        Assert.Equal(10, GSApp.LaunchCount);
        Assert.Equal(10, GSApp.TotalLaunches);
        // The setting turned off after launch one is still off, so the defaults were not written
        // again on later launches.
        Assert.False(UserPrefs.Get(UserPrefs.Options.Accelerometer));
        // No connection was made, so no money was granted.
        Assert.Equal(0, GSApp.Moneys);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void OfflineConnectWarnsOverTheMenuUntilOk()
    {
        Launch(null, () => Application.internetReachability = NetworkReachability.NotReachable);
        Click(ui.facebookConnection, "Connect");
        Assert.Equal("Menu", Shown());
        Assert.True(Active(ui.message));
        Click(ui.message, "Ok");
        Assert.False(Active(ui.message));
        Assert.Equal("Menu", Shown());
    }

    [Fact]
    public void ConnectTurnsAutoConnectOnSoLaterLaunchesLogIn()
    {
        Launch();
        Click(ui.facebookConnection, "Connect");
        Assert.Equal("Menu", Shown());
        Frames(10);
        Assert.True(Facebook.IsSessionValid());
        Assert.True(GSApp.FacebookAutoConnect);
        // Connecting grants 200 money.
        Assert.Equal(200, GSApp.Moneys);

        // The next launch counts as the fourth, which the earlier test showed is a rate-prompt
        // launch.
        GSApp.LaunchCount = 3;
        Launch();
        Assert.Equal("Rate", Shown());
        Assert.True(Facebook.IsSessionValid());
        // The later launch logs in again without adding a second grant.
        Assert.Equal(200, GSApp.Moneys);
        Assert.Empty(Engine.Exceptions);
    }
}
