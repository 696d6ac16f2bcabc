/*
 * Stores the starting values of a new run in PlayerPrefs for the chosen difficulty, then removes
 * the persistent AudioManager object and loads scene 2, where other scripts read these keys back.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class DifficultySelection : MonoBehaviour
{

    /// <summary>
    /// Easy means one enemy per room and eight rooms; the three setters differ only in EnemyCount
    /// and RoomCount, and each resets Floor to 1 and Score to 0.
    /// </summary>
    public void SetEasy()
    {
        PlayerPrefs.SetInt("PlayerHealth", 3);
        PlayerPrefs.SetInt("EnemyCount", 1);
        PlayerPrefs.SetInt("Floor", 1);
        PlayerPrefs.SetInt("RoomCount", 8);
        PlayerPrefs.SetInt("StartRoomCount", 8);
        PlayerPrefs.SetFloat("DoorClock", 0);
        PlayerPrefs.SetInt("Score", 0);
        PlayerPrefs.SetFloat("MoveSpeed", 5);

        LoadGameScene();
    }

    public void SetNormal()
    {
        PlayerPrefs.SetInt("PlayerHealth", 3);
        PlayerPrefs.SetInt("EnemyCount", 2);
        PlayerPrefs.SetInt("Floor", 1);
        PlayerPrefs.SetInt("RoomCount", 10);
        PlayerPrefs.SetInt("StartRoomCount", 10);
        PlayerPrefs.SetFloat("DoorClock", 0);
        PlayerPrefs.SetInt("Score", 0);
        PlayerPrefs.SetFloat("MoveSpeed", 5);

        LoadGameScene();
    }

    public void SetHard()
    {
        PlayerPrefs.SetInt("PlayerHealth", 3);
        PlayerPrefs.SetInt("EnemyCount", 3);
        PlayerPrefs.SetInt("Floor", 1);
        PlayerPrefs.SetInt("RoomCount", 12);
        PlayerPrefs.SetInt("StartRoomCount", 12);
        PlayerPrefs.SetFloat("DoorClock", 0);
        PlayerPrefs.SetInt("Score", 0);
        PlayerPrefs.SetFloat("MoveSpeed", 5);

        LoadGameScene();
    }

    private void LoadGameScene()
    {
        // FindObjectOfType returns null when no AudioManager exists, so the next line needs one to
        // be present in the scene.
        AudioManager audioManager = FindObjectOfType<AudioManager>();
        audioManager.DestroyAudioSource();
        // Učitajte scenu sa indeksom 2
        SceneManager.LoadScene(2);
    }
}
