/*
 * Handles door transitions: entering a trigger tagged for one of four door sides moves the camera
 * one room that way, shifts the player teleportAmount units in the same direction, and then passes
 * the saved DoorClock value to PlayerHealth.StartInvulnerability. Tags are checked in order and
 * only the first match acts.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerController : MonoBehaviour
{
    public float teleportAmount = 3f; // Koliko se igrač teleportuje
    public PlayerHealth playerHealth;
    public CameraMovement cameraMovement;

    void OnTriggerEnter2D(Collider2D other)
    {
        Debug.Log("Triggered by: " + other.gameObject.name); 
        if (other.CompareTag("TilemapDoorsUP"))
        {
            cameraMovement.MoveCamera(Vector3.up);
            TeleportPlayer(Vector3.up);
            doorClock();
        }
        else if (other.CompareTag("TilemapDoorsDOWN"))
        {
            cameraMovement.MoveCamera(Vector3.down);
            TeleportPlayer(Vector3.down);
            doorClock();
        }
        else if (other.CompareTag("TilemapDoorsLEFT"))
        {
            cameraMovement.MoveCamera(Vector3.left);
            TeleportPlayer(Vector3.left);
            doorClock();
        }
        else if (other.CompareTag("TilemapDoorsRIGHT"))
        {
            cameraMovement.MoveCamera(Vector3.right);
            TeleportPlayer(Vector3.right);
            doorClock();
        }
    }
    void TeleportPlayer(Vector3 direction)
    {
        // Exact vector equality works because callers pass the Vector3 constants; with the default
        // 3, up adds (0, 3, 0), and any other vector leaves the position unchanged.
        if (direction == Vector3.up)
        {
            transform.position = transform.position + new Vector3(0f, teleportAmount, 0f);
        }
        else if (direction == Vector3.down)
        {
            transform.position = transform.position + new Vector3(0f, -teleportAmount, 0f);
        }
        else if (direction == Vector3.left)
        {
            transform.position = transform.position + new Vector3(-teleportAmount, 0f, 0f);
        }
        else if (direction == Vector3.right)
        {
            transform.position = transform.position + new Vector3(teleportAmount, 0f, 0f);
        }
    }
    void doorClock()
    {
        // DoorClock is set to 0 by the difficulty menu, and 0 is also the fallback when the key is
        // missing.
        float savedValue = PlayerPrefs.GetFloat("DoorClock", 0);

        Debug.Log("Vrednost doorClocka pri prolasku kroz vrata: " + savedValue);

    
    playerHealth.StartInvulnerability(savedValue);

    }
}
