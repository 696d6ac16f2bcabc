/*
 * Moves the player from raw axis input through the rigidbody and handles trigger pickups by tag.
 * Input is sampled in Update and applied in FixedUpdate, scaled by moveSpeed. moveSpeed is loaded
 * from and saved back to PlayerPrefs, so speed boosts persist across floors. Health pickups go
 * through PlayerHealth.Heal. Reaching the stairs with a key advances the stored floor and enemy
 * count and reloads the scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PlayerMovement : MonoBehaviour
{
    public float moveSpeed;
    /// <summary>
    /// Not stored in PlayerPrefs, so the key is lost when the scene reloads and must be found again
    /// on each floor.
    /// </summary>
    private bool hasKey;
    
    private Rigidbody2D rb;
    public PlayerHealth playerHealth;
    public Image keyIcon;
    Vector2 movement;

    void Start()
    {
        // Speed comes from PlayerPrefs. Death resets it to 5, and the potions raise it.
        moveSpeed = PlayerPrefs.GetFloat("MoveSpeed");
        rb = GetComponent<Rigidbody2D>();

        // Places the player at the world point under the screen centre, with z forced to 0 for the
        // 2D plane.
        Vector3 position = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width / 2, Screen.height / 2, Camera.main.nearClipPlane));
        transform.position = new Vector3(position.x, position.y, 0);

        if (keyIcon != null)
        {
            keyIcon.enabled = false;
        }
    }

    void Update()
    {
        // Keys give -1, 0 or 1 with no smoothing. The vector is not normalized, so diagonal
        // movement is about 1.41 times moveSpeed.
        movement.x = Input.GetAxisRaw("Horizontal");
        movement.y = Input.GetAxisRaw("Vertical");
    }

    private void FixedUpdate()
    {
        // Example: moveSpeed 5 with a fixed step of 0.02 moves 0.1 units per physics step.
        rb.MovePosition(rb.position + movement * moveSpeed * Time.fixedDeltaTime);
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Key"))
        {
            hasKey = true;
            other.gameObject.SetActive(false);

            if (keyIcon != null)
            {
                keyIcon.enabled = true;
            }

            FindObjectOfType<SFXManager>().PlayKeyPickup();
            FindObjectOfType<ScoreLogic>().IncreaseScore(1);
        }

        if(other.CompareTag("Hearth"))
        {
            playerHealth.Heal(1);
            other.gameObject.SetActive(false);
            FindObjectOfType<SFXManager>().PlayHearthPickup();
            FindObjectOfType<ScoreLogic>().IncreaseScore(1);
        }

        if (other.CompareTag("HearthX5"))
        {
            playerHealth.Heal(5);
            other.gameObject.SetActive(false);
            FindObjectOfType<SFXManager>().PlayHearthPickup();
            FindObjectOfType<ScoreLogic>().IncreaseScore(1);
        }

        if (other.CompareTag("HearthX10"))
        {
            playerHealth.Heal(10);
            other.gameObject.SetActive(false);
            FindObjectOfType<SFXManager>().PlayHearthPickup();
            FindObjectOfType<ScoreLogic>().IncreaseScore(1);
        }

        if (other.CompareTag("SpeedPotion"))
        {
            // Saved at once so the boost survives the scene reload on the next floor.
            moveSpeed += 1f;
            other.gameObject.SetActive(false);
            FindObjectOfType<SFXManager>().PlayHearthPickup();
            FindObjectOfType<ScoreLogic>().IncreaseScore(1);
            PlayerPrefs.SetFloat("MoveSpeed", moveSpeed);
        }

        if (other.CompareTag("MaxSpeedPotion"))
        {
            moveSpeed += 4f;
            other.gameObject.SetActive(false);
            FindObjectOfType<SFXManager>().PlayHearthPickup();
            FindObjectOfType<ScoreLogic>().IncreaseScore(1);
            PlayerPrefs.SetFloat("MoveSpeed", moveSpeed);
        }

        if (other.CompareTag("Stairs"))
        {
            // Without a key the stairs only log a message.
            if(hasKey)
            {
                int enemyCount = PlayerPrefs.GetInt("EnemyCount", 1);
                enemyCount++;
                PlayerPrefs.SetInt("EnemyCount", enemyCount);

                int floor = PlayerPrefs.GetInt("Floor", 1);
                floor++;
                PlayerPrefs.SetInt("Floor", floor);

                if (keyIcon != null)
                {
                    keyIcon.enabled = false;
                }

                FindObjectOfType<SFXManager>().PlayNextFloor();
                FindObjectOfType<ScoreLogic>().IncreaseScore(2);
                // Reloads the same build index. The incremented Floor and EnemyCount are saved
                // before the reload.
                SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
            }
            else
            {
                Debug.Log("Potrebno je pokupiti ključ da biste prošli!");
            }
        }
    }
}
