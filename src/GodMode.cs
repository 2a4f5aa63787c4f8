using UnityEngine;

public class GodMode : MonoBehaviour
{
    public static bool active;

    // Update is called once per frame
    void Update()
    {
        // Key 1 flips a static flag read by Health and Inventory, so it persists across scene
        // loads.
        if (Input.GetKeyDown(KeyCode.Alpha1)) {
            active = !active;
            Debug.Log("God mode is now " + active);
        }
    }
}
