using UnityEngine;

/// <summary>
/// Only the first instance survives scene loads; any later copy destroys itself in Awake.
/// </summary>
public class AudioManager : MonoBehaviour
{
    private static AudioManager instance;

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

    /// <summary>
    /// Destroys the surviving instance, so a new one can claim the singleton.
    /// </summary>
    public void DestroyAudioSource()
    {
        Destroy(gameObject); // Unistavanje AudioSource objekta
    }
}
