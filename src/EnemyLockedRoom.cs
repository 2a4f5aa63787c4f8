/*
 * Keeps a target object locked until every Health component found under this object at Start is
 * gone. Start locks the target according to what it carries: a LockedDoor is locked, a PushObject
 * is made immovable, and any other object is hidden. Each Update checks the enemy list. Once all
 * enemies are destroyed, it releases the target the same way, or deactivates the
 * targetRemoveObject list when no target is set.
 */
using UnityEngine;

public class EnemyLockedRoom : MonoBehaviour
{
    [SerializeField] private AudioClip unlockSound;
    [SerializeField] private GameObject targetUnlockObject;
    [SerializeField] private GameObject[] targetRemoveObject;    
    private bool hasBeenUnlocked = false;
    private Health[] enemies;
    private LockedDoor lockedDoor;
    private PushObject block;

    // Start is called before the first frame update
    void Start()
    {
        // The list is taken once, so children with Health added later are not tracked.
        enemies = GetComponentsInChildren<Health>();
        if (targetUnlockObject != null) {
           lockedDoor = targetUnlockObject.GetComponent<LockedDoor>();
           block = targetUnlockObject.GetComponent<PushObject>();
        }

        if (targetUnlockObject != null && lockedDoor != null) {
           lockedDoor.Lock();
        } else if (targetUnlockObject != null && block != null) {
           block.isMoveable = false;
        } else if (targetUnlockObject != null) {
           targetUnlockObject.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update()
    {
        bool isUnlocked = true;
        for (int i = 0; i < enemies.Length; i++) {
           // Unity's overloaded equality makes a destroyed enemy compare equal to null, so only
           // living ones keep the room shut. With no Health children, the room opens on the first
           // Update.
           if (enemies[i] != null) {
              isUnlocked = false;
           }
        }
        // The release step runs every frame once the room is open, not just once.
        if (isUnlocked) {
            if (lockedDoor != null) {
               lockedDoor.Unlock();
            } else if (block != null) {
               block.isMoveable = true;
            } else if (targetUnlockObject != null) {
               targetUnlockObject.SetActive(true);
            } else if (targetRemoveObject != null) {
                for (int i = 0; i < targetRemoveObject.Length; i++) {
                   targetRemoveObject[i].SetActive(false);
                }
            }

            // hasBeenUnlocked limits the sound to the first frame of release.
            if (!hasBeenUnlocked && unlockSound != null) {
                AudioSource.PlayClipAtPoint(
                    unlockSound,
                    Camera.main.transform.position
                );
            }
            hasBeenUnlocked = true;
        }    
    }
}
