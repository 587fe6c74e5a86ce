// Stand-in for the game's score server (routes under scores/ at game-server.example): keeps what clients report.
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;
using UnityEngine;

// Requests are POSTs of a JSON object naming the player ("user"); replies are JSON objects.
// report {name, score, opponent} -> {id, position}; level {level, friends} -> {scores, position};
// users {friends} -> {users, position}; random {level} and shadow {id} -> a score with its shadow;
// notifications -> {notifications}; notifications/read; notifications/delete {id}.
// Positions in lists count from 0, the player's position from 1 (-1: not ranked).
public class GameServer : WebStandIn
{
    class Run { public int Id, Points; public float Time; public string User, Level, Shadow, Character, Bike; }
    class Player { public string Name; public int Won, Lost; }
    class Note { public int Id, Score; public string User, Level, From; public bool New = true; }

    const int ListSize = 100;
    readonly List<Run> runs = new List<Run>();
    readonly Dictionary<string, Player> players = new Dictionary<string, Player>();
    readonly List<Note> notes = new List<Note>();
    int lastId;

    // Another player's run, sent as the game sends its own; returns the run's id.
    public int Report(string user, string name, string level, float time, int points, string shadow = "", int opponent = 0)
    {
        var score = new JsonObject { ["level"] = level, ["time"] = time, ["points"] = points, ["shadow"] = shadow };
        var body = new JsonObject { ["user"] = user, ["name"] = name, ["score"] = score, ["opponent"] = opponent };
        var reply = Handle(new WebRequest { Method = "POST", Path = "scores/report", Body = Encoding.UTF8.GetBytes(body.ToJsonString()) });
        return (int)JsonNode.Parse(reply.Text)["id"];
    }

    protected override WebResponse Answer(WebRequest request)
    {
        if (!request.Path.StartsWith("scores/") || request.Body == null) return NotFound();
        var a = JsonNode.Parse(request.Body).AsObject();
        string user = (string)a["user"];
        if (user == null) return WebResponse.Fail(400, "No user");
        JsonNode reply;
        switch (request.Path.Substring(7))
        {
            case "report": reply = Report(a, user); break;
            case "level":
                var board = Board((string)a["level"], Ids(a["friends"]));
                reply = List("scores", board.Take(ListSize).Select((r, i) => Score(r, i, false)), board.FindIndex(r => r.User == user));
                break;
            case "users": reply = Users(Ids(a["friends"]), user); break;
            case "random":
                var others = Board((string)a["level"], null).FindAll(r => r.User != user && !string.IsNullOrEmpty(r.Shadow));
                reply = others.Count == 0 ? null : Score(others[Random.Range(0, others.Count)], -1, true);
                break;
            case "shadow":
                var run = runs.Find(r => r.Id.ToString() == a["id"]?.ToString());
                reply = run == null ? null : Score(run, -1, true);
                break;
            case "notifications":
                reply = new JsonObject { ["notifications"] = new JsonArray(notes.Where(n => n.User == user).Select(Notification).ToArray()) };
                break;
            case "notifications/read":
                notes.ForEach(n => n.New &= n.User != user);
                reply = new JsonObject();
                break;
            case "notifications/delete":
                notes.RemoveAll(n => n.User == user && n.Id.ToString() == a["id"]?.ToString());
                reply = new JsonObject();
                break;
            default: reply = null; break;
        }
        return reply == null ? NotFound() : WebResponse.Ok(reply.ToJsonString());
    }

    // Keeps the run; a run that beats the opponent's run it raced (lower time) notifies that opponent.
    JsonNode Report(JsonObject a, string user)
    {
        var s = a["score"];
        Player p;
        if (!players.TryGetValue(user, out p)) players[user] = p = new Player();
        p.Name = (string)a["name"] ?? user;
        var run = new Run
        {
            Id = ++lastId, User = user, Level = (string)s["level"], Time = (float)s["time"], Points = (int)s["points"],
            Shadow = (string)s["shadow"], Character = (string)s["character"], Bike = (string)s["bike"]
        };
        runs.Add(run);
        var opponent = runs.Find(r => r.Id == ((int?)a["opponent"] ?? 0));
        if (opponent != null && opponent.User != user)
        {
            if (run.Time < opponent.Time)
            {
                p.Won++;
                players[opponent.User].Lost++;
                notes.Add(new Note { Id = ++lastId, User = opponent.User, Score = run.Id, Level = run.Level, From = user });
            }
            else
            {
                p.Lost++;
                players[opponent.User].Won++;
            }
        }
        return new JsonObject { ["id"] = run.Id, ["position"] = Position(Board(run.Level, null).FindIndex(r => r.User == user)) };
    }

    // Each player's best run of the level (more points, then less time), best first.
    List<Run> Board(string level, List<string> ids)
    {
        var mine = runs.Where(r => r.Level == level && (ids == null || ids.Contains(r.User)));
        return Rank(mine.GroupBy(r => r.User).Select(g => Rank(g).First())).ToList();
    }

    static IEnumerable<Run> Rank(IEnumerable<Run> list)
    {
        return list.OrderByDescending(r => r.Points).ThenBy(r => r.Time).ThenBy(r => r.Id);
    }

    // Players by their total of best points over the levels.
    JsonNode Users(List<string> ids, string user)
    {
        var board = players.Keys.Where(id => ids == null || ids.Contains(id))
            .Select(id => new { id, points = runs.Where(r => r.User == id).GroupBy(r => r.Level).Sum(g => g.Max(r => r.Points)) })
            .OrderByDescending(u => u.points).ThenBy(u => u.id).ToList();
        var items = board.Take(ListSize).Select((u, i) =>
        {
            Player p = players[u.id];
            return new JsonObject
            {
                ["facebookId"] = u.id, ["userName"] = p.Name, ["position"] = i, ["points"] = u.points,
                ["victories"] = p.Won, ["defeats"] = p.Lost, ["rate"] = p.Won + p.Lost == 0 ? 0f : (float)p.Won / (p.Won + p.Lost)
            };
        });
        return List("users", items, board.FindIndex(u => u.id == user));
    }

    // position: in the list it is sent in, else (-1) on the level's world board.
    JsonObject Score(Run r, int position, bool shadow)
    {
        Player p = players[r.User];
        var o = new JsonObject
        {
            ["id"] = r.Id, ["level"] = r.Level, ["userId"] = r.User, ["userName"] = p.Name, ["time"] = r.Time, ["points"] = r.Points,
            ["position"] = position >= 0 ? position : Board(r.Level, null).FindIndex(b => b.User == r.User), ["victories"] = p.Won, ["defeats"] = p.Lost,
            ["character"] = r.Character, ["bike"] = r.Bike
        };
        if (shadow) o["shadow"] = r.Shadow;
        return o;
    }

    JsonNode Notification(Note n)
    {
        return new JsonObject
        {
            ["id"] = n.Id, ["scoreId"] = n.Score, ["levelId"] = n.Level, ["opponentId"] = n.From,
            ["opponentName"] = players[n.From].Name, ["isNew"] = n.New
        };
    }

    static JsonObject List(string name, IEnumerable<JsonObject> items, int index)
    {
        return new JsonObject { [name] = new JsonArray(items.ToArray()), ["position"] = Position(index) };
    }

    static int Position(int index)
    {
        return index < 0 ? -1 : index + 1;
    }

    static List<string> Ids(JsonNode friends)
    {
        return friends == null ? null : friends.AsArray().Select(f => (string)f).ToList();
    }
}
