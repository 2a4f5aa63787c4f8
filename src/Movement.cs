/*
 * Drives a Rigidbody2D from a desired direction on each physics step. Knockback overrides
 * everything, and a stun freezes normal movement. Callers set direction and facing through the
 * setters. Knockback and Stun are coroutines that set a state, wait, then clear it. FixedUpdate
 * also feeds facing and desired speed to an Animator when one is present.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Movement : MonoBehaviour
{
    public float speed = 1;
    public Vector2 startFacing = Vector2.down;
    public bool canMove = true;
    public Vector2 knockbackVector;

    private Vector2 desiredMove;
    private Vector2 facing; // normalized
    private Rigidbody2D rb;
    private Animator anim;

    void Start() {
        rb = GetComponent<Rigidbody2D>();
        anim = GetComponent<Animator>();
        SetFacing(startFacing);
    }

    void FixedUpdate() {
        if (rb == null) {
           rb = GetComponent<Rigidbody2D>();
        }

        Vector2 velocity;
        // Knockback wins over stun, so a stunned object can still be pushed.
        if (knockbackVector != Vector2.zero) {
            velocity = knockbackVector;
        } else if (!canMove) {
            velocity = Vector2.zero;
        } else {
            // desiredMove is normalized, so diagonal input moves at speed rather than faster.
            velocity = desiredMove * speed;
        }

        if (anim != null) {
            anim.SetFloat("Horizontal", facing.x);
            anim.SetFloat("Vertical", facing.y);
            // This is the desired magnitude, 0 or 1, not the actual velocity. A stunned object
            // that still wants to move keeps its walking speed value.
            anim.SetFloat("Speed", desiredMove.magnitude);
        }

        rb.velocity = velocity;
    }

    public IEnumerator Knockback(float duration, float force, Vector2 from) {
        // A knockback already running is not extended or redirected by a new one.
        if (knockbackVector != Vector2.zero) {
            yield break;
        }
        // The push points from the source to this object: with the source at (0,0), the object at
        // (2,0) and force 12, velocity becomes (12,0).
        Vector2 knockback = ((Vector2)transform.position - from).normalized;
        knockbackVector = knockback * force;
        yield return new WaitForSeconds(duration);
        knockbackVector = Vector2.zero;
    }

    public IEnumerator Stun(float duration) {
        if (!canMove) { yield break;}
        canMove = false;
        yield return new WaitForSeconds(duration);
        canMove = true;
    }

    public void SetDesiredMovement(Vector2 newMovement) {
        desiredMove = newMovement.normalized;
    }

    public void SetFacing(Vector2 newFacing) {
        // Vector2.zero normalizes to zero, which leaves facing at (0,0).
        facing = newFacing.normalized;
    }

    public Vector2 GetFacing() {
       return facing;
    }
}
