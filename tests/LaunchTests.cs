/*
 * Launches the scene through GameTest and checks the start: the menu labels in English and, under
 * a ru-RU UI culture, in Russian; the music volume; a cached home-screen interstitial; key R
 * replaying the effect panels' slide; and gmQuite on the victory panel stopping Engine.Run.
 */
using System.Globalization;
using ChartboostSDK;
using UnityEngine;
using Xunit;

public class LaunchTests : GameTest
{
    [Fact]
    public void LaunchShowsTheMenuInTheSystemLanguageWithMusicAndACachedAd()
    {
        Launch();
        string shown = Do("show");
        Assert.Contains("button mmSingle \"Single play\"\nbutton mmWithFriend \"Play with friend\"\nbutton mmOptions \"Options\"\nbutton mmMoreGames \"More games\"", shown);
        Assert.Contains("audio music volume 0.30", shown);
        Assert.DoesNotContain("curCount", shown);
        Assert.True(Chartboost.hasInterstitial(CBLocation.HomeScreen));

        // The culture is restored in finally so later tests launch in the invariant culture.
        CultureInfo.CurrentUICulture = new CultureInfo("ru-RU");
        try
        {
            // Removing the prefs saved by the first launch lets the next launch take its language
            // from the culture again.
            System.IO.File.Delete(System.IO.Path.Combine(data, "prefs"));
            Launch();
            Assert.Contains("button mmSingle \"Одиночная игра\"", Do("show"));
        }
        finally { CultureInfo.CurrentUICulture = CultureInfo.InvariantCulture; }
    }

    [Fact]
    public void KeyRReplaysTheEffectPanelsSlide()
    {
        Launch();
        // The panels stay at their starting place for 0.5 s; R starts a slide that is still
        // running 0.5 s later and done by 4.5 s.
        Vector2 hidden = scene.ui.effectPanels[0].anchoredPosition;
        Do("wait 0.5");
        Assert.Equal(hidden, scene.ui.effectPanels[0].anchoredPosition);
        Do("key R", "wait 0.5");
        Assert.False(scene.ui.effectWorkComplete);
        Assert.NotEqual(hidden.x, scene.ui.effectPanels[0].anchoredPosition.x);
        Do("wait 4");
        Assert.True(scene.ui.effectWorkComplete);
    }

    [Fact]
    public void QuitOnTheVictoryPanelEndsTheRun()
    {
        StartWithFriend();
        scene.ahc.scores = new[] { 6, 0 };
        Shoot();
        Do("wait 4");
        // If Run went on past the quit click it would consume "show" too, so ReadLine still
        // returning "show" proves it stopped.
        var input = new System.IO.StringReader("click gmQuite\nshow\n");
        Engine.Run(input);
        Assert.Equal("show", input.ReadLine());
        Assert.DoesNotContain("--", screen.ToString());
    }
}
