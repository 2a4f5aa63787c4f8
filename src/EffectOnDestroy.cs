/*
 * When the object is destroyed and effectType is "Quad", spawns four copies of effectPrefab at its
 * position and sends them out along the four diagonals at effectSpeed.
 */
using UnityEngine;

public class EffectOnDestroy : MonoBehaviour
{
    public string effectType = "Quad";
    public GameObject effectPrefab;
    public float effectSpeed = 4;

    void OnDestroy() {
       // Any other effectType value spawns nothing.
       if (effectType == "Quad") {
          DoQuadEffect();
       }
    }

    void DoQuadEffect() {
       // Each copy needs a Rigidbody2D, since velocity is set directly on the result of
       // GetComponent.
       GameObject one = Instantiate(effectPrefab, transform.position, Quaternion.identity);
       GameObject two = Instantiate(effectPrefab, transform.position, Quaternion.identity);
       GameObject three = Instantiate(effectPrefab, transform.position, Quaternion.identity);
       GameObject four = Instantiate(effectPrefab, transform.position, Quaternion.identity);
       Rigidbody2D rbOne = one.GetComponent<Rigidbody2D>();
       Rigidbody2D rbTwo = two.GetComponent<Rigidbody2D>();
       Rigidbody2D rbThree = three.GetComponent<Rigidbody2D>();
       Rigidbody2D rbFour = four.GetComponent<Rigidbody2D>();
       // Normalizing the diagonal keeps the speed at effectSpeed; without it (1,1) would travel
       // about 1.41 times faster. The default 4 gives about 2.83 on each axis.
       rbOne.velocity = (Vector2.up + Vector2.left).normalized * effectSpeed;
       rbTwo.velocity = (Vector2.down + Vector2.left).normalized * effectSpeed;
       rbThree.velocity = (Vector2.up + Vector2.right).normalized * effectSpeed;
       rbFour.velocity = (Vector2.down + Vector2.right).normalized * effectSpeed;       
    }
}
