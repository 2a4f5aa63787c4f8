/*
 * Holds rupee, bomb and key counts. The add methods ignore zero or negative amounts. The use
 * methods do nothing unless the amount is positive and no more than what is held, so they never
 * take a count below zero.
 */
using UnityEngine;

public class Inventory : MonoBehaviour
{
    /* Rupees */
    [SerializeField] private int rupeeCount;

    public void AddRupees(int numRupees) {
        if (numRupees > 0) {
            rupeeCount += numRupees;
        }
    }

    public void UseRupees(int numRupees) {
        // Asking for 5 with 3 held changes nothing, and the caller gets no sign that it failed.
        if (numRupees > 0 && numRupees <= rupeeCount) {
            rupeeCount -= numRupees;
        }
    }

    /* Bombs */
    [SerializeField] private int bombCount;

    public void UseBombs(int numBombs) {
        if (numBombs > 0 && numBombs <= bombCount) {
            bombCount -= numBombs;
        }
    }

    public void AddBombs(int numBombs) {
        if (numBombs > 0) {
            bombCount += numBombs;
        }
    }

    /* Keys */
    [SerializeField] private int keyCount;

    public void AddKeys(int numKeys) {
        if (numKeys > 0) {
            keyCount += numKeys;
        }
    }

    public void useKeys(int numKeys) {
        if (numKeys > 0 && numKeys <= keyCount) {
            keyCount -= numKeys;
        }
    }

    /* Accessors */

    public int GetRupees() {
        // God mode reports 999 but leaves the stored count alone, so a use call still does nothing
        // when the real count is too low.
        if (GodMode.active) {
            return 999;
        }
        return rupeeCount;
    }

    public int GetKeys() {
        if (GodMode.active) {
            return 999;
        }
        return keyCount;
    }

    public int GetBombs() {
        if (GodMode.active) {
            return 999;
        }
        return bombCount;
    }
}
