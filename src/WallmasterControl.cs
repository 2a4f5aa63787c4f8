using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hand that lunges when the player is near, sweeps right and then down, and then snaps back to
/// where it spawned.
/// </summary>
public class WallmasterControl : MonoBehaviour
{
    public float moveForwardTime = 2;
    public float moveSideTime = 3;

    // position from which WM first spawns
    private Vector2 startPosition;
    private bool isDoingAttack;
    private float moveStartTime;
    private Movement movement;

    // Start is called before the first frame update
    void Start()
    {
        movement = GetComponent<Movement>();
        startPosition = transform.position;
    }

    void FixedUpdate()
    {
        // No new detection runs during an attack, so only one attack coroutine runs at a time.
        if (isDoingAttack)
        {
            return;
        }
        
        LayerMask layerMask = LayerMask.GetMask("Player");
        const float radius = 2f;
        const float distance = 1f;
        // Sweeps a 2-unit-radius circle 1 unit along the facing direction, looking only for the
        // Player layer.
        RaycastHit2D[] hits = Physics2D.CircleCastAll(transform.position, radius, movement.GetFacing(), distance, layerMask);
        if (hits.Length != 0 && !isDoingAttack)
        {
            isDoingAttack = true;
            StartCoroutine(DoAttackMovement());
        }
    }

    private IEnumerator DoAttackMovement()
    {
        // Start by moving forwards for a set amount of time
        moveStartTime = Time.time;
        while (Time.time - moveStartTime < moveForwardTime)
        {
            movement.SetDesiredMovement(movement.GetFacing());
            yield return null;
        }
        // The sweep always goes right and then down, whatever the initial facing was.
        movement.SetFacing(Vector2.right);

        // Then move in the facing direction for a set amount of time
        moveStartTime = Time.time;
        while (Time.time - moveStartTime < moveSideTime)
        {
            movement.SetDesiredMovement(movement.GetFacing());
            yield return null;
        }
        movement.SetFacing(Vector2.down);

        // Finally move down for the same time as the forward move
        moveStartTime = Time.time;
        while (Time.time - moveStartTime < moveForwardTime)
        {
            movement.SetDesiredMovement(movement.GetFacing());
            yield return null;
        }
        movement.SetDesiredMovement(Vector2.zero);

        // Teleports home and faces up afterward, so the next detection looks up from the start
        // point.
        transform.position = startPosition;
        movement.SetFacing(Vector2.up);
        isDoingAttack = false;
    }
}
