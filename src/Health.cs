/*
 * Tracks hit points and applies damage or healing through AlterHealth. AlterHealth clamps the
 * result to 0..maxHealth and runs Die at zero. On damage it starts a short invincibility window,
 * plays the hurt sound, and asks Movement for knockback when a source position is given.
 * Invincibility and god mode shield only objects tagged "Player". Dying plays a sound, lets
 * DropsLoot spawn a pickup, and hands the object to Utilities.DieAndDestroy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Health : MonoBehaviour
{
    public AudioClip hurtSound;
    public AudioClip dieSound;
    public float health = 1;
    public float maxHealth = 1;

    private bool invincibility = false;
    private bool alteringHealth = false;
    private Animator anim;
    private Movement movement;
    private DropsLoot dropsLoot;

    void Start()
    {
        // This overwrites any health value set in the inspector with maxHealth.
        health = maxHealth;
        anim = GetComponent<Animator>();
        movement = GetComponent<Movement>();
        dropsLoot = GetComponent<DropsLoot>();
    }

    public float GetHealth() {
       // Under god mode callers see full health, while the stored value is unchanged.
       if (GodMode.active) {
          return maxHealth;
       }
       return health;
    }

    public float GetMaxHealth() {
       return maxHealth;
    }

    public void AlterHealth(float delta) {
       // A zero source and zero duration skip knockback below.
       AlterHealth(delta, Vector2.zero, 0f);
    }

    public void AlterHealth(float delta, Vector2 from, float knockbackDuration) {
        // The flag is set for the duration of a change. On the death path it is never cleared, so
        // later calls on a dying object are ignored.
        if (alteringHealth) { return; }
        if (gameObject.CompareTag("Player")) {
            if (invincibility || GodMode.active) {
                return;
            }
        }
        // A player at 3 taking -1 drops to 2, becomes invincible for 0.5 s, and is pushed away
        // from "from" at strength 12 for knockbackDuration.
        float invincibleDuration = 0.5f;
        float knockbackStrength = 12;
        alteringHealth = true;
        health += delta;
        // Overkill clamps to 0; overhealing clamps to maxHealth, so 3 of 4 healed by 5 ends at 4.
        if (health <= 0) {
            health = 0;
            Die();
            return;
        } else if (health > maxHealth) {
            health = maxHealth;
        }
        // Invincibility also starts for non-player objects, but only players check it.
        if (delta < 0) {
            StartCoroutine(TriggerInvincibility(invincibleDuration));
            if (hurtSound != null) {
                AudioSource.PlayClipAtPoint(
                    hurtSound,
                    Camera.main.transform.position
                );
            }
            if (movement != null && from != Vector2.zero) {
               StartCoroutine(movement.Knockback(
                   knockbackDuration,
                   knockbackStrength,
                   from
               ));
            }
        }
        alteringHealth = false;
    }

    IEnumerator TriggerInvincibility(float duration) {
        // A second trigger during the window neither extends nor restarts it.
        if (invincibility) { yield break; }
        invincibility = true;
        if (anim != null) {
            anim.SetBool("Hurt", true);
        }
        yield return new WaitForSeconds(duration);
        invincibility = false;
        if (anim != null) {
            anim.SetBool("Hurt", false);
        }
    }

    void Die() {
        if (dieSound != null) {
            AudioSource.PlayClipAtPoint(
                dieSound,
                Camera.main.transform.position
            );
        }
        if (dropsLoot != null) {
            dropsLoot.Drop();
        }
        StartCoroutine(Utilities.DieAndDestroy(gameObject));
    }    
}
