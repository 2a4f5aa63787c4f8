/*
 * Shared helpers and small behaviours. One coroutine slides a transform between two points over a
 * set time. One component hides its object after a delay and pauses a movement meanwhile. A UI
 * panel eases on and off screen with the space key. Another coroutine disables an object, waits
 * for its death animation, destroys it, and reloads the scene when it is the player.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CoroutineUtilities
{
    /// <summary>
    /// Progress is elapsed game time over duration_sec, so with 2 seconds the target is halfway
    /// after 1 second. Lerp clamps progress at 1, and the last line places the target exactly at
    /// dest_pos. A zero duration gives NaN, which ends the loop at once.
    /// </summary>
    public static IEnumerator MoveObjectOverTime(Transform target, Vector3 initial_pos, Vector3 dest_pos, float duration_sec)
    {
        float initial_time = Time.time;
        float progress = (Time.time - initial_time) / duration_sec;
        while (progress < 1.0f)
        {
            progress = (Time.time - initial_time) / duration_sec;
            target.position = Vector3.Lerp(initial_pos, dest_pos, progress);
            yield return null;
        }
        target.position = dest_pos;
    }
}

// Used temporarily to display the Done.png/Trophy.png/BIGLOSER.png UI elements.  Once the time
// is elapsed, this script should disable the current gameobject to show the next one below.
public class DisappearAfterTime : MonoBehaviour
{
    [SerializeField] private float timeToDisappear = 1.0f;
    private float startTime;

    [SerializeField] private Movement pauseObjectsMovement;
    
    private void Start()
    {
        startTime = Time.time;

        if (pauseObjectsMovement != null)
        {
            pauseObjectsMovement.canMove = false;
        }
    }

    private void Update()
    {
        // Movement is given back in the same frame the object is hidden; once inactive, its Update
        // no longer runs.
        if (Time.time - startTime > timeToDisappear)
        {
            gameObject.SetActive(false);
            if (pauseObjectsMovement != null)
            {
                pauseObjectsMovement.canMove = true;
            }
        }
    }
}

public class LerpToDesiredUIPosition : MonoBehaviour
{
    /// <summary>
    /// Share of the remaining distance covered each frame: at 0.1, a 272 gap shrinks to 244.8 after
    /// one frame.
    /// </summary>
    public float ease_factor = 0.1f;

    private RectTransform rt;
    private bool hidden;
    
    void Start()
    {
        rt = GetComponent<RectTransform>();
    }

    void Update()
    {
        ProcessControls();

        var targetPos = Vector2.zero;
        if (hidden)
        {
            // When hidden, the panel slides 272 units to the left of its anchored origin.
            targetPos = new Vector2(-272.0f, 0.0f);
        }
        rt.anchoredPosition += (targetPos - rt.anchoredPosition) * ease_factor;
    }

    private void ProcessControls()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            hidden = !hidden;
        }
    }
}

public class Utilities : MonoBehaviour
{
    // Causes the passed object to die and get destroyed.  Disables some components associated with the object first.
    public static IEnumerator DieAndDestroy(GameObject go)
    {
        // Control scripts are turned off and physics is stopped so the object cannot act or be hit
        // while dying.
        var pc = go.GetComponent<PlayerControl>();
        if (pc != null)
        {
            pc.enabled = false;
        }

        var ec = go.GetComponent<EnemyControl>();
        if (ec != null)
        {
            ec.enabled = false;
        }
        
        var rb = go.GetComponent<Rigidbody2D>();
        if (rb != null)
        {
            rb.simulated = false;
        }

        var anim = go.GetComponent<Animator>();
        if (anim != null)
        {
            anim.SetTrigger("Die");
            // The player waits 2 seconds and others 0.5 for the death animation; without an
            // Animator the object is destroyed at once.
            float waitTime;
            if (go.CompareTag("Player"))
            {
                waitTime = 2.0f;
            }
            else
            {
                waitTime = 0.5f;
            }

            yield return new WaitForSeconds(waitTime);
        }

        // Destroy takes effect at the end of the frame, so CompareTag on the next line still
        // works, and a dead player reloads the current scene.
        Destroy(go);

        if (go.CompareTag("Player"))
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene(UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
        }
    }
}
