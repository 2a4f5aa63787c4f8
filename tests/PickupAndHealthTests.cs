/*
 * Checks pickups and their HUD counts, inventory limits, how the player reacts to damage, what
 * happens when an enemy or the player dies, and the screen shake effect. Results are read from the
 * HUD text dump and from the Health and Inventory components on the player.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class PickupAndHealthTests
{
    [Fact]
    public void PickupsRaiseCountsHealAddTheBowAndDisappear()
    {
        Play.LoadDungeon();
        // Health is set to 2 so the heart pickup on this route visibly heals, back to 3.
        Play.Get<Health>("Player").health = 2;
        Play.Run(50, KeyCode.UpArrow);
        Play.Run(70, KeyCode.LeftArrow);
        Play.Run(1);
        string screen = Play.Screen();
        Assert.Contains("RupeeCount (0, 2) \"2\"", screen);
        Assert.Contains("KeyCount (0, 1) \"1\"", screen);
        Assert.Contains("AltSlot (4, 0) bow", screen);
        Assert.Equal(3, Play.Get<Health>("Player").health);
        Assert.Null(Play.Find("Rupee"));
        Assert.Null(Play.Find("Key"));
        // Walking right afterwards collects the bomb.
        Play.Run(120, KeyCode.RightArrow);
        Assert.Contains("BombCount (0, 0) \"1\"", Play.Screen());
        Assert.Null(Play.Find("Bomb"));
    }

    [Fact]
    public void InventoryRefusesAUseLargerThanTheStock()
    {
        Play.Load("Dungeon");
        var inventory = Play.Get<Inventory>("Player");
        inventory.AddRupees(2);
        // The stock is 2 rupees, so using 3 is refused and the count stays 2; likewise 1 key stays
        // 1 when 2 are asked for, and adding -1 bombs to none leaves 0.
        inventory.UseRupees(3);
        inventory.AddKeys(1);
        inventory.useKeys(2);
        inventory.AddBombs(-1);
        Assert.Equal(2, inventory.GetRupees());
        Assert.Equal(1, inventory.GetKeys());
        Assert.Equal(0, inventory.GetBombs());
    }

    [Fact]
    public void AHurtPlayerIsKnockedBackAndInvincibleForHalfASecond()
    {
        Play.LoadDungeon();
        var health = Play.Get<Health>("Player");
        health.AlterHealth(-1, new Vector2(7, 3), 0.2f);
        // The second hit lands in the same frame as the first, inside the invincibility time, so
        // health drops only once, from 3 to 2.
        health.AlterHealth(-1, new Vector2(7, 3), 0.2f);
        Assert.Equal(2, health.health);
        Play.Run(10);
        // Knockback from a source at (7, 3) pushes the player past x 9.5 within ten frames.
        Assert.True(Play.At("Player").x > 9.5f);
        Play.Run(10);
        // Twenty frames in, the player is still invincible; after six more frames a half-heart hit
        // lands, and healing by 5 caps health at 3.
        health.AlterHealth(-1);
        Assert.Equal(2, health.health);
        Play.Run(6);
        health.AlterHealth(-0.5f);
        Assert.Equal(1.5f, health.health);
        Play.Run(26);
        health.AlterHealth(5);
        Assert.Equal(3, health.health);
    }

    [Fact]
    public void ADeadEnemyDiesThrowsItsEffectsAndADeadPlayerReloadsTheDungeon()
    {
        Play.LoadDungeon();
        Play.Teleport("Player", 10.5f, 3);
        Play.Get<Health>("Brute").AlterHealth(-3);
        // The dying Brute shows its Die state, and the player walks through its spot at x 12.
        Assert.Contains("Brute (12, 3) brute Die", Play.Screen());
        Play.Run(20, KeyCode.RightArrow);
        Assert.NotNull(Play.Find("Brute"));
        Assert.True(Play.At("Player").x > 12);
        Play.Run(6);
        Assert.Null(Play.Find("Brute"));
        // Once the Brute is removed, four poof effects remain; they are gone 20 frames later.
        Assert.Equal(4, Object.FindObjectsOfType<SpriteRenderer>().Count(r => r.name == "poof"));
        Play.Run(20);
        Assert.Null(Play.Find("poof"));

        var player = Play.Find("Player");
        player.GetComponent<Health>().AlterHealth(-3);
        // The player's death reloads the scene between frames 100 and 101: the same object is
        // still found after 99 frames and a new one after 2 more.
        Play.Run(99);
        Assert.Equal(player, Play.Find("Player"));
        Play.Run(2);
        Assert.Equal("Dungeon", SceneManager.GetActiveScene().name);
        Assert.NotEqual(player, Play.Find("Player"));
        Assert.Equal(3, Play.At("Player").y);
    }

    [Fact]
    public void ScreenShakeMovesItsObjectForTheTimeGivenThenPutsItBack()
    {
        Play.Load("Dungeon");
        Play.Run(1);
        Transform shake = Play.Find("ScreenShake").transform;
        Assert.Equal(Vector3.zero, shake.localPosition);
        // A shake of strength 0.3 holds the object 0.3 units from its rest position at frame 10
        // and puts it back at zero by frame 26.
        ScreenShakeEffect.Shake(0.5f, 0.3f);
        Play.Run(10);
        Assert.Equal(0.3f, shake.localPosition.magnitude, 3);
        Play.Run(16);
        Assert.Equal(Vector3.zero, shake.localPosition);
    }
}
