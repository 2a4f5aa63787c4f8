/*
 * Switches an animator between On and Off triggers in time with Conductor beat events. It
 * subscribes in OnEnable and unsubscribes in OnDisable, so a disabled block stops reacting.
 */
using UnityEngine;

public class BeatBlock : MonoBehaviour
{
    Animator anim;

    [SerializeField] bool playOnBeats = true;
    [SerializeField] bool playOnBibeats; 
    [SerializeField] bool playOnOffBeats; 
    bool firstBeat;

    // Start is called before the first frame update
    void Start()
    {
        anim = gameObject.GetComponent<Animator>();

        if (anim == null){
            Debug.LogWarning("Animator not set!");
        }
    }

    void OnEnable(){
        if (playOnBeats)
            Conductor.Beat += animCall;
        if (playOnBibeats)
            Conductor.EveryOtherBeat += animCall;
    }
    void OnDisable(){
        if (playOnBeats)
            Conductor.Beat -= animCall;
        if (playOnBibeats)
            Conductor.EveryOtherBeat -= animCall;
    }

    /// <summary>
    /// firstBeat starts false, so the first call fires Off (or On with playOnOffBeats), and later
    /// calls alternate. With both beat flags set, it toggles twice on each shared beat.
    /// </summary>
    void animCall(){
        if (firstBeat){
            firstBeat = false;
            if (playOnOffBeats)
                anim.SetTrigger("Off");
            else
                anim.SetTrigger("On");
            return;
        }

        firstBeat = true;
        if (playOnOffBeats)
            anim.SetTrigger("On");
        else
            anim.SetTrigger("Off");
    }
}
