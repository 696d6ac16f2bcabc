/*
 * Keeps one set of sound effect sources alive across scene loads, with one method per sound that
 * plays its AudioSource. The first instance is kept through loads. Any later copy, such as the one
 * in a reloaded scene, destroys its own GameObject in Awake.
 */
using UnityEngine;

public class SFXManager : MonoBehaviour
{
    private static SFXManager instance;

    public AudioSource enemyHit;
    public AudioSource slowEnemyHit;
    public AudioSource death;
    public AudioSource bugPickup;
    public AudioSource hearthPickup;
    public AudioSource keyPickup;
    public AudioSource nextFloor;
    public AudioSource destructor;
    public AudioSource enemyDeath;
    public AudioSource bomb;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            // Destroys the whole duplicate GameObject, so sources assigned on it in the reloaded
            // scene are not used.
            Destroy(gameObject);
        }
    }
    public void DestroySFXManager()
    {
        // instance is not cleared here. Unity's overloaded null check treats the destroyed object
        // as null, so the next Awake registers a new instance.
        Destroy(gameObject);
    }
    public void PlayEnemyHit()
    {
        enemyHit.Play();
    }

    public void PlaySlowEnemyHit()
    {
        slowEnemyHit.Play();
    }

    public void PlayDeath()
    {
        death.Play();
    }

    public void PlayBugPickup()
    {
        bugPickup.Play();
    }

    public void PlayHearthPickup()
    {
        hearthPickup.Play();
    }

    public void PlayKeyPickup()
    {
        keyPickup.Play();
    }

    public void PlayNextFloor()
    {
        nextFloor.Play();
    }

    public void PlayDestructor()
    {
        destructor.Play();
    }
    
    public void PlayEnemyDeath()
    {
        enemyDeath.Play();
    }

    public void PlayBomb()
    {
        bomb.Play();
    }

}
