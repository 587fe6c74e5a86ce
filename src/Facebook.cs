/*
 * Static wrapper around the FacebookAndroid plugin and the Graph API. The static constructor sets
 * a default user and hooks the plugin's login events. loginSucceeded stores the user token,
 * fetches the user's id and name through FacebookGet, and then requests the app token that
 * IsSessionValid needs. Friend-based score and user queries all go through GetFriendsIDs, and
 * invites and sharing open plugin dialogs.
 */
using System.Collections.Specialized;
using UnityEngine;
using System.Collections.Generic;

public class Facebook
{
    private const string facebookUrl = "";
    public const string graphUrl = "https://graph.facebook.com";

    public static string meID;
    public static string meName;
    public static string accessToken;
    public static string appAccessToken;

    static string[] friendsIds;

    static System.Action<string> fn;
    static System.Action<JsonNode> fo;

    static Facebook()
    {
        // Before any login, the device name is used as both id and name.
        meID = SystemInfo.deviceName;
        meName = meID;

        // Because these subscriptions happen in the static constructor, the first use of the
        // class, such as calling Login, connects the login callbacks.
        FacebookManager.preLoginSucceededEvent += preLoginSucceeded;
        FacebookManager.loginSucceededEvent += loginSucceeded;
    }

    public static void Login()
    {
        FacebookAndroid.init("YOUR_FACEBOOK_APP_ID");
        FacebookAndroid.loginWithRequestedPermissions(new string[5] { "email", "user_about_me", "user_games_activity", "friends_games_activity", "publish_actions" });
    }

    static void reatorizationSucceeded()
    {
        Debug.Log("Reautorization succeeded");

        accessToken = FacebookAndroid.getAccessToken();
        getAppAccessToken((res) =>
        {
            Debug.Log("Get new app access token suucceeded!");
        });
    }

    static void preLoginSucceeded()
    {
        Debug.Log("Prelogin");
        accessToken = FacebookAndroid.getAccessToken();
        Debug.Log("Token received");
    }

    static void loginSucceeded()
    {
        GSApp.FacebookAutoConnect = true;
        Debug.Log("login succeeded");

        accessToken = FacebookAndroid.getAccessToken();
        Debug.Log("Token received");

        Debug.Log("Get ME");

        var args = new NameValueCollection()
        {
            {"access_token", accessToken}
        };

        // The me request uses the user token, and only after it returns is the app token
        // requested, so IsSessionValid stays false until that second reply arrives.
        FacebookGet("me", args, (node) =>
        {
            meID = node.GetString("id");
            meName = node.GetString("name");

            getAppAccessToken(null);
        });

    }

    /// <summary>
    /// Both tokens are cleared after the plugin logout, so IsSessionValid returns false afterward.
    /// </summary>
    public static void Logout()
    {
        FacebookAndroid.logout();
        appAccessToken = null;
        accessToken = null;
    }

    void logoutEvent()
    {
        appAccessToken = null;
        accessToken = null;
    }

    /// <summary>
    /// Needs both a live plugin session and an app token, and the app token is set only by a
    /// successful oauth reply.
    /// </summary>
    public static bool IsSessionValid()
    {
        return FacebookAndroid.isSessionValid() && appAccessToken != null;
    }

    public static void getAppAccessToken(System.Action<string> completed)
    {
        var args = new NameValueCollection()
        {
            {"client_id", "YOUR_FACEBOOK_APP_ID"},
            {"client_secret", "YOUR_FACEBOOK_APP_SECRET"},
            {"grant_type", "client_credentials"}
        };

        Debug.Log("Get app access token");

        Server.JsonGet<string>(graphUrl, "oauth/access_token", args, (text) =>
            {
                Debug.Log("Get app access token finished");
                // The reply is plain text in the form access_token=VALUE, and the prefix is
                // removed to keep the token. Any other reply leaves appAccessToken unchanged and
                // does not call completed.
                if (text.StartsWith("access_token="))
                {
                    appAccessToken = text.Replace("access_token=", string.Empty);
                    Debug.Log("AppAccessToken received");

                    if (completed != null)
                        completed(appAccessToken);
                }
            }
            );
    }


