// Stand-in for the Facebook graph (graph.facebook.com): me, oauth/access_token, {id}/friends, {id}/picture.
using System.Collections.Generic;
using System.Text.Json.Nodes;
using UnityEngine;

public class FacebookGraph : WebStandIn
{
    public class User
    {
        public string Id, Name, Token;
        public bool Installed = true;
        public readonly List<User> Friends = new List<User>();
    }

    public readonly List<User> Users = new List<User>();
    public string AppToken = "app-access-token";
    // The user the sign-in plug-in logs in: `me` answers whoever holds the access token it hands out.
    public readonly User Me;

    public FacebookGraph()
    {
        Me = new User { Id = "100001", Name = "Player", Token = FacebookAndroid.AccessToken };
        Users.Add(Me);
    }

    // Another user, a friend of Me.
    public User AddFriend(string id, string name, bool installed = true)
    {
        var user = new User { Id = id, Name = name, Token = "token-" + id, Installed = installed };
        Users.Add(user);
        user.Friends.Add(Me);
        Me.Friends.Add(user);
        return user;
    }

    protected override WebResponse Answer(WebRequest request)
    {
        string token;
        request.Query.TryGetValue("access_token", out token);
        if (request.Path == "oauth/access_token")
        {
            string grant;
            return request.Query.TryGetValue("grant_type", out grant) && grant == "client_credentials"
                ? WebResponse.Ok("access_token=" + AppToken) : Error(400, "Unsupported grant type");
        }
        User caller = Users.Find(u => token != null && u.Token == token);
        if (request.Path == "me")
            return caller == null ? Error(400, "Invalid OAuth access token.") : Json(new JsonObject { ["id"] = caller.Id, ["name"] = caller.Name });
        string[] parts = request.Path.Split('/');
        User user = parts.Length == 2 ? Users.Find(u => u.Id == parts[0]) : null;
        if (user != null && parts[1] == "picture")
            return WebResponse.Ok(Servers.BlankPng);
        if (user != null && parts[1] == "friends")
        {
            if (caller == null) return Error(400, "An access token is required.");
            var data = new JsonArray();
            foreach (User f in user.Friends) data.Add(new JsonObject { ["id"] = f.Id, ["name"] = f.Name, ["installed"] = f.Installed });
            return Json(new JsonObject { ["data"] = data });
        }
        return NotFound();
    }

    static WebResponse Json(JsonObject o)
    {
        return WebResponse.Ok(o.ToJsonString());
    }

    static WebResponse Error(int status, string message)
    {
        var r = WebResponse.Fail(status, message);
        r.Text = new JsonObject { ["error"] = new JsonObject { ["message"] = message } }.ToJsonString();
        return r;
    }
}
