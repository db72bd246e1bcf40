using System;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

// The engine stand-in keeps one scene at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Builds the start's scene over a new data folder and drives it with typed commands.</summary>
public abstract class GameTest : IDisposable
{
    protected readonly StringWriter screen = new StringWriter();
    protected readonly string data = Directory.CreateTempSubdirectory().FullName;
    protected Scene scene;

    protected GameTest()
    {
        Engine.Out = screen;
        Engine.RealTime = false;
    }

    /// <summary>A new scene over the same data folder; by default no games server answers.</summary>
    protected Scene Launch(string server = "http://127.0.0.1:1/Games/games.php") => scene = new Scene(data, server);

    /// <summary>Carries out the commands and returns what they printed.</summary>
    protected string Do(params string[] commands)
    {
        screen.GetStringBuilder().Clear();
        foreach (string c in commands) Engine.Command(c);
        return screen.ToString();
    }

    /// <summary>The pixel that shows the table's point (x, z).</summary>
    protected static string Pixel(float x, float z) => (360 + 20 * x) + " " + (640 + 20 * z);

    /// <summary>Runs frames at the clock's pace until the condition holds, for web requests.</summary>
    protected static void Until(Func<bool> condition)
    {
        for (int i = 0; i < 1000 && !condition(); i++)
        {
            Engine.Frame();
            Thread.Sleep(10);
        }
        Assert.True(condition());
    }

    /// <summary>A match with a friend, past the 3 s of "Ready", paddle 2 moved aside.</summary>
    protected void StartWithFriend()
    {
        Launch();
        Do("click mmWithFriend", "wait 3.2", "touch " + Pixel(8, 20), "wait 0.3", "touch");
    }

    /// <summary>Paddle 1 driven up into the puck at the centre: it flies into the upper goal.</summary>
    protected string Shoot() => Do("mouse " + Pixel(0, -1), "wait 0.5", "mouse up");

    public void Dispose()
    {
        Engine.Out = Console.Out;
        Directory.Delete(data, true);
    }
}