    public static void InviteFriends()
    {
        var args = new Dictionary<string, string>()
        {
            {"method", "apprequests"},
            {"title", "Invite"},
            {"message", "Come play with me! I will probably win, but let's give it a try."},
        };
        FacebookAndroid.showDialog("apprequests", args);
    }

    public static void Like()
    {
        Application.OpenURL("http://m.facebook.com/Quaravo?v=feed");
    }

    public static void FacebookGet(string path, NameValueCollection args, System.Action<JsonNode> completed)
    {
        Server.JsonGet<JsonNode>(graphUrl, path, args, completed);
    }

    public static void FacebookPost(string path, NameValueCollection args, System.Action<JsonNode> completed)
    {
        Server.JsonPost<JsonNode>(graphUrl, path, args, completed);
    }

    public static void GetAvatar(string userID, UITexture ui)
    {
        // A null or empty id makes no request and leaves the texture unchanged.
        if (!string.IsNullOrEmpty(userID))
            Server.GetMaterial(ui,
                                        string.Format("{0}/{1}/picture", graphUrl, userID),
                                        true);
    }

    public static void GetFriendsIDs(System.Action<string[]> complete)
    {
        if (friendsIds != null)
        {
            complete(friendsIds);
            return;
        }

        // When offline or without a valid session, the callback runs at once with an empty array,
        // so callers such as GetScores still go on to their server request.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            complete(new string[0]);
            return;
        }

        if (!IsSessionValid())
        {
            complete(new string[0]);
            return;
        }

        string path = string.Format("{0}/friends", meID);
        var args = new NameValueCollection() { { "fields", "installed" }, { "access_token", accessToken } };
        FacebookGet(path, args, ((node) =>
        {
            // The user's own id is added first. For example, data listing friend A with installed
            // true and friend B with installed false gives [meID, A].
            var tempList = new List<string>();
            tempList.Add(meID);
            foreach (var item in node.GetList("data"))
            {
                if (item.GetBool("installed"))
                {
                    tempList.Add(item.GetString("id"));
                }
            }
            complete(tempList.ToArray());
        }));
    }

    /// <summary>
    /// Works in two steps: the friend list is resolved first and then passed to Server.GetScores.
    /// onError goes only to that second step.
    /// </summary>
    public static void GetScores(string level, System.Action<LevelScoreContainer> completed, System.Action onError = null)
    {
        GetFriendsIDs((friends) =>
        {
            Server.GetScores(level, friends, completed, onError);
        });
    }

    public static void GetUsers(System.Action<UserInfo[], int> completed, System.Action onError = null)
    {
        GetFriendsIDs((friends) =>
        {
            Server.GetUsers(friends, completed, onError);
        });
    }

    public static void ShareVictory(LevelInfo level)
    {
        // Nothing is shared without opponent data or a valid session.
        if (level == null ||
            level.OpponentScore == null ||
            !IsSessionValid())
            return;

        string title = "My embarrassing defeat...";
        string message = "I lost to {1} in {2} in Trial Xtreme 3";

        // A lower time than the opponent's counts as a win, so 41.5 against 43.0 picks the victory
        // title and text.
        if (level.LastTime < level.OpponentScore.time)
        {
            title = "My small victory!!!";
            message = "I beat {1} in {2} in Trial Xtreme 3";
        }

        var args = new Dictionary<string, string>()
        {
            { "link", "http://www.facebook.com/TrialXtreme3Community" },
            { "name", title },
            { "picture", string.Format("{0}/{1}.png", "http://game-server.example", level.package.spriteName) },            
            { "caption",                    
                string.Format(message, meName, level.OpponentScore.userName, level.Title) }
        };

        FacebookAndroid.showDialog("stream.publish", args);
    }
}
