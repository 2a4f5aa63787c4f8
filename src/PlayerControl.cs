/*
 * Turns keyboard input into movement and weapon use each frame. The Horizontal and Vertical axes
 * feed Movement, while X, Z and Space trigger the primary attack, the alternate attack and a
 * weapon swap. At most one of these runs per frame, in that priority.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayerControl : MonoBehaviour
{
    public bool isTransitioning;
    private Movement movement;
    private Weapons weapons;
    private Inventory inventory;

    // Start is called before the first frame update
    void Start()
    {
        movement = GetComponent<Movement>();
        weapons = GetComponent<Weapons>();
        inventory = GetComponent<Inventory>();
    }

    // Update is called once per frame
    void Update()
    {
        DoPlayerMovement();

        bool buttonX = Input.GetKeyDown(KeyCode.X);
        bool buttonZ = Input.GetKeyDown(KeyCode.Z);
        bool buttonSpace = Input.GetKeyDown(KeyCode.Space);

        if (buttonX)
        {
            StartCoroutine(weapons.DoPrimaryAttack());
        }
        else if (buttonZ)
        {
            StartCoroutine(weapons.DoAltAttack());
        }
        else if (buttonSpace)
        {
            weapons.ChangeWeapon();
        }
    }

    public void DoPlayerMovement()
    {
        float horizontal = Input.GetAxisRaw("Horizontal");
        float vertical = Input.GetAxisRaw("Vertical");
        // Vertical input wins over horizontal, so holding up and right gives (0, 1). Facing
        // changes only on non-zero input, so it keeps pointing where the player last moved.
        if (Mathf.Abs(vertical) > 0)
        {
            horizontal = 0;
        }

        Vector2 newMovement = new Vector2(horizontal, vertical); 
        if (newMovement != Vector2.zero)
        {
            movement.SetFacing(newMovement);
        }
        movement.SetDesiredMovement(newMovement);
    }
}
