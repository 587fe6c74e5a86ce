/*
 * Exercise the game's shared helpers one at a time, from event messaging and JSON trees to compact
 * binary floats, flags, text, options, clamps and component utilities. Each test asserts on return
 * values, and the options test also checks the preferences file left on disk.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class CoreTests : GameTest
{
    class Point : IJsonCoding
    {
        public void Encode(Hashtable hash) { hash["x"] = 1; hash["tags"] = new List<string> { "a" }; }
    }

    [Fact]
    public void MessengerCallsHandlersInOrderPerArgumentType()
    {
        var calls = new List<string>();
        Action first = () => calls.Add("first");
        Action second = () => calls.Add("second");
        Action<int> typed = i => calls.Add("int " + i);
        // Listeners are kept per name and argument type, so the calls run first, second, int 5,
        // nothing for the float call, then second alone, then nothing.
        Messenger.AddListener("Test", first);
        Messenger.AddListener("Test", second);
        Messenger<int>.AddListener("Test", typed);

        Messenger.Invoke("Test");
        Messenger<int>.Invoke("Test", 5);
        Messenger<float>.Invoke("Test", 5f);
        Messenger.RemoveListener("Test", first);
        Messenger.Invoke("Test");
        Messenger.RemoveListener("Test", second);
        Messenger.Invoke("Test");
        Messenger<int>.RemoveListener("Test", typed);

        Assert.Equal(new[] { "first", "second", "int 5", "second" }, calls);
    }

    [Fact]
    public void JsonEncodesTreesAndJsonNodeReadsThem()
    {
        // Encoding must tag Point with its full type name under @type, turn its List into an
        // ArrayList, and throw for a bare double.
        var hash = (Hashtable)Json.Encode(new Dictionary<string, object> { { "point", new Point() }, { "n", 3 } });
        var point = (Hashtable)hash["point"];
        Assert.Equal(typeof(Point).FullName, point["@type"]);
        Assert.IsType<ArrayList>(point["tags"]);
        Assert.Throws<Exception>(() => Json.Encode(1.5));

        // Missing keys read as 0, false, null or an empty list instead of failing.
        JsonNode node = hash;
        Assert.Equal(3, node.GetInt("n"));
        Assert.Equal(0, node.GetInt("missing"));
        Assert.False(node.GetBool("missing"));
        Assert.Equal(1, node.GetNode("point").GetInt("x"));
        Assert.Null(node.GetNode("missing"));
        Assert.Empty(node.GetList("missing"));
        Assert.Equal(new[] { "a" }, Json.AsList<string>((IList)point["tags"]));
    }

    [Fact]
    public void IOUtilsStoresHundredths()
    {
        var stream = new MemoryStream();
        var writer = new BinaryWriter(stream);
        // Stored as hundredths, -327.68 becomes -32768, the lowest Int16, so each half fits two
        // bytes; 0.509 takes one byte and reads back as 0.5, giving 2 + 2 + 1 = 5 bytes.
        writer.WriteHalf(1.23f);
        writer.WriteHalf(-327.68f);
        writer.WriteOne(0.509f);
        writer.Flush();
        stream.Position = 0;
        var reader = new BinaryReader(stream);
        Assert.Equal(1.23f, IOUtils.ReadHalf(reader), 3);
        Assert.Equal(-327.68f, IOUtils.ReadHalf(reader), 3);
        Assert.Equal(0.5f, reader.ReadOne(), 3);
        Assert.Equal(5, stream.Length);
    }

    [Fact]
    public void BonusFlagsCountAndTest()
    {
        // Bits 1, 2 and 8 are set, so the count is 3; every bit of 0b0011 is present, but 0b0100
        // is not.
        var all = (GSBonusPositions)0b1011;
        Assert.Equal(3, all.GetFlagsCount());
        Assert.True(all.IsSet((GSBonusPositions)0b0011));
        Assert.False(all.IsSet((GSBonusPositions)0b0100));
    }

    [Fact]
    public void LocalizatorGivesEnglishTextWithPlaceholders()
    {
        // Every key needs non-empty text, UnlockLevel must take a number through string.Format,
        // and unknown text localizes to itself.
        Assert.Equal("Options", Localizator.Get(LocalizatorStrings.Options));
        foreach (LocalizatorStrings key in Enum.GetValues(typeof(LocalizatorStrings)))
            Assert.False(string.IsNullOrEmpty(Localizator.Get(key)));
        Assert.Contains("250", string.Format(Localizator.Get(LocalizatorStrings.UnlockLevel), 250));
        Assert.Equal("abc", "abc".Localize());
    }

    [Fact]
    public void UserPrefsReachMusicAndEffectsAndSave()
    {
        // The Music and Effects options must switch Music.Enabled and Sfx.Enabled as well as the
        // stored option.
        Assert.False(UserPrefs.Get(UserPrefs.Options.LargeButton));
        UserPrefs.Set(UserPrefs.Options.LargeButton, true);
        UserPrefs.Set(UserPrefs.Options.Music, false);
        UserPrefs.Set(UserPrefs.Options.Effects, false);
        Assert.True(UserPrefs.Get(UserPrefs.Options.LargeButton));
        Assert.False(Music.Enabled);
        Assert.False(Sfx.Enabled);
        Assert.True(File.Exists(Path.Combine(dataPath, PlayerPrefsFile())));
    }

    static string PlayerPrefsFile()
    {
        return Path.GetFileName(Directory.GetFiles(Application.persistentDataPath)[0]);
    }

    [Fact]
    public void ClamperKeepsValuesInRange()
    {
        // Negative money clamps to 0 and huge scores to MaxScores; a stored -40 must read back
        // through GSApp.Moneys as 0.
        Assert.Equal(0, Clamper.Money(-5));
        Assert.Equal(Clamper.MaxScores, Clamper.Scores(int.MaxValue));
        Assert.True(Clamper.RaceTime(0) > 0);
        PlayerPrefs.SetInt("moneys", -40);
        Assert.Equal(0, GSApp.Moneys);
    }

    [Fact]
    public void ComponentUtilsCloneAndFindParents()
    {
        // GetParentComponent must find the AudioSource on the parent, and Clone must copy the
        // child and keep the name Root.
        var root = new GameObject("Root");
        var child = new GameObject("Child");
        child.transform.parent = root.transform;
        root.AddComponent<AudioSource>();
        Assert.Equal(root.GetComponent<AudioSource>(), child.transform.GetParentComponent<AudioSource>());
        Assert.Equal(child.transform, root.transform.GetChildByName("Child"));
        var clone = root.Clone();
        Assert.Equal("Root", clone.name);
        Assert.NotNull(clone.transform.GetChildByName("Child"));
        // On an inactive object, StartSafeCoroutine must return null rather than a running
        // coroutine.
        root.SetActive(false);
        Assert.Null(root.AddComponent<Music>().StartSafeCoroutine(Wait()));
    }

    static IEnumerator Wait() { yield return null; }
}
