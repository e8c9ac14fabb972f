/*
 * Controls a player's jump and somersault by writing the Rigidbody2D velocity directly, and drives
 * the Animator on playerObject and the jump sounds. A Jump press on the ground starts rising, and
 * releasing during that jump plays the somersault once. checkPlayerInAir lands the player once the
 * body is back at or below the jump's start height. The four state methods set the Animator's
 * phase flags for outside callers.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    public float speed = 1;
    Rigidbody2D rb2d;
    bool isButtonDown = false;
    bool playerAir = false;
    bool summersaultDone = false;
    float jumpStartY;
    public GameObject playerObject;
    Animator anim;
    GameObject cPlayerScript;
    //Sounds
    public AudioClip sndJump;
    public AudioClip sndSomersault;
    AudioSource audioSource;
    bool setupDone;

    void Start()
    {
        setup();
    }

    /// <summary>
    /// Guarded by setupDone so it runs once whether Start, introState or gameState comes first;
    /// lostState and wonState skip it and need it to have run.
    /// </summary>
    void setup()
    {
        if (setupDone)
        {
            return;
        }

        setupDone = true;

        audioSource = GetComponent<AudioSource>();
        jumpStartY = gameObject.transform.position.y;
        rb2d = gameObject.GetComponent<Rigidbody2D>();
        anim = playerObject.GetComponent<Animator>();
    }

    public void introState()
    {
        setup();

        anim.SetBool("isIntro", true);
    }

    public void gameState()
    {
        setup();

        anim.SetBool("isIntro", false);
        anim.SetBool("isGameRunning", true);
    }

    public void lostState()
    {
        anim.SetBool("hasLost", true);
        anim.SetBool("isGameRunning", false);
    }

    public void wonState()
    {
        anim.SetBool("hasWon", true);
        anim.SetBool("isGameRunning", false);
    }

    // Update is called once per frame
    void Update()
    {
        if (!GameManagerScript.isGameRunning())
        {
            // Dropping the held flag lets checkPlayerInAir still land the player while play is
            // stopped.
            isButtonDown = false;
            checkPlayerInAir();
            return;
        }

        if (Input.GetButtonDown("Jump") && playerAir==false)
        {
            playerAir=true;
            jumpStartY = gameObject.transform.position.y;
            isButtonDown = true;
            anim.SetBool("PlayerAir", playerAir);

            audioSource.PlayOneShot(sndJump);
        }

        if (Input.GetButtonUp("Jump") && summersaultDone==false && playerAir==true)
        {
            isButtonDown = false;

            anim.SetTrigger("Shoot");

            audioSource.PlayOneShot(sndSomersault);

            summersaultDone=true;
        }

        checkPlayerInAir();
    }

    void checkPlayerInAir()
    {
        if (playerAir && !isButtonDown)
        {
            if (gameObject.transform.position.y <=jumpStartY)
            {
                playerAir = false;
                summersaultDone = false;
                anim.SetBool("PlayerAir", playerAir);
            }
        }
    }

    void FixedUpdate()
    {
        if (!GameManagerScript.isGameRunning())
        {
            return;
        }

        // With speed 1 the body rises at 1 unit per second while held below y = -10 and otherwise
        // sinks at 0.5, with horizontal velocity zeroed; above -10 a held button leaves velocity
        // untouched.
        if (isButtonDown)
        {
            if (gameObject.transform.position.y < -10)
            {
                rb2d.velocity = new Vector3(0, speed, 0);
            }
        }
        else
        {
            rb2d.velocity = new Vector3(0, -1 * speed / 2, 0);
        }
    }
}
