using System;
using System.Collections;
using System.Collections.Specialized;
using System.IO;
using System.Text;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// Requests to the game server (routes under scores/ at ProductInfo.baseUrl, JSON bodies), the ads
/// server and other hosts, through WWW in coroutines. The player is the Facebook id while the
/// session is valid, else the device id. Failures call onError where a caller passes one.
/// </summary>
public static class Server
{
    private const string adsUrl = "http://ads-server.example";

    private class Runner : MonoBehaviour { }
    private static Runner runner;

    public static string UserId
    {
        get { return Facebook.IsSessionValid() ? Facebook.meID : SystemInfo.deviceUniqueIdentifier; }
    }

    /// <summary>
    /// Leaderboard of a level; friends (Facebook ids) limits it to them, null means the world.
    /// </summary>
    public static void GetScores(string level, string[] friends, Action<LevelScoreContainer> completed, Action onError = null)
    {
        Request("level", new Hashtable { { "level", level }, { "friends", friends == null ? null : new ArrayList(friends) } }, node =>
        {
            var container = new LevelScoreContainer();
            foreach (var score in node.GetList("scores"))
                container.Scores.Add(ScoreInfo.FromJson(score));
            container.Position = node.GetInt("position");
            completed(container);
        }, onError);
    }

    /// <summary>
    /// Overall leaderboard and the player's position in it (-1 when unranked).
    /// </summary>
    public static void GetUsers(string[] friends, Action<UserInfo[], int> completed, Action onError = null)
    {
        Request("users", new Hashtable { { "friends", friends == null ? null : new ArrayList(friends) } }, node =>
        {
            var users = Array.ConvertAll(node.GetList("users"), UserInfo.FromJson);
            completed(users, node.GetInt("position"));
        }, onError);
    }

    /// <summary>
    /// Another player's run of the level with its shadow; null when there is none or the server fails.
    /// </summary>
    public static void LoadRandomShadow(LevelInfo level, Action<ScoreInfo> completed)
    {
        Request("random", new Hashtable { { "level", level.scene } }, node => completed(ScoreInfo.FromJson(node)), () => completed(null));
    }

    /// <summary>
    /// Fills score.shadow with the shadow of that run; completed is called on failure too.
    /// </summary>
    public static void LoadShadow(ScoreInfo score, Action completed)
    {
        LoadShadow(score.id.ToString(), loaded =>
        {
            if (loaded != null)
                score.shadow = loaded.shadow;
            completed();
        });
    }

    /// <summary>
    /// The run with that id, shadow included; null when the server fails.
    /// </summary>
    public static void LoadShadow(string scoreId, Action<ScoreInfo> completed)
    {
        Request("shadow", new Hashtable { { "id", scoreId } }, node => completed(ScoreInfo.FromJson(node)), () => completed(null));
    }

    /// <summary>
    /// Sends the player's run (and the id of the opponent's run it was raced against); completed gets
    /// the player's rank on the level.
    /// </summary>
    public static void ReportScore(ScoreInfo score, ScoreInfo opponent, Action<int> completed)
    {
        var args = new Hashtable { { "name", Facebook.meName }, { "score", Json.Encode(score) }, { "opponent", opponent == null ? 0 : opponent.id } };
        Request("report", args, node =>
        {
            score.id = node.GetInt("id");
            completed(node.GetInt("position"));
        }, null);
    }

    /// <summary>
    /// POSTs args and the player's id as JSON to scores/route on the game server.
    /// </summary>
    public static void Request(string route, Hashtable args, Action<JsonNode> completed, Action onError = null)
    {
        args["user"] = UserId;
        var www = new WWW(ProductInfo.baseUrl + "/scores/" + route, Encoding.UTF8.GetBytes(ToJson(args)), new Hashtable { { "Content-Type", "application/json" } });
        Send(www, Parsed(completed ?? (node => { }), onError), onError);
    }

    /// <summary>
    /// GET host/path?args; T is string for the raw text or JsonNode for a parsed object.
    /// </summary>
    public static void JsonGet<T>(string host, string path, NameValueCollection args, Action<T> completed, Action onError = null)
    {
        Send(new WWW(host + "/" + path + Query(args)), Parsed(completed, onError), onError);
    }

    public static void JsonPost<T>(string host, string path, NameValueCollection args, Action<T> completed, Action onError = null)
    {
        var form = new WWWForm();
        if (args != null)
            foreach (string key in args)
                form.AddField(key, args[key]);
        Send(new WWW(host + "/" + path, form), Parsed(completed, onError), onError);
    }

    /// <summary>
    /// Puts the image at url on the widget or renderer. With cache, the image is kept in
    /// persistentDataPath/{first path part}/{last path part}.png and read from there later.
    /// </summary>
    public static void GetMaterial(UITexture texture, string url, bool cache)
    {
        GetImage(url, cache, image =>
        {
            if (texture)
                texture.material = WithTexture(texture.material, image, "Unlit/Transparent Colored");
        });
    }

    public static void GetMaterial(Renderer renderer, string url, bool cache)
    {
        GetImage(url, cache, image =>
        {
            if (renderer)
                renderer.material = WithTexture(renderer.material, image, "Mobile/Diffuse");
        });
    }

