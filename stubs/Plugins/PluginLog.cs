// Test-facing record of what the plug-in stand-ins (billing, Facebook, ads, analytics) were asked.
using System;
using System.Collections.Generic;
using System.Globalization;

public static class PluginLog
{
    // One entry a call, e.g. "AdMobAndroid.createBanner(smartBanner, TopCenter)".
    public static readonly List<string> Calls = new List<string>();

    internal static void Add(string call, params object[] args)
    {
        Calls.Add(call + "(" + string.Join(", ", Array.ConvertAll(args, a => Convert.ToString(a, CultureInfo.InvariantCulture))) + ")");
    }

    // Clears the records and the plug-ins' state (paid marks, session, banner); keeps event subscribers.
    public static void Reset()
    {
        Calls.Clear();
        GoogleIAB.ResetState();
        FacebookAndroid.ResetState();
        AdMobAndroid.ResetState();
    }
}
