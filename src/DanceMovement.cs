using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// This component takes high-level input about where the entity wants to move and actually performs the movement.
// Enemy AI and player input should use this to move around in the world.
public class DanceMovement : MonoBehaviour
{
    public float speed = 1f;
    public Vector2 startFacing = Vector2.down;
    public Vector2 knockbackVector;
    public bool canMove = true;
    
    private Vector2 desiredMove;
    private Vector2 facing;
    private Rigidbody2D rb;
    private Animator anim;

    public delegate void MoveEvent();

    public static event MoveEvent Move;     // Invoked at the end of every DoMoveCycle

    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        anim = GetComponent<Animator>();
        SetFacing(startFacing);
    }

    /// <summary>
    /// The player steps on every beat and other entities step on every other beat; the tag must not
    /// change while enabled or unsubscribing will miss.
    /// </summary>
    void OnEnable()
    {
        if (CompareTag("Player")){
            Conductor.Beat += DoMoveCycle;
        }
        else{
            Conductor.EveryOtherBeat += DoMoveCycle;
        }
    }

    void OnDisable()
    {
        if (CompareTag("Player")){
            Conductor.Beat -= DoMoveCycle;
        }
        else{
            Conductor.EveryOtherBeat -= DoMoveCycle;
        }
    }

    /// <summary>
    /// Moves one step per call instead of per frame; the step is one unit in the chosen direction.
    /// </summary>
    public void DoMoveCycle(){
        // Check if rigidbody is not null
        if (rb == null){
            // A beat may arrive before Start has cached the Rigidbody, so it is fetched here if
            // needed.
            rb = GetComponent<Rigidbody2D>();
        }

        // Determine current velocity;
        Vector2 velocity;
        // Knockback overrides both stun and input.
        if (knockbackVector != Vector2.zero)
        {
            velocity = knockbackVector;
        }
        else if (!canMove)
        {
            velocity = Vector2.zero;
        }
        else
        {
            velocity = desiredMove * speed; // get speed if player wants to move and not currently being knocked back
        }

        // Check if animator is not null. If not, apply movement animations.
        if (anim != null){  
            anim.SetFloat("Horizontal", facing.x);
            anim.SetFloat("Vertical", facing.y);
            StartCoroutine(AnimateMovement());
        }

        // Check for a collision along the movement direction
        velocity = velocity.normalized;
        // Non-players are blocked by walls and the player; the player is blocked by walls and
        // enemies.
        LayerMask layerMask = LayerMask.GetMask("Wall", "Player");
        if (CompareTag("Player")){
            layerMask = LayerMask.GetMask("Wall", "Enemy", "FlyingEnemy");
        }
        RaycastHit2D hit = Physics2D.BoxCast(transform.position, new Vector2(0.5f,0.5f), 0, velocity, velocity.magnitude, layerMask);
        
        // If no collision (no hit), move to where we want to go
        // Otherwise, attack if possible
        if (hit.collider == null) {
            // Moves only when the 0.5 by 0.5 box sweep is clear.
            rb.MovePosition(transform.position + (Vector3)velocity);
        } else {
            // Bumping into something with Health deals 1 damage in place of the move; hitting a
            // wall just blocks the step.
            Health health = hit.collider.GetComponent<Health>();
            if(health != null)
            {
                health.AlterHealth(-1);
                if (anim != null){  // check if attack animation is not null
                    anim.SetTrigger("SwordAttack");
                }
            }
        }

        // Invoke event for conductor listener
        Move?.Invoke();
    }

    private IEnumerator AnimateMovement() {
        anim.SetFloat("Speed", desiredMove.magnitude);
        yield return new WaitForSeconds(0.1f);
        anim.SetFloat("Speed", 0);
    }

    /// <summary>
    /// Ignored while a knockback is active, so overlapping hits don't stack or extend it.
    /// </summary>
    public IEnumerator Knockback(float duration, float force, Vector2 from) {
        // if we are already knocked back, don't knock back more
        if (knockbackVector != Vector2.zero)
        {
            yield break;
        }
        Vector2 direction = ((Vector2)transform.position - from).normalized;
        knockbackVector = direction * force;
        yield return new WaitForSeconds(duration);
        knockbackVector = Vector2.zero;
    }

    public IEnumerator Stun(float duration)
    {
        // Ignored while already stunned, so stuns don't extend each other.
        if (!canMove){
            yield break;
        }
        canMove = false;
        yield return new WaitForSeconds(duration);
        canMove = true;
    }
    
    // Sets the "speed" parameter that's used in the next move cycle.
    public void SetDesiredMovement(Vector2 newMovement)
    {
        desiredMove = newMovement.normalized;
    }

    // Assuming non-zero parameter vector, sets the direction that the parent game object is facing.
    public void SetFacing(Vector2 newFacing)
    {
        facing = newFacing.normalized;
    }

    // Gets the current direction that the parent game object is facing. Should use this for stuff that relies on the facing (e.g. attacking).
    public Vector2 GetFacing()
    {
        return facing;
    }
}