    /// <summary>
    /// Ids of the ad images for the country; onError instead when the server fails.
    /// </summary>
    public static void GetAdsIds(string countryCode, Action<string[]> completed, Action onError = null)
    {
        var args = new NameValueCollection { { "country", countryCode }, { "device", GSAd.GetDeviceType().ToString() } };
        JsonGet<JsonNode>(adsUrl, "ads/get_ids", args, node =>
        {
            var ids = node.ToHashtable()["ids"] as ArrayList;
            completed(ids == null ? new string[0] : (string[])ids.ToArray(typeof(string)));
        }, onError);
    }

    /// <summary>
    /// JSON text of a tree of Hashtable, ArrayList and primitives, as Json.Encode builds it.
    /// </summary>
    public static string ToJson(object tree)
    {
        var stream = new MemoryStream();
        using (var writer = new Utf8JsonWriter(stream))
            Write(writer, tree);
        return Encoding.UTF8.GetString(stream.ToArray());
    }

    /// <summary>
    /// The tree of JSON text: objects as Hashtable, arrays as ArrayList, integral numbers as int,
    /// other numbers as float.
    /// </summary>
    public static object FromJson(string text)
    {
        using (var doc = JsonDocument.Parse(text))
            return Read(doc.RootElement);
    }

    private static void Write(Utf8JsonWriter writer, object value)
    {
        if (value == null) writer.WriteNullValue();
        else if (value is string) writer.WriteStringValue((string)value);
        else if (value is bool) writer.WriteBooleanValue((bool)value);
        else if (value is int) writer.WriteNumberValue((int)value);
        else if (value is float) writer.WriteNumberValue((float)value);
        else if (value is IDictionary)
        {
            writer.WriteStartObject();
            foreach (DictionaryEntry entry in (IDictionary)value)
            {
                writer.WritePropertyName(entry.Key.ToString());
                Write(writer, entry.Value);
            }
            writer.WriteEndObject();
        }
        else if (value is IList)
        {
            writer.WriteStartArray();
            foreach (var item in (IList)value)
                Write(writer, item);
            writer.WriteEndArray();
        }
        else throw new ArgumentException("Not a JSON value: " + value.GetType());
    }

    private static object Read(JsonElement element)
    {
        switch (element.ValueKind)
        {
            case JsonValueKind.Object:
                var hash = new Hashtable();
                foreach (var property in element.EnumerateObject())
                    hash[property.Name] = Read(property.Value);
                return hash;
            case JsonValueKind.Array:
                var list = new ArrayList();
                foreach (var item in element.EnumerateArray())
                    list.Add(Read(item));
                return list;
            case JsonValueKind.String: return element.GetString();
            case JsonValueKind.Number:
                int i;
                return element.TryGetInt32(out i) ? (object)i : (float)element.GetDouble();
            case JsonValueKind.True: return true;
            case JsonValueKind.False: return false;
            default: return null;
        }
    }

    private static string Query(NameValueCollection args)
    {
        if (args == null || args.Count == 0)
            return string.Empty;
        var parts = new string[args.Count];
        for (int i = 0; i < args.Count; i++)
            parts[i] = WWW.EscapeURL(args.GetKey(i)) + "=" + WWW.EscapeURL(args[i]);
        return "?" + string.Join("&", parts);
    }

    /// <summary>
    /// Hands the reply's text (T string) or its parsed object (T JsonNode) on; bad JSON is an error.
    /// </summary>
    private static Action<WWW> Parsed<T>(Action<T> completed, Action onError)
    {
        return www =>
        {
            object result = www.text;
            if (typeof(T) == typeof(JsonNode))
            {
                try { result = new JsonNode((Hashtable)FromJson(www.text)); }
                catch (Exception e)
                {
                    Debug.Log("Bad reply from " + www.url + ": " + e.Message);
                    if (onError != null) onError();
                    return;
                }
            }
            completed((T)result);
        };
    }

    private static void Send(WWW www, Action<WWW> completed, Action onError)
    {
        if (!runner)
        {
            var go = new GameObject("Server");
            UnityEngine.Object.DontDestroyOnLoad(go);
            runner = go.AddComponent<Runner>();
        }
        runner.StartCoroutine(Wait(www, completed, onError));
    }

    private static IEnumerator Wait(WWW www, Action<WWW> completed, Action onError)
    {
        yield return www;
        if (string.IsNullOrEmpty(www.error))
            completed(www);
        else
        {
            Debug.Log("Request " + www.url + " failed: " + www.error);
            if (onError != null) onError();
        }
    }

    private static void GetImage(string url, bool cache, Action<Texture2D> completed)
    {
        string file = null;
        if (cache)
        {
            string[] parts = new Uri(url).AbsolutePath.Trim('/').Split('/');
            file = Path.Combine(Application.persistentDataPath, parts[0], parts[parts.Length - 1] + ".png");
            var cached = new Texture2D(2, 2);
            if (File.Exists(file) && cached.LoadImage(File.ReadAllBytes(file)))
            {
                completed(cached);
                return;
            }
        }
        Send(new WWW(url), www =>
        {
            var image = new Texture2D(2, 2);
            if (!image.LoadImage(www.bytes))
                return;
            if (file != null)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                File.WriteAllBytes(file, www.bytes);
            }
            completed(image);
        }, null);
    }

    private static Material WithTexture(Material source, Texture image, string shader)
    {
        var material = source ? new Material(source) : new Material(Shader.Find(shader));
        material.mainTexture = image;
        return material;
    }
}
