/*
 * Controls a one- or two-part door by swapping sprites and turning the BoxCollider2D parts on when
 * locked and off when unlocked. Doors start locked. A plain door opens when the player enters its
 * trigger holding a key. Enemy and secret doors show the enemy-locked sprites and open through a
 * call to Unlock, such as from EnemyLockedRoom, or when the player enters while
 * PlayerControl.isTransitioning is set. Enemy doors lock again when the player leaves the trigger.
 */
using UnityEngine;

public class LockedDoor : MonoBehaviour
{
    public bool isEnemyDoor;
    public bool isSecretDoor;
    private bool isLocked;
    public GameObject doorOne;
    public GameObject doorTwo;
    public Sprite unlockedSpriteOne;
    public Sprite unlockedSpriteTwo;
    public Sprite keyLockedSpriteOne;
    public Sprite keyLockedSpriteTwo;
    public Sprite enemyLockedSpriteOne;
    public Sprite enemyLockedSpriteTwo;
    private SpriteRenderer r1;
    private SpriteRenderer r2;
    private BoxCollider2D col1;
    private BoxCollider2D col2;

    void Start() {
       if (doorOne != null) {
          r1 = doorOne.GetComponent<SpriteRenderer>();
          col1 = doorOne.GetComponent<BoxCollider2D>();
       } else {
          Debug.LogWarning("Door not set for " + gameObject.name);
       }

       if (doorTwo != null) {
          r2 = doorTwo.GetComponent<SpriteRenderer>();
          col2 = doorTwo.GetComponent<BoxCollider2D>();
       }
       // Locking in Start makes every door begin closed. EnemyLockedRoom also calls Lock in its
       // own Start, which sets the same state again.
       Lock();
    }

    void OnTriggerEnter2D(Collider2D col) {
        if (!col.CompareTag("Player")) {
            return;
        }

        if (!isEnemyDoor && !isSecretDoor && isLocked) {
            Inventory inventory = col.GetComponent<Inventory>();
            // Under god mode GetKeys reports 999, while useKeys cannot take from an empty stored
            // count, so the door opens without spending a key.
            if (inventory != null && inventory.GetKeys() > 0) {
               inventory.useKeys(1);
               Unlock();
            }
        }

        // This check runs after the key check, so a transitioning player opens any door type,
        // locked or not.
        PlayerControl control = col.GetComponent<PlayerControl>();
        if (control != null && control.isTransitioning) {
           Unlock();
        } 
    }

    void OnTriggerExit2D(Collider2D col) {
       if (!col.CompareTag("Player")) {
          return;
       }
       // An enemy door closes again behind the player each time they leave its trigger, even after
       // it was opened.
       if (isEnemyDoor) {
          Lock();
       }
    }

    /// <summary>
    /// Uses doorOne's renderer and collider found in Start; doorTwo's parts are touched only when
    /// doorTwo is set.
    /// </summary>
    void LockWithKey() {
        r1.sprite = keyLockedSpriteOne;
        col1.enabled = true;
        if (doorTwo != null) {
           r2.sprite = keyLockedSpriteTwo;
           col2.enabled = true;
        }
    }

    void LockWithEnemy() {
        r1.sprite = enemyLockedSpriteOne;
        col1.enabled = true;
        if (doorTwo != null) {
           r2.sprite = enemyLockedSpriteTwo;
           col2.enabled = true;
        }
    }

    public void Lock() {
        // Secret doors share the enemy-locked sprites.
        if (isEnemyDoor || isSecretDoor) {
           LockWithEnemy();
        } else {
           LockWithKey();
        }
        isLocked = true;
    }

    public void Unlock() {
        r1.sprite = unlockedSpriteOne;
        col1.enabled = false;
        if (doorTwo != null) {
           r2.sprite = unlockedSpriteTwo;
           col2.enabled = false;
        }
        isLocked = false;
    }
}
