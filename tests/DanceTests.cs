/*
 * Checks the rhythm mechanics of the DanceLevel scene: the Conductor's beat, off-beat and
 * every-other-beat events, the window in which a player move counts, bumping into walls and
 * enemies, and objects that act on the beat. The helpers step the engine one frame at a time
 * through Play until Conductor.instance.beatProgress falls in a range, so each key press lands at
 * a known phase of the beat. BeatTimes hooks temporary handlers onto the static Conductor events
 * to record Time.time for each event. Each test starts with Play.Load, which also reseeds Random
 * and clears held keys and god mode.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class DanceTests
{
    // Steps until the conductor's progress through the beat lies between from and to.
    static void RunUntilProgress(float from, float to)
    {
        // The do-while always steps at least one frame before it checks, so a call made while the
        // progress is already in range still advances time.
        do
        {
            Play.Run(1);
        } while (Conductor.instance.beatProgress < from || Conductor.instance.beatProgress > to);
    }

    // Steps past the off-beat that frees the player's action, then to just before the next beat.
    static void BeforeBeat()
    {
        // Passing through 0.55–0.65 first forces the run past mid-beat, so the next call stops
        // near the end of a later beat instead of matching at once in the current one.
        RunUntilProgress(0.55f, 0.65f);
        RunUntilProgress(0.85f, 0.95f);
    }

    /// <summary>
    /// Runs the given number of frames and returns the Time.time of each Beat, with off-beat and
    /// every-other-beat times handed back through the out lists.
    /// </summary>
    static List<float> BeatTimes(int frames, out List<float> offBeats, out List<float> everyOther)
    {
        var beats = new List<float>();
        var off = new List<float>();
        var other = new List<float>();
        Conductor.ConductorEvent onBeat = () => beats.Add(Time.time);
        Conductor.ConductorEvent onOff = () => off.Add(Time.time);
        Conductor.ConductorEvent onOther = () => other.Add(Time.time);
        Conductor.Beat += onBeat;
        Conductor.OffBeat += onOff;
        Conductor.EveryOtherBeat += onOther;
        Play.Run(frames);
        // Removing the same delegate instances stops these handlers from firing in later runs;
        // otherwise repeated calls, such as one per frame in the enemy test, would pile up
        // handlers.
        Conductor.Beat -= onBeat;
        Conductor.OffBeat -= onOff;
        Conductor.EveryOtherBeat -= onOther;
        offBeats = off;
        everyOther = other;
        return beats;
    }

    [Fact]
    public void BeatsComeEveryHalfSecondWithOffBeatsAndEveryOtherBeats()
    {
        Play.Load("DanceLevel");
        float start = Time.time;
        // In 190 frames the test expects seven beats 0.47–0.53 s apart, the first 0.48–0.54 s
        // after load, and each off-beat 0.25 s (±0.03) after some beat.
        var beats = BeatTimes(190, out var offBeats, out var everyOther);
        Assert.Equal(7, beats.Count);
        Assert.All(beats.Zip(beats.Skip(1), (a, b) => b - a), gap => Assert.InRange(gap, 0.47f, 0.53f));
        Assert.All(offBeats, t => Assert.Contains(beats, b => System.Math.Abs(t - b - 0.25f) < 0.03f));
        // Every-other beats must coincide with the beats at indices 1, 3 and 5, that is the
        // second, fourth and sixth beats, not the first.
        Assert.Equal(beats.Where((t, i) => i % 2 == 1), everyOther);
        Assert.InRange(beats[0] - start, 0.48f, 0.54f);
    }

    [Fact]
    public void TheConductorCarriesItsBeatErrorAndRestartsTheSong()
    {
        Play.Load("DanceLevel");
        var source = Camera.main.GetComponent<AudioSource>();
        var beats = BeatTimes(203, out _, out _);
        // Six gaps of 0.5 s make 3.0 s; the narrow 2.98–3.05 range checks that per-frame timing
        // error does not add up from beat to beat.
        Assert.InRange(beats[6] - beats[0], 2.98f, 3.05f);
        Assert.True(source.isPlaying);
        // An audio time under 0.05 s after 203 frames means the song has just looped back to its
        // start.
        Assert.True(source.time < 0.05f);
        // Game time minus the audio clock gives the game time at which the clip restarted, so the
        // next beat is expected 0.5 s after it.
        float restart = Time.time - source.time;
        beats = BeatTimes(100, out _, out _);
        Assert.Equal(0.5f, beats[0] - restart, 2);
        Assert.Equal(0.5f, beats[1] - beats[0], 2);
    }

    [Fact]
    public void ADirectionKeyOnTheBeatMovesOneUnitOncePerBeat()
    {
        Play.Load("DanceLevel");
        RunUntilProgress(0.85f, 1);
        // A right press near the end of a beat moves the player one unit, to x 8.5.
        Play.Run(1, KeyCode.RightArrow);
        Assert.Equal(8.5f, Play.At("Player").x, 3);
        Play.Run(1);
        // A second press in the same beat is ignored, so x stays 8.5.
        Play.Run(1, KeyCode.RightArrow);
        Assert.Equal(8.5f, Play.At("Player").x, 3);
        RunUntilProgress(0.6f, 0.7f);
        // A press at 0.6–0.7 of the beat is off time: the player does not move, and the next frame
        // shows MISS.
        Play.Run(1, KeyCode.UpArrow);
        Assert.Equal(5.5f, Play.At("Player").y, 3);
        Play.Run(1);
        Assert.Contains("MissText (0, -1) \"MISS\"", Play.Screen());
        // After the miss, even a press early in the following beat is expected to leave the player
        // where it was.
        RunUntilProgress(0, 0.15f);
        Play.Run(1, KeyCode.UpArrow);
        Assert.Equal(5.5f, Play.At("Player").y, 3);
        // BeforeBeat passes an off-beat first, which frees the action again, so this up press
        // moves y from 5.5 to 6.5 and clears the miss text.
        BeforeBeat();
        Play.Run(1, KeyCode.UpArrow);
        Assert.Equal(6.5f, Play.At("Player").y, 3);
        Play.Run(1);
        Assert.Contains("MissText (0, -1) \"\"", Play.Screen());
        BeforeBeat();
        // Pressing Z first uses up the beat's action, so the up press that follows in the next
        // frame does not move the player.
        Play.Run(1, KeyCode.Z);
        Play.Run(1, KeyCode.UpArrow);
        Assert.Equal(6.5f, Play.At("Player").y, 3);
    }

    [Fact]
    public void TheBeatWindowStaysOpenJustAfterTheBeat()
    {
        Play.Load("DanceLevel");
        // Unlike the previous test, no move or miss comes first, so a left press just after the
        // beat, at 0.05–0.15, still counts: x goes from 7.5 to 6.5 with failedMove false.
        Play.Run(50);
        RunUntilProgress(0.55f, 0.65f);
        RunUntilProgress(0.05f, 0.15f);
        Play.Run(1, KeyCode.LeftArrow);
        Play.Run(1);
        Assert.Equal(6.5f, Play.At("Player").x, 3);
        Assert.False(Play.Get<DancePlayerControl>("Player").failedMove);
    }

    [Fact]
    public void ThePlayerIsBlockedByWallsAndHurtsTheEnemyItBumps()
    {
        Play.Load("DanceLevel");
        // At (1.5, 5.5) the player has a wall to its left, so a left move on the beat leaves x at
        // 1.5.
        Play.Teleport("Player", 1.5f, 5.5f);
        RunUntilProgress(0.85f, 1);
        Play.Run(1, KeyCode.LeftArrow);
        Assert.Equal(1.5f, Play.At("Player").x, 3);
        var skeleton = Object.FindObjectsOfType<DanceEnemyControl>()[0];
        // Disabling the enemy's control component stops it acting, so the skeleton stays where it
        // is put, directly above the player.
        skeleton.enabled = false;
        skeleton.transform.position = new Vector3(1.5f, 6.5f, 0);
        for (int i = 0; i < 2; i++)
        {
            BeforeBeat();
            Play.Run(1, KeyCode.UpArrow);
            // Each on-beat bump costs the skeleton one health, 1 then 0, while the player stays at
            // y 5.5.
            Assert.Equal(1 - i, skeleton.GetComponent<Health>().health);
        }
        Assert.Equal(5.5f, Play.At("Player").y, 3);
        Play.Run(26);
        // Unity's overloaded equality makes a destroyed object compare equal to null, which shows
        // the skeleton was removed 26 frames after its health reached 0.
        Assert.True(skeleton == null);
    }

    [Fact]
    public void DanceEnemiesStepOnEveryOtherBeatAndHurtThePlayerTheyBump()
    {
        Play.Load("DanceLevel");
        var skeletons = Object.FindObjectsOfType<DanceEnemyControl>();
        var moves = new List<float>();
        Vector3 last = skeletons[1].transform.position;
        var everyOther = new List<float>();
        for (int i = 0; i < 300; i++)
        {
            // One frame per call, so any every-other-beat time recorded here belongs to the same
            // frame as the position read just after.
            BeatTimes(1, out _, out var other);
            everyOther.AddRange(other);
            Vector3 now = skeletons[1].transform.position;
            if (now != last)
            {
                // Each change of position must be exactly one unit.
                Assert.Equal(1, (now - last).magnitude, 3);
                moves.Add(Time.time);
            }
            last = now;
        }
        Assert.True(moves.Count >= 2);
        // Exact float matching works because a move time and the event time from the same frame
        // are the same Time.time value.
        Assert.All(moves, t => Assert.Contains(t, everyOther));

        // Chained assignment sets both bounds at once: moving for up to 100 s and resting for 0
        // keeps the skeleton stepping.
        skeletons[0].moveDurationMin = skeletons[0].moveDurationMax = 100;
        skeletons[0].restDurationMin = skeletons[0].restDurationMax = 0;
        Play.Run(60);
        skeletons[0].GetComponent<DanceMovement>().SetFacing(Vector2.right);
        skeletons[0].transform.position = new Vector3(5.5f, 5.5f, 0);
        Play.Run(100);
        // From (5.5, 5.5) facing right, the skeleton is expected to step once to 6.5 and stay
        // there, and the player's health ends at 2.
        Assert.Equal(6.5f, skeletons[0].transform.position.x, 3);
        Assert.Equal(2, Play.Get<Health>("Player").health);
    }

    [Fact]
    public void BeatObjectsToggleFireAndPulseOnTheBeat()
    {
        Play.Load("DanceLevel");
        var triggers = new List<string>();
        var shots = new List<int>();
        int beat = 0;
        Conductor.ConductorEvent onBeat = () => beat++;
        Conductor.Beat += onBeat;
        for (int i = 0; i < 600; i++)
        {
            int before = beat;
            Play.Run(1);
            // Only frames in which the Beat handler raised the counter are examined.
            if (beat == before)
            {
                continue;
            }
            // Screen lines start with the object name, and the last space-separated token of the
            // BeatBlock line is read as its current state.
            triggers.Add(Play.Screen().Split('\n').First(l => l.StartsWith("BeatBlock")).Split(' ').Last());
            // A projectile exactly at x 13.5 is counted as a shot fired on this beat.
            if (Object.FindObjectsOfType<Projectile>().Any(p => p.transform.position.x == 13.5f))
            {
                shots.Add(beat);
            }
            // On the beat itself the head is scaled to 1.2 and the left marker sits at x 0; five
            // frames later both markers have moved outward and the head has shrunk.
            Assert.Equal(1.2f, Play.Find("BeatHead").transform.localScale.x, 3);
            Assert.Equal(0, Play.Get<RectTransform>("BeatMarkerLeft").anchoredPosition.x, 3);
            Play.Run(5);
            Assert.True(Play.Get<RectTransform>("BeatMarkerLeft").anchoredPosition.x < 0);
            Assert.True(Play.Get<RectTransform>("BeatMarkerRight").anchoredPosition.x > 0);
            Assert.True(Play.Find("BeatHead").transform.localScale.x < 1.2f);
        }
        Conductor.Beat -= onBeat;
        Assert.Equal(new[] { "Off", "On", "Off", "On" }, triggers.Take(4));
        // The block alternates Off and On on each beat, and shots come every fourth beat starting
        // at beat 6.
        Assert.Equal(new[] { 6, 10, 14, 18, 22 }, shots.Take(5));
    }
}
