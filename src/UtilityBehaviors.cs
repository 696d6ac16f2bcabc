/*
 * Handles global keys: R restarts, Escape returns to scene 0, and P toggles pause through
 * Time.timeScale.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class UtilityBehaviors : MonoBehaviour
{
    public PlayerHealth playerHealth;

    private bool isPaused;

    void Update()
    {
        if (Input.GetKeyDown("r"))
        {
            // Time scale is restored first so the reloaded scene does not start frozen.
            ResumeGame();
            if (playerHealth != null)
            {
                // Restarting through Death also resets the stored run values, unlike the plain
                // reload used when no PlayerHealth is assigned.
                playerHealth.Death();
            }
            else
            {
                SceneManager.LoadScene(SceneManager.GetActiveScene().name);
            }
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            ResumeGame();
            // Leaving from build index 2 destroys the persistent sound objects, so they do not
            // carry over into scene 0.
            if (SceneManager.GetActiveScene().buildIndex == 2)
            {
                FindObjectOfType<SFXManager>().DestroySFXManager();
                FindObjectOfType<AudioManager>().DestroyAudioSource();
            }
            SceneManager.LoadScene(0);
        }

        if (Input.GetKeyDown(KeyCode.P))
        {
            if (isPaused)
            {
                ResumeGame();
            }
            else
            {
                Pause();
            }
        }
    }

    void Pause()
    {
        Time.timeScale = 0;
        isPaused = true;
    }

    void ResumeGame()
    {
        Time.timeScale = 1;
        isPaused = false;
    }
}
