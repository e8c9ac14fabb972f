/*
 * Runs a round in stages. It waits for network clients and, when configured, the game-status
 * server. It then plays a numbered countdown and ticks the round timer. At zero it shows the
 * result banners and loads the following scenes. Update checks each stage in order and returns
 * early until the previous stage is met. The countdown, end screens and scene loads run as chained
 * coroutines, and the static timeFinish flag marks the round end for other scripts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class TimeManagerScript : MonoBehaviour
{
    public float countDownTime = 10f;
    public float debugCountDownTime;
    public Text countDownText;
    private int countDownInt;
    private int roundTime;

    public float time = 30f;
    public Text timeText;
    private bool isRunning;

    public GameObject[] countDownNumbers;
    private int activateNext = 4;
    public float waitingTime = 1f;
    private bool spin = true;
    /// <summary>
    /// This is the index of the number now shown. It counts from 5 down to -1, so countDownNumbers
    /// needs at least six elements, and elements 5 through 0 each show for one second.
    /// </summary>
    private int currentIndex= 5;
    private bool StartCounting;
    private bool isCountDownRunning;

    public GameObject bannerForWinning;
    public GameObject bannerForLoosing;
    public GameObject bannerForWinningAgainstYourOpponent;
    public GameObject winning;
    public GameObject loosing;
    public GameObject draw;
    public Text yourScore;
    public Text opponentScore;
    public GameObject opponentScorePrefix;

    public GameObject singlePlayerBackGround;
    public GameObject doublePlayerBackGround;

    private static TimeManagerScript instance = null;

    /// <summary>
    /// The field is static, so it outlives scene loads, and Start resets it each round.
    /// </summary>
    public static bool timeFinish;

    public GameObject waitingBanner;
    public GameObject waitingBannerServer;
    public GameObject[] networkClients;
    private bool clientConnected;

    private bool gameStatusServerIsReady;
    private bool gameStatusServerIsReadyChecked;
    private bool checkIfGameStatusServerIsReady;

    public AudioClip sndCountdown;
    private bool isCountDownSoundPlaying = false;
    private bool isCountdownOver;
    private bool isCountdownStarting = false;
    private bool isCountdownReady = false;
    public DisplayAnimationController displayAnimationController;

    private int lastScore;
    private int lastOpponentScore;

    // Use this for initialization
    void Start()
    {
        setup();

        timeFinish = false;

        waitingBanner.SetActive(true);

        if (Application.isEditor)
        {
            countDownTime = debugCountDownTime;
        }

        GameManagerScript.gameRunning(false);

        if (IniManager.singleplayer())
        {
            doublePlayerBackGround.SetActive(false);
            singlePlayerBackGround.SetActive(true);
            // Single player needs no opponent, so the connection wait is skipped.
            clientConnected = true;
            waitingBanner.SetActive(false);
        }
        else
        {
            singlePlayerBackGround.SetActive(false);
            doublePlayerBackGround.SetActive(true);
            opponentScorePrefix.SetActive(true);
        }

        if (!IniManager.usegamestatus())
        {
            // Without the game-status service, the server wait is treated as already met.
            gameStatusServerIsReady = true;
            waitingBannerServer.SetActive(false);
        }

    }

    // Update is called once per frame
    void Update()
    {
        // Each stage returns early, so later stages run only once the earlier ones pass.
        if (!clientConnected)
        {
            connectionCheck();
            return;
        }

        if (!gameStatusServerIsReady)
        {
            gameStatusCheck();
            return;
        }

        if (!gameStatusServerIsReadyChecked)
        {
            gameStatusServerIsReadyChecked = true;
            waitingBannerServer.SetActive(false);
        }

        if (!spin && waitingTime > 0)
        {
            waitingTime--;
        }

        if (!isCountdownOver)
        {
            // The loop coroutine starts once here and reschedules itself each second until the
            // countdown ends.
            if (!isCountdownStarting)
            {
                isCountdownStarting = true;
                StartCoroutine(countdownLoop());
            }
            if (isCountdownReady)
            {
                countDown();
            }
        }

        // The game is marked running only when the countdown passes index 0, so the timer waits
        // until then.
        if (!GameManagerScript.isGameRunning())
        {
            return;
        }

        // Timer runs only when time was positive before the subtraction. The frame that drops it
        // to zero or below therefore calls GameOver once.
        if (time > 0)
        {
            time -= Time.deltaTime;
            Timer();
        }
    }

    private void setup()
    {
        spin = true;
        isRunning = false;
        for (int i = 0; i < countDownNumbers.Length; i++)
        {
            countDownNumbers[i].SetActive(false);
        }
        // Scales the value by 1000, so 1 becomes 1000; Update subtracts one per frame.
        waitingTime = waitingTime * 1000;
    }

    IEnumerator StartCountdown()
    {
        yield return new WaitForSeconds(2f);
        isCountdownReady = true;
    }

    private void connectionCheck()
    {
        networkClients = GameObject.FindGameObjectsWithTag("NetworkClient");

        // The connection counts as made once two or more objects tagged NetworkClient exist. Until
        // then the search repeats every frame.
        if (networkClients.Length > 1)
        {
            clientConnected = true;
        }

        if (clientConnected)
        {
            waitingBanner.SetActive(false);
        }

    }

    private void gameStatusCheck()
    {

        if (checkIfGameStatusServerIsReady)
        {
            return;
        }

        waitingBannerServer.SetActive(true);

        // Until the client is connected, the banner stays up and the check repeats. After that the
        // flag makes the GameIsReady request happen once, and its callback sets readiness.
        if (!GameStatusManager.isConnectedToServer())
        {
            return;
        }

        checkIfGameStatusServerIsReady = true;

        GameStatusManager.GameIsReady(serverResponedThatGameIsReady);

    }

    private void serverResponedThatGameIsReady()
    {
        gameStatusServerIsReady = true;
    }

    IEnumerator WaitForTheNextNumber()
    {
        yield return new WaitForSeconds(1f);
    }

    private void countDown()
    {
        if (!isCountDownRunning)
        {
            isCountDownRunning = true;
            StartCoroutine(countdownLoop());
        }

        if (currentIndex < countDownNumbers.Length && currentIndex >= 0)
        {
            
        }
    }

    /// <summary>
    /// Shows the current number for one second, hides it, then steps down. Starting from 5, after
    /// index 0 is hidden currentIndex becomes -1, the game is marked running, and no further
    /// iteration is scheduled.
    /// </summary>
    IEnumerator countdownLoop()
    {
        countDownNumbers[currentIndex].SetActive(true);
        yield return new WaitForSeconds(1);
        countDownNumbers[currentIndex].SetActive(false);
        playCountDownSound();
        if (currentIndex >= 0)
        {
            currentIndex--;
        }

        if (currentIndex < 0)
        {
            GameManagerScript.gameRunning(true);
            isCountdownOver = true;
        }

        if (!isCountdownOver)
        {
            StartCoroutine(countdownLoop());  
        }


    }

    void playCountDownSound()
    {
        // The clip plays at most once: the flag is never cleared, and nothing plays once the index
        // reaches 0. The first call comes with index 5, so it plays there.
        if(currentIndex <= 0)
        {
            return;
        }
        if (isCountDownSoundPlaying)
        {
            return;
        }
        isCountDownSoundPlaying = true;
        GetComponent<AudioSource>().PlayOneShot(sndCountdown);
    }

    // Time
    void Timer()
    {
        // Rounds to whole seconds for display, so 29.6 shows 30.
        roundTime = Mathf.RoundToInt(time);
        timeText.text = roundTime.ToString();

        if (time <= 0)
        {
            GameOver();
        }

    }

    private void GameOver()
    {
        timeFinish = true;
        GameManagerScript.gameRunning(false);
        GameStatusManager.GameIsFinished();
        lastScore = ScoreManagerScript.getScore();
        lastOpponentScore = ScoreManagerScript.getOpponentScore();
        // This banner depends only on whether this player scored above zero, not on the opponent's
        // score.
        if (lastScore > 0)
        {
            bannerForWinning.SetActive(true);
            displayAnimationController.SetTriggerSuccess();
            GameManagerScript.playerWon();
        }
        else
        {
            bannerForLoosing.SetActive(true);
            displayAnimationController.SetTriggerFail();
            GameManagerScript.playerLost();
        }
        

        countDownText.GetComponent<Text>().enabled = false;
        HighscoreManager.sendScoreToServer();
        StartCoroutine(ContinueToNextView());
    }

    IEnumerator ContinueToNextView()
    {
        // The duration is read from config in whole seconds, with a default of 5. int.Parse throws
        // on a value that is not an integer.
        yield return new WaitForSeconds(int.Parse(IniManager.getValue("Game", "winlosescreen_duration", "5")));
        bannerForWinning.SetActive(false);
        bannerForLoosing.SetActive(false);

        // Without highscores, the flow returns to build index 0 and skips the comparison screen.
        if (!IniManager.usehighscore())
        {
            SceneManager.LoadScene(0);
            yield break;

        }

        bannerForWinningAgainstYourOpponent.SetActive(true);
        // The three comparisons are exclusive, so exactly one of draw, winning or loosing ends up
        // active.
        if (lastScore > lastOpponentScore)
        {
            draw.SetActive(false);
            winning.SetActive(true);
            loosing.SetActive(false);
        }
        if (lastScore < lastOpponentScore)
        {
            draw.SetActive(false);
            winning.SetActive(false);
            loosing.SetActive(true);
        }
        if (lastScore == lastOpponentScore)
        {
            draw.SetActive(true);
            winning.SetActive(false);
            loosing.SetActive(false);
        }
        yourScore.text = lastScore.ToString();
        opponentScore.text =lastOpponentScore.ToString();
        StartCoroutine(ContinueToNextScene());
    }

    IEnumerator ContinueToNextScene()
    {
        yield return new WaitForSeconds(int.Parse(IniManager.getValue("Game", "endscreen_duration", "5")));
        // After the configured end-screen time, this loads the next scene in build order.
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
    }
}
