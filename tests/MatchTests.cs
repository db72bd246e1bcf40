/*
 * Plays whole matches through typed commands and checks the scene's objects: single play against
 * the bot, paddles following touches and the mouse on their own halves inside the walls, hits with
 * their sounds and sparks, goal counting, the seventh goal's victory panel, and replaying or
 * leaving a match. Positions are table points turned into screen pixels by Pixel; Near accepts a
 * distance under 0.01.
 */
using UnityEngine;
using Xunit;

public class MatchTests : GameTest
{
    /// <summary>
    /// The message shows both vectors when they differ by 0.01 or more.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual) => Assert.True(Vector3.Distance(expected, actual) < 0.01f, expected + " != " + actual);

    [Fact]
    public void SinglePlayStartsAfterReadyWithTheBotAtTheChosenStrength()
    {
        Launch();
        // Picking plHard shows an interstitial before the match starts.
        Assert.Contains("ad: interstitial", Do("click mmSingle", "click plHard"));
        string shown = Do("show");
        Assert.Contains("text curCount \"0/0\"", shown);
        Assert.Contains("text gmUpPlayerGoal \"Ready\"", shown);
        // At 2.5 s, inside the 3 s of Ready, the bot's paddle still rests at (0, 1, 20); by 3.05 s
        // the start sound plays and the hard bot's speed factor is 1.8.
        Do("wait 2.5");
        Near(new Vector3(0, 1, 20), scene.paddles[1].transform.position);
        Do("wait 0.55");
        Assert.Equal(scene.audio.startGameClip, scene.audio.sourceSound.clip);
        Assert.Equal(1.8f, scene.bot.speedFactor);
        // By 3.15 s the bot has moved its paddle.
        Do("wait 0.1");
        Assert.NotEqual(new Vector3(0, 1, 20), scene.paddles[1].transform.position);
        // In single play a touch on the upper half does not steer paddle 2, which ends more than 3
        // units from (-10, 22), while the mouse drives paddle 1; Pixel(-5, -10) is "260 440".
        Do("touch " + Pixel(-10, 22), "wait 0.5", "touch", "mouse " + Pixel(-5, -10), "wait 0.5");
        Assert.True(Vector3.Distance(new Vector3(-10, 1, 22), scene.paddles[1].transform.position) > 3);
        Near(new Vector3(-5, 1, -10), scene.paddles[0].transform.position);
    }

    /// <summary>
    /// Moves the paddle at once and gives MooveToPoint the same point, so its position and its
    /// target agree.
    /// </summary>
    static void Place(StuffCon paddle, Vector3 position)
    {
        paddle.transform.position = position;
        paddle.MooveToPoint(position);
    }

    [Fact]
    public void BotAttacksWhereItsLineLiesAtItsPaddlesDepthElseGoesForThePuck()
    {
        Launch();
        Do("click mmSingle", "click plHard", "wait 3.2");
        // Paddle 1 by the left wall, the puck at rest before the bot: it may attack the goal or bank off the right wall.
        Place(scene.paddles[0], new Vector3(-10, 1, -5));
        // The puck is put at rest in front of the bot so one frame's decision depends only on the
        // placed positions.
        scene.puck.position = new Vector3(4, 1, 10);
        scene.puck.Sleep();
        // Before each frame the bot's paddle and target are reset to (4, 1, 20); AttackToPool aims
        // at (4.416, 1, 14) on its line, and AttackToBortRight aims at the puck itself, (4, 1,
        // 10).
        foreach (var (action, aim) in new[] { (BotActions.AttackToPool, new Vector3(4.416f, 1, 14)), (BotActions.AttackToBortRight, new Vector3(4, 1, 10)) })
        {
            Place(scene.paddles[1], scene.bot.needStuffPos = new Vector3(4, 1, 20));
            scene.bot.lastAction = action;
            Engine.Frame();
            Near(aim, scene.bot.needStuffPos);
        }
    }

