/*
 * Types out a string one character at a time once this object's screen position falls inside the
 * canvas. It waits scrollDelay before the first character and scrollInterval after each one, and
 * can play a sound for each character.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TextScroller : MonoBehaviour
{
    [SerializeField] private string scrollText;
    [SerializeField] private float scrollInterval = 0.1f;
    [SerializeField] private float scrollDelay = 1.0f;
    [SerializeField] private AudioClip scrollSound;
    
    /// <summary>
    /// Set once and never cleared, so the text scrolls only the first time.
    /// </summary>
    private bool startedScrolling;
    
    private Text text;
    private Canvas canvas;

    private void Start()
    {
        text = GetComponentInChildren<Text>();
        canvas = GetComponent<Canvas>();
    }

    private void Update()
    {
        // The screen point, in pixels, is tested against the canvas pixel rect.
        if (canvas.pixelRect.Contains(Camera.main.WorldToScreenPoint(transform.position)) && !startedScrolling)
        {
            startedScrolling = true;
            StartCoroutine(ScrollText());
        }
    }

    private IEnumerator ScrollText()
    {
        yield return new WaitForSeconds(scrollDelay);
        
        for (int i = 0; i < scrollText.Length; i++)
        {
            // Shows a growing prefix, so Hi appears as H and then Hi.
            text.text = scrollText.Substring(0, i + 1);
            if (scrollSound != null)
            {
                // The clip plays at the camera position, so its volume does not depend on where
                // the text is.
                AudioSource.PlayClipAtPoint(scrollSound, Camera.main.transform.position);
            }
            yield return new WaitForSeconds(scrollInterval);
        }
    }
}
