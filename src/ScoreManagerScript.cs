/*
 * Keeps the local score in a static field and shows it on two ScoreDigit sprites, with the
 * networked opponent's score as text. increaseScore, called from outside and by the Up Arrow key,
 * raises the score and redraws it through the last started instance. In multiplayer it also pushes
 * the value to the local NetworkPlayerObjectData among NetworkClient-tagged objects.
 * getOpponentScore and Update read the opponent's value from the non-local clients.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreManagerScript : MonoBehaviour
{
    public static int score;
    public Text opponentScoreText;
    public ScoreDigit scoreDigit1;
    public ScoreDigit scoreDigit2;

    static int yourScore;
    static int clientScore;

    public ScoreDigit singlePlayerScoreDigit1;
    public ScoreDigit singlePlayerScoreDigit2;

    static ScoreManagerScript instance = null;

    // Use this for initialization
    void Start()
    {
        // Static calls such as increaseScore use this reference, so they need a started instance;
        // each Start resets score to 0.
        instance = this;
        score = 0;
    }

    // Update is called once per frame
    void Update()
    {
       if (Input.GetKeyDown(KeyCode.UpArrow))
       {
            increaseScore();
       }

       GameObject[] networkClients = GameObject.FindGameObjectsWithTag("NetworkClient");

       if (networkClients != null)
       {
           foreach (GameObject g in networkClients)
            {
               // With several non-local clients, the last one found sets the text.
               if (!g.GetComponent<NetworkPlayerObjectData>().isThisTheLocalPlayer)
               {
                    opponentScoreText.text = g.GetComponent<NetworkPlayerObjectData>().score.ToString();
               }
           }
       }
    }

    public static int getScore()
    {
        return score;
    }

    public static int getOpponentScore()
    {
        GameObject[] networkClients = GameObject.FindGameObjectsWithTag("NetworkClient");

        if (networkClients != null)
        {
            foreach (GameObject g in networkClients)
            {
                // Returns the first non-local client's score, or 0 when none is found.
                if (!g.GetComponent<NetworkPlayerObjectData>().isThisTheLocalPlayer)
                {
                    return g.GetComponent<NetworkPlayerObjectData>().score;
                }
            }
        }
        return 0;
    }

    public static void increaseScore()
    {
        score = score+1;

        if (IniManager.singleplayer())
        {
            instance.SetScore(score);
        }
        else
        {
            GameObject[] networkClients = GameObject.FindGameObjectsWithTag("NetworkClient");

            if (networkClients != null)
            {
                foreach (GameObject g in networkClients)
                {
                    // Each client object marked local receives the new score, and the display is
                    // redrawn.
                    if (g.GetComponent<NetworkPlayerObjectData>().isThisTheLocalPlayer)
                    {
                        g.GetComponent<NetworkPlayerObjectData>().changeScore(score);
                            instance.SetScore(score);
                    }
                }
            }
            else
            {
                Debug.Log("no player objects found!");
            }
        }
    }

    void SetScore(int scoreNumber)
    {
        // Values are clamped to 0..99; digit1 holds the ones place and digit2 the tens, so 47
        // shows 7 and 4, and 5 shows 5 and 0.
        scoreNumber = Mathf.Max(0, Mathf.Min(scoreNumber, 99));

        if(scoreNumber < 10)
        {
            if (IniManager.singleplayer())
            {
                singlePlayerScoreDigit1.SetDigit(scoreNumber);
                singlePlayerScoreDigit2.SetDigit(0);
            }
            else
            {
                scoreDigit1.SetDigit(scoreNumber);
                scoreDigit2.SetDigit(0);
            }
        }
        else
        {
            string str = scoreNumber.ToString();

            if (IniManager.singleplayer())
            {
                singlePlayerScoreDigit1.SetDigit(System.Convert.ToInt32(str.Substring(1, 1)));
                singlePlayerScoreDigit2.SetDigit(System.Convert.ToInt32(str.Substring(0, 1)));
            }
            else
            {
                scoreDigit1.SetDigit(System.Convert.ToInt32(str.Substring(1, 1)));
                scoreDigit2.SetDigit(System.Convert.ToInt32(str.Substring(0, 1)));
            }
        }
    }
}
