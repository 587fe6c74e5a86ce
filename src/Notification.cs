using System;

/// <summary>
/// A rematch offer: opponent beat the player's time on levelId with the run scoreId.
/// </summary>
[Serializable]
public class Notification
{
    public int id;
    public int scoreId;
    public string levelId;
    public string opponentId;
    public string opponentName;
    public bool isNew = true;

    public static Notification FromJson(JsonNode node)
    {
        var notification = new Notification();
        notification.id = node.GetInt("id");
        notification.scoreId = node.GetInt("scoreId");
        notification.levelId = node.GetString("levelId");
        notification.opponentId = node.GetString("opponentId");
        notification.opponentName = node.GetString("opponentName");
        notification.isNew = !node.Contains("isNew") || node.GetBool("isNew");
        return notification;
    }
}
