/*
 * Drives a 2D body's jump from the Jump button while the game runs and mirrors its state into the
 * Animator on playerObject. Update decides whether the body counts as grounded. A press then
 * starts a jump with one large upward force, and a release clears the held flag and fires Shoot.
 * While the button stays held, FixedUpdate adds a smaller upward force each physics step below
 * height zero.
 */
using UnityEngine;

public class PhysicsS : MonoBehaviour
{
    public float jumpPower = 250;
    public float speed = 1;
    Rigidbody2D rb2d;
    bool isButtonDown = false;
    bool isGrounded = true;
    bool playerAir = false;
    bool playerjump = false;
    public bool grounded;
    private float jumpStartY;
    public GameObject playerObject;
    Animator anim;
    GameObject cPlayerScript;

    // Use this for initialization
    void Start()
    {
        rb2d = gameObject.GetComponent<Rigidbody2D>();
        anim = playerObject.GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update()
    {
       
       if (!GameManagerScript.isGameRunning())
        {
            return;
        }

        // These are pushed before the input checks below, so the Animator sees the values left by
        // the previous frame.
        anim.SetBool("PlayerAir", playerAir);
        anim.SetBool("PlayerJump", playerjump);

        // A jump counts as grounded while the body stays within 1.5 units above the height where
        // the last jump started and is not rising.
        if (gameObject.transform.position.y <= jumpStartY + 1.5f && rb2d.velocity.y <= 0)
        {
            isGrounded = true;
        }
        else
        {
            isGrounded = false;
        }

        anim.SetBool("isGrounded", isGrounded);
    
        if (Input.GetButtonDown("Jump"))
        {
            playerAir = false;

            if (isGrounded)
            {
                jumpStartY = gameObject.transform.position.y;
                isButtonDown = true;
                anim.SetTrigger("Jump");
                // With the defaults, 1 * 250 * 10 gives an initial push of 2500 along +y.
                rb2d.AddForce(Vector2.up * speed * jumpPower * 10);
            } else
            {
                Debug.Log("cant jump again, still in the air!");
            }
        }

        if (Input.GetButtonUp("Jump"))
        {
            isButtonDown = false;
            playerAir = true;
            anim.SetTrigger("Shoot");
        }
    }

    void FixedUpdate()
    {
      if (isButtonDown)
        {
            if (gameObject.transform.position.y < 0)
            {
                rb2d.AddForce(Vector2.up * speed * jumpPower);
            }
        }
    }
}
