/*
 * Plays the Level1_1 scene end to end through the game's own menus and HUD. Begin enters the level
 * from the main menu, RideOn holds the throttle and may tap jump, and the tests check ride state,
 * saved progress, logged plugin calls and panels. The constructor clears the cached bike and
 * character, the saved checkpoint and the restart flag so no state carries over between tests, and
 * sets a 0.05 s frame. Dispose joins engine exceptions and logged errors into one message,
 * restores the 1/60 frame and fails after teardown if anything was reported.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Rides of the level scene (Level1_1: stars at 30, 90, 150, checkpoints at 60, 120, a mine at 175, finish at 200),
/// driven through the HUD buttons as a player does.
/// </summary>
public class RideTests : GameTest
{
    /// <summary>
    /// All three star flags together, as reported for a ride that passed every star.
    /// </summary>
    const GSBonusPositions AllStars = GSBonusPositions.First | GSBonusPositions.Second | GSBonusPositions.Third;

    public RideTests()
    {
        SetStatic(typeof(GSApp), "bike", null);
        SetStatic(typeof(GSApp), "character", null);
        GSRideController.checkpointData = null;
        GSRideController.restart = false;
        Engine.FrameTime = 0.05f;
    }

    public override void Dispose()
    {
        var problems = string.Join("\n", Engine.Exceptions.Select(e => e.ToString()).Concat(Engine.Errors));
        Engine.FrameTime = 1f / 60f;
        base.Dispose();
        Assert.True(problems == "", problems);
    }

    static Transform Child(Component parent, string name)
    {
        // Inactive children are searched too and names compare case-insensitively. First throws
        // when nothing matches, so a renamed button fails the test at once.
        return parent.GetComponentsInChildren<Transform>(true).First(t => string.Equals(t.name, name, StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>
    /// Buttons are worked with the messages the UI sends itself: OnClick for clicks, and OnPress
    /// with true or false for held HUD buttons.
    /// </summary>
    static void Click(Component panel, string button) { Child(panel, button).SendMessage("OnClick"); }
    static void Press(string button, bool down) { Child(UI.instance.game, button).SendMessage("OnPress", down); }
    static bool Shown(Component panel) { return panel.gameObject.activeSelf; }
    /// <summary>
    /// The level is looked up again on each use, so checks after a ride read the level's current
    /// saved results.
    /// </summary>
    static LevelInfo Level { get { return ProductInfo.Instance.GetLevel("Level1_1"); } }
    static GSRideController Ride { get { return GSRideController.instance; } }

    /// <summary>
    /// Main menu, then the level's leaderboard and its "Alone" button, or straight into the level against an opponent.
    /// </summary>
    static void Begin(ScoreInfo opponent = null)
    {
        Servers.Register();
        Scenes.Register();
        Engine.LoadScene("MainMenu");
        // Three frames let the menu scene come up before its level-score panel is used.
        Frames(3);
        var scores = UI.instance.levelScores;
        scores.level = Level;
        UI.instance.ShowPanel(scores);
        // With no opponent the ride starts from the leaderboard's Alone button. With one, the
        // opponent score is set on the level before LoadLevel so the race uses its shadow.
        if (opponent == null)
            Click(scores, "Alone");
        else
        {
            Level.OpponentScore = opponent;
            UI.instance.LoadLevel(Level);
        }
        // Four frames let the level load and the ride controller appear before Ride is read.
        Frames(4);
    }

    /// <summary>
    /// Full throttle; jumps so as to be over the mine at the top of the jump; ends at the finish or a fall.
    /// </summary>
    static void RideOn(bool jump = true, float until = 200)
    {
        Press("throttle", true);
        // The loop ends after 600 frames (30 s at 0.05 s each), or when the controller is gone,
        // the ride has finished, the rider's body is lost in a crash, or the bike passes until.
        for (int i = 0; i < 600 && Ride && !Ride.IsFinished && Ride.bike.riderBody && Ride.bike.transform.position.z < until; i++)
        {
            var bike = Ride.bike.transform;
            // The jump fires once, when the bike would reach the mine at 175 within 0.95 s at its
            // current speed but has not yet passed it. For example, at z 160 going 16 a second,
            // 160 + 15.2 = 175.2, so it jumps.
            if (jump && bike.position.z + Ride.bike.rigidbody.velocity.z * 0.95f >= 175 && bike.position.z < 175)
            {
                Press("jump", true);
                // The jump button is held for exactly one frame before release.
                Frames(1);
                Press("jump", false);
                jump = false;
            }
            Frames(1);
        }
    }

    [Fact]
    public void AloneRideReachesTheFinishAndReportsIt()
    {
        Begin();
        var game = UI.instance.game;
        Assert.True(Shown(game));
        Assert.Equal(Vector3.one * 1.25f, game.LeftButtons.localScale);
        Assert.Contains("GaiBinding.TrackEvent(Event, Start, Hills#1, 0)", PluginLog.Calls);
        var bike = Ride.bike;
        Assert.Equal("Bike1", bike.name);
        Assert.Same(GSApp.GetPaintSource().PaintMaterial, bike.Painter.PartsToPaint[0].material);
        Assert.Equal(GSApp.Character, bike.rider.GetComponent<GSCharacter>().config);
        // Checkpoints at 60 and 120 on a track that finishes at 200 give progress positions 0.3
        // and 0.6.
        Assert.Equal(new[] { 0.3f, 0.6f }, Ride.GetCheckpointPositions());
        Assert.Equal(2, game.progress.checkpoints.Count(c => c.gameObject.activeSelf));
        // The tutorial is present at the start. After riding to 40 it is gone and the flag is
        // saved.
        Assert.NotNull(game.GetComponentInChildren<UITutorial>());

        RideOn(until: 40);
        Assert.Null(game.GetComponentInChildren<UITutorial>());
        Assert.True(GSApp.HasEverTutorialShow);
        // Riding to 40 passes only the star at 30, which is worth 36 coins.
        Assert.Equal(36, Ride.Coins);
        Assert.True(float.Parse(game.time.text) > 2);
        // The loop stops just past 40, about 40 / 200 = 0.2 of the track.
        Assert.InRange(Ride.distanceProgress, 0.2f, 0.3f);

        // The brake stops the bike.
        Press("throttle", false);
        Press("brake", true);
        // Four seconds on the brake with no throttle bring the speed under 0.3.
        Seconds(4);
        Assert.InRange(bike.rigidbody.velocity.magnitude, 0, 0.3f);
        Press("brake", false);

        RideOn();
        // The time read at the finish is later compared with the saved time, the shadow's last
        // frame and the finish label.
        float time = Ride.distanceTime;
        Assert.True(Ride.IsFinished);
        Seconds(2);
        Assert.True(Shown(UI.instance.panels.First(p => p.GetComponent<UIFinish>())));
        Assert.Equal(1, Time.timeScale);

        var level = Level;
        Assert.Equal(time, level.LastTime);
        Assert.Equal(AllStars, level.LastStars);
        Assert.True(level.LastClearVictory);
        // Three stars at 36 each, 108 coins, plus what CalculateCoins pays for the finish time.
        // Both the level and the wallet must hold that sum.
        int coins = 3 * 36 + GSApp.CalculateCoins(0, 200, time, true);
        Assert.Equal(coins, level.Coins);
        Assert.Equal(coins, GSApp.Moneys);
        Assert.Equal(GSApp.CalculateScores(200, time, level.avgTime), level.LastPoints);
        Assert.Equal(1, GSApp.TotalRaces);
        Assert.Contains("GaiBinding.TrackEvent(Event, Finish, Hills#1, 0)", PluginLog.Calls);
        Assert.Contains("GaiBinding.TrackEvent(Event, FinishStar, Hills#1, 3)", PluginLog.Calls);

        // The ride saved its path as ASCII text: more than 100 frames, ending at or past 199 at
        // the finish time to two places.
        var shadow = File.ReadAllText(Path.Combine(dataPath, "Level1_1Shadow.txt"));
        Assert.True(shadow.All(ch => ch < 128));
        var frames = GSFrame.FromText(shadow);
        Assert.True(frames.Length > 100);
        Assert.True(frames.Last().position.z >= 199);
        Assert.Equal(time, frames.Last().time, 2);

        Seconds(4);
        var finish = UI.instance.panels.First(p => p.GetComponent<UIFinish>()).GetComponent<UIFinish>();
        // The panel shows the time with two decimals and digit grouping, and the coins grouped
        // with no decimals.
        Assert.Equal(time.ToString("#,##0.00"), finish.time.text);
        Assert.Equal(coins.ToString("#,##0"), finish.coins.text);
        Assert.Equal("cup_on", finish.cup.spriteName);
    }

    [Fact]
    public void MineKillsAndRestartResumesFromTheCheckpoint()
    {
        Begin();
        // Without the jump the bike hits the mine at 175 and the rider's body is lost.
        RideOn(jump: false);
        Assert.False(Ride.bike.riderBody);
        Frames(2);
        var fail = UI.instance.panels.First(p => p.GetComponent<UIFail>()).GetComponent<UIFail>();
        Assert.True(Shown(fail));
        Assert.True(fail.restart.gameObject.activeSelf);
        // The fallen rider lies on the ground, the camera on him.
        var hips = UnityEngine.Object.FindObjectOfType<GSRagdoll>().GetComponentInChildren<Rigidbody>().transform;
        Seconds(2);
        Assert.InRange(hips.position.y, 0, 1);
        Assert.InRange(Camera.main.transform.position.z - hips.position.z, -15, 0);
        var saved = GSRideController.checkpointData;
        // The last checkpoint passed is 120. The stars at 30 and 90 are saved with their 72 coins,
        // while the wallet is still 0 after the crash.
        Assert.Equal(120, saved.checkpointPosition.z);
        Assert.Equal(GSBonusPositions.First | GSBonusPositions.Second, saved.distanceBonus);
        Assert.Equal(72, saved.coins);
        Assert.Equal(0, GSApp.Moneys);

        // Restart resumes at the checkpoint with its coins and time. Only one Start event is
        // logged, so a restart does not count as a new start.
        Click(fail, "Restart");
        Frames(6);
        Assert.True(Shown(UI.instance.game));
        Assert.Equal(72, Ride.Coins);
        Assert.Equal("72", UI.instance.game.coinLabel.text);
        Assert.InRange(Ride.distanceTime, saved.distanceTime, saved.distanceTime + 0.5f);
        Assert.InRange(Ride.bike.transform.position.z, 119, 121);
        Assert.Single(PluginLog.Calls, c => c.Contains("Start, Hills#1"));

        // Leaning far back on the throttle (device tilted) flips the bike: the rider hits the ground.
        Input.acceleration = new Vector3(0, 0.5f, 0);
        // Leaning back on full throttle flips the bike before 170, short of the mine.
        RideOn(jump: false);
        Assert.False(Ride.bike.riderBody);
        Assert.True(Ride.bike.transform.position.z < 170);
        Frames(2);
        Assert.True(Shown(fail));

        // StartOver clears the saved checkpoint and puts the bike back near 0 with no coins and a
        // fresh clock.
        Click(fail, "StartOver");
        Frames(6);
        Assert.Null(GSRideController.checkpointData);
        Assert.InRange(Ride.bike.transform.position.z, -1, 1);
        Assert.Equal(0, Ride.Coins);
        Assert.True(Ride.distanceTime < 0.5f);

        // Exiting from the pause panel returns to the main menu and logs an Exit event.
        Click(UI.instance.game, "PauseButton");
        Click(UI.instance.pause, "Exit");
        Frames(6);
        Assert.Equal("MainMenu", Application.loadedLevelName);
        Assert.Contains("GaiBinding.TrackEvent(Event, Exit, Hills#1, 2)", PluginLog.Calls);
    }

    [Fact]
    public void GhostRaceIsWon()
    {
        // An opponent who took 40 s: the shadow goes 5 units a second.
        var slow = Enumerable.Range(0, 81).Select(i => new GSFrame { time = i * 0.5f, position = new Vector3(0, 0, i * 2.5f), tilt = 1 }).ToArray();
        // With the transparent shadow option set, every ghost material is expected to use a
        // transparent shader at alpha 0.5.
        UserPrefs.Set(UserPrefs.Options.TransparentShadow, true);
        Begin(new ScoreInfo { userId = "u2", userName = "Rival", time = 40, shadow = GSFrame.ToText(slow), bike = "Bike2" });
        var ghost = UnityEngine.Object.FindObjectsOfType<GSCharacter>().Single(c => c.isShadow);
        // The ghost has no colliders or rigidbodies, so it cannot collide with the player's bike.
        Assert.Empty(ghost.transform.root.GetComponentsInChildren<Collider>());
        Assert.Empty(ghost.transform.root.GetComponentsInChildren<Rigidbody>());
        Assert.Equal("Bike2", ghost.transform.root.name);
        var materials = ghost.GetComponent<SkinnedMeshRenderer>().materials;
        Assert.Equal(5, materials.Length);
        Assert.All(materials, m => Assert.True(m.shader.name == "Vellatix/SimpleTransparent" && m.color.a == 0.5f));

        RideOn(until: 60);
        // By z 60 the 5-units-a-second ghost trails the player by at least 0.1 of progress.
        Assert.InRange(Ride.shadowProgress, 0.05f, Ride.distanceProgress - 0.1f);
        // The ghost's z is its progress times the 200-unit track length.
        Assert.Equal(Ride.shadowProgress * 200, ghost.transform.root.position.z, 1);
        Assert.Equal(1, ghost.transform.root.GetComponent<GSLimbs>().tilt, 2);
        Frames(3);
        Assert.True(UI.instance.game.progress.opponent.gameObject.activeSelf);

        // Pause stops time and sound; Continue goes on.
        Click(UI.instance.game, "PauseButton");
        // The ride clock must not move during ten paused frames.
        float time = Ride.distanceTime;
        Frames(10);
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(0, AudioListener.volume);
        Assert.Equal(time, Ride.distanceTime);
        Click(UI.instance.pause, "Continue");
        // Continue restores timeScale immediately, without waiting a frame.
        Assert.Equal(1, Time.timeScale);
        Assert.True(Shown(UI.instance.game));

        RideOn();
        Seconds(2.5f);
        var finish = UI.instance.panels.First(p => p.GetComponent<UIFinish>()).GetComponent<UIFinish>();
        Assert.True(Shown(finish));
        // Beating the ghost shows the win text and counts one duel played and one won.
        Assert.Equal(Localizator.Get(LocalizatorStrings.YouWin), finish.rank.text);
        Assert.Equal(1, GSApp.Duels);
        Assert.Equal(1, GSApp.DuelsWon);
    }

    [Fact]
    public void RulesOfTheRide()
    {
        // ClearVictory needs all three stars and a time no greater than the limit, so 25 within 30
        // passes and 31 fails; the result is false whenever the last argument is true.
        Assert.True(GSRideController.ClearVictory(AllStars, 25, 30, false));
        Assert.False(GSRideController.ClearVictory(GSBonusPositions.First | GSBonusPositions.Third, 25, 30, false));
        Assert.False(GSRideController.ClearVictory(AllStars, 31, 30, false));
        Assert.False(GSRideController.ClearVictory(AllStars, 25, 30, true));

        var frames = new[]
        {
            new GSFrame { time = 0, position = new Vector3(0, 0.5f, 0), angle = 0, tilt = 0.5f },
            new GSFrame { time = 12.34f, position = new Vector3(0, 1.25f, 123.4f), angle = 190, tilt = 1 },
        };
        // The text round trip keeps only ASCII, the time to two places, the position exactly and
        // the tilt, and wraps the angle 190 to -170.
        var text = GSFrame.ToText(frames);
        Assert.True(text.All(ch => ch < 128));
        var back = GSFrame.FromText(text);
        Assert.Equal(2, back.Length);
        Assert.Equal(12.34f, back[1].time, 2);
        Assert.Equal(frames[1].position, back[1].position);
        Assert.Equal(-170, back[1].angle, 2);
        Assert.Equal(1, back[1].tilt, 2);
        // Text that is not a shadow, and null, both give an empty array rather than throwing.
        Assert.Empty(GSFrame.FromText("not a shadow"));
        Assert.Empty(GSFrame.FromText(null));

        // Progress runs from the start (0) to the finish (1); a star pays once, three times over at a new place.
        PlayerPrefs.SetInt("Level1_1Stars", (int)GSBonusPositions.Second);
        PlayerPrefs.SetInt("FirstTimeLaunch", 1);
        Scenes.Register();
        Engine.LoadScene("Level1_1");
        Frames(2);
        // Without the accelerometer the tilt buttons lean the rider.
        Press("tiltRight", true);
        Frames(1);
        // The right tilt button sets the tilt to 1 and the left sets it to 0.
        Assert.Equal(1, Ride.bike.tilt);
        Press("tiltRight", false);
        Press("tiltLeft", true);
        Frames(1);
        Assert.Equal(0, Ride.bike.tilt);
        // Progress is position over 200, clamped: 100 gives 0.5, -10 gives 0 and 250 gives 1.
        Assert.Equal(0.5f, Ride.Progress(100), 3);
        Assert.Equal(0, Ride.Progress(-10));
        Assert.Equal(1, Ride.Progress(250));
        var stars = UnityEngine.Object.FindObjectsOfType<GSBonus>().OrderBy(s => s.name).ToArray();
        stars[0].Apply();
        Assert.Equal(36, Ride.Coins);
        stars[1].Apply();
        Assert.Equal(36 + 12, Ride.Coins);
        // A copy of the third star applied next to the original pays only once, so the total rises
        // by 36, not 72.
        var again = (GSBonus)UnityEngine.Object.Instantiate(stars[2]);
        Frames(1);
        stars[2].Apply();
        again.Apply();
        Assert.Equal(36 + 12 + 36, Ride.Coins);
        Assert.Equal(AllStars, Ride.Stars);
        Seconds(1.5f);
        // The label shows 36 + 12 + 36 = 84 once 1.5 s have passed.
        Assert.Equal("84", UI.instance.game.coinLabel.text);
    }
}
