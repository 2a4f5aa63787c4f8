/*
 * Reads one keyboard action per beat and turns it into either a grid step through DanceMovement or
 * a weapon action through Weapons. Each Update polls the keys. An action counts only if
 * Conductor.instance.beatProgress is within beatTimingTolerance of either end of the beat;
 * otherwise failedMove is set. Either way actedThisBeat blocks further input until the
 * Conductor.OffBeat event calls ResetActions, so the subscribe in OnEnable and the unsubscribe in
 * OnDisable must stay paired.
 */
using UnityEngine;

public class DancePlayerControl : MonoBehaviour
{
    /// <summary>
    /// Input counts when beatProgress is above 1 minus this or below this. With 0.2, progress 0.85
    /// or 0.1 is on time and 0.5 is a miss.
    /// </summary>
    [SerializeField] private float beatTimingTolerance = 0.2f;

    public bool isTransitioning;
    public bool actedThisBeat;
    public bool failedMove;

    private DanceMovement movement;
    private Weapons weapons;

    void Start()
    {
        movement = GetComponent<DanceMovement>();
        weapons = GetComponent<Weapons>();
    }

    void OnEnable() {
       Conductor.OffBeat += ResetActions;
    }

    void OnDisable() {
       Conductor.OffBeat -= ResetActions;
    }

    void Update()
    {
        DoPlayerMovement();
    }

    void ResetActions() {
        actedThisBeat = false;
        failedMove = false;
    }

    public void DoPlayerMovement() {
        if (actedThisBeat) {
            return;
        }

        bool doUp = Input.GetKeyDown(KeyCode.W) || Input.GetKeyDown(KeyCode.UpArrow);
        bool doDown = Input.GetKeyDown(KeyCode.S) || Input.GetKeyDown(KeyCode.DownArrow);
        bool doLeft = Input.GetKeyDown(KeyCode.A) || Input.GetKeyDown(KeyCode.LeftArrow);
        bool doRight = Input.GetKeyDown(KeyCode.D) || Input.GetKeyDown(KeyCode.RightArrow);

        // When several directions are pressed in the same frame, up wins over down, down over
        // left, and left over right.
        Vector2 intendedMovement = (
            doUp ? Vector2.up : (
                doDown ? Vector2.down : (
                    doLeft ? Vector2.left : (doRight ? Vector2.right : Vector2.zero)
                )
            )
        );

        if (intendedMovement != Vector2.zero || Input.GetKeyDown(KeyCode.Z) || Input.GetKeyDown(KeyCode.X) || Input.GetKeyDown(KeyCode.Space)) {
            if (Conductor.instance.beatProgress > (1 - beatTimingTolerance) || Conductor.instance.beatProgress < (beatTimingTolerance)) {
                if (intendedMovement != Vector2.zero) {
                    movement.SetFacing(intendedMovement);
                    movement.SetDesiredMovement(intendedMovement);
                    movement.DoMoveCycle();
    
                    movement.SetDesiredMovement(Vector2.zero);                
                } else {
                    DoPlayerWeapons();
                }
            } else {
                failedMove = true;
            }
            // This is set for hits and misses alike, so a mistimed press still uses up the beat
            // until the next OffBeat.
            actedThisBeat = true;
        }
    }

    void DoPlayerWeapons() {
        // GetKey is enough here because this runs in the same frame as the GetKeyDown that
        // triggered it. Z wins over X, and X wins over Space.
        bool attacking = Input.GetKey(KeyCode.Z);
        bool attackingAlt = Input.GetKey(KeyCode.X);
        bool changingWeapon = Input.GetKey(KeyCode.Space);

        if (attacking) {
            StartCoroutine(weapons.DoPrimaryAttack());
        } else if (attackingAlt) {
            StartCoroutine(weapons.DoAltAttack());
        } else if (changingWeapon) {
            weapons.ChangeWeapon();
        }
    }
}
