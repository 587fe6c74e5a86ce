/*
 * Checks the options panel from a launched main scene. Each toggle flips its saved option and its
 * sprite, music and effects really go silent, and the values survive a relaunch. Toggles are found
 * by the option they carry and compared in enum order, so the expected sprite arrays follow the
 * order of UserPrefs.Options. The tests also cover clearing all data, the support and quality
 * buttons, and the rate prompt that pays coins once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class OptionsTests : MainSceneTest
{
    /// <summary>
    /// Every option in declaration order; Sprites and the expected arrays depend on this order.
    /// </summary>
    static readonly UserPrefs.Options[] all = (UserPrefs.Options[])Enum.GetValues(typeof(UserPrefs.Options));

    static UIPanel OpenOptions()
    {
        Click(ui.menu, "Options");
        Assert.Equal("Options", Shown());
        return Panel("Options");
    }

    static UIToggleButton Toggle(UserPrefs.Options option)
    {
        // Inactive toggles are included, and First throws when an option has no toggle.
        return Panel("Options").GetComponentsInChildren<UIToggleButton>(true).First(t => t.Option == option);
    }

    static string[] Sprites()
    {
        return all.Select(o => Toggle(o).Sprite.spriteName).ToArray();
    }

    [Fact]
    public void TogglesFlipTheirSavedOptionAndReallyMute()
    {
        LaunchToMenu();
        Music.PlayMusic(new AudioClip { name = "finish" });
        SfxQueue.PlayClipAtPoint(new AudioClip { name = "hit" }, Vector3.zero);
        // Stepping 1.1 s lets both sources reach their volumes before they are read.
        Seconds(1.1f);
        var music = Music.Instance.GetComponent<AudioSource>();
        var effect = SfxQueue.Instance.GetComponentInChildren<AudioSource>();
        Assert.True(music.volume >= 0.5f && effect.volume == 1f);
        OpenOptions();
        var on = new[] { "toggle_on", "toggle_on", "toggle_on", "toggle_on", "toggle_off" };
        Assert.Equal(on, Sprites());

        foreach (var option in all) Click(Toggle(option).gameObject);
        Seconds(1.1f);
        // Each tap inverts the saved value: a toggle that showed toggle_on is now saved false, and
        // the one that showed toggle_off is now true.
        Assert.Equal(on.Select(s => s == "toggle_off"), all.Select(UserPrefs.Get));
        // After the same wait, both sources sit at 0 volume, not just flagged off.
        Assert.Equal(new[] { 0f, 0f }, new[] { music.volume, effect.volume });
        Assert.False(Music.Enabled || Sfx.Enabled);
        var off = on.Select(s => s == "toggle_on" ? "toggle_off" : "toggle_on").ToArray();
        Assert.Equal(off, Sprites());

        // A relaunch keeps the flipped sprites, and music stays disabled.
        Launch();
        Assert.Equal(off, Sprites());
        Assert.False(Music.Enabled);
        // The control choice turns the accelerometer on; Options shows it when opened again.
        Click(ui.menu, "Play");
        Click(ui.defaultControlChoice, "ChoiceAccelerometer");
        Click(ui.packages, "Back");
        OpenOptions();
        Assert.Equal("toggle_on", Toggle(UserPrefs.Options.Accelerometer).Sprite.spriteName);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ClearAllDataAsksFirstThenWipesResultsAndFirstRunSteps()
    {
        LaunchToMenu();
        Click(ui.menu, "Play");
        Click(ui.defaultControlChoice, "ChoiceAccelerometer");
        // Marking the tutorial as seen and passing a level give the wipe something to clear; with
        // the tutorial seen, the relaunch shows no tutorial.
        GSApp.HasEverTutorialShow = true;
        var level = ProductInfo.Instance.GetLevel("Level1_1");
        level.Report(400, 30, GSBonusPositions.First, 0, false, "frames", GSApp.Character, GSApp.Bike);
        Launch();
        Assert.Empty(ui.game.GetComponentsInChildren<UITutorial>(true));

        var options = OpenOptions();
        Click(options, "ClearAllData");
        Assert.Equal("Question", Shown());
        Click(ui.quest, "No");
        Assert.Equal("Options", Shown());
        Assert.True(level.Passed);

        Click(options, "ClearAllData");
        Click(ui.quest, "Yes");
        Assert.Equal("All progress has been cleared.", ui.message.text.text);
        Assert.True(Active(ui.message));
        Click(ui.message, "Ok");
        Assert.Equal("Options", Shown());
        // Yes clears the pass, the shadow, the best time, package progress and the tutorial flag.
        // Play then asks for a control scheme again, and the next launch shows both tutorials.
        Assert.False(level.Passed || level.HasShadow || GSApp.HasEverTutorialShow);
        Assert.Equal(new[] { 0f, 0f }, new[] { level.BestTime, level.package.PassedLevel });

        Click(options, "Back");
        Click(ui.menu, "Play");
        Assert.Equal("DefaultControlChoice", Shown());
        Launch();
        Assert.Equal(2, ui.game.GetComponentsInChildren<UITutorial>(true).Length);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void SupportOpensItsLinkAndQualityCycles()
    {
        LaunchToMenu();
        var options = OpenOptions();
        Click(options, "Support");
        Assert.Equal(new[] { ProductInfo.Instance.supportUrl }, Application.OpenedUrls);

        var seen = new List<string>();
        // Each Quality tap moves to the next level and wraps from 2 to 0. The maximum LOD is 100 ×
        // (level + 1), and the font replacement follows the level: 1, 2, 0, 1.
        for (int i = 0; i < 4; i++)
        {
            seen.Add(QualitySettings.GetQualityLevel() + " " + Shader.globalMaximumLOD + " " + Quality.Instance.FontInstance.replacement.name);
            Click(options, "Quality");
        }
        Assert.Equal(new[] { "1 200 NormalFont", "2 300 GoodFont", "0 100 BadFont", "1 200 NormalFont" }, seen);
    }

    [Fact]
    public void RatePaysOnceAndAskLaterWaitsForLaterLaunches()
    {
        LaunchToMenu();
        // A launch count of 3 makes the next launch show the rate prompt, and asking later sets
        // the count back to 0.
        GSApp.LaunchCount = 3;
        Launch();
        Assert.Equal("Rate", Shown());
        Click(ui.rate, "AskMeLater");
        Assert.Equal("Menu", Shown());
        Assert.Equal(0, GSApp.LaunchCount);

        GSApp.LaunchCount = 3;
        Launch();
        // Rate now pays 200 coins and opens the store page for the bundle id.
        Click(ui.rate, "RateNow");
        Assert.Equal("Menu", Shown());
        Assert.Equal("200", ui.menu.moneys.text);
        Assert.Equal(new[] { "market://details?id=" + ProductInfo.Instance.bundleID }, Application.OpenedUrls);

        // Once rated, even a count of 9 leads to the menu, and a direct RateNow opens no second
        // url and pays nothing more.
        GSApp.LaunchCount = 9;
        Launch();
        Assert.Equal("Menu", Shown());
        ui.RateNow();
        Assert.Single(Application.OpenedUrls);
        Assert.Equal(200, GSApp.Moneys);
        Assert.Empty(Engine.Exceptions);
    }
}
