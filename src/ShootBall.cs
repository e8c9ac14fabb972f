/*
 * Decides a ball's fate on contact. The first touch by a Player-tagged object kicks it right, a
 * goal after that scores, and misses or other contacts fade and destroy it. Once an outcome
 * starts, ignoreCollision makes later contacts do nothing except an immediate destroy on an
 * out-tagged object. It works with throwBall, BallShadow and FadeObjectInOut on the same object.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ShootBall : MonoBehaviour
{
    bool hitByPlayer = false;
    bool ignoreCollision = false;
    bool destroyingBall = false;

    public bool debugAutoReturnBall;
    bool didAutoReturnBall = false;

    public AudioClip sndBallhit;

    GameObject[] playerFeet;

    void Start()
    {
        // Only feet present when the ball starts are collected for IgnorePlayerCollider.
        playerFeet = GameObject.FindGameObjectsWithTag("foot");
    }

    bool IsAutoReturnBall()
    {
        return debugAutoReturnBall && Application.isEditor;
    }

    void OnCollisionEnter2D(Collision2D playerCollision)
    {
        if(ignoreCollision)
        {
            if(playerCollision.gameObject.tag == "out")
            {
                Destroy(gameObject);
            }

            return;
        }
   
        if (playerCollision.gameObject.tag == "Player" && !hitByPlayer)
        {
            GetComponent<AudioSource>().PlayOneShot(sndBallhit);
            hitByPlayer = true;
            GetComponent<BallShadow>().lockToEnd = true;
            KickBall();
        }
        else if (playerCollision.gameObject.tag == "goal" && hitByPlayer)
        {
            DoGoal();
        }
        else if (playerCollision.gameObject.tag == "goalmiss")
        {
            ignoreCollision = true;
            SoundManager.goalMiss();
            DestroyBall();
        }
        else if (playerCollision.gameObject.tag == "out")
        {
            // In the editor with debugAutoReturnBall on, the first out contact acts like a player
            // kick instead of ending the ball.
            if (IsAutoReturnBall() && !didAutoReturnBall)
            {
                AutoReturnBall();
            }
            else
            {
                ignoreCollision = true;
                Destroy(gameObject);
            }
        }
        else
        {
            // This catches any other tag, including a goal before the player touched the ball and
            // a second Player contact.
            ignoreCollision = true;
            DestroyBall();
        }
    }

    void IgnorePlayerCollider(bool ignore)
    {
        foreach(GameObject foot in playerFeet)
        {
            Physics2D.IgnoreCollision(GetComponent<Collider2D>(), foot.GetComponent<Collider2D>(), ignore);
        }
    }

    void KickBall()
    {
        // Stopping throwBall's scripted movement hands the ball to physics, and ignoring the feet
        // keeps it from being kicked again.
        gameObject.GetComponent<throwBall>().isThrowing = false;
        gameObject.GetComponent<throwBall>().IgnoreNet(false);
        gameObject.GetComponent<Rigidbody2D>().AddForce(Vector2.right * 5000);
        IgnorePlayerCollider(true);
    }

    void AutoReturnBall()
    {
        didAutoReturnBall = true;
        GetComponent<AudioSource>().PlayOneShot(sndBallhit);
        hitByPlayer = true;
        GetComponent<BallShadow>().lockToEnd = true;
        KickBall();
    }

    void OnTriggerEnter2D(Collider2D other) 
    {
        if (ignoreCollision)
        {
            return;
        }

        if (other.gameObject.tag == "goal" && hitByPlayer)
        {
            DoGoal();
        }
    }

    void DoGoal()
    {
        ignoreCollision = true;

        // After time runs out a goal still ends the ball, but it neither sounds nor scores.
        if(!TimeManagerScript.timeFinish)
        {
            SoundManager.goalHit();

            Debug.Log("#################ShootBall_GOAAAAAAAAAAAAAAAL!!!!#####################");
            ScoreManagerScript.increaseScore();
        }

        DestroyBall();
    }

    void DestroyBall()
    {
        // The flag keeps repeated calls from restarting the two-second fade; the higher gravity
        // makes the ball drop while it fades.
        if(destroyingBall)
        {
            return;
        }

        destroyingBall = true;
        GetComponent<Rigidbody2D>().gravityScale = 2f;
        Destroy(gameObject, 2f);
        GetComponent<FadeObjectInOut>().FadeOut(2f);
        GetComponent<BallShadow>().FadeOut(2f);
    }
}
