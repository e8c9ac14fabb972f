/*
 * Builds each scene of the game in code, as Unity would load it. Register resets the Host and
 * installs one builder per build index, each wrapped so that Kept first creates the objects shared
 * by all scenes, once until the next Register. The builders create GameObjects, add the game's
 * components and wire their public fields to one another. Demo builders are reached only by name
 * through Demos and run without Kept. Game reads TryController at build time and then adds a trial
 * body carrying that controller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SubjectNerd.Utilities;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.UI;

/// <summary>
/// The scenes of the build, made of the game's scripts as Unity would load them, in build order:
/// 0 start, 1 language, 2 character, 3 name, 4 danger zone, 5 game; and the demo scenes.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Cleared by Register and set by the first Kept call after it, so the shared objects are built
    /// once even though every build scene's builder calls Kept.
    /// </summary>
    static bool keptBuilt;

    /// <summary>The controller that the game scene adds on a second body, as a designer trying it would.</summary>
    public static string TryController;

    /// <summary>
    /// Each name's position is its build index, in the same order as the builders in Register, so
    /// Kiosk.Start turns "name" into 3.
    /// </summary>
    public static readonly string[] Names = { "start", "language", "character", "name", "danger", "game" };

    /// <summary>
    /// Demos are not put in Host.Scenes, so SceneManager.LoadScene cannot load them; they run only
    /// when called by name.
    /// </summary>
    public static readonly Dictionary<string, Action> Demos = new Dictionary<string, Action>
    {
        { "highscore", Highscore },
        { "gamestatus", GameStatus },
    };

    public static void Register()
    {
        Host.Reset();
        keptBuilt = false;
        Action[] order = { Start, Language, Character, Name, Danger, Game };
        for (int i = 0; i < order.Length; i++)
        {
            // Copying into a local gives each lambda its own builder. Capturing order[i] would
            // read i after the loop, at 6, and fail. Kept runs first, so loading scene 5 directly
            // still has NetworkManager and GameControl.
            var build = order[i];
            Host.Scenes[i] = () => { Kept(); build(); };
        }
    }

    static GameObject Obj(string name, Transform parent = null, string tag = null)
    {
        var go = new GameObject(name);
        go.transform.parent = parent;
        if (tag != null) go.tag = tag;
        return go;
    }

    static GameObject Hidden(GameObject go)
    {
        go.SetActive(false);
        return go;
    }

    static Text Label(string name, string text, Transform parent = null)
    {
        var label = Obj(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    static Button Button(string name, UnityAction onClick, Transform parent = null)
    {
        var button = Obj(name, parent).AddComponent<Button>();
        // Each button gets a child Text named after it plus Label, showing the button's name:
        // Button("Go", ...) makes Go with a child GoLabel reading "Go".
        Label(name + "Label", name, button.transform);
        // With a null onClick the caller adds the listener later, as Language does once the menu
        // script exists; keys and demo buttons keep no listener here.
        if (onClick != null) button.onClick.AddListener(onClick);
        return button;
    }

    static BoxCollider2D Box(GameObject go, float width, float height)
    {
        var box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        return box;
    }

    static AudioClip Clip(string name) { return new AudioClip { name = name }; }

    static Sprite Sprite(string name) { return new Sprite { name = name }; }

    static AudioSource Sound(GameObject go, string clip = null)
    {
        var source = go.AddComponent<AudioSource>();
        if (clip != null) source.clip = Clip(clip);
        return source;
    }

    // The objects kept across scenes, built once, as scene 0 does.
    static void Kept()
    {
        if (keptBuilt) return;
        keptBuilt = true;
        var player = Host.Prefab("NetworkPlayer");
        player.tag = "NetworkClient";
        player.AddComponent<NetworkIdentity>();
        player.AddComponent<NetworkPlayerObjectData>();
        Obj("NetworkManager").AddComponent<NetworkConnectionManager>().playerPrefab = player;
        var gameStatus = Obj("GameStatus");
        gameStatus.AddComponent<GameStatusService>();
        gameStatus.AddComponent<GameStatusManager>();
        Obj("Highscore").AddComponent<HighscoreManager>();
        Obj("GameControl").AddComponent<GameControl>();
    }

    static void Start()
    {
        Obj("StartController").AddComponent<StartController>();
    }

    static void Language()
    {
        var english = Button("English", null);
        // The listener is the buttonClicked of the menu script on the button's own object, so the
        // script must be added before the listener.
        english.onClick.AddListener(english.gameObject.AddComponent<EnglishMenuScript>().buttonClicked);
        var deutsch = Button("Deutsch", null);
        deutsch.onClick.AddListener(deutsch.gameObject.AddComponent<DeutscheMenuScript>().buttonClicked);
        Titles("Choose your language", "Wähle deine Sprache");
    }

    // The screen's title in both languages; its LanguageController keeps the chosen one.
    static void Titles(string english, string deutsch)
    {
        // Each screen with titles gets its own LanguageController. Both titles carry the
        // langspecific tag, and only the English one gets UITextGradient.
        Obj("LanguageController").AddComponent<LanguageController>();
        var title = Label("Title_EN", english);
        title.tag = "langspecific";
        title.gameObject.AddComponent<UITextGradient>();
        Label("Title_DE", deutsch).tag = "langspecific";
    }

    static void Character()
    {
        Titles("Choose your player", "Wähle deinen Spieler");
        var selection = Obj("PlayerSelection").AddComponent<PlayerSelectionScript>();
        for (int i = 0; i < 4; i++) Button("Char_" + i, selection.buttonClicked);
    }

    static void Name()
    {
        var field = Obj("NameField").AddComponent<InputField>();
        var ok = Obj("OK").AddComponent<Button>();
        Label("OKLabel", "OK", ok.transform);
        var nameInput = ok.gameObject.AddComponent<NameInputScript>();
        // NameInputScript takes the field's GameObject, while KeyboardViewerScript below takes the
        // InputField itself.
        nameInput.inputField = field.gameObject;
        ok.onClick.AddListener(nameInput.buttonClicked);
        field.onValueChanged.AddListener(_ => nameInput.UpdateButtonAndText());
        var keyboard = Obj("OnScreenKeyboard").AddComponent<OnScreenKeyboard>();
        // The three umlaut keys become the hidden keys and two blank keys the invisible ones. A, B
        // and C are plain keys that no script holds.
        nameInput.hiddenKeyboardKeys = "Ä Ö Ü".Split(' ').Select(k => Key(k, keyboard.transform)).ToArray();
        nameInput.invisibleKeyboardKeys = new[] { Key("Blank_0", keyboard.transform), Key("Blank_1", keyboard.transform) };
        foreach (var k in "A B C".Split(' ')) Key(k, keyboard.transform);
        var viewer = Obj("KeyboardViewer").AddComponent<KeyboardViewerScript>();
        viewer.inputfield = field;
        viewer.OSK = keyboard.gameObject;
    }

    static GameObject Key(string name, Transform keyboard)
    {
        var key = Button("Key_" + name, null, keyboard).gameObject;
        key.AddComponent<Image>().sprite = Sprite("key");
        return key;
    }

    static void Danger()
    {
        var danger = Obj("DangerZone").AddComponent<DangerZoneScript>();
        // Shape_0 to Shape_3 all start in activeList, and deactiveList starts empty.
        danger.activeList = Enumerable.Range(0, 4).Select(i => Obj("Shape_" + i)).ToArray();
        danger.deactiveList = new GameObject[0];
        // The footer starts inactive, and FooterText, Go and Again are its children, so they are
        // not active in the hierarchy until it is shown.
        danger.footer = Hidden(Obj("Footer"));
        Label("FooterText", "Your danger", danger.footer.transform);
        Button("Go", danger.OnButtonClicked, danger.footer.transform);
        Button("Again", danger.spinAgain, danger.footer.transform);
        danger.footerPleaseWait = Hidden(Label("FooterPleaseWait", "Please wait...").gameObject);
        danger.sndTicker = Sound(Obj("Ticker"), "ticker");
        danger.sndSuccess = Sound(Obj("Success"), "success");
    }

    static void Game()
    {
        var gameManager = Obj("GameManager").AddComponent<GameManagerScript>();

        // Tagged MainCamera, since Camera.main looks cameras up by that tag.
        var camera = Obj("Main Camera", null, "MainCamera");
        camera.AddComponent<Camera>();
        var background = Obj("Background");
        background.AddComponent<SpriteRenderer>().bounds.size = new Vector3(32, 18, 0);
        camera.AddComponent<aspectScript>().background = background.transform;
        camera.AddComponent<PixelCamera>();
        camera.AddComponent<PixelCamDrawer>();

        var display = Obj("Display");
        display.AddComponent<SpriteRenderer>();
        display.AddComponent<Animator>();
        var displayAnimation = display.AddComponent<DisplayAnimationController>();
        displayAnimation.initialSprites = Enumerable.Range(0, 4).Select(i => Sprite("danger_" + i)).ToArray();

        var scores = Obj("ScoreManager").AddComponent<ScoreManagerScript>();
        var single = Obj("SinglePlayerBackground");
        scores.singlePlayerScoreDigit1 = Digit("SingleOnes", single.transform);
        scores.singlePlayerScoreDigit2 = Digit("SingleTens", single.transform);
        var match = Obj("DoublePlayerBackground");
        scores.scoreDigit1 = Digit("MatchOnes", match.transform);
        scores.scoreDigit2 = Digit("MatchTens", match.transform);
        scores.opponentScoreText = Label("OpponentScore", "0", match.transform);

        var time = Obj("TimeManager").AddComponent<TimeManagerScript>();
        Sound(time.gameObject);
        time.sndCountdown = Clip("countdown");
        time.countDownText = Label("CountDownText", "");
        time.timeText = Label("Time", "30");
        time.countDownNumbers = Enumerable.Range(0, 6).Select(i => Label("Countdown_" + i, i.ToString()).gameObject).ToArray();
        time.singlePlayerBackGround = single;
        time.doublePlayerBackGround = match;
        // Starts hidden, like the server banner, the win and loss banners and the result panel
        // below, while WaitingBanner starts shown. Winning, Losing and Draw sit under
        // BannerResult, so hiding it hides them.
        time.opponentScorePrefix = Hidden(Label("OpponentScorePrefix", "Opponent:", match.transform).gameObject);
        time.waitingBanner = Label("WaitingBanner", "Waiting for your opponent...").gameObject;
        time.waitingBannerServer = Hidden(Label("WaitingBannerServer", "Waiting for the server...").gameObject);
        time.bannerForWinning = Hidden(Label("BannerWon", "You won!").gameObject);
        time.bannerForLoosing = Hidden(Label("BannerLost", "You lost!").gameObject);
        var result = Obj("BannerResult");
        time.winning = Label("Winning", "You beat your opponent", result.transform).gameObject;
        time.loosing = Label("Losing", "Your opponent won", result.transform).gameObject;
        time.draw = Label("Draw", "Draw", result.transform).gameObject;
        time.yourScore = Label("YourScore", "", result.transform);
        time.opponentScore = Label("OpponentResult", "", result.transform);
        time.bannerForWinningAgainstYourOpponent = Hidden(result);
        time.displayAnimationController = displayAnimation;

        foreach (var tag in new[] { "BallShadowTopStart", "BallShadowTopEnd", "BallShadowBottomStart", "BallShadowBottomEnd" })
        {
            var point = Obj(tag, null, tag);
            // Each name is also the tag. Start points sit at x = 14 and end points at x = -10. Top
            // points sit at y = -4 with scale 1, bottom ones at y = -9 with scale 2, so
            // BallShadowBottomStart is at (14, -9, 0), scaled (2, 2, 1).
            bool top = tag.Contains("Top"), start = tag.Contains("Start");
            point.transform.position = new Vector3(start ? 14 : -10, top ? -4 : -9, 0);
            point.transform.localScale = top ? new Vector3(1, 1, 1) : new Vector3(2, 2, 1);
        }
        foreach (var tag in new[] { "net", "goal", "goalmiss", "out" })
            Obj(tag.Substring(0, 1).ToUpper() + tag.Substring(1), null, tag).AddComponent<Collider2D>();

        // The ground under the players' feet, whose top is at y = -13.
        var ground = Obj("Ground");
        ground.transform.position = new Vector3(0, -14, 0);
        // Centred at -14 and 2 high, the box spans y = -15 to -13.
        Box(ground, 40, 2);
        var player = Obj("Player", null, "Player");
        player.transform.position = new Vector3(-8, -12, 0);
        player.AddComponent<Rigidbody2D>();
        // A 2-high box centred at y = -12 spans -13 to -11, so the player starts resting on the
        // ground's top.
        Box(player, 2, 2);
        Sound(player);
        Obj("Foot", player.transform, "foot").AddComponent<Collider2D>();
        var body = Obj("PlayerBody", player.transform);
        body.AddComponent<Animator>();
        var heads = body.AddComponent<ChangePlayerHead>();
        var headObjects = Enumerable.Range(0, 4).Select(i => Hidden(Obj("Head_" + i, body.transform))).ToArray();
        heads.player_1 = headObjects[0];
        heads.player_2 = headObjects[1];
        heads.player_3 = headObjects[2];
        heads.player_4 = headObjects[3];
        var controller = player.AddComponent<PlayerController>();
        controller.playerObject = body;
        controller.sndJump = Clip("jump");
        controller.sndSomersault = Clip("somersault");
        controller.speed = 10;
        gameManager.playerController = controller;
        var playerShadow = Obj("PlayerShadow");
        playerShadow.AddComponent<SpriteRenderer>();
        playerShadow.AddComponent<PlayerShadow>().player = player.transform;

        var sounds = Obj("SoundManager").AddComponent<SoundManager>();
        Sound(sounds.gameObject);
        sounds.sndGoalhit = Clip("goal");
        sounds.sndGoalMiss = Clip("miss");

        var balls = Obj("BallManager").AddComponent<BallManagerScript>();
        balls.topThrower = Thrower("TopThrower");
        balls.bottomThrower = Thrower("BottomThrower");
        balls.spawnUp = Obj("SpawnUp").transform;
        balls.spawnUp.position = new Vector3(14, 4, 0);
        balls.spawnDown = Obj("SpawnDown").transform;
        balls.spawnDown.position = new Vector3(14, -2, 0);
        balls.angleUpMin = 160;
        balls.angleUpMax = 167;
        balls.angleDownMin = 140;
        balls.angleDownMax = 150;
        // All four speed bounds share the value 8, so each minimum equals its maximum.
        balls.speedMinTop = balls.speedMaxTop = balls.speedMinBottom = balls.speedMaxBottom = 8;
        balls.ball = BallPrefab();

        // Runs last, after the rest of the scene exists. TryController is read at build time, so
        // it must be set before the game scene loads, as Kiosk.Start does.
        if (TryController != null) Trial(TryController);
    }

    static ScoreDigit Digit(string name, Transform parent)
    {
        var digit = Obj(name, parent).AddComponent<ScoreDigit>();
        digit.image = digit.gameObject.AddComponent<Image>();
        digit.digits = Enumerable.Range(0, 10).Select(i => Sprite("digit_" + i)).ToArray();
        digit.SetDigit(0);
        return digit;
    }

    static Thrower Thrower(string name)
    {
        var thrower = Obj(name).AddComponent<Thrower>();
        thrower.handsUpGameObject = Obj(name + "HandsUp", thrower.transform);
        thrower.handsDownGameObject = Obj(name + "HandsDown", thrower.transform);
        return thrower;
    }

    static GameObject BallPrefab()
    {
        var shadow = Host.Prefab("BallShadow");
        shadow.AddComponent<SpriteRenderer>().sprite = Sprite("ballshadow");
        shadow.AddComponent<FadeObjectInOut>();
        var ball = Host.Prefab("Ball");
        ball.AddComponent<SpriteRenderer>().sprite = Sprite("ball");
        // Gravity scale 0 keeps Physics2D.Simulate from pulling the ball down. With only a plain
        // Collider2D, it never lands on a box.
        ball.AddComponent<Rigidbody2D>().gravityScale = 0;
        ball.AddComponent<Collider2D>();
        Sound(ball);
        ball.AddComponent<FadeObjectInOut>();
        ball.AddComponent<throwBall>();
        ball.AddComponent<BallShadow>().shadowPrefab = shadow;
        // ShootBall is what Kiosk's hit command looks for to find the ball.
        ball.AddComponent<ShootBall>().sndBallhit = Clip("kick");
        return ball;
    }

    // A second body carrying one of the alternative controllers.
    static void Trial(string controllerName)
    {
        var trial = Obj("Trial" + controllerName);
        // Centred at y = -12 with a 2-high box, the trial rests on the ground like the player, 4
        // units to its right.
        trial.transform.position = new Vector3(-4, -12, 0);
        var trialBody = trial.AddComponent<Rigidbody2D>();
        // With gravity scale 2 it gains about 0.33 units per second of downward speed each frame
        // (2 × 9.81 / 60). Mass 10 makes AddForce change its velocity a tenth as much as the
        // player's for the same force.
        trialBody.mass = 10;
        trialBody.gravityScale = 2;
        Box(trial, 2, 2);
        var body = Obj("TrialBody", trial.transform);
        body.AddComponent<Animator>();
        // The type name is looked up in the assembly named Game, and Type.GetType gives null for
        // an unknown name.
        var controller = trial.AddComponent(Type.GetType(controllerName + ", Game"));
        // Every controller tried needs a public field named playerObject; without one, GetField
        // gives null and this call throws NullReferenceException.
        controller.GetType().GetField("playerObject").SetValue(controller, body);
        if (controller is PhysicsScript)
        {
            var ground = Obj("GroundCheck", trial.transform);
            ground.transform.position = new Vector3(-4, -13, 0);
            // A trigger 1 by 0.2 centred at y = -13 spans -13.1 to -12.9 and overlaps the ground's
            // top edge. Physics2D.Simulate therefore sends its object OnTriggerEnter2D on the
            // first step and OnTriggerStay2D after that.
            Box(ground, 1, 0.2f).isTrigger = true;
            ground.AddComponent<GroundCheck>();
        }
    }

    static void Highscore()
    {
        var demo = Obj("HighscoreExample").AddComponent<HighscoreExample>();
        demo.AddHighscoreButton = Button("Add", null);
        demo.LoadHighscoreButton = Button("Load", null);
        demo.ClearHighscoreButton = Button("Clear", null);
        demo.HighscoreList = Label("List", "");
    }

    static void GameStatus()
    {
        var demo = Obj("GameStatusExample").AddComponent<GameStatusExample>();
        demo.GameIsReadyButton = Button("Ready", null);
        demo.GameHasFinishedButton = Button("Finish", null);
        demo.StatusText = Label("Status", "");
    }
}