    [Fact]
    public void WithAFriendBothPaddlesFollowTouchesOnTheirHalves()
    {
        StartWithFriend();
        Near(new Vector3(8, 1, 20), scene.paddles[1].transform.position);
        // One touch command with two points moves each paddle to the point on its own half.
        Do("touch " + Pixel(-5, -10) + " " + Pixel(5, 10), "wait 0.5");
        Near(new Vector3(-5, 1, -10), scene.paddles[0].transform.position);
        Near(new Vector3(5, 1, 10), scene.paddles[1].transform.position);
    }

    [Fact]
    public void PaddleStaysOnItsHalfAndInsideTheWallsAndStillWhilePausedOrTouchedTwiceOnOneHalf()
    {
        StartWithFriend();
        // The aimed point lies past the right wall and across the centre line, yet paddle 1 stops
        // at x 10.5 and z -1.5.
        Do("mouse " + Pixel(11.9f, -0.5f), "wait 0.5", "mouse up");
        Near(new Vector3(10.5f, 1, -1.5f), scene.paddles[0].transform.position);

        // Two touches on the lower half at once leave paddle 1 where it was.
        Do("touch " + Pixel(-5, -10) + " " + Pixel(5, -5), "wait 0.5", "touch");
        Near(new Vector3(10.5f, 1, -1.5f), scene.paddles[0].transform.position);

        // Mouse moves while the options panel is open do not move the paddle either.
        Do("click gmOptions", "mouse " + Pixel(-5, -10), "wait 0.5", "mouse up", "click opClose");
        Near(new Vector3(10.5f, 1, -1.5f), scene.paddles[0].transform.position);
    }

    [Fact]
    public void HardHitBouncesThePuckWithSoundAndSparks()
    {
        StartWithFriend();
        // Driving paddle 1 up to (0, -1) into the puck for 0.2 s gives it a z speed above 40,
        // attackClip_1 and Spark90 particles.
        string shown = Do("mouse " + Pixel(0, -1), "wait 0.2", "show");
        Assert.True(scene.puck.velocity.z > 40);
        Assert.Equal(scene.audio.attackClip_1, scene.audio.sourceSound.clip);
        Assert.Contains("particles Spark90", shown);
    }

    [Fact]
    public void SlowHitPlaysNoSparksAndAWallBounceSoundsKickToBort()
    {
        StartWithFriend();
        // A short push from z -2.7 to -2.2 leaves the z speed between 1 and 39: the same attack
        // sound, but no particles.
        Do("mouse " + Pixel(0, -2.7f), "wait 0.5", "mouse " + Pixel(0, -2.2f), "wait 0.1");
        Assert.InRange(scene.puck.velocity.z, 1, 39);
        Assert.Equal(scene.audio.attackClip_1, scene.audio.sourceSound.clip);
        Assert.DoesNotContain("particles", Do("show"));

        // Sent at x speed 60 toward the right wall, within 0.3 s the puck rebounds with negative x
        // speed, plays bortClip and stays within x -11 to 11.
        scene.puck.velocity = new Vector3(60, 0, 0);
        Do("wait 0.3");
        Assert.Equal(scene.audio.bortClip, scene.audio.sourceSound.clip);
        Assert.True(scene.puck.velocity.x < 0);
        Assert.InRange(scene.puck.position.x, -11, 11);
    }

    [Fact]
    public void GoalCountsWithTextsAndSoundThenThePuckWaitsOnTheConcedingSide()
    {
        StartWithFriend();
        // Shoot scores for paddle 1: 1/0, a red text on the upper side, a green one on the lower,
        // and ballInPool; after 4 s the puck waits at (0, 1, 12) on the upper, conceding side.
        Shoot();
        string shown = Do("show");
        Assert.Contains("text curCount \"1/0\"", shown);
        Assert.Contains("text gmUpPlayerGoal \"A puck is let through!!!\" " + Color.red, shown);
        Assert.Contains("text gmDwPlayerGoal \"Goal!!!\" " + Color.green, shown);
        Assert.Equal(scene.audio.ballInPool, scene.audio.sourceSound.clip);
        Do("wait 4");
        Near(new Vector3(0, 1, 12), scene.puck.position);
        Assert.Equal(new[] { 1, 0 }, scene.ahc.scores);
    }

