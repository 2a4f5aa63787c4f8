/*
 * Covers the top-down Dungeon scene: walking speed, wall stops and grid snapping, the HUD contents
 * and its slide, the heart display, and the cheat keys for god mode and scene switching. Most
 * tests start through Play.LoadDungeon, so the banner has already cleared. They then hold keys for
 * a counted number of frames and read positions, components or the text dump from Play.Screen.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class DungeonBasicsTests
{
    [Fact]
    public void PlayerWalksAtItsSpeedAndStopsAtWalls()
    {
        Play.LoadDungeon();
        Play.Run(25, KeyCode.RightArrow);
        // One idle frame after releasing the key lets the player stop; from x 8, the expected x is
        // 8 + 5 * 0.5 = 10.5.
        Play.Run(1);
        Assert.Equal(8 + 5 * 0.5f, Play.At("Player").x, 2);
        Assert.Equal(3, Play.At("Player").y, 3);
        // Holding A for 150 frames runs the player into the left wall, which stops it at x 1.4.
        Play.Run(150, KeyCode.A);
        Assert.Equal(1.4f, Play.At("Player").x, 2);
    }

    [Fact]
    public void VerticalInputWinsOverHorizontal()
    {
        Play.LoadDungeon();
        // With up and right both held, x stays at 8 while y rises.
        Play.Run(10, KeyCode.UpArrow, KeyCode.RightArrow);
        Assert.Equal(8, Play.At("Player").x, 3);
        Assert.True(Play.At("Player").y > 3.5f);
    }

    [Fact]
    public void GridMoveSnapsTheCrossAxisToHalfUnits()
    {
        Play.LoadDungeon();
        // Each row holds a starting x and the x expected after moving up: the cross axis snaps to
        // the nearest half unit, so 6.3 becomes 6.5 and -3.8 becomes -4.
        float[,] cases = { { 6.1f, 6 }, { 6.3f, 6.5f }, { 6.8f, 7 }, { -3.8f, -4 } };
        for (int i = 0; i < cases.GetLength(0); i++)
        {
            Play.Teleport("Player", cases[i, 0], 3);
            Play.Run(3, KeyCode.W);
            Assert.Equal(cases[i, 1], Play.At("Player").x, 3);
            // Two idle frames between cases release the key before the next teleport.
            Play.Run(2);
        }
        Play.Teleport("Player", 6, 3.3f);
        // The same snapping applies to y when moving right: 3.3 becomes 3.5.
        Play.Run(3, KeyCode.D);
        Assert.Equal(3.5f, Play.At("Player").y, 3);
    }

    [Fact]
    public void HudShowsCountsHeartsWeaponsScrollsTextAndHidesTheBanner()
    {
        // Plain Load keeps the banner, which holds the player at x 8 despite the right key.
        Play.Load("Dungeon");
        Play.Run(5, KeyCode.RightArrow);
        Assert.Equal(8, Play.At("Player").x, 3);
        Assert.NotNull(Play.Find("Banner"));
        Play.Run(55);
        Assert.Null(Play.Find("Banner"));
        string screen = Play.Screen();
        Assert.Contains("RupeeCount (0, 2) \"0\"", screen);
        Assert.Contains("BombCount (0, 0) \"0\"", screen);
        Assert.Contains("Heart3 (2, 0) heart_full", screen);
        Assert.Contains("PrimarySlot (5, 0) sword", screen);
        Assert.Contains("AltSlot (4, 0) bomb", screen);
        // The intro text types out over time: "GR" after 60 frames and the full line after 60
        // more.
        Assert.Equal("GR", Play.Get<Text>("IntroText").text);
        Play.Run(60);
        Assert.Equal("GRAB THE KEY", Play.Get<Text>("IntroText").text);

        // Each Space press slides the HUD, to x -272 and then back to 0.
        Play.Run(1, KeyCode.Space);
        Play.Run(100);
        Assert.Equal(-272, Play.Get<RectTransform>("HUD").anchoredPosition.x, 0);
        Play.Run(1, KeyCode.Space);
        Play.Run(100);
        Assert.Equal(0, Play.Get<RectTransform>("HUD").anchoredPosition.x, 0);

        Play.Load("Dungeon");
        // With the Intro object moved to x 24, its text stays empty.
        Play.Teleport("Intro", 24, 5.5f);
        Play.Run(100);
        Assert.Equal("", Play.Get<Text>("IntroText").text);
    }

    [Fact]
    public void LifeDisplayerSplitsHealthIntoFullHalfAndEmptyHearts()
    {
        Play.Load("Dungeon");
        Play.Run(1);
        // A health of 1.5 shows as one full heart, one half heart and one empty heart.
        Play.Get<Health>("Player").health = 1.5f;
        Play.Run(1);
        Assert.Equal("heart_full", Play.Get<Image>("Heart1").sprite.name);
        Assert.Equal("heart_half", Play.Get<Image>("Heart2").sprite.name);
        Assert.Equal("heart_empty", Play.Get<Image>("Heart3").sprite.name);
    }

    [Fact]
    public void CheatsToggleGodModeAndSwitchScenes()
    {
        Play.Load("Dungeon");
        Play.Run(1);
        Play.Get<Health>("Player").AlterHealth(-1);
        // Logged captures what is written to the console during the frame in which Alpha1 is held.
        Assert.Contains("God mode is now True", Play.Logged(1, KeyCode.Alpha1));
        Play.Run(1);
        // With god mode on the third heart shows full even though damage was taken; turning it off
        // shows it empty.
        Assert.Contains("Heart3 (2, 0) heart_full", Play.Screen());
        Assert.Contains("God mode is now False", Play.Logged(1, KeyCode.Alpha1));
        Play.Run(1);
        Assert.Contains("Heart3 (2, 0) heart_empty", Play.Screen());
        // Alpha4 swaps between Dungeon and DanceLevel; god mode was off before the swap, so the
        // next toggle reports True.
        Play.Run(1, KeyCode.Alpha4);
        Assert.Equal("DanceLevel", SceneManager.GetActiveScene().name);
        Play.Run(1);
        Assert.Contains("God mode is now True", Play.Logged(1, KeyCode.Alpha1));
        Play.Run(1, KeyCode.Alpha4);
        Assert.Equal("Dungeon", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void GodModeShieldsThePlayerAndReportsFullStock()
    {
        Play.Load("Dungeon");
        Play.Run(1, KeyCode.Alpha1);
        var health = Play.Get<Health>("Player");
        var inventory = Play.Get<Inventory>("Player");
        // While god mode is on, health stays 3 and rupees report 999; once it is off, the real
        // count 0 returns and damage applies again, taking health from 3 to 2.
        health.AlterHealth(-1);
        inventory.UseRupees(1);
        Assert.Equal(3, health.health);
        Assert.Equal(999, inventory.GetRupees());
        Play.Run(1);
        Play.Run(1, KeyCode.Alpha1);
        Assert.Equal(0, inventory.GetRupees());
        health.AlterHealth(-1);
        Assert.Equal(2, health.GetHealth());
    }
}
