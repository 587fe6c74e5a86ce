/*
 * Drives the main menu, the exit question, the package list and the level gates by tapping through
 * a launched main scene, then checks which panel shows and what its labels and sprites read.
 * Levels are looked up through ProductInfo.Instance. Level rows are fetched again and sorted by
 * level index before each tap, because the tests address them by position. Runs are put on the
 * server through Servers.Game, and the menu is shown again before its badge is read. Three of the
 * four tests end by checking that the engine recorded no exceptions.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests : MainSceneTest
{
    static LevelInfo Level(string scene)
    {
        return ProductInfo.Instance.GetLevel(scene);
    }

    static UILevelItem[] LevelItems()
    {
        // Sorting by info.index rather than by hierarchy order makes index 0 the package's first
        // level, whatever order the grid builds its rows in.
        return ui.levels.grid.GetComponentsInChildren<UILevelItem>().OrderBy(i => i.info.index).ToArray();
    }

    // Taps a level in the levels panel, which rebuilds its items each time it shows.
    static void ClickLevel(int index)
    {
        // The items are read again on each call, because a row kept from an earlier showing may
        // already have been replaced.
        Click(LevelItems()[index].gameObject);
    }

    // Opens the levels of a package from the menu, as a player taps Play and the package.
    static UILevelItem[] OpenPackage(string title)
    {
        Click(ui.menu, "Play");
        // The package row is matched by its shown title text, and First throws when no row carries
        // that title.
        Click(ui.packages.grid.GetComponentsInChildren<UIPackageItem>().First(p => p.title.text == title).gameObject);
        Assert.Equal("Levels", Shown());
        return LevelItems();
    }

    [Fact]
    public void MenuFollowsCoinsNotificationsAndFacebookSession()
    {
        LaunchToMenu();
        var menu = ui.menu;
        Assert.Equal("0", menu.moneys.text);
        Assert.False(Active(menu.NotificationButton));
        Assert.True(Active(menu.facebook) && menu.facebookMoney.activeSelf);
        Assert.False(Active(menu.facebookLike) || Active(menu.facebookInvite));

        // Earning updates the coin label at once, with no reshow: 0 + 150 reads 150.
        GSApp.Earn(150);
        Assert.Equal("150", menu.moneys.text);
        // The rival's report carries the id returned for the player's run. Its 200 points in 20 s
        // beat the player's 100 points in 30 s, which is the one notification the badge later
        // counts.
        int mine = Servers.Game.Report(Server.UserId, "Me", "Level1_1", 30, 100);
        Servers.Game.Report("rival", "Rival", "Level1_1", 20, 200, "", mine);
        // Going to Options and back shows the menu again, which is when the new notification
        // appears on it.
        Click(menu, "Options");
        Click(Panel("Options"), "Back");
        Assert.True(Active(menu.NotificationButton) && menu.NotificationCounting.activeSelf);
        Assert.Equal("1", menu.NotificationsCount.text);

        Application.internetReachability = NetworkReachability.NotReachable;
        Click(menu, "Options");
        Click(Panel("Options"), "Back");
        // Offline, the reshown menu keeps the count it already had instead of dropping it.
        Assert.Equal("1", menu.NotificationsCount.text);
        Click(menu.facebook.gameObject);
        Assert.Equal("No internet connection.", ui.message.text.text);
        Click(ui.message, "Ok");
        Assert.Equal("Menu", Shown());
        Assert.False(Facebook.IsSessionValid());

        // The menu's button check goes on after the warning.
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        // Login needs several frames, so 0.2 s of steps pass before the buttons are read.
        Click(menu.facebook.gameObject);
        Seconds(0.2f);
        Assert.False(Active(menu.facebook) || menu.facebookMoney.activeSelf);
        Assert.True(Active(menu.facebookLike) && Active(menu.facebookInvite));
        // The 150 coins earned earlier plus 200 more after the first Facebook connection give 350.
        Assert.Equal("350", menu.moneys.text);

        Click(menu, "Options");
        Click(Panel("Options"), "FacebookLogout");
        // Logout clears both the session and the auto-connect flag, so when the menu shows again
        // the connect button is back.
        Assert.False(GSApp.FacebookAutoConnect || Facebook.IsSessionValid());
        // The menu is shown directly rather than through Back, and it needs 0.2 s again before its
        // buttons reflect the ended session.
        ui.ShowPanel(menu);
        Seconds(0.2f);
        Assert.True(Active(menu.facebook));
        Assert.False(Active(menu.facebookLike));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ExitQuestionReturnsToMenuOnNoAndQuitsOnYes()
    {
        LaunchToMenu();
        Click(ui.menu, "ShowExitDialog");
        Assert.Equal("Question", Shown());
        Assert.Equal("Exit", ui.quest.title.text);
        // No must leave the quit flag unset; only Yes, on a second opening of the dialog, sets it.
        Click(ui.quest, "No");
        Assert.Equal("Menu", Shown());
        Assert.False(Engine.QuitRequested);
        Click(ui.menu, "ShowExitDialog");
        Click(ui.quest, "Yes");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void PlayAsksControlOnceThenShowsPackagesAndLevelResults()
    {
        LaunchToMenu();
        // The result is 400 points in 25.5 s with bonus flags First and Third, so the first row
        // should read 25.50 with stars yes, no, yes.
        Level("Level1_1").Report(400, 25.5f, GSBonusPositions.First | GSBonusPositions.Third, 0, true, "", GSApp.Character, GSApp.Bike);
        Click(ui.menu, "Play");
        // The first Play asks for a control scheme; ChoiceButtons saves the accelerometer option
        // as off and goes on to the packages.
        Assert.Equal("DefaultControlChoice", Shown());
        Click(ui.defaultControlChoice, "ChoiceButtons");
        Assert.False(UserPrefs.Get(UserPrefs.Options.Accelerometer));
        Assert.Equal("Packages", Shown());
        Click(ui.packages, "Back");
        Assert.Equal("Menu", Shown());

        // This second Play goes straight to the packages, since the control choice is now saved.
        var items = OpenPackage("Hills");
        var packages = ui.packages.grid.GetComponentsInChildren<UIPackageItem>(true);
        // The package row shows its best points with thousands separators (#,##0), and a package
        // with no level played shows a dash.
        Assert.Equal(Level("Level1_1").BestPoints.ToString("#,##0"), packages.First(p => p.title.text == "Hills").scores.text);
        Assert.Equal("-", packages.First(p => p.title.text == "Canyon").scores.text);
        Assert.Equal(4, items.Length);
        var best = items[0];
        Assert.Equal(new[] { "1", "25.50", "star_yes", "star_no", "star_yes", "cup_on" },
            new[] { best.title.text, best.time.text, best.stars[0].spriteName, best.stars[1].spriteName, best.stars[2].spriteName, best.cup.spriteName });
        Assert.True(best.points.text != "-" && best.passed.activeSelf && !best.locking.gameObject.activeSelf);
        // The second level is open but unplayed, so its time and points are dashes and its cup is
        // off; the third level is still locked.
        Assert.Equal(new[] { "-", "-", "cup_no" }, new[] { items[1].time.text, items[1].points.text, items[1].cup.spriteName });
        Assert.False(items[1].locking.gameObject.activeSelf);
        Assert.True(items[2].locking.gameObject.activeSelf && !items[2].passed.activeSelf);
        Click(ui.levels, "Back");
        Assert.Equal("Packages", Shown());
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void LevelGateOffersPackThenConditionCoinsOrUnlock()
    {
        LaunchToMenu();
        // Marking the control choice as made lets Play skip the choice panel.
        GSApp.HasDefaultControlChoised = true;
        OpenPackage("Canyon");
        // The first Canyon level is open, so tapping it goes straight to its score board.
        ClickLevel(0);
        Assert.Equal("LevelScores", Shown());
        ui.ShowPanel(ui.levels);

        // The second level sits behind the unbought package, so the tap offers the Canyon package
        // unlock instead.
        ClickLevel(1);
        Assert.Equal("PackageUnlock", Shown());
        Assert.Equal("Canyon", ui.unlockPanel.package.packageID);
        Click(ui.unlockPanel, "Back");
        Assert.Equal("Levels", Shown());

        // With the package bought, the third level still needs 1000 points on Level2_1, and the
        // message names that threshold.
        ProductInfo.Instance.GetPackage("Canyon").unlock.IsBought = true;
        ClickLevel(2);
        Assert.True(Active(ui.message));
        Assert.Contains("1000", ui.message.text.text);
        Click(ui.message, "Ok");
        Assert.Equal("Levels", Shown());
        // A met condition goes on to the coin unlock.
        PlayerPrefs.SetInt("Level2_1BestPoints", 1000);
        ClickLevel(2);
        // Once the condition is met, a question comes instead of the message, and its text still
        // holds 1000.
        Assert.Contains("1000", ui.quest.text.text);
        Click(ui.quest, "No");

        // With 0 coins, the 500-coin unlock of the second level becomes an offer to get coins. Yes
        // opens the in-app panel, whose back target is the levels panel.
        ClickLevel(1);
        Assert.Equal("Get more coins", ui.quest.title.text);
        Assert.Contains("500", ui.quest.text.text);
        Click(ui.quest, "Yes");
        Assert.Equal("Inapp", Shown());
        Assert.Equal(ui.levels.gameObject, ui.inapp.back);

        ui.ShowPanel(ui.levels);
        // 600 coins cover the 500 price. No keeps all 600, while Yes leaves 600 − 500 = 100,
        // unlocks Level2_2 and opens its score board.
        GSApp.Earn(600);
        ClickLevel(1);
        Assert.Equal("Unlock", ui.quest.title.text);
        Click(ui.quest, "No");
        Assert.Equal("Levels", Shown());
        Assert.Equal(600, GSApp.Moneys);
        ClickLevel(1);
        Click(ui.quest, "Yes");
        Assert.Equal(100, GSApp.Moneys);
        Assert.True(Level("Level2_2").Unlocked);
        Assert.Equal("LevelScores", Shown());
        Assert.Same(Level("Level2_2"), ui.levelScores.level);
        Assert.Empty(Engine.Exceptions);
    }
}
