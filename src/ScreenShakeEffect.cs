using System.Collections;
using UnityEngine;

/// <summary>
/// Shakes its own transform around a zero local position, so it is meant to sit on a child of the
/// camera rig.
/// </summary>
public class ScreenShakeEffect : MonoBehaviour
{
    // We need no other instances of this class. Some work done in the Start() function assumes no other 
    // screenshakes are in the scene.
    public static ScreenShakeEffect instance;
    private void Start()
    {
        // Destroy(this) removes only the component, not the GameObject it is on.
        if (instance != null && instance != this)
        {
            Destroy(this);
        }
        else
        {
            instance = this;
        }
    }

    /// <summary>
    /// Needs an instance that has already run Start; before that, instance is null.
    /// </summary>
    public static void Shake(float duration, float radius)
    {
        instance.StartCoroutine(instance.ShakeEffect(duration, radius));
    }
    
    public IEnumerator ShakeEffect(float duration, float radius)
    {
        for (float t = 0; t < duration; t += Time.deltaTime)
        {
            // Each frame is an independent random offset of exactly radius length. It is not
            // smoothed, and it can also move on z.
            transform.localPosition = Random.onUnitSphere * radius;
            yield return null;
        }
        transform.localPosition = Vector3.zero;
    }
}
