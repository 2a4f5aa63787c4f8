/*
 * Runs a boss that strafes sideways and fires three-shot spreads. Each frame Update checks two
 * timers against Time.time. When attackInterval seconds have passed since lastAttack, it sets the
 * animator's Fire trigger and calls ThreeWayAttack. When the random moveDuration has passed since
 * lastRest, it rerolls that duration and gives the Rigidbody2D a new horizontal velocity. Both
 * timers start at zero, so with default settings the first volley comes just after three seconds.
 */
using System.Collections.Generic;
using UnityEngine;

public class AquamentusControl : MonoBehaviour
{
    public float moveDurationMin = 1;
    public float moveDurationMax = 2;
    public float attackInterval = 3;

    [SerializeField] private float minimumX = 73f;
    [SerializeField] private float maximumX = 74.5f;
    [SerializeField] private float aquamentusProjectileSpeed = 2f;
    [SerializeField] private float aquamentusSpeed = 1f;

    private float lastRest;
    private float lastAttack;
    private float moveDuration;
    private float restDuration;
    private bool movingLeft;
    private Rigidbody2D rb;
    private Animator anim;

    [SerializeField] private GameObject aquamentusProjectile;
    [SerializeField] private GameObject target;

    public bool canMove = true;

    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        anim = GetComponent<Animator>();
        moveDuration = Random.Range(moveDurationMin, moveDurationMax);
    }

    // Update is called once per frame
    void Update()
    {
        if (Time.time - lastAttack > attackInterval)
        {
            anim.SetTrigger("Fire");

            lastAttack = Time.time;
            ThreeWayAttack();
        }
        
        if (Time.time - lastRest > moveDuration)
        {
            moveDuration = Random.Range(moveDurationMin, moveDurationMax);
            lastRest = Time.time;
            
            // Outside the band the boss is sent back toward it without touching movingLeft; for
            // example, at x = 72.8 it heads right. Inside [73, 74.5] it switches direction on each
            // reroll.
            if (transform.position.x < minimumX)
            {
                rb.velocity = Vector2.right * aquamentusSpeed;
            }
            else if (transform.position.x > maximumX)
            {
                rb.velocity = Vector2.left * aquamentusSpeed;
            }
            else if (movingLeft)
            {
                movingLeft = false;
                rb.velocity = Vector2.right * aquamentusSpeed;
            }
            else
            {
                movingLeft = true;
                rb.velocity = Vector2.left * aquamentusSpeed;
            }
        }
    }

    public void ThreeWayAttack()
    {
        Vector2 pos = target.transform.position;
        List<GameObject> objects = new List<GameObject>();

        for (int i = 0; i < 3; i++)
        {
            objects.Add(Instantiate(aquamentusProjectile,
                transform.position, Quaternion.identity));
        }

        // All three shots spawn at the boss and differ only in aim. This one goes straight at the
        // target position captured above.
        objects[0].GetComponent<Rigidbody2D>().velocity =
            (pos - (Vector2)transform.position).normalized * aquamentusProjectileSpeed;
        // Example: with the boss at (74, 0) and the target at (70, 0), the first shot gets (-2,
        // 0). This one aims at (70, 3), so (-4, 3) normalizes to (-0.8, 0.6), and times 2 gives
        // (-1.6, 1.2).
        objects[1].GetComponent<Rigidbody2D>().velocity =
            (new Vector2(pos.x, pos.y + 3) - (Vector2)transform.position).normalized * aquamentusProjectileSpeed;
        objects[2].GetComponent<Rigidbody2D>().velocity =
            (new Vector2(pos.x, pos.y - 3) - (Vector2)transform.position).normalized * aquamentusProjectileSpeed;
    }
}
