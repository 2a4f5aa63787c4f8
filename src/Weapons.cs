/*
 * Manages a character's primary and alternate weapons and turns an attack request into melee hits
 * or spawned projectiles. Start builds the runtime weapon lists from the inspector starting lists,
 * so it must run before any pickup or attack. DoPrimaryAttack and DoAltAttack share one cooldown
 * flag, freeze Movement while it lasts, and pass the selected weapon name to AttackWith.
 * AttackWith picks the behaviour by exact string and spends Inventory rupees or bombs where
 * needed. Movement supplies the facing used to aim, and targetTag decides which tagged colliders
 * the sword and boomerang damage.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Weapons : MonoBehaviour
{
    // Sword
    [SerializeField] private AudioClip swordSound;
    [SerializeField] private GameObject swordProjectile;
    /// <summary>
    /// Set only by DoSwordProjectile and kept apart from weaponCooldownActive, so the sword beam
    /// stays locked for swordProjectileCooldown even after the shorter melee lockout ends.
    /// </summary>
    private bool swordProjectileCooldownActive;

    // Bow
    [SerializeField] private AudioClip swordProjectileSound;
    [SerializeField]  private AudioClip bowSound;
    [SerializeField] private GameObject arrowProjectile;
    [SerializeField] private AudioClip arrowProjectileSound;

    // Boomerang
    [SerializeField] private AudioClip boomerangSound;
    [SerializeField] private GameObject boomerangProjectile;
    /// <summary>
    /// True from the boomerang launch until it returns and is destroyed; AttackWith will not throw
    /// another while it is set.
    /// </summary>
    public bool boomerangIsThrown;

    /// <summary>
    /// Names are matched exactly in AttackWith ("Sword", "Bow", "Boomerang", "Bomb", "Fireball");
    /// any other name is stored and selectable but does nothing when used.
    /// </summary>
    public List<string> startingPrimaryWeapons;
    public List<string> startingAltWeapons;
    /// <summary>
    /// Null until Start runs, so PickupPrimaryWeapon and PickupAltWeapon cannot be called before
    /// then.
    /// </summary>
    List<string> primaryWeapons, altWeapons;

    /// <summary>
    /// Used as the sword hit filter and copied onto the boomerang projectile; setting it to
    /// "Player" also weakens the boomerang. The bomb does not read it.
    /// </summary>
    public string targetTag = "Enemy";

    // Anim sets the direction and component grabbing
    Animator anim;
    Health health;
    Movement movement;
    Inventory inventory;

    // Weapon Stats LIVE CHANGE AT YOUR OWN RISK
    float swordDamage = 1.0f;
    float swordKnockback = 0.3f;
    float swordRange = 1.5f;
    /// <summary>
    /// Used by both attack coroutines as the lockout for every weapon, not only the sword.
    /// </summary>
    float swordCooldown = 0.3f;
    float swordThickness = 0.2f;
    float swordProjectileSpeed = 10.0f;
    float swordProjectileCooldown = 1.0f;
    float arrowSpeed = 8.0f;
    float boomerangSpeed = 12.0f;
    /// <summary>
    /// Split in half: one half for the outward slowdown and one half for the return speed ramp, so
    /// 2.0 gives 1 second each.
    /// </summary>
    float boomerangDuration = 2.0f;

    /// <summary>
    /// -1 means no weapon is held; the pickup methods set these to the newest index.
    /// </summary>
    int curPrimaryWeapon = -1;
    int curAltWeapon = -1;
    /// <summary>
    /// Shared by primary and alt attacks, so an alt attack started during a primary cooldown is
    /// dropped rather than queued.
    /// </summary>
    bool weaponCooldownActive;

    // Bomb 
    [SerializeField] private GameObject bombProjectile;
    [SerializeField] private AudioClip explosionSound;
    [SerializeField] private AudioClip bombSound;
    [SerializeField] private GameObject bombParticleEffects;
    /// <summary>
    /// Used both as the damage circle radius and to place the explosion particles.
    /// </summary>
    [SerializeField] private float blastRadius = 2f;
    [SerializeField] private float bombDamage = 2f;
    [SerializeField] private float bombWaitTime = 2f;

	// Aquamentus Weapon
	[SerializeField] private GameObject aquamentusProjectile;
    [SerializeField] private float aquamentusProjectileSpeed;

    // Start is called before the first frame update
    void Start()
    {
        anim = GetComponent<Animator>();
        health = GetComponent<Health>();
        movement = GetComponent<Movement>();     
	inventory = GetComponent<Inventory>();

        primaryWeapons = new List<string>();
        altWeapons = new List<string>();

        // Add the weapon lists to the player if they have any (allows for multiple weapons)
        foreach (string s in startingPrimaryWeapons) {
            PickupPrimaryWeapon(s);
        }

        foreach (string s in startingAltWeapons) {
            PickupAltWeapon(s);
        }
    }
    /// <summary>
    /// Must be run with StartCoroutine. Ends at once with no weapon or during a cooldown; otherwise
    /// movement stays disabled for swordCooldown (0.3 s) whatever weapon fired, even when
    /// AttackWith does nothing.
    /// </summary>
    public IEnumerator DoPrimaryAttack() {
        if (curPrimaryWeapon == -1) { // No weapon selected, therefore no attack possible
            yield break;
        }
        if (weaponCooldownActive) { 
            yield break; // There is a cooldown on attacks
        }
        #region ActualAttack
        weaponCooldownActive = true;
        movement.canMove = false;
        AttackWith(primaryWeapons, curPrimaryWeapon);
        yield return new WaitForSeconds(swordCooldown);
        #endregion
        weaponCooldownActive = false;
        movement.canMove = true;
    }
    /// <summary>
    /// Same gating as DoPrimaryAttack but for the alt list; both share weaponCooldownActive.
    /// </summary>
    public IEnumerator DoAltAttack() {
        if (curAltWeapon == -1) { // No weapon selected, therefore no attack possible
            yield break;
        }
        if (weaponCooldownActive) { 
            yield break; // There is a cooldown on attacks
        }
        #region ActualAttack
        weaponCooldownActive = true;
        movement.canMove = false;
        AttackWith(altWeapons, curAltWeapon);
        yield return new WaitForSeconds(swordCooldown);
        #endregion
        weaponCooldownActive = false;
        movement.canMove = true;
    }
    /// <summary>
    /// Ammo is checked before it is spent, so with zero rupees or bombs nothing fires, though the
    /// calling coroutine still applies its cooldown. Boomerang and bomb run as their own
    /// coroutines, so their timing outlasts that cooldown. curWeapon must be a valid index into
    /// weapons.
    /// </summary>
    public void AttackWith(List<string> weapons, int curWeapon) { // Gets called whenever the player attacks via a button
	    if (weapons[curWeapon] == "Sword") {
            DoSwordAttack();
        }
	    else if (weapons[curWeapon] == "Bow" && inventory.GetRupees() > 0) {
	    	inventory.UseRupees(1);
            DoBowAttack();
	    }
        else if (weapons[curWeapon] == "Boomerang" && !boomerangIsThrown) {
            StartCoroutine(DoBoomerangAttack());
        }
	    else if (weapons[curWeapon] == "Bomb" && inventory.GetBombs() > 0) {
	    	inventory.UseBombs(1);	
	    	StartCoroutine(DoBombAttack());
	    }
        else if (weapons[curWeapon] == "Fireball") {
           Debug.Log("Firing");
           DoThreeWayAttack();
        }
    }


    public void DoSwordAttack()
    {
        AudioSource.PlayClipAtPoint(swordSound, Camera.main.transform.position);

        if (anim != null) {
            anim.SetTrigger("SwordAttack");
        }

        Vector2 facing = movement.GetFacing();

        // Identify layer masks for ground enemies and flying enemies
        LayerMask layerMask = LayerMask.GetMask("Enemy");
        List<RaycastHit2D> swordHits = new List<RaycastHit2D>();
        // Sweeps a circle of radius swordThickness from the character along its facing for
        // swordRange, catching several enemies in one swing.
        RaycastHit2D[] hits = Physics2D.CircleCastAll(transform.position, swordThickness, facing, swordRange, layerMask);
        swordHits.AddRange(hits);

        layerMask = LayerMask.GetMask("FlyingEnemy");
        // Flying enemies get 0.25 extra reach, 1.75 units with the default range.
        hits = Physics2D.CircleCastAll(transform.position, swordThickness, facing, swordRange+.25f, layerMask);
        swordHits.AddRange(hits);


        // Check for collisions with enemies (which should also reflect projectiles)
        // Within swordRange, send a ray to check for collisions with the enemy layer, allows circular detection and multi-hits
        // Using a radius of swordRange will cause rays to hit unconnected enemies
        if (swordHits.Count > 0) {
            foreach (RaycastHit2D hit in swordHits) {
                // Colliders must carry targetTag as well as be on one of the two layers before
                // they take damage.
                if (hit.collider.CompareTag(targetTag)) {
                    Health healthScript = hit.collider.gameObject.GetComponent<Health>();
                    if (healthScript != null) {
                        // A negative amount lowers health; the attacker's position and
                        // swordKnockback are passed along for the push.
                        healthScript.AlterHealth(-swordDamage, transform.position, swordKnockback);
                    }
                }
            }
        }
        else {
            // The beam is tried only when both casts hit nothing at all; any collider on those
            // layers, tagged or not, suppresses it.
            StartCoroutine(DoSwordProjectile());
        }
    }

    public IEnumerator DoSwordProjectile()
    {
        // The sword projectile can only be shot at full health, and not while one is on cooldown
        if (health.GetHealth() < health.GetMaxHealth()) {
            yield break;
        }
        if (swordProjectileCooldownActive) {
            yield break;
        }
        swordProjectileCooldownActive = true;

        GameObject projectile = Instantiate(swordProjectile, transform.position, Quaternion.identity);
        Rigidbody2D rb = projectile.GetComponent<Rigidbody2D>();
        Vector2 v = movement.GetFacing();
        rb.velocity = v * swordProjectileSpeed;
        // Turns the sprite to match travel: facing (0,1) gives 90 degrees from Vector2.right.
        rb.rotation = Vector2.SignedAngle(Vector2.right, v);

        AudioSource.PlayClipAtPoint(swordProjectileSound, Camera.main.transform.position);
        yield return new WaitForSeconds(swordProjectileCooldown); // Tentative cooldown for testing

        swordProjectileCooldownActive = false;

    }

    public void DoBowAttack()
    {
        AudioSource.PlayClipAtPoint(bowSound, Camera.main.transform.position);

        if (anim != null) {
            anim.SetTrigger("BowAttack");
        }

        GameObject projectile = Instantiate(arrowProjectile, transform.position, Quaternion.identity);
        Rigidbody2D rb = projectile.GetComponent<Rigidbody2D>();
        Vector2 v = movement.GetFacing();
        // The arrow keeps this constant velocity; nothing here stops or removes it.
        rb.velocity = v * arrowSpeed;
        rb.rotation = Vector2.SignedAngle(Vector2.right, v);

        AudioSource.PlayClipAtPoint(arrowProjectileSound, Camera.main.transform.position);
    }

    public IEnumerator DoBoomerangAttack()
    {
        if (anim != null) {
            anim.SetTrigger("BowAttack");
        }

        if (boomerangSound != null) {
            AudioSource.PlayClipAtPoint(boomerangSound, Camera.main.transform.position);
        }

        GameObject projectile = Instantiate(boomerangProjectile, transform.position, Quaternion.identity);

        projectile.GetComponent<Projectile>().targetTag = this.targetTag;
        // When an enemy throws it at the player, damage drops to 0.5 and stun is turned off.
        if (this.targetTag == "Player") {
            projectile.GetComponent<Projectile>().damage = 0.5f;
            projectile.GetComponent<Projectile>().doesStun = false;
        }

        Rigidbody2D rb = projectile.GetComponent<Rigidbody2D>();
        Projectile proj = projectile.GetComponent<Projectile>();       
        // Set before the flight loops so a second throw is refused for the whole flight.
        boomerangIsThrown = true;
        Vector2 throwDirection = movement.GetFacing();  

        // PART 1: Throw forward       
        float throwTime = Time.time;
        float throwProgress = 0.0f;
        while (throwProgress < 1f) {
            // Progress runs from 0 to 1 over half the duration, easing velocity from full speed to
            // zero; with defaults, at 0.5 s it moves at 6 units/s along the throw direction.
            throwProgress = (Time.time - throwTime) / (boomerangDuration/2f);
            rb.velocity = Vector2.Lerp(throwDirection * boomerangSpeed, Vector2.zero, throwProgress);

            // Collide-check
            if (proj.HasCollided()) {
                break;
            }

            yield return null;
        }
        


        // PART 2: Return to player from where it ended
        float returnTime = Time.time;
        float returnProgress = 0.0f;
        float distanceToSelf = float.MaxValue;
        // Direction is recomputed every frame toward the thrower's current position, so the
        // boomerang follows a moving owner. Speed ramps from zero to boomerangSpeed over half the
        // duration and then stays at full, since Lerp clamps. The loop ends within 0.2 units.
        while (distanceToSelf > 0.2f) {
            Vector2 returnDirection = (transform.position - projectile.transform.position).normalized;
            distanceToSelf = Vector2.Distance(projectile.transform.position, transform.position);   
                     
            returnProgress = (Time.time - returnTime) / (boomerangDuration/2f);            
            rb.velocity = Vector2.Lerp(Vector2.zero, returnDirection * boomerangSpeed, returnProgress);

            yield return null;
        }
        // Cleared before the destroy so the next throw is allowed at once.
        boomerangIsThrown = false;
        Destroy(projectile);
    }

    public IEnumerator DoBombAttack()
    {
        // temporary animation 
        if (anim != null) {
            anim.SetFloat("Horizontal", 0);
            anim.SetFloat("Vertical", 0);
            anim.SetTrigger("BowAttack");
        }
        
        GameObject projectile = null;
        if(bombProjectile != null)
        {
           // Placed at z -0.1, the same depth used for the particles below.
           projectile = Instantiate(bombProjectile, new Vector3(transform.position.x, transform.position.y, -0.1f), Quaternion.identity);
        }
        else
        {
            Debug.LogWarning("Bomb projectile not set!");
        }
        if(bombSound != null)
        {
            AudioSource.PlayClipAtPoint(bombSound, Camera.main.transform.position);

        }
        // Fuse time between placing the bomb and its explosion.
        yield return new WaitForSeconds(bombWaitTime);
        if(explosionSound != null)
        {
            AudioSource.PlayClipAtPoint(explosionSound, Camera.main.transform.position);
        }
        // POOF.
        List<GameObject> particles = new List<GameObject>();
        if(bombParticleEffects != null)
        {
            // Rounding a float in 7 to 12 gives between 7 and 12 ring particles.
            int r = (int)(Mathf.Round(Random.Range(7f, 12f)));
            for (int i = 0; i < r; ++i)
            {
                // Spaces the ring evenly; with 8 particles each step is 45 degrees. Each sits at
                // 0.9 of blastRadius plus up to 0.5 jitter on each axis.
                float angle = i * Mathf.PI * 2 / r;
                particles.Add(Instantiate(bombParticleEffects, new Vector3(projectile.transform.position.x + Mathf.Cos(angle) * blastRadius * 0.9f + Random.Range(-0.5f, 0.5f), projectile.transform.position.y + Mathf.Sin(angle) * blastRadius * 0.9f + Random.Range(-0.5f, 0.5f), -0.1f), Quaternion.identity));
            }
            // One particle at the center and five more scattered within fractions of blastRadius
            // fill the inside of the ring.
            particles.Add(Instantiate(bombParticleEffects, new Vector3(projectile.transform.position.x, projectile.transform.position.y, -0.1f), Quaternion.identity));
            particles.Add(Instantiate(bombParticleEffects, new Vector3(projectile.transform.position.x + Random.Range(blastRadius * -0.5f, blastRadius * 0.5f), projectile.transform.position.y + Random.Range(blastRadius * -0.25f, blastRadius * 0.25f), -0.1f), Quaternion.identity));
            particles.Add(Instantiate(bombParticleEffects, new Vector3(projectile.transform.position.x + Random.Range(blastRadius * -0.25f, blastRadius * 0.25f), projectile.transform.position.y + Random.Range(blastRadius * -0.5f, blastRadius * 0.5f), -0.1f), Quaternion.identity));
            particles.Add(Instantiate(bombParticleEffects, new Vector3(projectile.transform.position.x + Random.Range(blastRadius * -0.5f, blastRadius * 0.5f), projectile.transform.position.y + Random.Range(blastRadius * -0.25f, blastRadius * 0.25f), -0.1f), Quaternion.identity));
            particles.Add(Instantiate(bombParticleEffects, new Vector3(projectile.transform.position.x + Random.Range(blastRadius * -0.75f, blastRadius * 0.25f), projectile.transform.position.y + Random.Range(blastRadius * -0.25f, blastRadius * 0.5f), -0.1f), Quaternion.identity));
            particles.Add(Instantiate(bombParticleEffects, new Vector3(projectile.transform.position.x + Random.Range(blastRadius * -0.25f, blastRadius * 0.75f), projectile.transform.position.y + Random.Range(blastRadius * -0.75f, blastRadius * 0.25f), -0.1f), Quaternion.identity));
        }
        else
        {
            Debug.LogWarning("Particle effect not set!");
        }
        List<Collider2D> res = new List<Collider2D>();
        // A default ContactFilter2D collects every collider within blastRadius of the bomb into
        // res.
        Physics2D.OverlapCircle(projectile.transform.position, blastRadius, new ContactFilter2D(), res);
        for(int i = 0; i < res.Count; ++i)
        {
            // Tags are fixed here, so the bomb can hurt its owner as well as enemies.
            if(res[i].gameObject.CompareTag("Enemy") || res[i].gameObject.CompareTag("Player"))
            {
                float distance = Vector2.Distance(projectile.transform.position, res[i].transform.position);
                // Damage is bombDamage × 0.93 / distance, doubled under 1 unit. With bombDamage 2:
                // at 1.5 units 1.24 has fraction 0.24 and floors to 1; at 0.8 units 2.325 doubles
                // to 4.65 and becomes 4.5; at 2 units 0.93 is under 1 and becomes 0.5.
                float dmg = ((1f / distance) * bombDamage * 0.93f); //Damage falls off with distance and is doubled within r = 1
                if (distance < 1f)
                    dmg *= 2f;
                if (dmg < 1f) //Just to make sure it can deal small amounts of dmg
                    dmg = 0.5f;
                else //Make sure it rounds to 0.0, 0.5, or 1.0
                {
                    if (dmg % 1f < 0.25)
                        dmg = Mathf.Floor(dmg);
                    else if (dmg % 1f < 0.6666667f)
                        dmg = Mathf.Floor(dmg) + 0.5f;
                    else if (dmg % 1f < 1f)
                        dmg = Mathf.Ceil(dmg);
                }
                // Made negative because AlterHealth lowers health by a negative amount.
                dmg *= -1;
                res[i].gameObject.GetComponent<Health>().AlterHealth(dmg);  //Deal damage to anyone in the circle
            }
        }
        if(projectile != null)
        {
            Destroy(projectile);
        }
        // Particles linger for 0.5 s after the explosion before removal.
        yield return new WaitForSeconds(0.5f);
        for(int i = 0; i < particles.Count; ++i)
        {
            Destroy(particles[i]);
        }
    }

    // Aquamentus Weapon
    public void DoThreeWayAttack()
	{	
		// Fires three bolts from the character's position, always left, up-left and down-left
		// whatever the facing. The diagonal vectors are not normalized, so they move about 1.41
		// times faster than the straight one.
		List<GameObject>bullets = new List<GameObject>();
		bullets.Add(Instantiate(aquamentusProjectile, transform.position, Quaternion.identity));
		bullets.Add(Instantiate(aquamentusProjectile, transform.position, Quaternion.identity));
		bullets.Add(Instantiate(aquamentusProjectile, transform.position, Quaternion.identity));
		bullets[0].GetComponent<Rigidbody2D>().velocity = Vector2.left * aquamentusProjectileSpeed;
		bullets[1].GetComponent<Rigidbody2D>().velocity = new Vector2(-1 , 1) * aquamentusProjectileSpeed;
		bullets[2].GetComponent<Rigidbody2D>().velocity = new Vector2(-1 , -1) * aquamentusProjectileSpeed;
	}

    /// <summary>
    /// Appends, duplicates included, and selects the new weapon at once.
    /// </summary>
    public void PickupPrimaryWeapon(string name) {
        primaryWeapons.Add(name);
        curPrimaryWeapon = primaryWeapons.Count - 1;
    }

    public void PickupAltWeapon(string name) {
        altWeapons.Add(name);
        curAltWeapon = altWeapons.Count - 1;
    }

    /// <summary>
    /// Cycles only the alt list and wraps: with 3 alt weapons, index 2 moves to 0. From -1 it moves
    /// to 0.
    /// </summary>
    public void ChangeWeapon() {
        if (altWeapons.Count == 0) {
            return;
        }
        curAltWeapon = (curAltWeapon + 1) % altWeapons.Count;
    }

    /// <summary>
    /// Returns an empty string when nothing is held instead of indexing with -1.
    /// </summary>
    public string GetPrimaryWeapon() {
        if (curPrimaryWeapon == -1)
            return "";
        return primaryWeapons[curPrimaryWeapon];
    }
    public string GetAltWeapon() {
        if (curAltWeapon == -1)
            return "";
        return altWeapons[curAltWeapon];
    }
}
