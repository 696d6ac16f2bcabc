/*
 * Main-menu buttons load scenes 1 and 3 or quit; Start activates the display saved under
 * ScreenIndex by the options menu, when that many displays exist.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Menu : MonoBehaviour
{
    void Start()
    {
        int selectedScreenIndex = PlayerPrefs.GetInt("ScreenIndex", 0); // Default ekran je prvi

        // Postavi ekran prema sačuvanom indeksu
        if (Display.displays.Length > selectedScreenIndex)
        {
            Display.displays[selectedScreenIndex].Activate();
        }

    }
    public void StartGame()
    {
        SceneManager.LoadScene(1);
    }

    public void Options()
    {
        SceneManager.LoadScene(3);
    }

    public void Exit()
    {
        Application.Quit();
    }
}
