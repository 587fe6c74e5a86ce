using System;
using System.Collections.Specialized;
using UnityEngine;

/// <summary>
/// Requests to the game server (ProductInfo.baseUrl), the ads server and other JSON hosts. The
/// requests are not written yet: every call returns at once and calls none of its callbacks.
/// </summary>
public static class Server
{
    /// <summary>
    /// Leaderboard of a level; friends (Facebook ids) limits it to them, null means the world.
    /// </summary>
    public static void GetScores(string level, string[] friends, Action<LevelScoreContainer> completed, Action onError = null)
    {
    }

    /// <summary>
    /// Overall leaderboard and the player's position in it (-1 when unranked).
    /// </summary>
    public static void GetUsers(string[] friends, Action<UserInfo[], int> completed, Action onError = null)
    {
    }

    /// <summary>
    /// A random opponent's run of the level, shadow included.
    /// </summary>
    public static void LoadRandomShadow(LevelInfo level, Action<ScoreInfo> completed)
    {
    }

    /// <summary>
    /// Fills score.shadow with the shadow of that run.
    /// </summary>
    public static void LoadShadow(ScoreInfo score, Action completed)
    {
    }

    /// <summary>
    /// The run with that id, shadow included.
    /// </summary>
    public static void LoadShadow(string scoreId, Action<ScoreInfo> completed)
    {
    }

    /// <summary>
    /// Sends the player's run (and the opponent's run it was raced against, or null); completed gets
    /// the player's rank on the level.
    /// </summary>
    public static void ReportScore(ScoreInfo score, ScoreInfo opponent, Action<int> completed)
    {
    }

    /// <summary>
    /// GET host/path?args; T is string for the raw text or JsonNode for a parsed object.
    /// </summary>
    public static void JsonGet<T>(string host, string path, NameValueCollection args, Action<T> completed)
    {
    }

    public static void JsonPost<T>(string host, string path, NameValueCollection args, Action<T> completed)
    {
    }

    /// <summary>
    /// Puts the image at url on the widget or renderer; cache keeps the texture for later calls.
    /// </summary>
    public static void GetMaterial(UITexture texture, string url, bool cache)
    {
    }

    public static void GetMaterial(Renderer renderer, string url, bool cache)
    {
    }

    /// <summary>
    /// Ids of the ad images for the country.
    /// </summary>
    public static void GetAdsIds(string countryCode, Action<string[]> completed)
    {
    }
}
