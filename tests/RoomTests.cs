/*
 * Covers how rooms connect and gate the player: camera slides at room transitions, stairs that
 * teleport, key, enemy and secret doors, objects locked until a room is cleared, and the pushable
 * block. DoorSprite reads the sprite name of one door half by object name, which is how door state
 * is checked. Tests teleport the player to the spot in question and hold a direction for a counted
 * number of frames.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RoomTests
{
    static string DoorSprite(string half)
    {
        return Play.Get<SpriteRenderer>(half).sprite.name;
    }

    [Fact]
    public void EnteringATransitionSlidesCameraAndPlayerIntoTheNextRoom()
    {
        Play.LoadDungeon();
        Play.Teleport("Player", 13, 5.5f);
        // Walking right from (13, 5.5) enters the transition: the camera starts moving from x 8
        // and the player is frozen.
        Play.Run(30, KeyCode.RightArrow);
        Assert.True(Camera.main.transform.position.x > 8);
        Assert.False(Play.Get<Movement>("Player").canMove);
        Play.Run(100, KeyCode.RightArrow);
        // After the slide the camera sits at x 24, one room of 16 units to the right, and the
        // player can move on past x 17.
        Assert.Equal(24, Camera.main.transform.position.x, 3);
        Assert.True(Play.Get<Movement>("Player").canMove);
        Play.Run(10, KeyCode.RightArrow);
        Assert.True(Play.At("Player").x > 17);
    }

    [Fact]
    public void TransitionsIgnoreAKnockedBackPlayer()
    {
        Play.LoadDungeon();
        // A nonzero knockback vector marks the player as knocked back, so standing on the
        // transition at x 15 leaves the camera at 8.
        Play.Get<Movement>("Player").knockbackVector = new Vector2(12, 0);
        Play.Teleport("Player", 15, 5.5f);
        Play.Run(10);
        Assert.Equal(8, Camera.main.transform.position.x, 3);
    }

    [Fact]
    public void StairsTeleportThePlayerAndTheCamera()
    {
        Play.LoadDungeon();
        Play.Teleport("Player", 13, 18);
        // Walking up onto the stairs at (13, 18) moves the player to x 68 and the camera to (72,
        // 16.5, -10).
        Play.Run(10, KeyCode.UpArrow);
        Assert.Equal(68, Play.At("Player").x, 3);
        Assert.Equal(new Vector3(72, 16.5f, -10), Camera.main.transform.position);
    }

    [Fact]
    public void TheKeyDoorStaysShutWithoutAKeyAndOpensWithOne()
    {
        Play.LoadDungeon();
        Play.Teleport("Player", 8, 8);
        Play.Run(30, KeyCode.UpArrow);
        // Without a key the player stops at y 9.6 below the locked door.
        Assert.Equal(9.6f, Play.At("Player").y, 2);
        Assert.Equal("door_key_locked", DoorSprite("KeyDoor1"));
        Play.Run(20, KeyCode.DownArrow);
        // With one key the door opens and uses up the key, and walking on scrolls the camera to y
        // 16.5.
        Play.Get<Inventory>("Player").AddKeys(1);
        Play.Run(30, KeyCode.UpArrow);
        Assert.Equal("door_open", DoorSprite("KeyDoor2"));
        Assert.Equal(0, Play.Get<Inventory>("Player").GetKeys());
        Play.Run(120, KeyCode.UpArrow);
        Assert.Equal(16.5f, Camera.main.transform.position.y, 3);
    }

    [Fact]
    public void TheEnemyDoorOpensOnceItsEnemiesAreDead()
    {
        Play.LoadDungeon();
        Assert.Equal("door_shut", DoorSprite("EnemyDoor1"));
        foreach (var enemy in Play.Find("EnemyRoom").GetComponentsInChildren<Health>())
        {
            enemy.AlterHealth(-1);
            Play.Run(10);
            // Each enemy dies in turn and the door stays shut until the last one dies; 20 frames
            // later it opens and the other half's collider is disabled.
            Assert.Equal("door_shut", DoorSprite("EnemyDoor1"));
        }
        Play.Run(20);
        Assert.Equal("door_open", DoorSprite("EnemyDoor1"));
        Assert.False(Play.Get<BoxCollider2D>("EnemyDoor2").enabled);
    }

    [Fact]
    public void EnemyLockedRoomFreezesABlockOrHidesAnObjectUntilCleared()
    {
        foreach (string target in new[] { "PushableBlock", "Stairs" })
        {
            Play.Load("Dungeon");
            // Points the room's targetUnlockObject first at the block and then at the stairs: the
            // block must be unmoveable and the stairs absent until all enemies die.
            Scenes.Set(Play.Get<EnemyLockedRoom>("EnemyRoom"), "targetUnlockObject", Play.Find(target));
            Play.Run(1);
            Assert.True(target == "Stairs" ? Play.Find("Stairs") == null : !Play.Get<PushObject>(target).isMoveable);
            foreach (var enemy in Play.Find("EnemyRoom").GetComponentsInChildren<Health>())
            {
                enemy.AlterHealth(-1);
            }
            Play.Run(30);
            Assert.True(target == "Stairs" ? Play.Find("Stairs") != null : Play.Get<PushObject>(target).isMoveable);
        }
    }

    [Fact]
    public void TheBlockMovesOneUnitAfterHalfASecondOfPushingAndOpensItsDoor()
    {
        Play.LoadDungeon();
        Assert.Equal("door_shut", DoorSprite("SecretDoor1"));
        Play.Teleport("Player", 54, 15);
        // Pushing right from (54, 15) moves the block one unit per stretch of pushing, to 56 and
        // then 57, which opens the secret door.
        Play.Run(20, KeyCode.RightArrow);
        Assert.Equal(56, Play.At("PushableBlock").x, 3);
        Play.Run(20, KeyCode.RightArrow);
        Assert.Equal(57, Play.At("PushableBlock").x, 3);
        Assert.Equal("door_open", DoorSprite("SecretDoor1"));
    }

    [Fact]
    public void TheBlockDoesNotMoveIntoAWall()
    {
        Play.LoadDungeon();
        Play.Teleport("PushableBlock", 62, 15);
        Play.Teleport("Player", 60, 15);
        // At x 62 the block has a wall to its right, so 80 frames of pushing leave it there;
        // pushing down from above at (56, 12.5) likewise leaves y at 12.5.
        Play.Run(80, KeyCode.RightArrow);
        Assert.Equal(62, Play.At("PushableBlock").x, 3);
        Play.Teleport("PushableBlock", 56, 12.5f);
        Play.Teleport("Player", 56, 14.5f);
        Play.Run(80, KeyCode.DownArrow);
        Assert.Equal(12.5f, Play.At("PushableBlock").y, 3);
    }
}
