using UnityEngine;

/// <summary>
/// Stationary shooter that fires a projectile every beatsToWait beats.
/// </summary>
public class FirerControl : MonoBehaviour
{

    [SerializeField] public int beatsToWait;
    public int numDelayBeats;
    [SerializeField] Vector2 directionToFire;
    [SerializeField] GameObject projectile;
    
    int numBeatsCalled;

    Quaternion angleToFire;

    // Start is called before the first frame update
    void Start()
    {
        // Only the four cardinal directions get a matching rotation; any other vector uses 0
        // degrees but still flies along directionToFire.
        if (directionToFire == Vector2.down)
        {
            angleToFire = Quaternion.Euler(0, 0, 270f);
        } else if (directionToFire == Vector2.up)
        {
            angleToFire = Quaternion.Euler(0, 0, 90f);
        } else if (directionToFire == Vector2.left)
        {
            angleToFire = Quaternion.Euler(0, 0, 180f);
        } else {
            angleToFire = Quaternion.Euler(0, 0, 0);
        }

        // Starting the counter negative pushes the first shot back. For example, with beatsToWait
        // 4 and numDelayBeats 2, the first shot comes on beat 6.
        numBeatsCalled -= numDelayBeats;    // Delays the first shot by numDelayBeats beats
    }

    void OnEnable()
    {
        Conductor.Beat += FireEveryXBeat;
    }

    void OnDisable()
    {
        Conductor.Beat -= FireEveryXBeat;
    } 

    // When beat occurs, add and check beat counter, then shoot if necessary. This makes it fire every beatsToWait beats
    void FireEveryXBeat()
    {
        numBeatsCalled++;
        // With beatsToWait at 0 or 1, it fires on every beat.
        if (numBeatsCalled >= beatsToWait)
        {
            numBeatsCalled = 0;
            if (projectile != null)
            {
                GameObject createdProjectile = Instantiate(projectile, transform.position, angleToFire);
                Rigidbody2D body = createdProjectile.GetComponent<Rigidbody2D>();
                // Projectile speed is fixed at 10 times the direction vector's length.
                body.velocity = directionToFire * 10f;
            }
        }
    }
}
