/*
 * Lets the player shove a block one unit at a time by leaning into it. Contact records the
 * player's facing and a start time. While contact lasts, the block jumps one unit that way every
 * timeToPush seconds, unless the raycasts in FixedUpdate found a wall or another block within one
 * unit on that side. Each move unlocks doorToTrigger's LockedDoor. Touching a wall or another
 * block makes the block immovable, and EnemyLockedRoom can toggle the same flag.
 */
using UnityEngine;

public class PushObject : MonoBehaviour
{
    /// <summary>
    /// This holds the time the current push began and is 0 after the player leaves.
    /// </summary>
    float firstPush = 0;
    [SerializeField] private float timeToPush = 0.5f;
    [SerializeField] private GameObject doorToTrigger;
    private LockedDoor lockedDoor;
    public bool isMoveable = true;
    [SerializeField] private bool upBlocked;
    [SerializeField] private bool downBlocked;
    [SerializeField] private bool leftBlocked;
    [SerializeField] private bool rightBlocked;
    private Vector2 directionPushed;


    private void Start() {
        if (doorToTrigger != null) {
            lockedDoor = doorToTrigger.GetComponent<LockedDoor>();
        }
    }

    private void OnCollisionEnter2D(Collision2D other) {
        if (other.gameObject.CompareTag("Player") && isMoveable) {
            firstPush = Time.time;
            // Only exact cardinal facings can move the block; a normalized diagonal facing never
            // equals any of the four directions checked below.
            directionPushed = other.gameObject.GetComponent<Movement>().GetFacing();
        }

        // Nothing in this class sets isMoveable back to true.
        if (other.gameObject.name == "Tile_WALL" || other.gameObject.name == "PushableBlock") {
            isMoveable = false;
        }
    }

    private void FixedUpdate() {
        // Raycasting directions to see if the block can be moved or nah.
        RaycastHit2D upHit = Physics2D.Raycast(transform.position, Vector2.up, 1f);
        RaycastHit2D downHit = Physics2D.Raycast(transform.position, Vector2.down, 1f);
        RaycastHit2D leftHit = Physics2D.Raycast(transform.position, Vector2.left, 1f);
        RaycastHit2D rightHit = Physics2D.Raycast(transform.position, Vector2.right, 1f);


        // Only objects named exactly "Tile_WALL" or "PushableBlock" count as blocking a side.
        if (upHit && (upHit.collider.gameObject.name == "Tile_WALL" || upHit.collider.gameObject.name == "PushableBlock")) {
            upBlocked = true;
        } else {
            upBlocked = false;
        }

        if (downHit && (downHit.collider.gameObject.name == "Tile_WALL" || downHit.collider.gameObject.name == "PushableBlock")) {
            downBlocked = true;
        } else {
            downBlocked = false;
        }

        if (leftHit && (leftHit.collider.gameObject.name == "Tile_WALL" || leftHit.collider.gameObject.name == "PushableBlock")) {
            leftBlocked = true;
        } else {
            leftBlocked = false;
        }

        if (rightHit && (rightHit.collider.gameObject.name == "Tile_WALL" || rightHit.collider.gameObject.name == "PushableBlock")) {
            rightBlocked = true;
        } else {
            rightBlocked = false;
        }
    }
    private void OnCollisionStay2D(Collision2D other) {
        // With timeToPush 0.5, contact must last over half a second before the first step. Each
        // further step needs another 0.5 s because firstPush is reset after every move.
        if (other.gameObject.CompareTag("Player") && Time.time - firstPush > timeToPush && isMoveable) {
            if ((directionPushed == Vector2.left && !leftBlocked) || (directionPushed == Vector2.right && !rightBlocked) || 
                (directionPushed == Vector2.up && !upBlocked) || (directionPushed == Vector2.down && !downBlocked)) {
                // The block moves by setting the transform a whole unit over, not through physics.
                gameObject.transform.position = gameObject.transform.position + (Vector3) directionPushed;
                firstPush = Time.time;
                // Unlock is called again on every step, so any move of this block opens the door.
                if (lockedDoor != null) {
                   lockedDoor.Unlock();
                }
            }
        }
    }

    private void OnCollisionExit2D(Collision2D other) {
        // The player leaving contact resets the timer and direction, so the next push counts from
        // its own start.
        if (!other.gameObject.CompareTag("Player")) { return; }
        firstPush = 0;
        directionPushed = Vector2.zero;
    }
}
