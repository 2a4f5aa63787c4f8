/*
 * Shows the primary and secondary weapons as icons in the third and fourth child images. Both
 * icons are refreshed every frame from the weapons' names.
 */
using UnityEngine;
using UnityEngine.UI;

public class WeaponDisplayer : MonoBehaviour
{
    public Weapons targetWeapons;
    public Sprite blackSprite;
    public Sprite swordSprite;
    public Sprite bowSprite;
    public Sprite bombSprite;
    public Sprite boomerangSprite;
    // Start is called before the first frame update
    void Start()
    {
        // Both slots start blank; later, an unknown or empty name leaves whatever sprite is
        // already shown.
        transform.GetChild(2).GetComponent<Image>().sprite = blackSprite;
        transform.GetChild(3).GetComponent<Image>().sprite = blackSprite;
    }

    // Update is called once per frame
    void Update()
    {
        SetPrimaryWeapon(targetWeapons.GetPrimaryWeapon());
        SetSecondaryWeapon(targetWeapons.GetAltWeapon());
    }
    public void SetPrimaryWeapon(string name)
    {
        // Child 2 is the primary slot and child 3 the secondary; the first two children are not
        // touched here.
        SetWeapon(2, name);
    }
    public void SetSecondaryWeapon(string name)
    {
        SetWeapon(3, name);
    }
    private void SetWeapon(int spriteIndex, string name)
    {
        // Names must match exactly, including case, so bow changes nothing.
        if (name == "Bow")
        {
            transform.GetChild(spriteIndex).GetComponent<Image>().sprite = bowSprite;
        }
        else if (name == "Sword")
        {
            transform.GetChild(spriteIndex).GetComponent<Image>().sprite = swordSprite;
        }
        else if (name == "Bomb")
        {
            transform.GetChild(spriteIndex).GetComponent<Image>().sprite = bombSprite;
        }
        else if (name == "Boomerang")
        {
            transform.GetChild(spriteIndex).GetComponent<Image>().sprite = boomerangSprite;
        }
    }
}
