/*
 * Pressing 4 switches scenes: from "Dungeon" it loads "DanceLevel", and from any other scene it
 * loads "Dungeon".
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Alpha4)) {
            if (SceneManager.GetActiveScene().name == "Dungeon") {
                SceneManager.LoadScene("DanceLevel");
            } else {
                SceneManager.LoadScene("Dungeon");
            }
        }
    }
}
