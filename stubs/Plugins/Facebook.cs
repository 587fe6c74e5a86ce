// Stand-in for the Facebook sign-in plug-in (FacebookAndroid, FacebookManager): login succeeds, dialogs are recorded.
using System;
using System.Collections.Generic;

public static class FacebookManager
{
    public static event Action preLoginSucceededEvent;
    public static event Action loginSucceededEvent;

    internal static void LoginSucceeded()
    {
        if (preLoginSucceededEvent != null) preLoginSucceededEvent();
        if (loginSucceededEvent != null) loginSucceededEvent();
    }
}

public static class FacebookAndroid
{
    // The user token a login hands out.
    public static string AccessToken = "user-access-token";
    // Each dialog shown: its name and arguments.
    public static readonly List<KeyValuePair<string, Dictionary<string, string>>> Dialogs = new List<KeyValuePair<string, Dictionary<string, string>>>();
    static bool session;

    internal static void ResetState()
    {
        session = false;
        Dialogs.Clear();
    }

    public static void init(string appId)
    {
        PluginLog.Add("FacebookAndroid.init", appId);
    }

    // Opens a session and raises the pre-login and login succeeded events at once.
    public static void loginWithRequestedPermissions(string[] permissions)
    {
        PluginLog.Add("FacebookAndroid.loginWithRequestedPermissions", string.Join(",", permissions));
        session = true;
        FacebookManager.LoginSucceeded();
    }

    public static void logout()
    {
        PluginLog.Add("FacebookAndroid.logout");
        session = false;
    }

    public static bool isSessionValid()
    {
        return session;
    }

    public static string getAccessToken()
    {
        return session ? AccessToken : null;
    }

    public static void showDialog(string dialogType, Dictionary<string, string> options)
    {
        PluginLog.Add("FacebookAndroid.showDialog", dialogType);
        Dialogs.Add(new KeyValuePair<string, Dictionary<string, string>>(dialogType, options));
    }
}
