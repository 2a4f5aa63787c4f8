/*
 * Snaps the object to half-unit steps on the axis it is not moving along. While it moves
 * horizontally its y is rounded, and while it moves vertically its x is rounded. The Rigidbody2D
 * is fetched once in Start and read every frame.
 */
using UnityEngine;

public class GridMove : MonoBehaviour
{
    private Rigidbody2D rb;

    void Start()
    {
        rb = gameObject.GetComponent<Rigidbody2D>();
    }

    void Update()
    {
       Vector2 playerVelocity = rb.velocity;

       // Any nonzero horizontal speed takes priority, so a diagonal velocity aligns only y.
       if (Mathf.Abs(playerVelocity.x) > 0) {
          AlignToYAxis();
       } else if (Mathf.Abs(playerVelocity.y) > 0) {
          AlignToXAxis();
       }
    }

    void AlignToXAxis() {
       // For 3.8 the remainder is 0.8 and the value becomes 4; 3.4 becomes 3.5; 3.1 becomes 3.
       // Flooring keeps negatives on the same steps, so -3.8 becomes -4.
       float remainder = gameObject.transform.position.x - Mathf.Floor(gameObject.transform.position.x);
       float nicePosition = 0;
       if (remainder < 0.25) {
          nicePosition = Mathf.Floor(gameObject.transform.position.x);
       } else if (remainder < 0.75) {
          nicePosition = Mathf.Floor(gameObject.transform.position.x) + 0.5f;
       } else {
          nicePosition = Mathf.Floor(gameObject.transform.position.x) + 1;
       }
       // z is forced to 0 on every alignment.
       gameObject.transform.position = new Vector3(
          nicePosition,
          gameObject.transform.position.y,
          0
       );
    }    

    /// <summary>
    /// Uses the same rounding as AlignToXAxis, applied to y: 2.2 becomes 2, 2.6 becomes 2.5, and
    /// 2.9 becomes 3.
    /// </summary>
    void AlignToYAxis() {
       float remainder = gameObject.transform.position.y - Mathf.Floor(gameObject.transform.position.y);
       float nicePosition = 0;
       if (remainder < 0.25) {
          nicePosition = Mathf.Floor(gameObject.transform.position.y);
       } else if (remainder < 0.75) {
          nicePosition = Mathf.Floor(gameObject.transform.position.y) + 0.5f;
       } else {
          nicePosition = Mathf.Floor(gameObject.transform.position.y) + 1;
       }
       gameObject.transform.position = new Vector3(
          gameObject.transform.position.x,
          nicePosition,
          0
       );
    }    
}
