/*
 * Slides a blade trap along one axis toward a partner trap when the player is in line, then sends
 * it home after it hits something. FixedUpdate damages nearby players first, then runs
 * UpdateOther, a small state machine driven by isMovingInX, isMovingInY, collided (set by any
 * collision) and returningHome. A launch is blocked while this trap is moving or while the partner
 * on the other axis is moving. The flags clear only once the trap is back within 0.25 of its start
 * on both axes.
 */
using UnityEngine;

public class BladeTrap : MonoBehaviour
{
    private Rigidbody2D rb;
    public GameObject xBladeTrap;
    public bool isLeft;
    public bool isTop;
    public GameObject yBladeTrap;
    private float midPointX;
    private float midPointY;

    public bool isMovingInX;
    public bool isMovingInY;
    public bool returningHome;

    public bool collided;

    private Vector2 startPos;

    // Start is called before the first frame update
    void Start()
    {
        rb = gameObject.GetComponent<Rigidbody2D>();
        // Example: with this trap at x = 0 and its partner at x = 4, the midpoint is 2, then 1.75
        // when isLeft and 2.25 otherwise. midPointY is shifted by 0.25 the same way according to
        // isTop.
        midPointX = (xBladeTrap.transform.position.x + transform.position.x) / 2;
        if (isLeft){
            midPointX -= 0.25f;
        }
        else{
            midPointX += .25f;
        }
        midPointY = (yBladeTrap.transform.position.y + transform.position.y) / 2;
        if (isTop){
            midPointY += .25f;
        }
        else{
            midPointY -= .25f;
        }
        startPos = new Vector2(transform.position.x, transform.position.y);
    }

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

    private void FixedUpdate() {
        DamageNearby();
        UpdateOther();
    }

    public void UpdateOther(){
        RaycastHit2D hitX;
        if (isLeft) {
            // Rays start from startPos, not the current position, and use no layer mask. So the
            // first collider hit along the line must itself carry the Player tag to count.
            hitX = Physics2D.Raycast(startPos, Vector2.right);
        }
        else{
            hitX = Physics2D.Raycast(startPos, Vector2.left);
        }

        RaycastHit2D hitY;
        if (isTop){
            hitY = Physics2D.Raycast(startPos, Vector2.down);
        }
        else{
            hitY = Physics2D.Raycast(startPos, Vector2.up);
        }

        if (hitX.collider.CompareTag("Player") && !isMovingInX && !isMovingInY && !xBladeTrap.GetComponent<BladeTrap>().isMovingInY){
            StartCoroutine(CoroutineUtilities.MoveObjectOverTime(transform, startPos, new Vector3(midPointX, startPos.y, 0), 1));
            isMovingInX = true;
        }
        else if (hitY.collider.CompareTag("Player") && !isMovingInY && !isMovingInX && !yBladeTrap.GetComponent<BladeTrap>().isMovingInX){
            StartCoroutine(CoroutineUtilities.MoveObjectOverTime(transform, startPos, new Vector3(startPos.x, midPointY, 0), 2));
            isMovingInY = true;
        }
        else if (collided && !returningHome){
            returningHome = true;
            StartCoroutine(CoroutineUtilities.MoveObjectOverTime(transform, new Vector3(transform.position.x, transform.position.y, 0), startPos, 4));
        }
        else if (returningHome && Mathf.Abs(transform.position.x - startPos.x) < 0.25 && Mathf.Abs(transform.position.y - startPos.y) < 0.25){
            returningHome = false;
            collided = false;
            isMovingInX = false;
            isMovingInY = false;
        }

        
    }

    private void OnCollisionEnter2D(Collision2D other) {
        collided = true;
    }

}
