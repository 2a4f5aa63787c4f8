/*
 * Moves the player and the main camera into the next room when the player enters this trigger.
 * With lerpMovement, a coroutine slides both over transitionDuration seconds, either one screen in
 * the given direction or to set coordinates; otherwise both jump at once to set coordinates. A
 * static flag blocks overlapping transitions across all instances. The paired trigger the player
 * lands on is made inactive so it does not send them straight back, and it becomes active again
 * when the player leaves it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Serialization;

public class RoomTransition : MonoBehaviour
{
    /// <summary>
    /// Cleared when the player is sent onto this trigger from its pair, and set again in
    /// OnTriggerExit2D.
    /// </summary>
    public bool active = true;
    /// <summary>
    /// Read only as u, l, r or d, in either case; any other value leaves the camera destination
    /// unchanged.
    /// </summary>
    public char direction;

    [FormerlySerializedAs("triggerToDisable")]
    [SerializeField] private RoomTransition otherTransition;

    [SerializeField] private bool useExactCoordinates;

    [SerializeField] private bool lerpMovement = true;

    private float transitionDuration = 2.0f;

    /// <summary>
    /// Camera shift in world units for a left or right move; up and down moves use 11 instead.
    /// </summary>
    private float xCameraTransitionLength = 16.0f;

    private float yCameraTransitionLength = 11.0f;

    /// <summary>
    /// Static, so one transition in progress blocks every RoomTransition until it finishes.
    /// </summary>
    private static bool transitioning;

    /// <summary>
    /// On the instant path, a zero x or y here or in the camera target makes the trigger do
    /// nothing.
    /// </summary>
    [SerializeField] private Vector2 playerCoordinatesToMoveTo;

    [SerializeField] private Vector2 cameraCoordinatesToMoveTo;

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (!other.CompareTag("Player"))
        {
            return;
        }

        var movement = other.GetComponent<Movement>();
        // A player under knockback is ignored, so being knocked into the trigger does not change
        // rooms.
        if (movement.knockbackVector != Vector2.zero)
        {
            return;
        }
        
        // The coroutine makes its own active and transitioning checks.
        if (lerpMovement)
        {
            StartCoroutine(MakeTransition(other));
            return;
        }
        
        if (!active || transitioning)
            return;

        if (!other.CompareTag("Player"))
            return;

        if (playerCoordinatesToMoveTo.x == 0 || playerCoordinatesToMoveTo.y == 0)
            return;

        if (cameraCoordinatesToMoveTo.x == 0 || cameraCoordinatesToMoveTo.y == 0)
            return;

        // The flags and the movement lock are set and cleared within this one call, since the jump
        // is instant.
        transitioning = true;
        other.GetComponent<PlayerControl>().isTransitioning = true;

        if (otherTransition != null)
        {
            otherTransition.active = false;
        }

        movement.canMove = false;

        // The camera z is fixed at -10 rather than kept from its current position.
        Camera.main.transform.position = new Vector3(cameraCoordinatesToMoveTo.x, cameraCoordinatesToMoveTo.y, -10);
        movement.transform.position = playerCoordinatesToMoveTo;

        movement.canMove = true;

        transitioning = false;
        other.GetComponent<PlayerControl>().isTransitioning = false;
    }

    // Note: OnTriggerEnter2D will already be called for the new room
    // before OnTriggerExit2D is called for the old room.
    // Thus, OnTriggerExit2D was unsetting the active flag we just set.
    // Now we use a check to only reset the active flag to true if OnTriggerEnter2D has not been called
    // before.
    private void OnTriggerExit2D(Collider2D other)
    {
        // Only the trigger that was cleared changes, so this re-arms the paired trigger once the
        // player walks off it.
        if (!active && other.CompareTag("Player"))
        {
            active = true;
        }
    }

    public IEnumerator MakeTransition(Collider2D other)
    {
        // Leaving here before any flag is set keeps the player free to move.
        if (!active || transitioning)
            yield break;

        if (!other.CompareTag("Player"))
            yield break;

        transitioning = true;
        other.GetComponent<PlayerControl>().isTransitioning = true;

        var movement = other.GetComponent<Movement>();

        if (otherTransition != null)
        {
            otherTransition.active = false;
        }

        movement.canMove = false;
        
        

        // The destination starts at the current camera position; a move right from x 0 makes it x
        // 16.
        float destCameraX = Camera.main.transform.position.x;
        float destCameraY = Camera.main.transform.position.y;
        if (!useExactCoordinates)
        {
            if (direction == 'u' || direction == 'U')
            {
                destCameraY += yCameraTransitionLength;
            }
            else if (direction == 'l' || direction == 'L')
            {
                destCameraX -= xCameraTransitionLength;
            }
            else if (direction == 'r' || direction == 'R')
            {
                destCameraX += xCameraTransitionLength;
            }
            else if (direction == 'd' || direction == 'D')
            {
                destCameraY -= yCameraTransitionLength;
            }
        }

        // The camera slide runs on its own while this coroutine waits only for the player slide,
        // and both use the same duration so they end together.
        if (lerpMovement && !useExactCoordinates)
        {
            StartCoroutine(
                CoroutineUtilities.MoveObjectOverTime(
                    Camera.main.transform,
                    Camera.main.transform.position,
                    new Vector3(destCameraX, destCameraY, -10),
                    transitionDuration
                )
            );
            // The player slides from this trigger's position to the paired trigger's position, so
            // this path needs otherTransition set.
            yield return CoroutineUtilities.MoveObjectOverTime(movement.transform, transform.position, otherTransition.transform.position, transitionDuration);
        }

        // When called with lerpMovement off, neither block moves anything and control is simply
        // handed back.
        if (lerpMovement && useExactCoordinates)
        {
            StartCoroutine(
                CoroutineUtilities.MoveObjectOverTime(
                    Camera.main.transform,
                    Camera.main.transform.position,
                    new Vector3(cameraCoordinatesToMoveTo.x, cameraCoordinatesToMoveTo.y, -10),
                    transitionDuration
                )
            );
            // The slide starts from this trigger's position rather than the player's, so the
            // player snaps there first.
            yield return CoroutineUtilities.MoveObjectOverTime(movement.transform, transform.position, playerCoordinatesToMoveTo, transitionDuration);
        }
        // Movement and the flags come back only after the player slide has finished.
        movement.canMove = true;

        transitioning = false;
        other.GetComponent<PlayerControl>().isTransitioning = false;
    }
}
