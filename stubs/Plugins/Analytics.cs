// Stand-in for the Google Analytics plug-in (GaiBinding): sessions, pages, events and purchases are recorded in PluginLog.
public static class GaiBinding
{
    public static void StartSession()
    {
        PluginLog.Add("GaiBinding.StartSession");
    }

    public static void EndSession()
    {
        PluginLog.Add("GaiBinding.EndSession");
    }

    public static void TrackPage(string page)
    {
        PluginLog.Add("GaiBinding.TrackPage", page);
    }

    public static void TrackEvent(string category, string action, string label)
    {
        PluginLog.Add("GaiBinding.TrackEvent", category, action, label);
    }

    public static void TrackEvent(string category, string action, string label, int value)
    {
        PluginLog.Add("GaiBinding.TrackEvent", category, action, label, value);
    }

    public static void TrackIap(string transactionId, string itemName, float price, string currency)
    {
        PluginLog.Add("GaiBinding.TrackIap", transactionId, itemName, price, currency);
    }
}
