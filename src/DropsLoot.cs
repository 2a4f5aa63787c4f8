/*
 * Rolls one random number when Drop is called and spawns at most one pickup at this object's
 * position, with each pickup's chance set by its range out of totalDropRange.
 */
using UnityEngine;

public class DropsLoot : MonoBehaviour
{
    public int totalDropRange = 6;
    public int heartDropRange = 1;
    public int rupeeDropRange = 1;
    public int bombDropRange = 1;
    public GameObject rupeePickup;
    public GameObject heartPickup;
    public GameObject bombPickup;

    public void Drop()
    {
        // Integer Random.Range excludes the upper bound. With the defaults 6,1,1,1, a roll of 0
        // gives a heart, 1 a rupee, 2 a bomb, and 3 to 5 nothing. An unset prefab also gives
        // nothing.
        int randomNumber = Random.Range(0, totalDropRange);
        if (randomNumber < heartDropRange)
        {
            if (heartPickup != null)
            {
                Instantiate(heartPickup, transform.position, Quaternion.identity);
            }
        }
        else if (randomNumber < heartDropRange + rupeeDropRange)
        {
            if (rupeePickup != null)
            {
                Instantiate(rupeePickup, transform.position, Quaternion.identity);
            }
        }
        else if (randomNumber < heartDropRange + rupeeDropRange + bombDropRange)
        {
            if (bombPickup != null)
            {
                Instantiate(bombPickup, transform.position, Quaternion.identity);
            }
        }
    }
}
