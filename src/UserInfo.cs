/*
 * Builds one overall leaderboard entry from a server reply: Server.GetUsers passes each node of
 * the reply's users list to FromJson.
 */
using System;

/// <summary>
/// One player on the overall leaderboard; position is zero based.
/// </summary>
[Serializable]
public class UserInfo
{
    public string facebookId;
    public string userName;
    public int position;
    public int points;
    public int victories;
    public int defeats;
    public float rate;

    /// <summary>
    /// Each field is read from the JSON key of the same name, so renaming a key here must match the
    /// server's reply.
    /// </summary>
    public static UserInfo FromJson(JsonNode node)
    {
        var info = new UserInfo();
        info.facebookId = node.GetString("facebookId");
        info.userName = node.GetString("userName");
        info.position = node.GetInt("position");
        info.points = node.GetInt("points");
        info.victories = node.GetInt("victories");
        info.defeats = node.GetInt("defeats");
        info.rate = node.GetFloat("rate");
        return info;
    }
}
