// Stand-in for the game's score web service (http://scores.example/): leaderboard, signed scores and coupons kept in memory, reached through HTTP_PROXY.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

/// <summary>
/// An in-memory score service answers form posts on an HttpListener and gives 404 for any other
/// path. coupon/consume-now hands out a coupon's coins and wrenches only once, and errorId 2 for an
/// unknown code. The three leaderboard paths answer the failWith code while it is set, then errorId
/// 9 for a missing, empty or expired key t. Players are keyed by the user read from t and get a uid
/// from a SHA-1 of that key. A new score counts only when s equals the SHA-1 hex of score, t and
/// SigningSalt, and only the highest score is kept. The test hooks share the players lock with the
/// request loop.
/// </summary>
public class ScoreServer
{
    public const string SigningSalt = "YOUR_SIGNING_SALT";
    // The game's SimplerAES placeholder key: t is the Facebook access token encrypted with it.
    const string TokenKey = "YOUR_SIMPLER_AES_KEY";

    class Player { public long uid; public string name; public int score; }

    readonly Dictionary<string, Player> players = new Dictionary<string, Player>();
    readonly Dictionary<string, int[]> coupons = new Dictionary<string, int[]> {
        { "WELCOME", new[] { 500, 0 } }, { "WRENCHES", new[] { 0, 5 } }, { "BONUS", new[] { 1000, 3 } }
    };
    readonly HashSet<string> expired = new HashSet<string>();
    int failWith;
    HttpListener listener;

    public int Port { get; private set; }

    // port 0 picks a free port.
    public void Start(int port)
    {
        if (port == 0) {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
        }
        Port = port;
        try {
            listener = listen("http://+:" + port + "/");
        } catch (HttpListenerException) {
            listener = listen("http://127.0.0.1:" + port + "/", "http://localhost:" + port + "/");
        }
        Task.Run(loop);
    }

    public void Stop()
    {
        if (listener != null) listener.Close();
        listener = null;
    }

    public void SetScore(string t, string name, int score)
    {
        lock (players) {
            Player p = player(t);
            p.name = name;
            p.score = score;
        }
    }

    // -1 when the player is unknown.
    public int GetScore(string t)
    {
        Player p;
        lock (players) return players.TryGetValue(user(t), out p) ? p.score : -1;
    }

    public void AddCoupon(string code, int coins, int wrenches)
    {
        lock (players) coupons[code] = new[] { coins, wrenches };
    }

    // The player key stops being valid (an expired Facebook token): its calls answer errorId 9.
    public void ExpireToken(string t)
    {
        lock (players) expired.Add(t);
    }

    // The service fails on its side (1 = unknown error): its leaderboard calls answer this errorId until Fail(0).
    public void Fail(int errorId)
    {
        lock (players) failWith = errorId;
    }

    static HttpListener listen(params string[] prefixes)
    {
        HttpListener l = new HttpListener();
        foreach (string p in prefixes) l.Prefixes.Add(p);
        l.Start();
        return l;
    }

    async Task loop()
    {
        HttpListener l = listener;
        while (l.IsListening) {
            HttpListenerContext ctx;
            try {
                ctx = await l.GetContextAsync();
            } catch (Exception) {
                return;
            }
            try {
                string body = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
                string contentType;
                string answer = handle(ctx.Request.Url.AbsolutePath.Trim('/'), parseForm(body), out contentType);
                byte[] bytes = Encoding.UTF8.GetBytes(answer ?? "not found");
                ctx.Response.StatusCode = answer == null ? 404 : 200;
                ctx.Response.ContentType = answer == null ? "text/plain" : contentType;
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.Close();
            } catch (Exception e) {
                Console.Error.WriteLine("score server: " + e.Message);
            }
        }
    }

