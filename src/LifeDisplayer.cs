/*
 * Draws a row of hearts from a health value. Each frame it reads the current health, then fills
 * child images in order with full hearts, then at most one half heart, then empty hearts up to the
 * maximum health.
 */
using UnityEngine;
using UnityEngine.UI;

public class LifeDisplayer : MonoBehaviour
{
    public Health targetHealth;
    // Start is called before the first frame update

    public Sprite fullHeartSprite;
    public Sprite emptyHeartSprite;
    public Sprite halfHeartSprite;
    public Sprite blackSprite;
    public int heartSpriteCount;
    void Start()
    {
        // Start blanks the first heartSpriteCount children, and Update then overwrites the ones in
        // use.
        for (int i = 0; i < heartSpriteCount; i++)
        {
            transform.GetChild(i).GetComponent<Image>().sprite = blackSprite;
        }
    }
    // Update is called once per frame
    void Update()
    {
        SetDisplayedLife(targetHealth.GetHealth());
    }
    public void SetDisplayedLife(float life)
    {
        int fullHearts = (int)life;

        // A fraction of at least one half gives one half heart: 3.7 gives 3 full and 1 half, while
        // 3.4 gives 3 full and none.
        int halfHeartVal = (int)((life-fullHearts) * 2);

        // With max health 5 and life 3.7, 5 - 3 - 1 leaves 1 empty heart, so the object needs at
        // least as many children as the max health.
        int emptyHearts = ((int)targetHealth.GetMaxHealth()) - fullHearts - halfHeartVal;
        for (int i = 0; i < fullHearts; i++)
        {
            transform.GetChild(i).GetComponent<Image>().sprite = fullHeartSprite;
        }
        for (int i = 0; i < halfHeartVal; i++)
        {
            transform.GetChild(fullHearts+i).GetComponent<Image>().sprite = halfHeartSprite;
        }
        for (int i = 0; i < emptyHearts; i++)
        {
            transform.GetChild(fullHearts + halfHeartVal + i).GetComponent<Image>().sprite = emptyHeartSprite;
        }
    }
    
}
