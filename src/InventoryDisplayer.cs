/*
 * Every frame, copies the rupee, key and bomb counts from the linked inventory into their text
 * fields as plain numbers.
 */
using UnityEngine;
using UnityEngine.UI;

public class InventoryDisplayer : MonoBehaviour
{
    public Inventory inventory;
    public Text rupeeText;
    public Text keyText;
    public Text orbText;
    public Text bombText;
    // Update is called once per frame
    void Update()
    {
        // With no inventory linked, the texts keep whatever they last showed.
        if (inventory == null)
        {
            return;
        }
        rupeeText.text = inventory.GetRupees().ToString();
        keyText.text = inventory.GetKeys().ToString();
        bombText.text = inventory.GetBombs().ToString();
    }
}
