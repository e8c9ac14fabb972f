/*
 * Jump logic for a 2D body tied to the Jump button, with the resulting state fed to the Animator
 * on playerObject. A press while grounded stores the start height, marks the button held and
 * applies a burst of speed * jumpPower * 10 upward. While the button stays held, FixedUpdate adds
 * speed * jumpPower per physics step, but only below y = 0. Releasing clears the held flag, sets
 * playerAir and fires the Shoot trigger.
 */
using UnityEngine;

public class PhysicsScript : MonoBehaviour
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
       
       // Returning here also leaves the Animator parameters at their last values while the game is
       // not running.
       if (!GameManagerScript.isGameRunning())
        {
            return;
        }

        anim.SetBool("PlayerAir", playerAir);
        anim.SetBool("PlayerJump", playerjump);

        // Grounded means not rising and no more than 1.5 units above the start height of the last jump;
        // jumpStartY is only set on a jump, so it begins at zero.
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
                Debug.Log("initial jump pressed");
                jumpStartY = gameObject.transform.position.y;
                isButtonDown = true;
                anim.SetTrigger("Jump");
                rb2d.AddForce(Vector2.up * speed * jumpPower * 10);
            } else
            {
                Debug.Log("cant jump again, still in the air!");
            }
        }

        if (Input.GetButtonUp("Jump"))
        {
            Debug.Log("NO!");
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
                // With the defaults this adds 250 per physics step on top of the 2500 burst.
                rb2d.AddForce(Vector2.up * speed * jumpPower);
            }
        }
    }
}
