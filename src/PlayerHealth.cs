/*
 * Tracks the player's health, timed invulnerability and the stronger destructor state, and reacts
 * to collisions according to the other object's tag. Health is read from PlayerPrefs in Start and
 * written back after every change, so it carries across scene reloads. StartInvulnerability sets
 * the remaining time and starts the countdown coroutine only when none is running. The coroutine
 * counts down each frame, shows the time, and clears both flags when it reaches zero. Death resets
 * the stored run values and reloads the current scene.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PlayerHealth : MonoBehaviour
{
    private int currentHealth;
    public Text stopWatchText;
    public SpriteRenderer spriteRenderer;
    public Text healthText;

    private bool isInvulnerable;
    private float remainingInvulnerabilityTime;
    /// <summary>
    /// Set by a Destructor or Destructor2 pickup. While it and isInvulnerable are both true,
    /// touching an enemy deactivates that enemy instead of costing health. It is cleared only when
    /// the countdown ends.
    /// </summary>
    private bool destructor;

    private void Start()
    {
        spriteRenderer.color = Color.yellow;

        currentHealth = PlayerPrefs.GetInt("PlayerHealth");
        UpdateHealthUI();

        // Gives three seconds of invulnerability on every scene load, so a reload after Death or a
        // new floor starts with a grace period.
        StartInvulnerability(3f);
    }

    public void StartInvulnerability(float seconds)
    {
        // The color changes on every call, even when the duration check below ignores a shorter
        // time.
        if (destructor)
        {
            spriteRenderer.color = Color.red;
        }
        else
        { 
            spriteRenderer.color = Color.blue;

        }

        // Only a duration at least as long replaces the remaining time. With 5s left, a 3s call is
        // ignored and a 9s call resets the timer to 9. The running coroutine reads the field each
        // frame, so it picks up the new time without a second coroutine.
        if (seconds >= remainingInvulnerabilityTime)
        {
            remainingInvulnerabilityTime = seconds;

            if (!isInvulnerable)
            {
                StartCoroutine(ManageInvulnerability());
            }
        }
        
    }

    private IEnumerator ManageInvulnerability()
    {
        isInvulnerable = true;

        while (remainingInvulnerabilityTime > 0)
        {
            remainingInvulnerabilityTime -= Time.deltaTime;

            int wholeSeconds = Mathf.FloorToInt(remainingInvulnerabilityTime);
            // Example: 2.457 seconds remaining gives 2 whole seconds and 45 hundredths, shown as
            // 02:45.
            int hundredths = Mathf.FloorToInt((remainingInvulnerabilityTime - wholeSeconds) * 100);
            stopWatchText.text = string.Format("{0:D2}:{1:D2}", wholeSeconds, hundredths);
            yield return null;
        }

        // Destructor mode ends together with invulnerability, and yellow restores the normal color
        // set in Start.
        isInvulnerable = false;
        destructor = false;

        spriteRenderer.color = Color.yellow;
        stopWatchText.text = "00:00";
    }

    /// <summary>
    /// Each tag is checked in its own if. A player in destructor mode kills the enemies it touches.
    /// A vulnerable player takes damage. An invulnerable player outside destructor mode passes
    /// through unharmed.
    /// </summary>
    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (destructor && isInvulnerable && collision.gameObject.CompareTag("Enemy"))
        {
            collision.gameObject.SetActive(false);
            FindObjectOfType<SFXManager>().PlayEnemyDeath();
            FindObjectOfType<ScoreLogic>().IncreaseScore(1);
        }

        if (destructor && isInvulnerable && collision.gameObject.CompareTag("SlowEnemy"))
        {
            collision.gameObject.SetActive(false);
            FindObjectOfType<SFXManager>().PlayEnemyDeath();
            FindObjectOfType<ScoreLogic>().IncreaseScore(1);
        }

        if (!isInvulnerable && collision.gameObject.CompareTag("Enemy"))
        {
            TakeDamage(1);
            FindObjectOfType<SFXManager>().PlayEnemyHit();
        }

        if (!isInvulnerable && collision.gameObject.CompareTag("SlowEnemy"))
        {
            TakeDamage(2);
            FindObjectOfType<SFXManager>().PlaySlowEnemyHit();
        }

        // Bugs can be collected only while vulnerable. During invulnerability they stay in place.
        if (!isInvulnerable && collision.gameObject.CompareTag("InvulnerabilityBug"))
        {
            StartInvulnerability(9f);
            collision.gameObject.SetActive(false);
            FindObjectOfType<SFXManager>().PlayBugPickup();
            FindObjectOfType<ScoreLogic>().IncreaseScore(1);
        }

        if (collision.gameObject.CompareTag("DoorClock"))
        {
            // The total is kept only in PlayerPrefs and not in a field. Each pickup adds 0.3, and
            // Death resets it to 0.
            float doorClock = PlayerPrefs.GetFloat("DoorClock", 0);
            doorClock += 0.3f;
            PlayerPrefs.SetFloat("DoorClock", doorClock);
            Debug.Log("Door clock vrednost je:" + PlayerPrefs.GetFloat("DoorClock", 0).ToString());
            collision.gameObject.SetActive(false);
            FindObjectOfType<SFXManager>().PlayHearthPickup();
            FindObjectOfType<ScoreLogic>().IncreaseScore(1);
        }

        // Ignored while destructor mode is already on. StartInvulnerability only extends the
        // timer, so taking a Destructor with 15 seconds of plain invulnerability left keeps 15
        // seconds, not 10.
        if (!destructor && collision.gameObject.CompareTag("Destructor"))
        {
            destructor = true;
            StartInvulnerability(10f);
            collision.gameObject.SetActive(false);
            FindObjectOfType<SFXManager>().PlayDestructor();
            FindObjectOfType<ScoreLogic>().IncreaseScore(1);
        }

        if (!destructor && collision.gameObject.CompareTag("Destructor2"))
        {
            destructor = true;
            StartInvulnerability(20f);
            collision.gameObject.SetActive(false);
            FindObjectOfType<SFXManager>().PlayDestructor();
            FindObjectOfType<ScoreLogic>().IncreaseScore(1);
        }

        if (!isInvulnerable && collision.gameObject.CompareTag("Trap"))
        {
            TakeDamage(1);
            collision.gameObject.SetActive(false);
            FindObjectOfType<SFXManager>().PlayBomb();
        }

        // Runs for every enemy touch, including an enemy just deactivated by the destructor checks
        // above.
        if (collision.gameObject.CompareTag("Enemy") || collision.gameObject.CompareTag("SlowEnemy") )
        {
            collision.gameObject.GetComponent<Enemy>().ChangeDirection();
        }
    }

    private void TakeDamage(int amount)
    {
        currentHealth -= amount;
        // Clamped so the stored value never goes negative. For example, 1 health and a SlowEnemy
        // hit of 2 stores 0 and calls Death.
        currentHealth = Mathf.Max(currentHealth, 0);
        PlayerPrefs.SetInt("PlayerHealth", currentHealth);
        UpdateHealthUI();

        if (currentHealth <= 0)
        {
            Death();
        }
    }

    public void Heal(int amount)
    {
        // No upper limit, so heals add without a cap.
        currentHealth += amount;
        PlayerPrefs.SetInt("PlayerHealth", currentHealth);
        UpdateHealthUI();
    }

    private void UpdateHealthUI()
    {
        healthText.text = "Health: " + currentHealth.ToString();
    }

    public void Death()
    {
        // Saves before the run keys are overwritten below. HighScore is not touched here.
        PlayerPrefs.Save();

        Debug.Log("Player je umro!");

        int floor = PlayerPrefs.GetInt("Floor", 1);

        int enemyCount = PlayerPrefs.GetInt("EnemyCount", 1);
        // Removes the one enemy added per floor climbed. Dying on floor 4 with EnemyCount 5 gives
        // 5 - 4 + 1 = 2.
        enemyCount = enemyCount - floor + 1;

        int roomCount = PlayerPrefs.GetInt("StartRoomCount", 10);

        PlayerPrefs.SetInt("Floor", 1);
        PlayerPrefs.SetInt("EnemyCount", enemyCount);
        // RoomCount is reset from StartRoomCount, or to 10 when that key is missing.
        PlayerPrefs.SetInt("RoomCount", roomCount);
        PlayerPrefs.SetInt("PlayerHealth", 3);
        PlayerPrefs.SetFloat("DoorClock", 0);
        PlayerPrefs.SetInt("Score", 0);
        PlayerPrefs.SetFloat("MoveSpeed", 5f);

        FindObjectOfType<SFXManager>().PlayDeath();
        // The reload runs Start again on the scene's objects, and they read the values reset
        // above.
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }
}
