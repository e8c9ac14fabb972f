/*
 * Plays whole rounds of the "game" scene through Play and checks what its scripts leave behind:
 * active objects, sprite names, animator values, the score, played sounds and the active scene.
 * Each test builds a new Play over the single-player settings, starts the round, then moves time
 * on with kiosk commands such as "wait", "frames", "hit", "press" and "key". Static fields such as
 * GameManagerScript.dangerIndex, GameManagerScript.character and ScoreManagerScript.score are set
 * directly to steer a round, before it starts or while it runs.
 */
using System.Linq;
using SubjectNerd.Utilities;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RoundTests
{
    /// <summary>
    /// Single player with the highscore and game-status flags off, plus a [Game]
    /// winlosescreen_duration of 5.
    /// </summary>
    const string Offline = "[General]\nsingleplayer=1\nusehighscore=0\nusegamestatus=0\n[Game]\nwinlosescreen_duration=5\n";

    /// <summary>
    /// Play first starts scene "0", then the round is started in "game"; a non-null controller
    /// names an alternative jump controller whose object is found later as "Trial" plus that name.
    /// </summary>
    static Play Round(string controller = null)
    {
        var play = new Play(Offline);
        play.Kiosk.Start("game", controller);
        return play;
    }

    /// <summary>
    /// Score digits are told apart by sprite name, so 47 shows as "digit_7" on SingleOnes and
    /// "digit_4" on SingleTens.
    /// </summary>
    static Sprite Shown(string digit) { return Play.Find(digit).GetComponent<Image>().sprite; }

    /// <summary>
    /// A ball that has been removed no longer turns up in Host.All, so the count drops once a ball
    /// leaves the field.
    /// </summary>
    static GameObject[] Balls() { return Host.All().Where(g => g.GetComponent<ShootBall>()).ToArray(); }

    static Animator Body(string name = "PlayerBody") { return Play.Find(name).GetComponent<Animator>(); }

    [Fact]
    public void CountdownShowsFiveToZeroThenTheClockRuns()
    {
        var play = Round();
        // Each second of the countdown is sampled at its midpoint (0.5, 1.5, up to 5.5 s), where
        // exactly one Countdown_i should be active; Single throws if none or two are.
        var shown = Enumerable.Range(0, 6).Select(_ =>
        {
            play.Run("wait 0.5");
            var number = Enumerable.Range(0, 6).Single(i => Play.Find("Countdown_" + i).activeSelf);
            play.Run("wait 0.5");
            return number;
        }).ToArray();
        Assert.Equal(new[] { 5, 4, 3, 2, 1, 0 }, shown);
        Assert.False(Play.Find("WaitingBanner").activeSelf);
        Assert.Equal(new[] { "countdown" }, AudioSource.played);
        // Six seconds of countdown plus two more leave the clock at 28.
        play.Run("wait 2");
        Assert.Equal("28", Play.Find("Time").GetComponent<Text>().text);
    }

    [Fact]
    public void KickedBallScoresAGoalAndTheRoundIsWon()
    {
        // The danger index picks the display's sprite and animator controller, checked at the end
        // as "danger_3" and "DangersAnimationController_3".
        GameManagerScript.dangerIndex = 3;
        var play = Round();
        // At 8.1 s the first ball is held by a thrower; one second later it has moved and has a
        // shadow.
        play.Run("wait 8.1");
        var ball = Balls().Single();
        Assert.True(Play.Find("TopThrowerHandsUp").activeSelf || Play.Find("BottomThrowerHandsUp").activeSelf);
        var held = ball.transform.position;
        play.Run("wait 1");
        Assert.NotEqual(held, ball.transform.position);
        Assert.NotNull(ball.GetComponent<BallShadow>().shadow);
        // The ball only counts once the player has touched it, so "hit Player" must come before
        // "hit goal"; one frame lets the digits update to 1.
        play.Run("hit Player", "hit goal", "frames 1");
        Assert.Equal("digit_1", Shown("SingleOnes").name);
        Assert.Contains("goal", AudioSource.played);
        Assert.True(ball.GetComponent<SpriteRenderer>().color.a < 1);
        play.Run("wait 2");
        // Unity's overloaded bool on a removed object is false, so this checks the faded ball is
        // gone after 2 s.
        Assert.False(ball);
        // 8.1 + 1 + 2 + 25.5 = 36.6 s, the same moment at which the no-goal test sees its lost
        // banner.
        play.Run("wait 25.5");
        Assert.True(Play.Find("BannerWon").activeSelf);
        Assert.Equal("trigger", Play.Find("Display").GetComponent<Animator>().values["success"]);
        Assert.Equal("danger_3", Play.Find("Display").GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal("DangersAnimationController_3", Play.Find("Display").GetComponent<Animator>().runtimeAnimatorController.name);
        Assert.Equal(true, Body().values["hasWon"]);
        // Then 4.3 s later the round has moved on to scene 5.
        play.Run("wait 4.3");
        Assert.Equal(5, Host.ActiveScene);
        // Back at scene 0, which sends single player on to the character screen.
        play.Run("wait 0.2");
        Assert.Equal(2, Host.ActiveScene);
    }

    [Fact]
    public void RoundWithoutGoalsIsLostAndLateGoalsDoNotCount()
    {
        var play = Round();
        // At 36.6 s the round is over; a kick and goal after that leave the score at 0.
        play.Run("wait 36.6");
        Assert.True(Play.Find("BannerLost").activeSelf);
        Assert.Equal("trigger", Play.Find("Display").GetComponent<Animator>().values["fail"]);
        Assert.Equal(true, Body().values["hasLost"]);
        play.Run("hit Player", "hit goal");
        Assert.Equal(0, ScoreManagerScript.getScore());
    }

    [Fact]
    public void GoalCountsOnlyAfterAKickAndMissesFadeOut()
    {
        var play = Round();
        play.Run("wait 9");
        // A goal without a kick first scores nothing; the "goalmiss" hit plays only "miss" and
        // starts every ball fading.
        play.Run("hit goal", "wait 2.2", "hit goalmiss", "frames 1");
        Assert.Equal(0, ScoreManagerScript.getScore());
        Assert.Equal(new[] { "miss" }, AudioSource.played.Where(s => s != "countdown"));
        Assert.All(Balls(), b => Assert.True(b.GetComponent<SpriteRenderer>().color.a < 1));
        // After another second, "hit out" removes the remaining ball.
        play.Run("wait 1", "hit out", "frames 1");
        Assert.Empty(Balls());
    }

    [Theory]
    [InlineData(5, 2.5)]
    [InlineData(20, 1.5)]
    public void BallsComeSoonerAsTheScoreGrowsDownToAFloor(int score, float interval)
    {
        var play = Round();
        play.Run("wait 6.1");
        ScoreManagerScript.score = score;
        play.Run("wait 2");
        Assert.Single(Balls());
        // InvariantCulture keeps the decimal point, so the kiosk gets "wait 2.3" and not "wait
        // 2,3".
        play.Run("wait " + (interval - 0.2f).ToString(System.Globalization.CultureInfo.InvariantCulture));
        Assert.Single(Balls());
        play.Run("wait 0.2");
        Assert.Equal(2, Balls().Length);
    }

    [Fact]
    public void PlayerJumpsSomersaultsLandsAndItsShadowFollows()
    {
        // Character 2 shows the Head_2 object on the player during the intro.
        GameManagerScript.character = 2;
        var play = Round();
        play.Run("frames 1");
        Assert.True(Play.Find("Head_2").activeSelf);
        Assert.Equal(true, Body().values["isIntro"]);
        play.Run("wait 6.1", "press Jump", "frames 1");
        Assert.Equal(true, Body().values["isGameRunning"]);
        Assert.Equal(true, Body().values["PlayerAir"]);
        var player = Play.Find("Player").transform;
        var shadow = Play.Find("PlayerShadow").transform;
        // On the ground the shadow is 0.2 wide; above y -10 it is wider than 0.3, and it returns
        // to 0.2 on landing at -12.
        Assert.Equal(0.2f, shadow.localScale.x, 3);
        play.Run("wait 1");
        Assert.True(player.position.y > -10);
        Assert.True(shadow.localScale.x > 0.3f);
        // Letting go of Jump while in the air triggers Shoot, and the somersault sound follows the
        // jump sound.
        play.Run("release Jump", "frames 1");
        Assert.Equal("trigger", Body().values["Shoot"]);
        Assert.Equal(true, Body().values["PlayerAir"]);
        play.Run("wait 2");
        Assert.Equal(false, Body().values["PlayerAir"]);
        Assert.Equal(-12f, player.position.y);
        Assert.Equal(0.2f, shadow.localScale.x, 3);
        Assert.Equal(new[] { "countdown", "jump", "somersault" }, AudioSource.played);
    }

    [Fact]
    public void RunningSetBeforeTheManagerStartsIsKept()
    {
        var play = Round();
        // Setting running before the first frame must survive the manager's own start: after that
        // frame the body shows running and not intro.
        GameManagerScript.gameRunning(true);
        Assert.True(GameManagerScript.isGameRunning());
        play.Run("frames 1");
        Assert.Equal(true, Body().values["isGameRunning"]);
        Assert.Equal(false, Body().values["isIntro"]);
    }

    [Theory]
    [InlineData(46, "digit_7", "digit_4")]
    [InlineData(150, "digit_9", "digit_9")]
    public void UpArrowAddsAPointShownOnTwoDigits(int before, string ones, string tens)
    {
        var play = Round();
        play.Run("frames 1");
        ScoreManagerScript.score = before;
        play.Run("key UpArrow", "frames 1");
        Assert.Equal(before + 1, ScoreManagerScript.getScore());
        Assert.Equal(ones, Shown("SingleOnes").name);
        Assert.Equal(tens, Shown("SingleTens").name);
    }

    [Theory]
    [InlineData("PhysicsScript")]
    [InlineData("PhysicsS")]
    [InlineData("Physics_")]
    public void AlternativeControllersJumpOnlyWhenGrounded(string controller)
    {
        var play = Round(controller);
        play.Run("wait 6.1", "press Jump", "frames 1");
        var trial = Play.Find("Trial" + controller);
        // The press adds ten times the hold force, 2500, to a body of mass 10 for one step.
        Assert.Equal(2500f / 10 * Kiosk.FrameLength, trial.GetComponent<Rigidbody2D>().velocity.y, 3);
        // A second press while still rising near the start height, then one higher up: no new impulse.
        play.Run("frames 3", "press Jump", "frames 1");
        Assert.True(trial.transform.position.y < -10.5f);
        Assert.True(trial.GetComponent<Rigidbody2D>().velocity.y < 1.5f * 2500f / 10 * Kiosk.FrameLength);
        play.Run("wait 0.5", "press Jump", "frames 1");
        Assert.True(trial.transform.position.y > -10.5f);
        // Split returns one more piece than there are matches, so 3 means the refusal was logged
        // twice, once for each press made in the air.
        Assert.Equal(3, play.Log.ToString().Split("cant jump again, still in the air!").Length);
        Assert.Equal(false, Body("TrialBody").values["isGrounded"]);
        // After release and 2 s the trial body is back on the ground at y -12, and its animator
        // says so.
        play.Run("release Jump", "wait 2");
        Assert.Equal(-12f, trial.transform.position.y);
        Assert.Equal(true, Body("TrialBody").values["isGrounded"]);
    }

    [Fact]
    public void GroundCheckTellsPhysicsScriptWhenItTouchesGround()
    {
        // PhysicsScript.grounded is true at rest after the countdown, false half a second into a
        // jump and true again after landing.
        var play = Round("PhysicsScript");
        var controller = Play.Find("TrialPhysicsScript").GetComponent<PhysicsScript>();
        play.Run("wait 6.1");
        Assert.True(controller.grounded);
        play.Run("press Jump", "wait 0.5");
        Assert.False(controller.grounded);
        play.Run("release Jump", "wait 2");
        Assert.True(controller.grounded);
    }

    [Fact]
    public void CameraFitsTheBackgroundAndDrawsThePixelQuad()
    {
        var play = Round();
        var camera = Play.Find("Main Camera");
        // With a 4:3 aspect the "show" command reports an orthographic size of 12.
        camera.GetComponent<Camera>().aspect = 4f / 3;
        Assert.Contains("camera size 12 aspect 1.33", play.Run("frames 1", "show"));
        // The quad is drawn over the full width and from 0.125 to 0.875 of the height, in that
        // vertex order.
        Host.Call(camera.GetComponent<PixelCamDrawer>(), "OnPostRender");
        Assert.Equal(new[] { (0f, 0.125f), (0f, 0.875f), (1f, 0.875f), (1f, 0.125f) },
            GL.vertices.Select(v => (v.x, v.y)));
    }
}
