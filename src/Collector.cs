/*
 * Collects pickups that touch this object's trigger, keyed on the pickup's tag. Start caches the
 * Inventory, Health and Weapons components and warns about any that are absent. OnTriggerEnter2D
 * then credits the matching component when present, destroys the pickup and plays a sound.
 */
using UnityEngine;

public class Collector : MonoBehaviour
{
    public AudioClip rupeeCollectSound;
    public AudioClip itemCollectSound;
    public AudioClip heartCollectSound;
    Inventory inventory;
    Health health;
    Weapons weapons;
    // Start is called before the first frame update
    void Start()
    {
        inventory = GetComponent<Inventory>();
        health = GetComponent<Health>();
        weapons = GetComponent<Weapons>();
        if(inventory == null)
        {
            Debug.LogWarning("WARNING: GameObject " + gameObject.name + " has no Inventory component.");
        }
        if (health == null)
        {
            Debug.LogWarning("WARNING: GameObject " + gameObject.name + " has no Health component.");
        }
        if (weapons == null)
        {
            Debug.LogWarning("WARNING: GameObject " + gameObject.name + " has no Weapons component.");
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // Check collider gameObject to determine what kind of collectable it is. Then add it to player's inventory
        GameObject obj = other.gameObject;
        // Tags are checked in order, and only the first match is handled. A missing component
        // doesn't stop the pickup from being destroyed or its sound from playing, so the item is
        // used up without any credit.
        if (obj.CompareTag("Rupee"))
        {
            if (inventory != null)
            {
                inventory.AddRupees(1);
            }
            // Destroy takes effect at the end of the frame, so obj can still be used below.
            Destroy(obj);
            // The clip plays at the main camera's position instead of the pickup's. The one-shot
            // source it creates outlives the destroyed pickup.
            AudioSource.PlayClipAtPoint(rupeeCollectSound, Camera.main.transform.position);
        }
        else if (obj.CompareTag("Key"))
        {
            if (inventory != null)
            {
                inventory.AddKeys(1);
            }
            Destroy(obj);
            AudioSource.PlayClipAtPoint(itemCollectSound, Camera.main.transform.position);
        }
        else if (obj.CompareTag("Heart Refill"))
        {
            if (health != null)
            {
                health.AlterHealth(1);
            }
            Destroy(obj);
            AudioSource.PlayClipAtPoint(heartCollectSound, Camera.main.transform.position);
        }
        else if (obj.CompareTag("Bow"))
        {
            if (weapons != null)
            {
                weapons.PickupAltWeapon("Bow");
            }
            Destroy(obj);
            obj.SetActive(false);
            AudioSource.PlayClipAtPoint(itemCollectSound, Camera.main.transform.position);
        }
        else if (obj.CompareTag("Bomb"))
        {
            if (inventory != null)
            {
                inventory.AddBombs(1);
            }
            Destroy(obj);
            AudioSource.PlayClipAtPoint(itemCollectSound, Camera.main.transform.position);
        }
    }
}
