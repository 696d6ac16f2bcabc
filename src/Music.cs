/*
 * Keeps the first Music object alive across scene loads and destroys later copies; StopAudio needs
 * an AudioSource on the same object.
 */
using UnityEngine;

public class Music : MonoBehaviour
{
    private static Music instance;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject); // Unisti AudioSource ako vec postoji inicijalizovana instanca
        }
    }
    public void StopAudio()
    {
        AudioSource audioSource = GetComponent<AudioSource>();
        audioSource.Stop();
    }
}
