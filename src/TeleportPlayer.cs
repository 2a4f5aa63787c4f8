/*
 * Moves any object with the target tag to a set position when it enters this trigger, and moves
 * the main camera to a set point while keeping its z.
 */
using UnityEngine;

public class TeleportPlayer : MonoBehaviour
{
    [SerializeField] private string targetTag;
    [SerializeField] private Vector2 destPosition;
    [SerializeField] private Vector2 destCameraPosition;

    private void OnTriggerEnter2D(Collider2D col)
    {
        if (!col.gameObject.CompareTag(targetTag))
        {
            return;
        }

        // A zero vector in either field turns the teleport off.
        if (destPosition == Vector2.zero || destCameraPosition == Vector2.zero)
        {
            return;
        }

        col.transform.position = destPosition;
        Camera.main.transform.position = new Vector3(destCameraPosition.x, destCameraPosition.y, Camera.main.transform.position.z);
    }
}
