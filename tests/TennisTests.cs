/*
 * Plays the tennis scene through the host's tap, wait and type commands and checks the game's
 * state, the sounds, haptics and analytics lines it prints, and what it saves to PlayerPrefs. Each
 * test begins from a fresh load of the scene by the base constructor and reads the game through
 * the TennisExperience instance. Round and Play build the longer flows on top of Run: Round puts
 * the target on the player or far from it and waits past its time-out, and Play taps a start
 * button, waits out the countdown, then loses three rounds. The three lives a game starts with
 * make each Play end in game over.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TennisTests : SceneTest
{
    public TennisTests() : base("tennis") { }

    static TennisExperience Tennis => TennisExperience.Instance;
    static Vector3 Target => Tennis.MovementTarget.transform.position;
    static Vector3 PlayerPosition => Tennis.Player.transform.position;
    /// <summary>
    /// The score entries under the named list object, in the order GetComponentsInChildren returns
    /// them.
    /// </summary>
    static ScoreDisplay[] Entries(string list) => Host.Find(list).GetComponentsInChildren<ScoreDisplay>();

    /// <summary>Runs to the target's time-out with the player inside the target, or far outside it.</summary>
    string Round(bool inside)
    {
        // The point (6, 0, 6) serves as far outside; the miss test checks that the next placement
        // moves away from it.
        Tennis.MovementTarget.transform.position = inside ? PlayerPosition : new Vector3(6, 0, 6);
        // The time left is read when the command is built; the extra 0.1 s makes sure the time-out
        // has passed by the end of the wait.
        return Run($"wait {Tennis.TargetDuration.value + 0.1f}");
    }

    /// <summary>A game from the button that starts it to game over, with one hit first if asked.</summary>
    string Play(string button, bool hit = false)
    {
        // Three seconds covers the countdown: the first test finds the countdown panel still up at
        // 2 s and play begun by 2.6 s.
        var output = Run($"tap {button}\nwait 3");
        if (hit) output += Round(true);
        // Three misses use up the three starting lives; an optional hit before them scores without
        // costing one.
        for (int i = 0; i < 3; i++) output += Round(false);
        return output + Run("wait 0.1");
    }

    [Fact]
    public void StartCountsDownThenPlays()
    {
        Assert.Contains("Sound: CountDownMusic", Run("tap Start\nwait 2"));
        Assert.Same(Tennis.UpdateCountdown, PanelManager.Instance.currentPanel);
        (Tennis.PlayerLives.value, Tennis.PlayerScore.value) = (1, 5);

        Assert.Contains("Analytics level_start: TennisGamesStarted = 1", Run("wait 0.6"));
        Assert.Equal(1, PlayerPrefs.GetInt("TennisGamesStarted", 0));
        Assert.True(Host.Find("Playing").activeSelf);
        Assert.Equal((3, 0), (Tennis.PlayerLives.value, Tennis.PlayerScore.value));
        Assert.True(Tennis.MovementTarget.activeSelf);
        Assert.NotNull(Host.Find("TennisBall(Clone)"));
    }

    [Fact]
    public void TimeOutScoresInsideTargetAndCostsLifeOutside()
    {
        Run("tap Start\nwait 3");
        var hit = Round(true);
        Assert.Equal((1, 1, 3), (Tennis.PlayerScore.value, Tennis.Player.PlayerHighScore.value, Tennis.PlayerLives.value));
        Assert.Contains("Haptic: LightImpact", hit);
        Assert.Contains("Sound: TennisBallHit", hit);
        Assert.DoesNotContain("CrowdOh", hit);
        Assert.NotEqual(PlayerPosition, Target);

        var miss = Round(false);
        Assert.Equal((1, 2), (Tennis.PlayerScore.value, Tennis.PlayerLives.value));
        Assert.Contains("Sound: CrowdOh", miss);
        Assert.NotEqual(new Vector3(6, 0, 6), Target);
        Assert.Equal(new[] { "HasLife", "HasLife", "LostLife" }, new[] { "Life1", "Life2", "Life3" }.Select(n => Get<Image>(n).sprite.name));
        // The target's animation speed is expected to be 2 divided by the default time-out, so a
        // longer time-out plays it slower.
        Assert.Equal(2 / Tennis.TargetDuration.defaultValue, Tennis.MovementTarget.GetComponent<Animator>().speed);
    }

    [Fact]
    public void TargetTimeFollowsDifficultyEmotionLoopAndMissBonus()
    {
        Run("tap Start\nwait 3");
        // Score 0 and a first placement: difficulty 4, emotion 0, bonus 1.
        Assert.Equal(5, Tennis.TargetDuration.defaultValue, 3);
        // With 15 here the hit below brings the score to 16 before the next placement.
        Tennis.PlayerScore.value = 15;
        Round(true);
        // Score 16: difficulty 2.5 - 6/20, emotion at 0.6 of the loop 0.8, no bonus.
        Assert.Equal(3, Tennis.TargetDuration.defaultValue, 3);
    }

    [Fact]
    public void TargetStaysWithinReach()
    {
        Run("tap Start\nwait 3");
        // Putting the player far back makes the limit on the target's distance the thing under
        // test.
        Tennis.Player.transform.position = new Vector3(0, 0, -8);
        Round(false);
        var toPlayer = PlayerPosition - Target;
        // The flat (x, z) distance from player to target must stay within 4 times WheelChairSpeed,
        // with 1e-3 allowed for rounding.
        Assert.True(new Vector2(toPlayer.x, toPlayer.z).magnitude <= 4 * Tennis.WheelChairSpeed.value + 1e-3f);
        Assert.Equal(0, Target.y);
    }

    [Fact]
    public void BallWaitsFliesToTargetAndLeavesBounds()
    {
        Run("tap Start\nwait 3");
        var ball = Host.Find("TennisBall(Clone)");
        var start = ball.transform.position;
        Run("wait 1");
        Assert.Equal(start, ball.transform.position);

        Vector2 Across(Vector3 v) => new(v.x - start.x, v.z - start.z);
        var target = Across(Target);
        // Stopping 0.05 s short of the time-out catches the ball still in flight, close to the
        // target.
        Run($"wait {Tennis.TargetDuration.value - 0.05f}");
        var flown = Across(ball.transform.position);
        Assert.True(new Vector2(target.x - flown.x, target.y - flown.y).magnitude < 0.6f);
        // The height is checked at the fraction of the flat distance already flown: 2 of 4 units
        // flown evaluates BallHeight at 0.5.
        Assert.Equal(ball.GetComponent<TennisBall>().BallHeight.Evaluate(flown.magnitude / target.magnitude), ball.transform.position.y, 0.2f);

        Run("wait 4");
        // By now the ball is expected to have been destroyed, which the comparison with null
        // reports.
        Assert.True(ball == null);
    }

    [Fact]
    public void SlowBallFliesAtOnce()
    {
        // Set on the prefab before Start so the ball spawned when play begins has the slow speed.
        Tennis.TennisBallPrefab.GetComponent<TennisBall>().MovementSpeed.value = 0.5f;
        Run("tap Start\nwait 3\nwait 0.1");
        var ball = Host.Find("TennisBall(Clone)").GetComponent<TennisBall>();

        Assert.Equal(0, ball.PreMovementDuration);
        // With no waiting time, start plus velocity times duration must land on the target to
        // within 1e-3.
        Assert.True((ball.TargetPosition - ball.StartPosition - ball.Velocity * ball.MovementDuration).magnitude < 1e-3f);
    }

    [Fact]
    public void PauseStopsTimeAndResumeGoesOn()
    {
        Run("tap Start\nwait 3\nwait 1");
        Assert.Contains("Sound: ButtonPress", Run("tap Pause"));
        // Taken after the pause, so the second of paused waiting below must leave both unchanged.
        var (left, ball) = (Tennis.TargetDuration.value, Host.Find("TennisBall(Clone)").transform.position);
        Run("wait 1");
        Assert.Equal(0, Time.timeScale);
        Assert.Equal((left, ball), (Tennis.TargetDuration.value, Host.Find("TennisBall(Clone)").transform.position));

        Run("tap Resume\nwait 0.5");
        // Half a second of resumed play takes 0.5 s off the time left, within 0.05 s.
        Assert.Equal(left - 0.5f, Tennis.TargetDuration.value, 0.05f);
    }

    [Fact]
    public void GameOverShowsLeaderboardsAndSavesProgress()
    {
        // A stored best of 4 beats the game's 0 points, so the saved high score must stay 4.
        Tennis.Player.PlayerHighScore.value = 4;
        var over = Play("Start");
        Assert.False(Tennis.MovementTarget.activeSelf);
        Assert.Contains("Haptic: Failure", over);
        Assert.Contains("Sound: CrowdCheer", over);
        Assert.Contains("Analytics post_score: score = 0", over);
        Assert.True(Host.Find("Score").activeSelf);
        Assert.Same(Tennis.PlayerScore, Tennis.ScreenShotScore.Value);
        Assert.Same(Tennis.PlayerScore, Tennis.Sharing.ScoreValue);
        Assert.Contains("\"Wheelchair.HighScore\":4", File.ReadAllText(PlayerPrefs.path));
        Assert.True(Entries("RelativeList").Single().score.can_edit);

        // A second game, started from the game-over Again button, adds an entry: only the newest,
        // in second place, may be edited.
        Play("Again");
        Assert.Equal(new[] { 1 }, Entries("TopList").Select(e => e.score.position));
        Assert.Equal(new[] { (1, false), (2, true) }, Entries("RelativeList").Select(e => (e.score.position, e.score.can_edit)));
        Assert.Contains("Analytics level_end: PlayTime", Printed(Host.Quit));
    }

    [Fact]
    public void GameOverWithoutServerStillShowsScoreAndLogsError()
    {
        // With no server answering at this address, the leaderboard request fails.
        HttpMessager.Instance.ServerAddress = "http://localhost:1";
        Assert.Contains("Leaderboard request failed", Play("Start"));
        Assert.True(Host.Find("Score").activeSelf);
    }

    [Fact]
    public void NameAndOrganisationOnOwnEntry()
    {
        Play("Start");
        // Typing no text for the organisation is expected to leave the label showing DefaultOrg.
        Run("type InputName Ann Lee\ntype InputOrg\nwait 0.1");
        var entry = Entries("RelativeList").Single();

        Assert.Equal(("Ann Lee", entry.DefaultOrg), (entry.LabelName.text, entry.LabelOrg.text));
        Assert.False(entry.InputName.gameObject.activeSelf);
    }

    [Fact]
    public void HighScoreIsLoadedAtNextStart()
    {
        Play("Start", hit: true);
        // Loads the wheelchair scene after quitting; the high score won by the hit must come back
        // from the PlayerPrefs file.
        Reload("wheelchair");
        Run("wait 0.1");
        Assert.Equal(1, ((WheelchairExperience)Scenes.Experience).HighScore.value);
    }
}
