using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Every test starts from an empty engine world with a fresh persistentDataPath, as a new install.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Engine.Reset();
        Engine.PersistentDataPath = dataPath;
        PluginLog.Reset();
        Servers.Register();
        // Game classes that cache saved values in statics read them again from this install.
        SetStatic(typeof(Music), "enabled", null);
        SetStatic(typeof(Sfx), "enabled", null);
        SetStatic(typeof(Sfx), "mute", false);
        SetStatic(typeof(GSAd), "ids", null);
        SetStatic(typeof(GSAd), "renderers", null);
        SetStatic(typeof(GSAd), "sourceMaterial", null);
        SetStatic(typeof(Facebook), "accessToken", null);
        SetStatic(typeof(Facebook), "appAccessToken", null);
        SetStatic(typeof(Facebook), "meID", SystemInfo.deviceName);
        SetStatic(typeof(Facebook), "meName", SystemInfo.deviceName);
        SetStatic(typeof(Facebook), "friendsIds", null);
        SetStatic(typeof(GSApp), "bike", null);
        SetStatic(typeof(GSApp), "character", null);
        SetStatic(typeof(GSApp), "characterParts", new string[0]);
        UIPackageUnlock.IsInAppInProgress = false;
        SetStatic(typeof(NotificationController), "notifications", new System.Collections.Generic.List<Notification>());
        // Levels keep the opponent of the last ride, and UI the level being played.
        SetStatic(typeof(ProductInfo), "instance", null);
        SetStatic(typeof(UI), "currentLevel", null);
    }

    public virtual void Dispose()
    {
        Engine.Reset();
        if (Directory.Exists(dataPath)) Directory.Delete(dataPath, true);
    }

    protected static void SetStatic(Type type, string field, object value)
    {
        type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).SetValue(null, value);
    }

    protected static void Frames(int count)
    {
        for (int i = 0; i < count; i++) Engine.Step();
    }

    protected static void Seconds(float seconds)
    {
        Frames((int)Math.Ceiling(seconds / Engine.FrameTime));
    }
}
