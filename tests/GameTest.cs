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
        // Game classes that cache saved values in statics read them again from this install.
        SetStatic(typeof(Music), "enabled", null);
        SetStatic(typeof(Sfx), "enabled", null);
        SetStatic(typeof(Sfx), "mute", false);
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
