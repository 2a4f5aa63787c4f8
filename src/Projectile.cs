/*
 * Damages and optionally stuns objects tagged targetTag on trigger contact, and removes itself on
 * hits or after a lifetime. Start points the Animator along the initial velocity, and Update
 * enforces dieAfterDelay. Trigger contact with the target or with a collider named "Tile_WALL"
 * marks a collision and, when dieOnHit is set, ends the projectile. HasCollided also reports solid
 * collisions.
 */
using UnityEngine;

public class Projectile : MonoBehaviour
{
    public float damage = 1;
    public string targetTag = "Enemy";
    public bool doesStun;
    public AudioClip stunSound;
    public bool dieOnHit = true;
    /// <summary>
    /// Zero means no time limit.
    /// </summary>
    public float dieAfterDelay = 0;
    public bool hasDieAnim = true;

    private bool hasCollided = false;
    private float startTime;
    /// <summary>
    /// This is cleared in Die, so triggers that arrive during a death animation do nothing.
    /// </summary>
    private bool isAlive = true;

    void Start() {
        startTime = Time.time;
        Animator anim = GetComponent<Animator>();
        Rigidbody2D rb = GetComponent<Rigidbody2D>();
        if (anim != null) {
            // The Rigidbody2D is read only when an Animator exists, using whatever velocity was
            // set before Start.
            anim.SetFloat("Horizontal", rb.velocity.x);
            anim.SetFloat("Vertical", rb.velocity.y);
        }
    }

    void Update() {
        // With dieAfterDelay 1.5 and a start time of 10.0, Die runs on the first frame after 11.5.
        bool shouldDie = dieAfterDelay != 0 && Time.time - startTime > dieAfterDelay;
        if (shouldDie) {
            Die();
        }
    }

    void OnTriggerEnter2D(Collider2D other) {
        if (!isAlive) { return; }
        // An empty targetTag turns off damage, stun and trigger-driven death altogether.
        if (targetTag != "" && other.CompareTag(targetTag)) {
            Health health = other.gameObject.GetComponent<Health>();
            if (health != null) {
                health.AlterHealth(-damage);
            }
            if (doesStun) {
                Movement movement = other.gameObject.GetComponent<Movement>();
                if (movement != null) {
                    // The stun runs as a coroutine on the target's Movement, so it continues after
                    // this projectile is gone. Stun ignores a target that is already stunned.
                    movement.StartCoroutine(movement.Stun(2.0f));
                    if (stunSound != null) {
                        AudioSource.PlayClipAtPoint(
                            stunSound,
                            Camera.main.transform.position
                        );
                    }
                }
            }
        }
        if (targetTag != "") {
            if (other.name == "Tile_WALL" || other.CompareTag(targetTag)) {
                hasCollided = true;
                if (dieOnHit) {
                    Die();
                }
            }
        }
    }

    /// <summary>
    /// Solid collisions only set the flag and never end the projectile.
    /// </summary>
    void OnCollisionEnter2D() {
       hasCollided = true;
    }

    public bool HasCollided() {
        return hasCollided;
    }

    void Die() {
        isAlive = false;
        if (hasDieAnim) {
           StartCoroutine(Utilities.DieAndDestroy(gameObject));
        } else {
          Destroy(gameObject);
        }
    }
}
