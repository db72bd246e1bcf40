// Stand-in for the "More games" web server (games.php), which can't be had: on 127.0.0.1 only, it
// answers the game's list request from its data file (read again for each request) and serves
// the blank placeholder icons beside it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading;

public class GamesServer
{
    public class Game
    {
        public string Id, Name, Version, Icon, Link;
        public string[] Platforms;
    }

    static readonly JsonSerializerOptions json = new JsonSerializerOptions { IncludeFields = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

    public static int Main(string[] args)
    {
        int port = 8080;
        string data = Path.Combine(AppContext.BaseDirectory, "games.json");
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--port") port = int.Parse(args[i + 1]);
            else if (args[i] == "--data") data = args[i + 1];
        }
        using HttpListener server = Start(port, data);
        Console.WriteLine("Serving http://127.0.0.1:" + port + "/Games/games.php from " + data);
        Thread.Sleep(Timeout.Infinite);
        return 0;
    }

    /// <summary>Serves in the background until the listener is closed.</summary>
    public static HttpListener Start(int port, string dataFile)
    {
        var listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        new Thread(() =>
        {
            while (true)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (Exception) { return; } // closed
                try { Answer(context, dataFile); }
                catch (Exception e) { Console.Error.WriteLine(e.Message); }
            }
        }) { IsBackground = true }.Start();
        return listener;
    }

    static void Answer(HttpListenerContext context, string dataFile)
    {
        HttpListenerRequest request = context.Request;
        string path = request.Url.AbsolutePath, type = "text/plain";
        int status = 404;
        byte[] body = null;
        if (request.HttpMethod == "POST" && path == "/Games/games.php")
        {
            Dictionary<string, string> form = new StreamReader(request.InputStream).ReadToEnd().Split('&')
                .Select(p => p.Split('=', 2)).Where(p => p.Length == 2)
                .ToDictionary(p => WebUtility.UrlDecode(p[0]), p => WebUtility.UrlDecode(p[1]));
            status = 400;
            if (form.GetValueOrDefault("ReqTupe") == "TestNewGamesForPlatform" && form.TryGetValue("Platform", out string platform))
            {
                var games = JsonSerializer.Deserialize<List<Game>>(File.ReadAllText(dataFile), json)
                    .Where(g => g.Platforms.Contains(platform))
                    .Select(g => new Dictionary<string, string> { ["Id"] = g.Id, ["Name"] = g.Name, ["Version"] = g.Version,
                        ["Sprite"] = "http://" + request.Url.Authority + "/Games/icons/" + g.Icon, ["Link"] = g.Link });
                body = JsonSerializer.SerializeToUtf8Bytes(new Dictionary<string, object> { ["gsdMass"] = games }, json);
                status = 200;
                type = "application/json";
            }
        }
        else if (request.HttpMethod == "GET" && path.StartsWith("/Games/icons/"))
        {
            string icon = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(dataFile)), "icons", Path.GetFileName(path));
            if (File.Exists(icon))
            {
                body = File.ReadAllBytes(icon);
                status = 200;
                type = "image/png";
            }
        }
        context.Response.StatusCode = status;
        context.Response.ContentType = type;
        body ??= Encoding.UTF8.GetBytes(status + "\n");
        context.Response.OutputStream.Write(body);
        context.Response.Close();
    }
}
