/*
 * Exercises the Dungeon enemies: the wandering walker, its facing choices, the boomerang thrower,
 * the fireball spitter, the Wallmaster, Aquamentus and the blade traps. The helper All returns
 * every GameObject whose SpriteRenderer has a given name, because spawned projectiles can exist in
 * several copies, while Play.Find returns one object. Tests either sample positions over many
 * frames or scan each frame for new projectiles. They teleport the player into an enemy's path to
 * set off an attack and then read the damage.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class EnemyTests
{
    static List<GameObject> All(string name)
    {
        // Matching on the SpriteRenderer's object name finds every copy; the result is empty when
        // none exists.
        return Object.FindObjectsOfType<SpriteRenderer>().Where(r => r.name == name).Select(r => r.gameObject).ToList();
    }

    [Fact]
    public void WanderingEnemiesWalkRestTurnAtWallsAndHurtOnContact()
    {
        Play.LoadDungeon();
        var walker = Play.Find("Walker");
        var positions = new List<Vector3>();
        // One hundred samples taken five frames apart.
        for (int i = 0; i < 100; i++)
        {
            Play.Run(5);
            positions.Add(walker.transform.position);
        }
        // More than five pairs of equal consecutive samples show resting, more than five distinct
        // x values show walking, and the bounds keep the walker inside the room, x 16.5–31.5 and y
        // 0.5–10.5.
        Assert.True(positions.Zip(positions.Skip(1), (a, b) => a == b).Count(same => same) > 5);
        Assert.True(positions.Select(p => p.x).Distinct().Count() > 5);
        Assert.True(positions.All(p => p.x > 16.5f && p.x < 31.5f && p.y > 0.5f && p.y < 10.5f));

        Play.Teleport("Walker", 17.5f, 5);
        var movement = walker.GetComponent<Movement>();
        // Placed at x 17.5 and facing left toward the wall, the walker is expected to have a new
        // facing after 30 frames.
        movement.SetFacing(Vector2.left);
        Play.Run(30);
        Assert.NotEqual(Vector2.left, movement.GetFacing());

        // Standing 0.8 units to the walker's right puts the player in contact, which costs half a
        // heart, from 3 to 2.5.
        Play.Teleport("Player", Play.At("Walker").x + 0.8f, Play.At("Walker").y);
        Play.Run(2);
        Assert.Equal(2.5f, Play.Get<Health>("Player").health);
    }

    [Fact]
    public void EnemyFacingSnapsToFourDirectionsOrEightWithAngles()
    {
        Play.LoadDungeon();
        var control = Play.Get<EnemyControl>("Walker");
        // Durations of 0.01 s make the walker choose a new facing almost every sample.
        control.moveDurationMin = control.moveDurationMax = control.restDurationMin = control.restDurationMax = 0.01f;
        foreach (bool angles in new[] { false, true })
        {
            control.allowAngles = angles;
            var seen = new HashSet<Vector2>();
            for (int i = 0; i < 300; i++)
            {
                Play.Run(2);
                Vector2 f = Play.Get<Movement>("Walker").GetFacing();
                Assert.True(System.Math.Abs(f.magnitude - 1) < 0.001f);
                Assert.True(f.x == 0 || f.y == 0 || angles);
                // Scaling by 10 and rounding groups the directions into buckets, so a diagonal
                // such as (0.707, 0.707) becomes (7, 7) and every direction gives one distinct
                // key.
                seen.Add(new Vector2(Mathf.Round(f.x * 10), Mathf.Round(f.y * 10)));
            }
            Assert.Equal(angles ? 8 : 4, seen.Count);
        }
    }

    [Fact]
    public void TheBoomerangEnemyThrowsEveryThreeSecondsForHalfAHeartWithoutStun()
    {
        Play.LoadDungeon();
        var throws = new List<float>();
        bool hit = false;
        for (int i = 0; i < 400; i++)
        {
            Play.Run(1);
            var boomerang = All("boomerang").FirstOrDefault();
            // A boomerang stays in flight for many frames, so one is counted as a new throw only
            // when more than one second has passed since the last recorded throw.
            if (boomerang != null && (throws.Count == 0 || Time.time - throws.Last() > 1))
            {
                throws.Add(Time.time);
                if (!hit)
                {
                    Vector2 v = boomerang.GetComponent<Rigidbody2D>().velocity.normalized;
                    // The player is placed two units ahead along the boomerang's flight, so it is
                    // hit: half a heart is lost and canMove stays true, meaning no stun.
                    Play.Teleport("Player", boomerang.transform.position.x + v.x * 2, boomerang.transform.position.y + v.y * 2);
                    Play.Run(20);
                    Assert.Equal(2.5f, Play.Get<Health>("Player").health);
                    Assert.True(Play.Get<Movement>("Player").canMove);
                    hit = true;
                }
            }
        }
        Assert.True(throws.Count >= 2);
        // The first two throws must be 3 s apart to one decimal place.
        Assert.Equal(3, throws[1] - throws[0], 1);
    }

    [Fact]
    public void TheFireballEnemyFiresThreeShotsToTheLeft()
    {
        Play.LoadDungeon();
        string log = "";
        // Steps one frame at a time, up to 200 frames, until the log contains "Firing".
        for (int i = 0; i < 200 && !log.Contains("Firing"); i++)
        {
            log = Play.Logged(1);
        }
        Assert.Contains("Firing", log);
        // Fireballs within 0.5 of the Spitter are the volley just fired: three of them, all moving
        // left, with three different vertical speeds.
        var shots = All("fireball").Where(f => Vector2.Distance(f.transform.position, Play.At("Spitter")) < 0.5f).ToList();
        Assert.Equal(3, shots.Count);
        Assert.All(shots, s => Assert.True(s.GetComponent<Rigidbody2D>().velocity.x < 0));
        Assert.Equal(3, shots.Select(s => s.GetComponent<Rigidbody2D>().velocity.y).Distinct().Count());
        // Splitting on "Firing" gives one more piece than the number of occurrences, so exactly
        // one volley is expected in the next 160 frames.
        Assert.Equal(1, Play.Logged(160).Split("Firing").Length - 1);
    }

    [Fact]
    public void TheWallmasterLungesWhenThePlayerComesNearAndGoesHome()
    {
        Play.LoadDungeon();
        Play.Run(50);
        Assert.Equal(new Vector3(3, 19, 0), Play.At("Wallmaster"));
        // With the player at (3, 16), below its home at (3, 19), the Wallmaster lunges down to y
        // 18.
        Play.Teleport("Player", 3, 16);
        Play.Run(50);
        Assert.Equal(18, Play.At("Wallmaster").y, 1);
        // Moved to (13, 15.5), the player draws it past x 5.5; 120 frames later it is back home.
        Play.Teleport("Player", 13, 15.5f);
        Play.Run(190);
        Assert.True(Play.At("Wallmaster").x > 5.5f);
        Play.Run(120);
        Assert.Equal(new Vector3(3, 19, 0), Play.At("Wallmaster"));
    }

    [Fact]
    public void AquamentusPacesInItsBandAndItsFireballsAimAtThePlayer()
    {
        Play.LoadDungeon();
        // Places the player in Aquamentus's room, where the stairs also deliver it.
        Play.Teleport("Player", 68, 16.5f);
        var xs = new List<float>();
        bool aimed = false;
        for (int i = 0; i < 400; i++)
        {
            Play.Run(1);
            xs.Add(Play.At("Aquamentus").x);
            // Fireballs within 0.1 of Aquamentus are ones spawned this frame; when there are
            // three, the first must travel left with almost no vertical speed, straight at the
            // player.
            var shots = All("fireball").Where(f => Vector2.Distance(f.transform.position, Play.At("Aquamentus")) < 0.1f).ToList();
            if (shots.Count == 3)
            {
                var direct = shots[0].GetComponent<Rigidbody2D>().velocity;
                Assert.True(direct.x < 0 && System.Math.Abs(direct.y) < 0.1f);
                aimed = true;
            }
        }
        Assert.True(aimed);
        Assert.True(xs.Max() - xs.Min() > 0.5f);
        // Aquamentus must pace more than 0.5 units while staying between x 73 and 78.5.
        Assert.True(xs.Min() > 73 && xs.Max() < 78.5f);
        Assert.True(Play.Get<Health>("Player").health < 3);
    }

    [Fact]
    public void ABladeTrapSlidesAtThePlayerHurtsAndReturns()
    {
        Play.LoadDungeon();
        var traps = Object.FindObjectsOfType<BladeTrap>();
        // At (40, 9.5) the player is in the row of two traps, one starting left of x 34 and the
        // other at x 46.5.
        Play.Teleport("Player", 40, 9.5f);
        Play.Run(20);
        Assert.True(traps[0].transform.position.x > 34);
        Assert.True(traps[1].transform.position.x < 46);
        Play.Run(40);
        Assert.True(Play.Get<Health>("Player").health < 3);
        // After the hit, the right-hand trap is heading home, and with the player moved away it is
        // back at (46.5, 9.5) within 200 frames.
        Assert.True(traps[1].returningHome);
        Play.Teleport("Player", 8, 3);
        Play.Run(200);
        Assert.Equal(new Vector3(46.5f, 9.5f, 0), traps[1].transform.position);
        Assert.False(traps[1].isMovingInX);

        // At x 46.5 the player is in the column of the traps at y 9.5 and y 1.5; after the player
        // leaves, both are expected to be returning and less than 1.5 apart in y, then to reach
        // home again.
        Play.Teleport("Player", 46.5f, 5.5f);
        Play.Run(2);
        Play.Teleport("Player", 40, 5.5f);
        Play.Run(100);
        Assert.True(traps[1].returningHome && traps[3].returningHome);
        Assert.True(traps[1].transform.position.y - traps[3].transform.position.y < 1.5f);
        Play.Run(210);
        Assert.Equal(new Vector3(46.5f, 9.5f, 0), traps[1].transform.position);
        Assert.Equal(new Vector3(46.5f, 1.5f, 0), traps[3].transform.position);
        Assert.False(traps[3].isMovingInY);
    }
}
