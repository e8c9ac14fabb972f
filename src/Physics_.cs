using UnityEngine;

public class Physics_ : MonoBehaviour {


    public float jumpPower = 250;
    Rigidbody2D rb2d;
    public float speed = 1;
    bool isButtonDown = false;
    bool playerAir = false;
    bool playerjump = false;
    public bool grounded = false;
    float jumpStartY;
    public GameObject playerObject;
    private Animator anim;
    private GameObject cPlayerScript;
    private bool isGrounded = true;

    // Use this for initialization
    void Start () {
        rb2d = gameObject.GetComponent<Rigidbody2D> ();
        anim = playerObject.GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update () {
        if ( ! GameManagerScript.isGameRunning()) {
            return;
        }
        
        anim.SetBool("PlayerAir", playerAir);
        anim.SetBool("PlayerJump", playerjump);

        // Counts as grounded while within 1.5 units above the last jump start and not rising, not on
        // contact; from y = -3 a new jump is allowed once it falls back below -1.5.
        if(gameObject.transform.position.y <= jumpStartY+1.5f && rb2d.velocity.y <= 0){
            isGrounded = true;
        } else {
            isGrounded = false;
        }
        anim.SetBool("isGrounded",isGrounded);

        if (Input.GetButtonDown ("Jump")) {
            playerAir = false;
            
            if (isGrounded == true) {
                // player has been grounded long enough, start jump
                Debug.Log("initial jump pressed");
                jumpStartY =  gameObject.transform.position.y;
                isButtonDown = true;
                anim.SetTrigger ("Jump");
                // The first push is 10 times the per-step hold force: 1 × 250 × 10 = 2500 with
                // defaults.
                rb2d.AddForce (Vector2.up * speed * jumpPower * 10);
            } else {
                // player still in the air, no double jumps.
                Debug.Log("cant jump again, still in the air!");
            }
            
        }
        if (Input.GetButtonUp ("Jump")) {
            Debug.Log("NO!");
            
            // Releasing ends the extra lift and moves the animator to the air state.
            isButtonDown = false;
            playerAir = true;
            anim.SetTrigger("Shoot");
        }

    }

    void FixedUpdate () {
        if (isButtonDown) {
            if (gameObject.transform.position.y < 0) {
                // While held, adds 250 per physics step but only below y = 0, so a longer hold
                // means a higher jump up to that height.
                rb2d.AddForce (Vector2.up * speed * jumpPower);
            }
        }
    }
}
