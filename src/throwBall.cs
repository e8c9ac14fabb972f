/*
 * Moves a thrown ball by script rather than physics. enableThrow sets direction, speed and
 * starting scale, then after an optional delay turns on throwing and the Rigidbody2D simulation.
 * While throwing, Update moves the ball along the angle at speed units per second, spins it and
 * scales it toward scaleTarget. ShootBall clears isThrowing on a kick, which stops this movement.
 */
using UnityEngine;

public class throwBall : MonoBehaviour
{
    public float scaleTarget = 2.5f;
    public float scaleStartUpper = 1;
    public float scaleStartLower = 4;
    public float scaleUpRate = 0.01f;
    public float scaleDownRate = 0.015f;
    public float ballRotateRate = 4;

    int speedleft = 0;
    int speedUp = 0;
    public GameObject spawnUp;
    public GameObject spawnDown;

    float angle = 0;
    float speed = 0;
    public bool isThrowing = false;
    float scale = 0;
    bool scaleUp = false;

    Rigidbody2D rb2D;

    Collider2D netCollider;

    // Use this for initialization
    void Start()
    {
        rb2D = GetComponent<Rigidbody2D>();
        // The body is not simulated until the throw starts, so physics does not move the waiting
        // ball, and the net is ignored until IgnoreNet(false).
        rb2D.simulated = isThrowing;
        netCollider = GameObject.FindGameObjectWithTag("net").GetComponent<Collider2D>();
        IgnoreNet(true);
    }

    public void IgnoreNet(bool ignore)
    {
        if(netCollider)
        {
            Physics2D.IgnoreCollision(GetComponent<Collider2D>(), netCollider, ignore);
        }
    }

    void Awake()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (!isThrowing)
            return;
        Rigidbody2D rb = GetComponent<Rigidbody2D>();

        // Scale changes per frame, not per second: a rising ball goes 1 to 2.5 by 0.01 in 150
        // frames, a shrinking one 4 to 2.5 by 0.015 in 100, stopping once it reaches or passes the
        // target.
        if (scaleUp)
        {
            if (scale < scaleTarget)
            {
                scale += scaleUpRate;
            }
        }
        else
        {
            if (scale > scaleTarget)
            {
                scale -= scaleDownRate;
            }
        }
        Vector3 vectorAngel = DegreeToVector2(angle, speed);
        transform.localScale = new Vector3(scale, scale, scale);
        transform.Rotate(ballRotateRate, ballRotateRate, ballRotateRate);
        transform.position = transform.position + (vectorAngel * Time.deltaTime);
    }

    public void enableThrow(float newAngle, float newSpeed, bool shouldScaleUp, float delay = 0)
    {
        angle = newAngle;
        speed = newSpeed;

        if(shouldScaleUp)
        {
            scale = scaleStartUpper;
        }
        else
        {
            scale = scaleStartLower;
        }

        transform.localScale = new Vector3(scale, scale, scale);
        scaleUp = shouldScaleUp;

        // The starting scale shows at once, while movement waits for the delay in seconds.
        Invoke("enableThrow2", delay);
    }

    void enableThrow2()
    {
        isThrowing = true;
        rb2D.simulated = isThrowing;
    }

    static public Vector2 RadianToVector2(float radian)
    {
        return new Vector2(Mathf.Cos(radian), Mathf.Sin(radian));
    }

    static public Vector2 RadianToVector2(float radian, float length)
    {
        return RadianToVector2(radian) * length;
    }

    static public Vector2 DegreeToVector2(float degree)
    {
        return RadianToVector2(degree * Mathf.Deg2Rad);
    }

    /// <summary>
    /// For example, 90 degrees with length 3 gives about (0, 3).
    /// </summary>
    static public Vector2 DegreeToVector2(float degree, float length)
    {
        return RadianToVector2(degree * Mathf.Deg2Rad) * length;
    }
}