    static Dictionary<string, string> parseForm(string body)
    {
        var form = new Dictionary<string, string>();
        foreach (string pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries)) {
            string[] kv = pair.Split('=', 2);
            form[WebUtility.UrlDecode(kv[0])] = kv.Length > 1 ? WebUtility.UrlDecode(kv[1]) : "";
        }
        return form;
    }

    static string json(object o) { return JsonSerializer.Serialize(o); }

    static string error(int id) { return json(new Dictionary<string, object> { { "errorId", id } }); }

    // The Facebook user behind t, as the service knows a player whatever the session: the stand-in's tokens read
    // "token-<user id>-<session>". Any other key (a seeded player) is its own player.
    static string user(string t)
    {
        try {
            byte[] key = SHA256.HashData(Encoding.UTF8.GetBytes(TokenKey));
            using (Aes aes = Aes.Create()) {
                aes.Key = key;
                string token = Encoding.UTF8.GetString(aes.DecryptCbc(Convert.FromBase64String(t), SHA256.HashData(key).AsSpan(0, 16)));
                int session = token.LastIndexOf('-');
                if (token.StartsWith("token-") && session > 5) return "user-" + token.Substring(6, session - 6);
            }
        } catch (Exception) {
        }
        return t;
    }

    Player player(string t)
    {
        Player p;
        string u = user(t);
        if (!players.TryGetValue(u, out p)) {
            long hash = (long)(BitConverter.ToUInt64(SHA1.HashData(Encoding.UTF8.GetBytes(u)), 0) % 900000000000UL);
            p = new Player { uid = 100000000000 + hash, name = "Player " + (players.Count + 1) };
            players[u] = p;
        }
        return p;
    }

    static Dictionary<string, object> toJson(Player p)
    {
        return new Dictionary<string, object> { { "uid", p.uid }, { "name", p.name }, { "score", p.score } };
    }

    // Same as the game's Helper.sha1Hex: SHA-1 of the ASCII bytes, lowercase hex.
    static string sha1Hex(string message)
    {
        return Convert.ToHexString(SHA1.HashData(Encoding.ASCII.GetBytes(message))).ToLowerInvariant();
    }

    string handle(string path, Dictionary<string, string> form, out string contentType)
    {
        contentType = "application/json";
        string t, v;
        form.TryGetValue("t", out t);
        lock (players) {
            if (path == "coupon/consume-now") {
                int[] reward;
                if (!form.TryGetValue("coupon", out v) || !coupons.TryGetValue(v, out reward)) return error(2);
                coupons.Remove(v);
                return json(new Dictionary<string, object> { { "coins", reward[0] }, { "wrenches", reward[1] } });
            }
            if (path != "leaderboard" && path != "leaderboard/me" && path != "leaderboard/new-score") return null;
            if (failWith != 0) return error(failWith);
            if (string.IsNullOrEmpty(t) || expired.Contains(t)) return error(9);
            Player me = player(t);
            if (path == "leaderboard") {
                return json(new Dictionary<string, object> { { "data", players.Values.OrderByDescending(p => p.score).Select(toJson).ToList() } });
            }
            if (path == "leaderboard/me") return json(toJson(me));
            double score;
            string s;
            form.TryGetValue("score", out v);
            if (!form.TryGetValue("s", out s) || v == null || s != sha1Hex(v + t + SigningSalt)
                || !double.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out score)) {
                return error(1);
            }
            me.score = Math.Max(me.score, (int)score);
            contentType = "text/plain";
            return "true";
        }
    }
}

static class Program
{
    // Usage: ScoreServer [port] [name:score ...] (extra players to fill the leaderboard).
    static void Main(string[] args)
    {
        string portText = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("SCORE_SERVER_PORT");
        ScoreServer server = new ScoreServer();
        for (int i = 1; i < args.Length; i++) {
            string[] player = args[i].Split(':');
            server.SetScore("seed-" + i, player[0], player.Length > 1 ? int.Parse(player[1]) : 0);
        }
        server.Start(string.IsNullOrEmpty(portText) ? 8090 : int.Parse(portText));
        Console.WriteLine("Score server stand-in listening on port " + server.Port + " (game side: HTTP_PROXY=http://127.0.0.1:" + server.Port + ")");
        Thread.Sleep(Timeout.Infinite);
    }
}
