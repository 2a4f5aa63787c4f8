/*
 * Each builder creates GameObjects through Make, which parents, places, tags and layers them, then
 * adds components and fills their fields, directly when public and by name through Set when not.
 * Objects must exist before a field can point at them, which fixes the order inside each builder.
 * The dungeon first makes inactive templates, then seven walled rooms joined by paired transitions
 * and doors, the player, each room's enemies and puzzles, and a HUD whose displayers hold the
 * player's Inventory, Health and Weapons. The dance level makes one closed room timed by a
 * Conductor, with beat-based player, enemies, block, firer and beat display. Both builders end
 * with Cheats.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Builds the game's two scenes in code from its own components, the way Unity's scene files would.
/// Rooms are 16 x 11; room (i, j) spans x 16i to 16i + 16 and y 11j to 11j + 11.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Nothing is built here; SceneManager runs a builder only when its scene is loaded, after the
    /// previous scene's objects are cleared.
    /// </summary>
    public static void Register()
    {
        SceneManager.Register("Dungeon", BuildDungeon);
        SceneManager.Register("DanceLevel", BuildDanceLevel);
    }

    // Sets a private [SerializeField] field, the way Unity's loader does.
    public static void Set(object component, string field, object value)
    {
        // A name GetField cannot find returns null, so the chained SetValue throws
        // NullReferenceException; a value of the wrong type makes SetValue throw
        // ArgumentException.
        component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(component, value);
    }

    /// <summary>
    /// The parent is set before the position, so x and y are world coordinates whatever the parent
    /// sits at. The z is always 0, and tag and layer keep their defaults when null.
    /// </summary>
    static GameObject Make(string name, float x, float y, Transform parent = null, string tag = null, string layer = null)
    {
        var go = new GameObject(name);
        if (parent != null)
        {
            go.transform.SetParent(parent);
        }
        go.transform.position = new Vector3(x, y, 0);
        if (tag != null)
        {
            go.tag = tag;
        }
        if (layer != null)
        {
            go.layer = LayerMask.NameToLayer(layer);
        }
        return go;
    }

    /// <summary>
    /// The sprite is made from the given name alone, so that name is what Engine.Draw prints for
    /// the object.
    /// </summary>
    static GameObject Show(GameObject go, string sprite)
    {
        go.AddComponent<SpriteRenderer>().sprite = new Sprite(sprite);
        return go;
    }

    /// <summary>
    /// The width and height are the full box size, centred on the object's position.
    /// </summary>
    static BoxCollider2D Box(GameObject go, float width, float height, bool trigger = false)
    {
        var box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        box.isTrigger = trigger;
        return box;
    }

    static void Wall(float x0, float y0, float x1, float y1)
    {
        // The centre and size come from two corners: Wall(0, 0, 16, 1) gives a 16 x 1 box centred
        // at (8, 0.5), on the Wall layer with no tag.
        var wall = Make("Tile_WALL", (x0 + x1) / 2, (y0 + y1) / 2, null, null, "Wall");
        Box(wall, x1 - x0, y1 - y0);
    }

    // Walls one unit thick around room (i, j), with a one-unit gap in the middle of each side named.
    static void Room(int i, int j, bool left, bool right, bool bottom, bool top)
    {
        // Room (2, 1) starts at x 32, y 11, so its walls fill the band x 32 to 48, y 11 to 22,
        // with the bottom row at y 11 to 12 and the top at y 21 to 22.
        float x = 16 * i, y = 11 * j;
        HorizontalWall(x, y, bottom);
        HorizontalWall(x, y + 10, top);
        // The side walls span only y + 1 to y + 10, between the top and bottom rows, so the
        // corners are not covered twice; the right wall is the last column, x + 15 to x + 16.
        VerticalWall(x, y, left);
        VerticalWall(x + 15, y, right);
    }

    static void HorizontalWall(float x, float y, bool gap)
    {
        if (gap)
        {
            // With a gap, the two pieces leave x + 7.5 to x + 8.5 open, centred on x + 8. For room
            // (0, 0)'s top wall that is x 7.5 to 8.5, where KeyDoor sits.
            Wall(x, y, x + 7.5f, y + 1);
            Wall(x + 8.5f, y, x + 16, y + 1);
        }
        else
        {
            Wall(x, y, x + 16, y + 1);
        }
    }

    static void VerticalWall(float x, float y, bool gap)
    {
        if (gap)
        {
            // The gap is y + 5 to y + 6, centred on y + 5.5. This is where side doors and
            // transitions go, e.g. y 16.5 in row 1.
            Wall(x, y + 1, x + 1, y + 5);
            Wall(x, y + 6, x + 1, y + 10);
        }
        else
        {
            Wall(x, y + 1, x + 1, y + 10);
        }
    }

    static GameObject MainCamera(float x, float y)
    {
        // The MainCamera tag is what Camera.main filters on, so without it Camera.main gives null.
        var camera = Make("Main Camera", x, y, null, "MainCamera");
        // Make left z at 0; the camera keeps x and y but moves back to z -10, in front of the z 0
        // plane the scene is built on.
        camera.transform.position = new Vector3(x, y, -10);
        camera.AddComponent<Camera>();
        return camera;
    }

    /// <summary>
    /// A single object at the origin carries both GameManager and GodMode.
    /// </summary>
    static void Cheats()
    {
        var manager = Make("GameManager", 0, 0);
        manager.AddComponent<GameManager>();
        manager.AddComponent<GodMode>();
    }

    static Health AddHealth(GameObject go, float maxHealth)
    {
        var health = go.AddComponent<Health>();
        health.maxHealth = maxHealth;
        return health;
    }

    /// <summary>
    /// Heart images are children Heart1 to HeartN at x 0 to N - 1, and heartSpriteCount is set to
    /// the same N. With count 3, Heart1 is at 0 and Heart3 is at 2.
    /// </summary>
    static LifeDisplayer Hearts(Transform parent, Health target, int count)
    {
        var life = Make("Life", 0, 0, parent, null, null).AddComponent<LifeDisplayer>();
        for (int i = 0; i < count; i++)
        {
            Make("Heart" + (i + 1), i, 0, life.transform).AddComponent<Image>();
        }
        life.targetHealth = target;
        life.heartSpriteCount = count;
        life.fullHeartSprite = new Sprite("heart_full");
        life.halfHeartSprite = new Sprite("heart_half");
        life.emptyHeartSprite = new Sprite("heart_empty");
        life.blackSprite = new Sprite("black");
        return life;
    }

    static Text Label(string name, float x, float y, Transform parent, string text)
    {
        var label = Make(name, x, y, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    /// <summary>
    /// The name is both the object's name and its sprite name. It stays a child of the given
    /// parent, so under an inactive holder it is neither updated nor drawn.
    /// </summary>
    static GameObject Projectile(string name, Transform parent, string targetTag)
    {
        var go = Show(Make(name, 0, 0, parent), name);
        go.AddComponent<Rigidbody2D>();
        // The 0.4 x 0.4 trigger box detects overlaps rather than blocking movement.
        Box(go, 0.4f, 0.4f, true);
        go.AddComponent<Projectile>().targetTag = targetTag;
        return go;
    }

    static GameObject Pickup(string tag, float x, float y, Transform parent = null)
    {
        // The tag is also the name, and the sprite is the tag in lower case with spaces as
        // underscores: "Heart Refill" shows "heart_refill".
        var pickup = Show(Make(tag, x, y, parent, tag), tag.Replace(' ', '_').ToLower());
        Box(pickup, 0.6f, 0.6f, true);
        return pickup;
    }

    static void BuildDungeon()
    {
        // The point (8, 5.5) is the centre of room (0, 0), x 0 to 16 and y 0 to 11.
        var camera = MainCamera(8, 5.5f);

        // Prefabs: objects under an inactive holder, copied by Instantiate.
        var prefabs = Make("Prefabs", 0, 0);
        // The holder is deactivated before its children exist, so no template is ever active in
        // the hierarchy.
        prefabs.SetActive(false);
        var swordBeam = Projectile("sword_beam", prefabs.transform, "Enemy");
        var arrow = Projectile("arrow", prefabs.transform, "Enemy");
        var boomerang = Projectile("boomerang", prefabs.transform, "Enemy");
        boomerang.GetComponent<Projectile>().doesStun = true;
        boomerang.GetComponent<Projectile>().dieOnHit = false;
        var bomb = Show(Make("bomb", 0, 0, prefabs.transform), "bomb");
        var particles = Show(Make("explosion", 0, 0, prefabs.transform), "explosion");
        // "poof" targets the empty tag; it is the effect handed to the Brute's EffectOnDestroy
        // below.
        var effect = Projectile("poof", prefabs.transform, "");
        effect.GetComponent<Projectile>().dieAfterDelay = 0.3f;
        effect.GetComponent<Projectile>().hasDieAnim = false;
        // This one template serves both the Spitter in R1 and Aquamentus in R6, and it targets the
        // player, not enemies.
        var fireball = Projectile("fireball", prefabs.transform, "Player");
        // These three drop templates are the ones DropsLoot on the Brute is given.
        var heartDrop = Pickup("Heart Refill", 0, 0, prefabs.transform);
        var rupeeDrop = Pickup("Rupee", 0, 0, prefabs.transform);
        var bombDrop = Pickup("Bomb", 0, 0, prefabs.transform);

        // Rooms: R0 start (0, 0), R1 enemies (1, 0), R2 Wallmaster (0, 1), R3 blade traps (2, 0),
        // R4 enemy-locked room (2, 1), R5 push block (3, 1), R6 Aquamentus (4, 1).
        Room(0, 0, false, true, false, true);
        Room(1, 0, true, true, false, false);
        Room(0, 1, false, false, true, false);
        Room(2, 0, true, false, false, true);
        Room(2, 1, false, true, true, false);
        Room(3, 1, true, true, false, false);
        Room(4, 1, true, false, false, false);

        // The player.
        var player = Show(Make("Player", 8, 3, null, "Player", "Player"), "player");
        player.AddComponent<Rigidbody2D>();
        Box(player, 0.8f, 0.8f);
        player.AddComponent<Animator>();
        var movement = player.AddComponent<Movement>();
        movement.speed = 5;
        player.AddComponent<PlayerControl>();
        player.AddComponent<GridMove>();
        var health = AddHealth(player, 3);
        var inventory = player.AddComponent<Inventory>();
        var weapons = player.AddComponent<Weapons>();
        weapons.startingPrimaryWeapons = new List<string> { "Sword" };
        weapons.startingAltWeapons = new List<string> { "Boomerang", "Bomb" };
        // These fields are non-public, so they are assigned by name through Set rather than
        // directly.
        Set(weapons, "swordProjectile", swordBeam);
        Set(weapons, "arrowProjectile", arrow);
        Set(weapons, "boomerangProjectile", boomerang);
        Set(weapons, "bombProjectile", bomb);
        Set(weapons, "bombParticleEffects", particles);
        player.AddComponent<Collector>();

        // The object is made under the camera and then given the camera's full position, so it
        // takes the camera's z of -10 instead of Make's 0.
        var shake = Make("ScreenShake", 8, 5.5f, camera.transform);
        shake.transform.position = camera.transform.position;
        shake.AddComponent<ScreenShakeEffect>();

        // R0: pickups and a training enemy.
        Pickup("Rupee", 2, 8);
        Pickup("Rupee", 3, 8);
        Pickup("Key", 4, 8);
        Pickup("Heart Refill", 5, 8);
        Pickup("Bow", 6, 8);
        Pickup("Bomb", 10, 8);
        // The Brute has no EnemyControl, only 3 health, DropsLoot and a death effect.
        var dummy = Enemy("Brute", 12, 3, null, 3);
        var loot = dummy.AddComponent<DropsLoot>();
        loot.heartPickup = heartDrop;
        loot.rupeePickup = rupeeDrop;
        loot.bombPickup = bombDrop;
        dummy.AddComponent<EffectOnDestroy>().effectPrefab = effect;

        // R0 to R2: a door that a key opens, then the transition up.
        Door("KeyDoor", 8, 10.5f, false, false, false);
        // Each box is 0.5 high: y 10.5 to 11 in R0's top wall and y 11 to 11.5 in R2's bottom
        // wall; 'u' is the one entered from R0.
        Transitions(8, 10.75f, 8, 11.25f, 'u', 'd', false);
        // These are 0.5 wide: x 15.5 to 16 in R0's right wall and x 16 to 16.5 in R1's left wall.
        Transitions(15.75f, 5.5f, 16.25f, 5.5f, 'r', 'l', true);

        // R1: wandering enemies, one throwing a boomerang and one firing three ways.
        Enemy("Walker", 20, 8, null, 2).AddComponent<EnemyControl>();
        ArmedEnemy("Thrower", 28, 3, "Boomerang", "boomerangProjectile", boomerang);
        // The speed is written as 3f because SetValue on a float field with a boxed int throws
        // ArgumentException.
        Set(ArmedEnemy("Spitter", 28, 8, "Fireball", "aquamentusProjectile", fireball), "aquamentusProjectileSpeed", 3f);
        Transitions(31.75f, 5.5f, 32.25f, 5.5f, 'r', 'l', true);

        // R2: the Wallmaster and the stairs to R6.
        var wallmaster = Enemy("Wallmaster", 3, 19, null, 2);
        // The Wallmaster is slowed from Enemy's default speed of 2.
        wallmaster.GetComponent<Movement>().speed = 1;
        wallmaster.AddComponent<WallmasterControl>();
        var stairs = Show(Make("Stairs", 13, 19.5f), "stairs");
        Box(stairs, 1, 1, true);
        var teleport = stairs.AddComponent<TeleportPlayer>();
        Set(teleport, "targetTag", "Player");
        // (68, 16.5) lies in R6, x 64 to 80; the camera goes to (72, 16.5), R6's centre (16 * 4 +
        // 8, 11 * 1 + 5.5).
        Set(teleport, "destPosition", new Vector2(68, 16.5f));
        Set(teleport, "destCameraPosition", new Vector2(72, 16.5f));

        // R3: a blade trap in each corner, with the trap in its row along x and the trap in its column along y.
        var topLeft = BladeTrap(33.5f, 9.5f, true, true);
        var topRight = BladeTrap(46.5f, 9.5f, false, true);
        var bottomLeft = BladeTrap(33.5f, 1.5f, true, false);
        var bottomRight = BladeTrap(46.5f, 1.5f, false, false);
        // Each trap's xBladeTrap is the other trap in its row and its yBladeTrap is the other trap
        // in its column, so every trap appears twice as a partner.
        topLeft.xBladeTrap = topRight.gameObject;
        topLeft.yBladeTrap = bottomLeft.gameObject;
        topRight.xBladeTrap = topLeft.gameObject;
        topRight.yBladeTrap = bottomRight.gameObject;
        bottomLeft.xBladeTrap = bottomRight.gameObject;
        bottomLeft.yBladeTrap = topLeft.gameObject;
        bottomRight.xBladeTrap = bottomLeft.gameObject;
        bottomRight.yBladeTrap = topRight.gameObject;
        // x 40 is R3's top gap (32 + 8), leading up into R4's bottom gap.
        Transitions(40, 10.75f, 40, 11.25f, 'u', 'd', false);

        // R4: the door to R5 stays locked until the enemies under the room are dead.
        var enemyDoor = Door("EnemyDoor", 47.5f, 16.5f, true, true, false);
        // (32, 11) is R4's lower-left corner. The guards' positions are world ones, so they stand
        // at (38, 17) and (42, 14) whatever this object's position.
        var lockedRoom = Make("EnemyRoom", 32, 11);
        Enemy("Guard", 38, 17, lockedRoom.transform, 1).AddComponent<EnemyControl>();
        Enemy("Guard", 42, 14, lockedRoom.transform, 1).AddComponent<EnemyControl>();
        // The door's GameObject is passed, not its LockedDoor component.
        Set(lockedRoom.AddComponent<EnemyLockedRoom>(), "targetUnlockObject", enemyDoor.gameObject);
        Transitions(47.75f, 16.5f, 48.25f, 16.5f, 'r', 'l', true);

        // R5: pushing the block opens the door to R6.
        var secretDoor = Door("SecretDoor", 63.5f, 16.5f, true, false, true);
        // (56, 15) is inside R5, x 48 to 64 and y 11 to 22.
        var block = Show(Make("PushableBlock", 56, 15), "block");
        Box(block, 1, 1);
        Set(block.AddComponent<PushObject>(), "doorToTrigger", secretDoor.gameObject);
        Transitions(63.75f, 16.5f, 64.25f, 16.5f, 'r', 'l', true);

        // R6: Aquamentus paces around x 75 to 76.5 and fires at the player.
        var boss = Show(Make("Aquamentus", 76, 16.5f, null, "Enemy", "Enemy"), "aquamentus");
        boss.AddComponent<Rigidbody2D>();
        Box(boss, 1.5f, 1.5f);
        boss.AddComponent<Animator>();
        AddHealth(boss, 6);
        var aquamentus = boss.AddComponent<AquamentusControl>();
        Set(aquamentus, "minimumX", 75f);
        Set(aquamentus, "maximumX", 76.5f);
        Set(aquamentus, "aquamentusProjectile", fireball);
        // The target is the player's GameObject, set by name because the field is non-public.
        Set(aquamentus, "target", player);

        // The HUD.
        var intro = Make("Intro", 8, 5.5f);
        intro.AddComponent<Canvas>();
        // The text starts empty; only the TextScroller on the parent holds the words.
        Label("IntroText", 8, 9, intro.transform, "");
        var scroller = intro.AddComponent<TextScroller>();
        Set(scroller, "scrollText", "GRAB THE KEY");

        var banner = Make("Banner", 8, 5.5f);
        banner.AddComponent<Image>().sprite = new Sprite("banner");
        // The banner is given the player's Movement, the component it pauses.
        Set(banner.AddComponent<DisappearAfterTime>(), "pauseObjectsMovement", movement);

        // The panel is made with new GameObject and a RectTransform rather than Make, so its own
        // position stays at the default; children are placed by Make.
        var panel = new GameObject("HUD", typeof(RectTransform));
        panel.AddComponent<LerpToDesiredUIPosition>();
        var counts = Make("Inventory", 0, 0, panel.transform).AddComponent<InventoryDisplayer>();
        counts.inventory = inventory;
        counts.rupeeText = Label("RupeeCount", 0, 2, counts.transform, "");
        counts.keyText = Label("KeyCount", 0, 1, counts.transform, "");
        counts.bombText = Label("BombCount", 0, 0, counts.transform, "");
        Hearts(panel.transform, health, 3);
        var weaponBox = Make("WeaponBox", 4, 0, panel.transform).AddComponent<WeaponDisplayer>();
        Label("LabelB", 4, 1, weaponBox.transform, "B");
        Label("LabelA", 5, 1, weaponBox.transform, "A");
        // Primary is at x 5 under the "A" label and alt is at x 4 under "B".
        Make("PrimarySlot", 5, 0, weaponBox.transform).AddComponent<Image>();
        Make("AltSlot", 4, 0, weaponBox.transform).AddComponent<Image>();
        weaponBox.targetWeapons = weapons;
        weaponBox.blackSprite = new Sprite("black");
        weaponBox.swordSprite = new Sprite("sword");
        weaponBox.bowSprite = new Sprite("bow");
        weaponBox.bombSprite = new Sprite("bomb");
        weaponBox.boomerangSprite = new Sprite("boomerang");

        Cheats();
    }

    /// <summary>
    /// The sprite name is the lower-cased name ("Walker" shows "walker"). Every enemy gets speed 2,
    /// a solid 0.8 box and the Enemy tag and layer.
    /// </summary>
    static GameObject Enemy(string name, float x, float y, Transform parent, float maxHealth)
    {
        var enemy = Show(Make(name, x, y, parent, "Enemy", "Enemy"), name.ToLower());
        enemy.AddComponent<Rigidbody2D>();
        Box(enemy, 0.8f, 0.8f);
        enemy.AddComponent<Animator>();
        enemy.AddComponent<Movement>().speed = 2;
        AddHealth(enemy, maxHealth);
        return enemy;
    }

    // A wandering enemy whose Weapons fire its one primary weapon at the player.
    static Weapons ArmedEnemy(string name, float x, float y, string weapon, string prefabField, GameObject prefab)
    {
        // Armed enemies always get 2 health and no parent.
        var enemy = Enemy(name, x, y, null, 2);
        var weapons = enemy.AddComponent<Weapons>();
        weapons.startingPrimaryWeapons = new List<string> { weapon };
        // The alt list is empty rather than null.
        weapons.startingAltWeapons = new List<string>();
        weapons.targetTag = "Player";
        Set(weapons, prefabField, prefab);
        enemy.AddComponent<EnemyControl>();
        return weapons;
    }

    static BladeTrap BladeTrap(float x, float y, bool isLeft, bool isTop)
    {
        var trap = Show(Make("BladeTrap", x, y), "blade_trap");
        trap.AddComponent<Rigidbody2D>();
        Box(trap, 0.9f, 0.9f);
        var bladeTrap = trap.AddComponent<BladeTrap>();
        bladeTrap.isLeft = isLeft;
        bladeTrap.isTop = isTop;
        return bladeTrap;
    }

    // A door in a wall gap: two solid halves and a trigger wider than them so the player reaches it.
    static LockedDoor Door(string name, float x, float y, bool inSideWall, bool enemyDoor, bool secretDoor)
    {
        var door = Make(name, x, y);
        // Outside a side wall the trigger is 1 wide and 2 high, reaching 0.5 past the 1-unit gap
        // on both sides; in a side wall the two sizes swap.
        Box(door, inSideWall ? 2 : 1, inSideWall ? 1 : 2, true);
        var halves = new GameObject[2];
        for (int i = 0; i < 2; i++)
        {
            float shift = i == 0 ? -0.25f : 0.25f;
            // The halves are shifted 0.25 either way across the gap and sized 0.5 in that
            // direction. At KeyDoor they sit at x 7.75 and 8.25 and together fill x 7.5 to 8.5.
            halves[i] = Show(Make(name + (i + 1), inSideWall ? x : x + shift, inSideWall ? y + shift : y, door.transform), "door");
            Box(halves[i], inSideWall ? 1 : 0.5f, inSideWall ? 0.5f : 1);
        }
        var lockedDoor = door.AddComponent<LockedDoor>();
        lockedDoor.isEnemyDoor = enemyDoor;
        lockedDoor.isSecretDoor = secretDoor;
        lockedDoor.doorOne = halves[0];
        lockedDoor.doorTwo = halves[1];
        // Each state uses one Sprite object shared by both halves.
        lockedDoor.unlockedSpriteOne = lockedDoor.unlockedSpriteTwo = new Sprite("door_open");
        lockedDoor.keyLockedSpriteOne = lockedDoor.keyLockedSpriteTwo = new Sprite("door_key_locked");
        lockedDoor.enemyLockedSpriteOne = lockedDoor.enemyLockedSpriteTwo = new Sprite("door_shut");
        return lockedDoor;
    }

    // A pair of room transitions in the outer halves of two facing wall gaps, each the other's partner.
    static void Transitions(float x, float y, float otherX, float otherY, char direction, char otherDirection, bool inSideWall)
    {
        var one = Transition(x, y, direction, inSideWall);
        var two = Transition(otherX, otherY, otherDirection, inSideWall);
        // Both transitions must exist before either link is set, since each points at the other.
        Set(one, "otherTransition", two);
        Set(two, "otherTransition", one);
    }

    static RoomTransition Transition(float x, float y, char direction, bool inSideWall)
    {
        var go = Make("RoomTransition", x, y);
        // The box is only 0.5 deep in the direction it is crossed and 1 along the wall.
        Box(go, inSideWall ? 0.5f : 1, inSideWall ? 1 : 0.5f, true);
        var transition = go.AddComponent<RoomTransition>();
        transition.direction = direction;
        return transition;
    }

    static void BuildDanceLevel()
    {
        var camera = MainCamera(8, 5.5f);
        camera.AddComponent<AudioSource>();
        var conductor = Make("Conductor", 0, 0).AddComponent<Conductor>();
        // 4 * 44100 samples at 44100 Hz make a 4 s clip, which is 8 beats at 120 bpm.
        conductor.song = AudioClip.Create("song", 4 * 44100, 1, 44100, false);
        conductor.songBpm = 120;
        // All four walls are closed, so nothing leaves this room.
        Room(0, 0, false, false, false, false);

        var prefabs = Make("Prefabs", 0, 0);
        prefabs.SetActive(false);
        var note = Projectile("note", prefabs.transform, "Player");

        // Walls lie on whole units, so the .5 positions here and below put each object on the
        // centre of a one-unit cell.
        var player = Show(Make("Player", 7.5f, 5.5f, null, "Player", "Player"), "player");
        player.AddComponent<Rigidbody2D>();
        Box(player, 0.8f, 0.8f);
        player.AddComponent<Animator>();
        player.AddComponent<DanceMovement>();
        // No weapons here: Z, X and Space only spend the beat's action.
        var weapons = player.AddComponent<Weapons>();
        weapons.startingPrimaryWeapons = new List<string>();
        weapons.startingAltWeapons = new List<string>();
        var control = player.AddComponent<DancePlayerControl>();
        var health = AddHealth(player, 3);

        DanceEnemy("Skeleton", 3.5f, 8.5f);
        DanceEnemy("Skeleton", 11.5f, 2.5f);

        var beatBlock = Show(Make("BeatBlock", 12.5f, 8.5f), "beat_block");
        beatBlock.AddComponent<Animator>();
        beatBlock.AddComponent<BeatBlock>();

        var firer = Show(Make("Firer", 13.5f, 9.5f), "firer").AddComponent<FirerControl>();
        firer.beatsToWait = 4;
        firer.numDelayBeats = 2;
        // The firer fires left, using the note template that targets the player.
        Set(firer, "directionToFire", Vector2.left);
        Set(firer, "projectile", note);

        var hud = new GameObject("HUD", typeof(RectTransform));
        Hearts(hud.transform, health, 3);
        var display = new GameObject("BeatDisplayer", typeof(RectTransform));
        // The beat bar is 400 x 40 in UI units.
        display.GetComponent<RectTransform>().sizeDelta = new Vector2(400, 40);
        Make("BeatHead", 0, 0, display.transform).AddComponent<Image>().sprite = new Sprite("beat_head");
        foreach (string side in new[] { "BeatMarkerLeft", "BeatMarkerRight" })
        {
            // The markers are made without Make, so they get no position, tag or layer of their
            // own.
            var marker = new GameObject(side, typeof(RectTransform));
            marker.transform.SetParent(display.transform);
            marker.AddComponent<Rigidbody2D>();
            marker.AddComponent<Image>().sprite = new Sprite("beat_marker");
        }
        var beatDisplayer = display.AddComponent<BeatDisplayer>();
        Set(beatDisplayer, "playerControl", control);
        // The miss label is created inline as the display's child and passed in the same call.
        Set(beatDisplayer, "missText", Label("MissText", 0, -1, display.transform, ""));

        Cheats();
    }

    /// <summary>
    /// Like Enemy, but with DanceMovement instead of Movement, no speed or parent, and 2 health.
    /// </summary>
    static void DanceEnemy(string name, float x, float y)
    {
        var enemy = Show(Make(name, x, y, null, "Enemy", "Enemy"), name.ToLower());
        enemy.AddComponent<Rigidbody2D>();
        Box(enemy, 0.8f, 0.8f);
        enemy.AddComponent<Animator>();
        enemy.AddComponent<DanceMovement>();
        enemy.AddComponent<DanceEnemyControl>();
        AddHealth(enemy, 2);
    }
}
