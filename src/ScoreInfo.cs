using System;
using System.Collections;

/// <summary>
/// One run on the leaderboard of a level: who, time, points, the player's wins and losses, and
/// the shadow text of the run (see GSFrame). A null userId is the local player.
/// </summary>
[Serializable]
public class ScoreInfo : IJsonCoding
{
    public int id;
    public string level;
    public string userId;
    public string userName;
    public float time;
    public int points;
    public int position;
    public int victories;
    public int defeats;
    public string shadow;
    public string character;
    public string bike;

    public void Encode(Hashtable hash)
    {
        hash["id"] = id;
        hash["level"] = level;
        hash["userId"] = userId;
        hash["userName"] = userName;
        hash["time"] = time;
        hash["points"] = points;
        hash["position"] = position;
        hash["victories"] = victories;
        hash["defeats"] = defeats;
        hash["shadow"] = shadow;
        hash["character"] = character;
        hash["bike"] = bike;
    }

    public static ScoreInfo FromJson(JsonNode node)
    {
        var info = new ScoreInfo();
        info.id = node.GetInt("id");
        info.level = node.GetString("level");
        info.userId = node.GetString("userId");
        info.userName = node.GetString("userName");
        info.time = node.GetFloat("time");
        info.points = node.GetInt("points");
        info.position = node.GetInt("position");
        info.victories = node.GetInt("victories");
        info.defeats = node.GetInt("defeats");
        info.shadow = node.GetString("shadow");
        info.character = node.GetString("character");
        info.bike = node.GetString("bike");
        return info;
    }
}
