/*
 * Drives an enemy through the Movement component on timers. It makes a primary attack every
 * attackInterval seconds and stands still while its boomerang is thrown. Otherwise it alternates
 * walking and resting, and it checks contact damage against the player every frame.
 */
using UnityEngine;

public class EnemyControl : MonoBehaviour
{
    public float moveDurationMin = 1;
    public float moveDurationMax = 2;
    public float restDurationMin = 0.5f;
    public float restDurationMax = 0.5f;
    public bool allowAngles;
    public float attackInterval = 3;

    private float lastRest;
    private float lastAttack;
    private float moveDuration;
    private float restDuration;
    private Movement movement;
    private Weapons weapons;

    // Start is called before the first frame update
    void Start()
    {
        movement = GetComponent<Movement>();
        weapons = GetComponent<Weapons>();
    }

    // Update is called once per frame
    void Update()
    {
        if (weapons != null && Time.time - lastAttack > attackInterval)
        {
            lastAttack = Time.time;
            StartCoroutine(weapons.DoPrimaryAttack());
        }

        if (weapons != null && weapons.boomerangIsThrown)
        {
            movement.SetDesiredMovement(Vector2.zero);
        }
        else
        {
            DoMovement();
        }
    
        DamageNearby();

    }

    /// <summary>
    /// Touching an object named exactly Tile_WALL turns the enemy at once without resetting the
    /// walk timer. It then walks the new way for the rest of the current moveDuration.
    /// </summary>
    void OnCollisionEnter2D(Collision2D col)
    {
        if (col.gameObject.name == "Tile_WALL")
        {
            PickNewFacing();
        }
    }


    /// <summary>
    /// Walking lasts moveDuration seconds from lastRest, and resting lasts restDuration more. A new
    /// facing is chosen and lastRest reset only once both have elapsed. Example: moveDuration 1.2,
    /// restDuration 0.5 and lastRest 4 mean walking until 5.2, standing until 5.7, then a turn.
    /// </summary>
    void DoMovement()
    {
        Vector2 newMovement;
        if (Time.time - lastRest > moveDuration)
        {
            newMovement = Vector2.zero;
            if (Time.time - lastRest > moveDuration + restDuration)
            {
                PickNewFacing();
                moveDuration = Random.Range(moveDurationMin, moveDurationMax);
                restDuration = Random.Range(restDurationMin, restDurationMax);
                lastRest = Time.time;
            }
        }
        else
        {
            newMovement = movement.GetFacing();
        }

        movement.SetDesiredMovement(newMovement);
    }

    
    void PickNewFacing()
    {
        Vector2 newFacing = Random.insideUnitCircle.normalized;
        if (allowAngles)
        {
            newFacing.x = Mathf.Round(newFacing.x);
            newFacing.y = Mathf.Round(newFacing.y);
        }
        else
        {
            if (Mathf.Abs(newFacing.x) > Mathf.Abs(newFacing.y))
            {
                newFacing = Mathf.Sign(newFacing.x) * Vector2.right;
            }
            else
            {
                newFacing = Mathf.Sign(newFacing.y) * Vector2.up;
            }
        }
        movement.SetFacing(newFacing);
    }
    


    /// <summary>
    /// Each call damages every collider on the Player layer within 0.5 units that has a Health
    /// component. It takes 0.5 health and passes this enemy's position and 0.2 to AlterHealth.
    /// </summary>
    private void DamageNearby(){
        // vars
        float RADIUS = 0.5f;
        float hp = 0.5f;
        //get map object layers
        LayerMask layerMask = LayerMask.GetMask("Player");
        //get circle collisions
        Collider2D[] hits = Physics2D.OverlapCircleAll(transform.position, RADIUS, layerMask);
        //for each, if enemy -> damage
        foreach(Collider2D hit in hits){
            Health temp = hit.gameObject.GetComponent<Health>();
            if (temp != null)
                temp.AlterHealth(-hp, transform.position, 0.2f);
        }
    }
}
