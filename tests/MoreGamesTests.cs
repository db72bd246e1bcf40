/*
 * Checks the More games panel against a games server on a free local port, serving a copy of
 * games.json and its icons from the test's data folder. A test edits the served list with Edit,
 * reloads by relaunching or clicking StartTest, and Panel waits until the console text has logged
 * WriteDataToUIPanel the expected number of times before opening the panel. The cache file in the
 * data folder is checked beside what the panel shows.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json.Nodes;
using Xunit;

public class MoreGamesTests : GameTest
{
    readonly string served;
    readonly int port;
    string Url => "http://127.0.0.1:" + port + "/Games/games.php";
    string Cache => Path.Combine(data, "cachedgamesdata.nr");

    public MoreGamesTests()
    {
        // Binding port 0 lets the system pick a free port; the probe is stopped at once so
        // GamesServer can bind that port later.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        served = Directory.CreateDirectory(Path.Combine(data, "served")).FullName;
        File.Copy(Path.Combine(AppContext.BaseDirectory, "games.json"), Path.Combine(served, "games.json"));
        Directory.CreateDirectory(Path.Combine(served, "icons"));
        foreach (string icon in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "icons")))
            File.Copy(icon, Path.Combine(served, "icons", Path.GetFileName(icon)));
    }

    HttpListener Serve() => GamesServer.Start(port, Path.Combine(served, "games.json"));

    /// <summary>Changes the served games.</summary>
    void Edit(Action<JsonArray> change)
    {
        string file = Path.Combine(served, "games.json");
        JsonArray games = JsonNode.Parse(File.ReadAllText(file)).AsArray();
        change(games);
        File.WriteAllText(file, games.ToJsonString());
    }

    JsonNode Game(JsonArray games, string name) => games.First(g => (string)g["Name"] == name);

    /// <summary>
    /// n occurrences of WriteDataToUIPanel split the text into n + 1 pieces, hence the minus one.
    /// </summary>
    int Loads => scene.mg.testConsoleText.text.Split("WriteDataToUIPanel").Length - 1;

    string Panel(int loads = 1)
    {
        // Until keeps running frames so the web request can finish.
        Until(() => Loads == loads);
        return Do("click mmMoreGames", "show");
    }

    [Fact]
    public void PanelShowsTheServedGamesWithIconsCachesThemAndOpensALink()
    {
        using HttpListener server = Serve();
        Launch(Url);
        string shown = Panel();
        // Each icon keeps its own size, the third element is named MGElement(Clone), Pocket Chess
        // is left out, and four elements are listed in all.
        Assert.Contains("button MGElement0 \"Space Race\"\nimage mainFace 64x64", shown);
        Assert.Contains("button MGElement1 \"Word Hunt\"\nimage mainFace 48x48", shown);
        Assert.Contains("button MGElement(Clone) \"Tank Duel\"\nimage mainFace 32x32", shown);
        Assert.DoesNotContain("Pocket Chess", shown);
        Assert.Equal(4, shown.Split("button MGElement").Length - 1);
        Assert.Contains("\"Tank Duel\"", File.ReadAllText(Cache));
        Assert.Contains("OpenURL https://games.example/tank-duel", Do("click Tank Duel"));
    }

    [Fact]
    public void GameDroppedByTheServerLeavesCacheAndPanelOnTheNextLoad()
    {
        using HttpListener server = Serve();
        Launch(Url);
        Panel();
        // After Word Hunt is removed from the server, clearing the cache and clicking StartTest
        // makes a second load that drops it from panel and cache and lists Air Hockey once.
        Edit(games => games.Remove(Game(games, "Word Hunt")));
        Do("click TestClearCache");
        Assert.StartsWith("Cahce is cleared", scene.mg.testConsoleText.text);
        Do("click StartTest");
        string shown = Panel(2);
        Assert.DoesNotContain("\"Word Hunt\"\n", shown);
        Assert.Contains("\"Space Race\"", shown);
        Assert.Single(shown.Split("\"Air Hockey\"\n").Skip(1));
        Assert.DoesNotContain("Word Hunt", File.ReadAllText(Cache));
    }

    [Fact]
    public void ThisProductIsListedOnlyWhenTheServerHasANewerVersion()
    {
        using HttpListener server = Serve();
        Launch(Url);
        Assert.Contains("\"Air Hockey\"\n", Panel());
        // With Air Hockey's served version set to 1.0 and no cache, the next launch leaves it off
        // the panel.
        Edit(games => Game(games, "Air Hockey")["Version"] = "1.0");
        File.Delete(Cache);
        Launch(Url);
        Assert.DoesNotContain("\"Air Hockey\"\n", Panel());
    }

    [Fact]
    public void NewerVersionOfACachedGameIsFetchedAgainUnderACommaDecimalLocale()
    {
        using HttpListener server = Serve();
        Launch(Url);
        Assert.Contains("\"Space Race\"\nimage mainFace 64x64", Panel());
        // Under ru-RU the decimal separator is a comma, yet served version 1.3 still counts as
        // newer and its new icon, 48x48, replaces the cached 64x64 one.
        CultureInfo.CurrentCulture = new CultureInfo("ru-RU");
        Edit(games => { Game(games, "Space Race")["Version"] = "1.3"; Game(games, "Space Race")["Icon"] = "words.png"; });
        Do("click StartTest");
        Assert.Contains("\"Space Race\"\nimage mainFace 48x48", Panel(2));
    }

    [Fact]
    public void UnreachableServerIsAskedAgainUntilItAnswers()
    {
        Launch(Url);
        string log = Path.Combine(data, "Player.log");
        // With no server on the port, more than three failures are logged to Player.log and the
        // panel stays empty; once served, it fills without a relaunch.
        Until(() => File.ReadAllText(log).Split("Error downloaded games data").Length > 3);
        Assert.DoesNotContain("MGElement", Do("click mmMoreGames", "show"));
        using HttpListener server = Serve();
        Assert.Contains("\"Space Race\"", Panel());
    }
}
