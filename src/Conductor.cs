using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Music clock that raises Beat, OffBeat and EveryOtherBeat events from the song's playback time.
/// </summary>
public class Conductor : MonoBehaviour
{
    public AudioClip song;
    public float songBpm;
    public float beatOffset;

    public static Conductor instance;

    // [0..1]
    public float beatProgress;

    float beatTime;
    float lastBeatTime;
    float beatError;
    int beatMultiple;   //keeps track of the number of beats

    AudioSource audioSource;

    // Start is called before the first frame update
    void Start()
    {
        // The last Conductor to start overwrites the static instance.
        instance = this;

        // Seconds per beat; for example, 120 bpm gives 0.5 s.
        beatTime = 60 / songBpm;

        audioSource = Camera.main.GetComponent<AudioSource>();

        audioSource.clip = song;

        StartPlaying();
    }

    // Update is called once per frame
    void Update()
    {
        // Restarts the song when it ends or stops, which resets the beat timing.
        if (!audioSource.isPlaying){
            StartPlaying();
        }

        float time = audioSource.time - lastBeatTime;
        // beatError carries how late the previous beat fired, so lateness from frame timing does
        // not pile up over beats.
        if (time + beatError > beatTime)
        {
            beatError += time - beatTime;
            lastBeatTime = audioSource.time;
            // Counts 0 to 3; EveryOtherBeat fires when it reaches 0 or 2.
            beatMultiple = (beatMultiple + 1) % 4;
            Beat?.Invoke();

            StartCoroutine(InvokeOffBeat());
            
            if (beatMultiple % 2 == 0){
                EveryOtherBeat?.Invoke();
            }
        }

        // Fraction of the way to the next beat, roughly 0 to 1 and adjusted by the carried error.
        beatProgress = (time + beatError) / beatTime;
    }

    IEnumerator InvokeOffBeat(){
        // Off-beat is timed with scaled game time, not the audio clock, so it can drift from the
        // music.
        yield return new WaitForSeconds(beatTime / 2);
        OffBeat?.Invoke();
    }

    void StartPlaying(){
        audioSource.time = 0f;
        audioSource.Play();
        // A positive beatOffset puts lastBeatTime ahead of playback, which delays the first beat
        // by that amount.
        lastBeatTime = audioSource.time + beatOffset;
    }

    public delegate void ConductorEvent();

    public static event ConductorEvent Beat;    // this block is executed everytime a beat occurs.
    public static event ConductorEvent OffBeat; // this block is executed everytime an off-beat occurs.
    public static event ConductorEvent EveryOtherBeat;  // this block is executed every other beat.
    
}
