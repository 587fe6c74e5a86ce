/*
 * Runs the online flows of the main menu scene against the Servers objects. Servers.Game holds
 * reported runs and notifications, Servers.Graph holds friends and tokens, and Servers.Ads holds
 * ad ids and images. The constructor loads MainMenu; each test then seeds server data and local
 * level results before showing a panel, since boards and badges load when shown. Click sends
 * OnClick and steps four frames before any assertion. Ride starts a level from a button, reads the
 * opponent chosen for it from UI.CurrentLevel and reloads MainMenu so that the next board can be
 * shown. Internet reachability and the ping table steer the offline paths.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Online jobs: level leaderboard (J5), scores (J11), notifications (J12), Facebook (J15), ad boards,
/// against the server stand-ins.
/// </summary>
public class OnlineTests : GameTest
{
    static UI ui { get { return UI.instance; } }
    /// <summary>
    /// Indexes the first package's levels; the tests' labels call Level(0) and Level(1) Hills#1 and
    /// Hills#2.
    /// </summary>
    static LevelInfo Level(int i) { return ProductInfo.Instance.packages[0].levels[i]; }

    /// <summary>
    /// Five frames after the scene load let UI.instance exist before any test touches ui.
    /// </summary>
    public OnlineTests()
    {
        Scenes.Register();
        Engine.LoadScene("MainMenu");
        Frames(5);
    }

    static void Click(Component button, string child = null)
    {
        (child == null ? button.transform : button.transform.Find(child)).SendMessage("OnClick");
        Frames(4);
    }

    static T[] Rows<T>(Component grid) where T : Component
    {
        // Rows are ordered by object name rather than hierarchy order, so indexes follow how the
        // grid names its rows.
        return grid.GetComponentsInChildren<T>().OrderBy(r => r.name).ToArray();
    }

    static string[] Buttons(Component grid)
    {
        // Only buttons parented directly to the grid are kept, which drops any button nested
        // inside a row; the result is their functionName values.
        return Rows<UIButtonMessage>(grid).Where(b => b.transform.parent == grid.transform).Select(b => b.functionName).ToArray();
    }

    static void Press(Component grid, string functionName)
    {
        // Taps the first button under the grid, nested or not, whose functionName matches; First
        // throws when none does.
        Click(Rows<UIButtonMessage>(grid).First(b => b.functionName == functionName));
    }

    static void ShowBoard(LevelInfo level)
    {
        // CheckLevel either shows the level board or, for a level never passed while offline,
        // starts the ride at once; three frames let either happen.
        ui.CheckLevel(level);
        Frames(3);
    }

    // Clicks a ride button, checks the level is loading and hands back its opponent; then the menu again.
    static ScoreInfo Ride(Action click, LevelInfo level)
    {
        click();
        // Six frames let the level scene load. The opponent is read while that level is loaded,
        // and MainMenu is loaded again so the next ShowBoard starts from the menu.
        Frames(6);
        Assert.Equal(level.scene, Application.loadedLevelName);
        var opponent = UI.CurrentLevel.OpponentScore;
        Engine.LoadScene("MainMenu");
        return opponent;
    }

    static void AssertWarning(bool shown)
    {
        Assert.Equal(shown, ui.message.gameObject.activeSelf);
        // The text is checked only when the message should show, since a hidden message may still
        // hold an old text.
        if (shown) Assert.Equal("No internet connection.", ui.message.text.text);
    }

    [Fact]
    public void LevelBoardRanksBestRunsAndEachRideButtonPicksItsOpponent()
    {
        var level = Level(0);
        // The local result gives Skip its run of 45 s with myShadow, and the 500-point server
        // report puts the player on the board.
        level.Report(400, 45, 0, 0, false, "myShadow", "Character1", "Bike1");
        Servers.Game.Report(Server.UserId, "Me", level.scene, 45, 500, "myShadow");
        Servers.Game.Report("u2", "Bob", level.scene, 70, 300, "slowShadow");
        // u2 reports twice, and only the 900-point run counts: its 50 s shows as 0:50.00, and
        // fighting that row uses bobShadow, not slowShadow.
        Servers.Game.Report("u2", "Bob", level.scene, 50, 900, "bobShadow");
        Servers.Game.Report("u3", "Ann", level.scene, 40, 900, "annShadow");
        ShowBoard(level);
        var board = ui.levelScores;
        // Best run per player, points first, then the faster time.
        Assert.Equal(new[] { "Ann", "Bob", "Me" }, Rows<UILevelScoreView>(board.grid).Select(r => r.userName.text));
        Assert.Equal(new[] { "1.", "2.", "3." }, Rows<UILevelScoreView>(board.grid).Select(r => r.position.text));
        Assert.Equal("0:50.00", Rows<UILevelScoreView>(board.grid)[1].time.text);
        Assert.Equal("You are #3", board.playerRankLabel.text);
        // Random and Skip are the only direct grid buttons here, and sorted by name they read in
        // that order.
        Assert.Equal(new[] { "Random", "Skip" }, Buttons(board.grid));

        var fought = Ride(() => Click(Rows<UILevelScoreView>(board.grid)[1].fight), level);
        Assert.Equal("Bob", fought.userName);
        Assert.Equal("bobShadow", fought.shadow);
        ShowBoard(level);
        var random = Ride(() => Press(board.grid, "Random"), level);
        Assert.NotEqual("Me", random.userName);
        // Random may pick either rival but never the player's own row, and the shadow has to
        // belong to whichever rival was picked.
        Assert.Equal(random.userName == "Ann" ? "annShadow" : "bobShadow", random.shadow);
        ShowBoard(level);
        var own = Ride(() => Press(board.grid, "Skip"), level);
        // Skip rides against the player's own local result, so there is no user id and the time
        // and shadow come from the local report.
        Assert.Null(own.userId);
        Assert.Equal(45, own.time);
        Assert.Equal("myShadow", own.shadow);
        ShowBoard(level);
        // Riding alone gives no opponent at all.
        Assert.Null(Ride(() => Click(board, "Alone"), level));
    }

    [Fact]
    public void FriendsBoardsKeepThePlayerAndFriendsWhoInstalledTheGame()
    {
        var level = Level(0);
        Servers.Graph.AddFriend("100002", "Bob");
        // This friend has not installed the game, and 100004 is not a friend, so neither appears
        // on the friends boards despite their scores.
        Servers.Graph.AddFriend("100003", "Cid", installed: false);
        Servers.Game.Report("100002", "Bob", level.scene, 50, 300, "bobShadow");
        Servers.Game.Report("100003", "Cid", level.scene, 50, 400);
        Servers.Game.Report("100004", "Dan", level.scene, 50, 500);
        // Without a session the friends button logs in first.
        ShowBoard(level);
        // The first request only logs in; the player's run is reported afterwards, under the id
        // that login gives.
        ui.levelScores.SendMessage("LoadFriendsScores");
        Frames(5);
        Assert.True(Facebook.IsSessionValid());
        Servers.Game.Report(Server.UserId, "Player", level.scene, 50, 200);

        // The second request loads the board: the friend's 300 points rank above the player's 200,
        // so the player is #2.
        ui.levelScores.SendMessage("LoadFriendsScores");
        Frames(4);
        var rows = Rows<UILevelScoreView>(ui.levelScores.grid);
        Assert.Equal(new[] { "Bob", "Player" }, rows.Select(r => r.userName.text));
        Assert.Equal("You are #2", ui.levelScores.playerRankLabel.text);
        // Avatars come from the graph and are kept on disk.
        Assert.NotNull(rows[0].avatar.material.mainTexture);
        Assert.True(File.Exists(Path.Combine(dataPath, "100002", "picture.png")));
        // Few friends: the board offers an invite first.
        Assert.Equal(new[] { "Invite", "Random" }, Buttons(ui.levelScores.grid));
        Press(ui.levelScores.grid, "Invite");
        Assert.Equal("apprequests", FacebookAndroid.Dialogs.Single().Key);

        // The general scores panel has its own friends list, filtered the same way, and its header
        // switches to friends.
        ui.ShowScores();
        Frames(3);
        ui.scores.SendMessage("LoadFriendsScores");
        Frames(4);
        Assert.Equal(new[] { "Bob", "Player" }, Rows<UIScoreItem>(ui.scores.grid).Select(r => r.userName.text));
        Assert.Equal("Friends scores", ui.scores.Header.text);
    }

    [Fact]
    public void ScoresListPlayersByTotalWithStatisticsAndPages()
    {
        // The scores panel totals each player's points over all levels: 400 + 300 = 700 ranks
        // above a single 600 and the player's 100.
        Servers.Game.Report("100002", "Bob", "Level1_1", 50, 400);
        Servers.Game.Report("100002", "Bob", "Level1_2", 50, 300);
        Servers.Game.Report("u3", "Ann", "Level1_1", 40, 600);
        Servers.Game.Report(Server.UserId, "Me", "Level1_1", 60, 100);
        ui.ShowPanel(ui.menu);
        Frames(2);
        Click(ui.menu, "ShowScores");
        var rows = Rows<UIScoreItem>(ui.scores.grid);
        Assert.Equal(new[] { "Bob", "Ann", "Me" }, rows.Select(r => r.userName.text));
        Assert.Equal(new[] { "700", "600", "100" }, rows.Select(r => r.score.text));
        Assert.Equal("You are #3", ui.scores.playerRankLabel.text);
        // Tapping both rows opens one page only, the profile of the numeric id 100002; the u3 row
        // opens nothing.
        Click(rows[0], "OpenFBPage");
        Click(rows[1], "OpenFBPage");
        Assert.Equal(new[] { "http://www.facebook.com/profile.php?id=100002" }, Application.OpenedUrls);

        // Two rides counted by the ride controller, one a duel won against a listed player.
        GSApp.TotalRaces = 2;
        GSApp.Duels = 1;
        var level = Level(0);
        // An opponent time of 60 s against the player's 50 s makes this report one duel won and
        // none lost. The 50 s also becomes the played time 00:00:50, while TotalRaces and Duels
        // keep the 2 and 1 set above.
        level.OpponentScore = new ScoreInfo { userId = "u3", time = 60 };
        level.Report(400, 50, 0, 0, false, "", "Character1", "Bike1");
        Click(ui.scores, "Statistics");
        var stats = ui.scores.statistics;
        Assert.True(stats.gameObject.activeSelf);
        Assert.Equal(new[] { "2", "1", "1", "0" }, new[] { stats.TotalRace, stats.Duels, stats.DuelsWon, stats.DuelsLost }.Select(l => l.text));
        Assert.Equal("00:00:50", stats.TimePlayed.text);
    }

    [Fact]
    public void OfflineBoardsShowTheLocalRowAndSendANewPlayerToRideAlone()
    {
        var passed = Level(0);
        // This local pass of 400 points in 45 s is what the offline list shows as its single "Your
        // score" row.
        passed.Report(400, 45, 0, 0, false, "myShadow", "Character1", "Bike1");
        Application.internetReachability = NetworkReachability.NotReachable;
        ui.ShowScores();
        Frames(3);
        var row = Rows<UIScoreItem>(ui.scores.grid).Single();
        Assert.Equal("Your score", row.userName.text);
        Assert.Equal(passed.BestPoints.ToString(), row.score.text);
        Assert.Equal("You are offline", ui.scores.playerRankLabel.text);
        // Only a reload the player asks for warns.
        AssertWarning(false);
        ui.scores.SendMessage("LoadWorldScores");
        Frames(3);
        AssertWarning(true);
        Click(ui.message, "Ok");
        // The failed reload keeps the local row in place.
        Assert.Single(Rows<UIScoreItem>(ui.scores.grid));

        ShowBoard(passed);
        Assert.Equal("You are offline", ui.levelScores.playerRankLabel.text);
        // Offline, the board offers only Skip, and no level has started loading yet.
        Assert.Equal(new[] { "Skip" }, Buttons(ui.levelScores.grid));
        Assert.Equal("MainMenu", Application.loadedLevelName);
        var fresh = Level(1);
        // A non-null opponent is set first, so the null result shows the ride cleared it: a level
        // never passed goes straight to a ride alone.
        fresh.OpponentScore = new ScoreInfo();
        Assert.Null(Ride(() => ShowBoard(fresh), fresh));
    }

    [Fact]
    public void NotificationsBadgeListFightAndRemove()
    {
        // The player's run is 500 points in 50 s, and the rivals tie on points. Their 40 s and 45
        // s beat it and 55 s does not, so the badge reads 2.
        int mine = Servers.Game.Report(Server.UserId, "Me", "Level1_2", 50, 500, "myShadow");
        Servers.Game.Report("u3", "Ann", "Level1_2", 40, 500, "annShadow", mine);
        Servers.Game.Report("u4", "Bob", "Level1_2", 45, 500, "bobShadow", mine);
        Servers.Game.Report("u5", "Cid", "Level1_2", 55, 500, "cidShadow", mine);
        ui.ShowPanel(ui.menu);
        Frames(3);
        Assert.Equal("2", ui.menu.NotificationsCount.text);
        Assert.True(ui.menu.NotificationCounting.activeSelf);

        Click(ui.menu, "ShowNotifications");
        var rows = Rows<UINotificationView>(ui.notifications.Grid);
        Assert.Equal(new[] { "Ann beat you on Hills#2. Take revenge!", "Bob beat you on Hills#2. Take revenge!" }, rows.Select(r => r.Text.text));
        // Removing the second row, the 45 s rival, leaves only the 40 s rival listed.
        Click(rows[1], "Remove");
        Assert.Single(Rows<UINotificationView>(ui.notifications.Grid));
        // Read and removed on the server too: the badge goes, the button stays for the one left.
        Click(ui.notifications, "Back");
        Frames(3);
        Assert.False(ui.menu.NotificationCounting.activeSelf);
        Assert.True(ui.menu.NotificationButton.gameObject.activeSelf);
        Assert.Equal("Ann", NotificationController.Notifications.Single().opponentName);

        ui.ShowNotifications();
        Frames(2);
        // Fight on the remaining notification starts Level(1) against that rival's run and shadow.
        var opponent = Ride(() => Click(Rows<UINotificationView>(ui.notifications.Grid)[0], "Fight"), Level(1));
        Assert.Equal("Ann", opponent.userName);
        Assert.Equal("annShadow", opponent.shadow);
    }

    [Fact]
    public void FacebookLoginGivesASessionThatTheMenuFollowsUntilLogout()
    {
        ui.ShowPanel(ui.menu);
        Frames(2);
        Assert.True(ui.menu.facebook.gameObject.activeSelf);
        // Login and the token fetches span several frames, so six are stepped on top of the four
        // Click steps.
        Click(ui.menu.facebook);
        Frames(6);
        Assert.True(Facebook.IsSessionValid());
        Assert.Equal(FacebookAndroid.AccessToken, Facebook.accessToken);
        Assert.Equal(Servers.Graph.AppToken, Facebook.appAccessToken);
        Assert.Equal("Player", Facebook.meName);
        // While logged in, the server user id is the signed-in Facebook id; after logout it falls
        // back to the device's unique identifier.
        Assert.Equal("100001", Server.UserId);
        Assert.False(ui.menu.facebook.gameObject.activeSelf);
        Assert.True(ui.menu.facebookInvite.gameObject.activeSelf);

        var freeShop = ui.GetComponentsInChildren<UIFreeShop>(true).Single();
        ui.ShowPanel(freeShop);
        Frames(2);
        Assert.False(freeShop.facebookConnect.activeSelf);
        // Invite opens one app-request dialog and Like opens the page; eight frames later both
        // buttons are hidden.
        Click(freeShop.facebookInviteFriend.transform);
        Click(freeShop.facebookLike.transform);
        Assert.Equal("apprequests", FacebookAndroid.Dialogs.Single().Key);
        Assert.Equal(new[] { "http://m.facebook.com/Quaravo?v=feed" }, Application.OpenedUrls);
        Frames(8);
        Assert.False(freeShop.facebookInviteFriend.activeSelf || freeShop.facebookLike.activeSelf);

        var options = ui.GetComponentsInChildren<UIOptions>(true).Single();
        ui.ShowPanel(options);
        Frames(2);
        Click(options.facebookLogout);
        Assert.False(Facebook.IsSessionValid());
        Assert.Equal(SystemInfo.deviceUniqueIdentifier, Server.UserId);
        ui.ShowPanel(ui.menu);
        Frames(2);
        Assert.True(ui.menu.facebook.gameObject.activeSelf);
    }

    [Fact]
    public void FacebookActionsWaitForAnAnsweredPing()
    {
        ui.ShowPanel(ui.menu);
        Frames(2);
        // While unreachable, the Facebook tap warns at once.
        Application.internetReachability = NetworkReachability.NotReachable;
        Click(ui.menu.facebook);
        AssertWarning(true);
        Click(ui.message, "Ok");

        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        // Reachability is on, but the ping table holds no answer for this host, so the invite
        // waits on the ping. There is no warning after 2.5 s, the warning has come by 3.5 s, and
        // neither a dialog nor a session ever appears.
        WebHosts.PingTable.Remove("8.8.8.8");
        GSFacebook.Instance.Invite();
        Seconds(2.5f);
        AssertWarning(false);
        Seconds(1);
        AssertWarning(true);
        Assert.Empty(FacebookAndroid.Dialogs);
        Assert.False(Facebook.IsSessionValid());
    }

    [Fact]
    public void FinishShowsTheServerRankAndSharesAWin()
    {
        // Logging in first lets the finish panel report the run and offer sharing.
        GSFacebook.Instance.Login();
        Frames(4);
        var level = Level(0);
        int ann = Servers.Game.Report("u3", "Ann", level.scene, 60, 100, "annShadow");
        Servers.Game.Report("u4", "Bob", level.scene, 30, 5000);
        // 50 s against the opponent's 60 s is a win, shown at once. About three seconds later the
        // server rank replaces it: 5000 points first, the player second and 100 points third, so
        // Rank #2.
        level.OpponentScore = new ScoreInfo { id = ann, userId = "u3", userName = "Ann", time = 60 };
        level.Report(400, 50, 0, 0, false, "myShadow", "Character1", "Bike1");
        UI.CurrentLevel = level;
        var finish = ui.game.finish;
        ui.ShowPanel(finish);
        Frames(2);
        Assert.Equal("You win!", finish.rank.text);
        Seconds(3.2f);
        Assert.Equal("Rank #2", finish.rank.text);
        // The report request has to name the beaten opponent's run id in its JSON body.
        Assert.Contains(Servers.Game.Requests, r => r.Path == "scores/report" && Server.FromJson(System.Text.Encoding.UTF8.GetString(r.Body)) is System.Collections.Hashtable h && (int)h["opponent"] == ann);

        Assert.True(finish.facebookShare.gameObject.activeSelf);
        // Sharing opens one stream.publish dialog that names the beaten opponent and the level,
        // then hides the share button.
        Click(finish.facebookShare);
        var share = FacebookAndroid.Dialogs.Single();
        Assert.Equal("stream.publish", share.Key);
        Assert.Equal("I beat Ann in Hills#1 in Trial Xtreme 3", share.Value["caption"]);
        Assert.False(finish.facebookShare.gameObject.activeSelf);
    }

    [Fact]
    public void AdBoardsTakeImagesFromTheAdsServerCachedForTheDay()
    {
        // Only the first ad id is left, so a fetch means one ids request and one image request.
        Servers.Ads.Ids.RemoveRange(1, 2);
        Func<int> requests = () => Servers.Ads.Requests.Count;
        // Clearing the cached ids and reloading the level scene acts as a fresh launch; the
        // board's texture is returned.
        Func<Texture> board = () =>
        {
            SetStatic(typeof(GSAd), "ids", null);
            Engine.LoadScene(Level(0).scene);
            Frames(4);
            return GameObject.Find("AdBoard").GetComponent<Renderer>().material.mainTexture;
        };
        var defaultAd = Resources.Load("DefaultAd", typeof(Texture));
        // Started offline, a board keeps DefaultAd and a later one asks again.
        Application.internetReachability = NetworkReachability.NotReachable;
        // An offline start keeps the default texture and sends nothing, so the next online launch
        // fetches the ids and image 1 and stores it as ads/1.png.
        Assert.Equal(defaultAd, board());
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Assert.NotEqual(defaultAd, board());
        Assert.Equal(new[] { "ads/get_ids", "ads/get_image/1" }, Servers.Ads.Requests.Select(r => r.Path));
        Assert.True(File.Exists(Path.Combine(dataPath, "ads", "1.png")));
        // The same day, a new launch reads ids and image from the cache.
        Assert.NotEqual(defaultAd, board());
        // There are still two requests in all, because the same day's ids and image are read back
        // from the cache.
        Assert.Equal(2, requests());
        // The next day both are fetched again.
        PlayerPrefs.SetInt("ads_updated_at", DateTime.Now.AddDays(-1).DayOfYear);
        // A stored day of year from yesterday makes both requests go out again and saves today's
        // day afterwards.
        Assert.NotEqual(defaultAd, board());
        Assert.Equal(new[] { "ads/get_ids", "ads/get_image/1" }, Servers.Ads.Requests.Skip(2).Select(r => r.Path));
        Assert.Equal(DateTime.Now.DayOfYear, PlayerPrefs.GetInt("ads_updated_at"));
    }
}
