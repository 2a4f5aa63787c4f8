using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Shows the beat in rhythm sections: it pulses a head on each Conductor beat, sends two markers
/// outward, and shows "MISS" after a failed move.
/// </summary>
public class BeatDisplayer : MonoBehaviour {
    [SerializeField] private DancePlayerControl playerControl = null;
    [SerializeField] private Text missText = null;

    private float windowWidth;
    private GameObject beatHead;
    private Rigidbody2D beatMarkerLeftRb;
    private RectTransform beatMarkerLeftRect;
    private Image beatMarkerLeftImage;
    private Rigidbody2D beatMarkerRightRb;
    private RectTransform beatMarkerRightRect;
    private Image beatMarkerRightImage;

    // when the head is pulsing, the size of the head on the first pulse
    public float pulseFactor = 1.2f;
    // seconds to complete one pulse
    private float pulseDuration = 0.2f;

    private void Start() {
        // The width is read once, so resizing the display later does not move the offscreen
        // cutoff.
        windowWidth = GetComponent<RectTransform>().rect.width;

        beatHead = transform.Find("BeatHead").gameObject;

        GameObject marker = transform.Find("BeatMarkerLeft").gameObject;
        beatMarkerLeftRb = marker.GetComponent<Rigidbody2D>();
        beatMarkerLeftRect = marker.GetComponent<RectTransform>();
        beatMarkerLeftImage = marker.GetComponent<Image>();

        marker = transform.Find("BeatMarkerRight").gameObject;
        beatMarkerRightRb = marker.GetComponent<Rigidbody2D>();
        beatMarkerRightRect = marker.GetComponent<RectTransform>();
        beatMarkerRightImage = marker.GetComponent<Image>();
    }

    private void Update() {
        // "MISS" stays on screen until the player acts successfully on a later beat.
        if (playerControl.failedMove) {
            missText.text = "MISS";
        } else if (playerControl.actedThisBeat) {
            missText.text = "";
        }

        // if either marker has gone offscreen, make it invisible (it will be made
        // visible again on the next beat).
        if (beatMarkerLeftRect.anchoredPosition.x < -windowWidth / 2) {
            beatMarkerLeftImage.enabled = false;
        }
        if (beatMarkerRightRect.anchoredPosition.x > windowWidth / 2) {
            beatMarkerRightImage.enabled = false;
        }
    }

    /// <summary>
    /// Subscribing in OnEnable and unsubscribing in OnDisable keeps a disabled or destroyed
    /// displayer from receiving beats.
    /// </summary>
    private void OnEnable() {
        Conductor.Beat += DoBeat;
    }

    private void OnDisable() {
        Conductor.Beat -= DoBeat;
    }

    private void DoBeat() {
        StartCoroutine(PulseBeatHead());

        // put the beat markers in the center of the display
        beatMarkerLeftRect.anchoredPosition = Vector2.zero;
        beatMarkerRightRect.anchoredPosition = Vector2.zero;

        // set the speed at which the beat markers should head outwards such that
        // they reach the right position of the screen on the next beat
        float spb = 60.0f / Conductor.instance.songBpm; 
        float speed = (windowWidth/2) / spb;

        // At 0.8 of that speed, the markers cover only 80% of the half-width by the next beat, so
        // they are reset to the centre before they pass the edge.
        beatMarkerLeftRb.velocity = -new Vector2(speed * 0.8f, 0);
        beatMarkerRightRb.velocity = new Vector2(speed * 0.8f, 0);

        // make the markers visible so they can be moved onto the screen
        beatMarkerLeftImage.enabled = true;
        beatMarkerRightImage.enabled = true;
    }

    private System.Collections.IEnumerator PulseBeatHead() {
        // make the head big and then animate it shrinking back to normal size
        // over pulseDuration
        beatHead.transform.localScale = Vector3.one * pulseFactor;

        float startPulseTime = Time.time;
        // The loop stops just short of t = 1, so the scale may finish slightly above one.
        while (Time.time - startPulseTime < pulseDuration) {
            float t = (Time.time - startPulseTime) / pulseDuration;
            beatHead.transform.localScale = Vector3.Lerp(Vector3.one * pulseFactor, Vector3.one, t);
            yield return null;
        }
    }
}
