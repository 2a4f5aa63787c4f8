/*
 * Checks the player's weapons: the sword, the sword beam, the boomerang, the bow and the bomb.
 * Count tallies SpriteRenderers by name, so several spawned copies are counted, and FaceBrute
 * places the player beside the Brute. In these tests X swings the sword, Z uses the alternate
 * weapon and Space switches the alternate weapon.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class WeaponTests
{
    static int Count(string name)
    {
        return Object.FindObjectsOfType<SpriteRenderer>().Count(r => r.name == name);
    }

    // Loads the dungeon, waits out the banner and walks right to (10.5, 3), facing the Brute at (12, 3).
    static void FaceBrute()
    {
        Play.LoadDungeon();
        Play.Run(25, KeyCode.RightArrow);
        Play.Run(1);
    }

    [Fact]
    public void SwordHurtsTheEnemyInFrontAndKnocksItBack()
    {
        FaceBrute();
        // One swing takes the Brute from 3 health to 2 and knocks it past x 14, and no beam is
        // left after 20 frames.
        Play.Run(1, KeyCode.X);
        Play.Run(20);
        Assert.Equal(2, Play.Get<Health>("Brute").health);
        Assert.True(Play.At("Brute").x > 14);
        Assert.Equal(0, Count("sword_beam"));
    }

    [Fact]
    public void SwordProjectileFliesOnlyAtFullHealthAndOncePerSecond()
    {
        Play.LoadDungeon();
        // At full health an X press spawns a beam, which moves down from y 3 since the player
        // starts facing down.
        Play.Run(1, KeyCode.X);
        Assert.Equal(1, Count("sword_beam"));
        Play.Run(2);
        Assert.True(Play.At("sword_beam").y < 3);
        Play.Run(20);
        // A press 23 frames after the first gives no beam; one more than 30 frames later does, and
        // none comes at 2.5 health.
        Play.Run(1, KeyCode.X);
        Assert.Equal(0, Count("sword_beam"));
        Play.Run(30);
        Play.Run(1, KeyCode.X);
        Assert.Equal(1, Count("sword_beam"));
        Play.Run(60);
        Play.Get<Health>("Player").health = 2.5f;
        Play.Run(1, KeyCode.X);
        Assert.Equal(0, Count("sword_beam"));
    }

    [Fact]
    public void BoomerangGoesOutComesBackAndStunsTheEnemy()
    {
        FaceBrute();
        Assert.Equal("Bomb", Play.Get<Weapons>("Player").GetAltWeapon());
        // Space switches the alternate weapon from Bomb to Boomerang, and a later press switches
        // it back.
        Play.Run(1, KeyCode.Space);
        Assert.Equal("Boomerang", Play.Get<Weapons>("Player").GetAltWeapon());
        Play.Run(1);
        Play.Run(1, KeyCode.Z);
        // Limiting x below 16 counts only the player's boomerang.
        Assert.Single(Object.FindObjectsOfType<SpriteRenderer>(), r => r.name == "boomerang" && r.transform.position.x < 16);
        Play.Run(5);
        Assert.True(Play.At("boomerang").x > 10.6f);
        Assert.False(Play.Get<Movement>("Brute").canMove);
        // The boomerang is back after 80 frames and has cost the Brute one health; the stun
        // outlasts the flight and ends within 30 more frames.
        Play.Run(75);
        Assert.False(Play.Get<Weapons>("Player").boomerangIsThrown);
        Assert.Equal(2, Play.Get<Health>("Brute").health);
        Assert.False(Play.Get<Movement>("Brute").canMove);
        Play.Run(30);
        Assert.True(Play.Get<Movement>("Brute").canMove);
        Play.Run(1);
        Play.Run(1, KeyCode.Space);
        Assert.Equal("Bomb", Play.Get<Weapons>("Player").GetAltWeapon());
    }

    [Fact]
    public void BowFiresAfterItsPickupOnlyWhileRupeesLast()
    {
        FaceBrute();
        var weapons = Play.Get<Weapons>("Player");
        // One rupee pays for one arrow, so the second Z press, with 0 rupees, spawns nothing.
        Play.Get<Inventory>("Player").AddRupees(1);
        weapons.PickupAltWeapon("Bow");
        Play.Run(1, KeyCode.Z);
        Assert.Equal(1, Count("arrow"));
        Assert.Equal(0, Play.Get<Inventory>("Player").GetRupees());
        Play.Run(20);
        Assert.Equal(2, Play.Get<Health>("Brute").health);
        Play.Run(1, KeyCode.Z);
        Assert.Equal(0, Count("arrow"));
    }

    [Fact]
    public void BombExplodesAfterTwoSecondsAndHurtsThePlayerToo()
    {
        Play.LoadDungeon();
        Play.Get<Inventory>("Player").AddBombs(1);
        // The bomb is dropped at once and uses the only bomb in stock.
        Play.Run(1, KeyCode.Z);
        Assert.Equal(0, Play.Get<Inventory>("Player").GetBombs());
        Assert.Equal(1, Count("bomb"));
        Play.Run(90);
        Play.Teleport("Player", 8, 4.5f);
        // The player steps in next to it; the bomb goes off on frame 100, spawning at least 13
        // explosion sprites and taking the player from 3 health to 2.
        Play.Run(9);
        Assert.Equal(1, Count("bomb"));
        Play.Run(1);
        Assert.Equal(0, Count("bomb"));
        Assert.True(Count("explosion") >= 13);
        Assert.Equal(2, Play.Get<Health>("Player").health);
        Play.Run(25);
        Assert.Equal(0, Count("explosion"));
    }

    [Fact]
    public void BombDamageFallsOffWithDistanceInHalfPointSteps()
    {
        Play.LoadDungeon();
        // God mode keeps the player at full health, and 20 health lets the Brute survive every
        // blast.
        Play.Run(1, KeyCode.Alpha1);
        var brute = Play.Get<Health>("Brute");
        brute.maxHealth = brute.health = 20;
        // Each row holds the Brute's offset from the bomb at x 8 and the damage it takes, which
        // falls in half-point steps from 2 at 1.1 to 0.5 at 1.9.
        float[,] cases = { { 0.5f, 7.5f }, { 1.1f, 2 }, { 1.2f, 1.5f }, { 1.5f, 1 }, { 1.9f, 0.5f } };
        for (int i = 0; i < cases.GetLength(0); i++)
        {
            float before = brute.health;
            Play.Run(1, KeyCode.Z);
            Play.Run(95);
            // The Brute is moved in just before the blast, 95 frames after the drop, and the
            // explosion lands within the next 10 frames.
            Play.Teleport("Brute", 8 + cases[i, 0], 3);
            Play.Run(10);
            Assert.Equal(cases[i, 1], before - brute.health, 3);
        }
        Assert.Equal(3, Play.Get<Health>("Player").health);
    }
}