    [Fact]
    public void GoalIsNotCountedWhilePausedOrWhileOneIsBeingCounted()
    {
        StartWithFriend();
        // The second call comes while the first goal is being counted and adds nothing; after 4 s
        // a goal during the options pause is ignored too.
        scene.ahc.BallInPool(Actor.Enemy);
        scene.ahc.BallInPool(Actor.Enemy);
        Assert.Equal(new[] { 1, 0 }, scene.ahc.scores);
        Do("wait 4", "click gmOptions");
        scene.ahc.BallInPool(Actor.Player);
        Assert.Equal(new[] { 1, 0 }, scene.ahc.scores);
        Near(new Vector3(0, 1, 0), scene.puck.position);
    }

    [Fact]
    public void SeventhGoalWinsStopsInputAndShowsTheVictoryPanel()
    {
        StartWithFriend();
        // At 6-0, Shoot is the seventh goal: "You win" and vicWhiteClip at once, an interstitial
        // within 4 s, then the victory panel reading 7/0, after which mouse input no longer moves
        // paddle 1.
        scene.ahc.scores = new[] { 6, 0 };
        Shoot();
        Assert.Contains("text gmDwPlayerGoal \"You win\"", Do("show"));
        Assert.Equal(scene.audio.vicWhiteClip, scene.audio.sourceSound.clip);
        Assert.Contains("ad: interstitial", Do("wait 4"));
        string shown = Do("show");
        Assert.Contains("text vicText \"You win\"", shown);
        Assert.Contains("button gmPlayAgain \"Play again\"", shown);
        Assert.Contains("text curCount \"7/0\"", shown);
        Vector3 paddle = scene.paddles[0].transform.position;
        Do("mouse " + Pixel(-5, -10), "wait 0.5");
        Near(paddle, scene.paddles[0].transform.position);
    }

    [Fact]
    public void PlayAgainAndRestartStartANewMatchInTheSameModeFromNil()
    {
        StartWithFriend();
        scene.ahc.scores = new[] { 6, 0 };
        Shoot();
        // Play again hides the panel, resets the scores to 0-0 and keeps the friend mode, so a
        // touch at (5, 10) moves paddle 2.
        Do("wait 4", "click gmPlayAgain", "wait 3.2");
        Assert.DoesNotContain("vicText", Do("show"));
        Assert.Equal(new[] { 0, 0 }, scene.ahc.scores);
        Do("touch " + Pixel(0, -10) + " " + Pixel(5, 10), "wait 0.5", "touch");
        Near(new Vector3(5, 1, 10), scene.paddles[1].transform.position);

        Shoot();
        Assert.Contains("text curCount \"1/0\"", Do("show"));
        Do("wait 4");
        // The puck is set moving before Restart; after the 3.2 s Ready it is back at the centre
        // with the count at 0/0.
        scene.puck.velocity = new Vector3(0, 0, -5);
        Do("click gmOptions", "click opClose", "click Restart");
        Assert.Contains("text curCount \"0/0\"", Do("show"));
        Do("wait 3.2");
        Near(new Vector3(0, 1, 0), scene.puck.position);
    }

    [Fact]
    public void QuitToMenuStopsTheMatchAndShowsTheMenuAndAnAd()
    {
        Launch();
        // Leaving a running normal-strength single match shows an ad and the menu without the
        // count, stops the bot and clears gameIniciated.
        Do("click mmSingle", "click plNormal", "wait 3.2");
        Assert.True(scene.bot.botStarted);
        Assert.Contains("ad: interstitial", Do("click gmToMenu"));
        string shown = Do("show");
        Assert.Contains("button mmSingle", shown);
        Assert.DoesNotContain("curCount", shown);
        Assert.False(scene.bot.botStarted);
        Assert.False(scene.ahc.gameIniciated);
    }
}
