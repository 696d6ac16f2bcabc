using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Moves the camera by one room step per door crossing, sliding over moveDuration seconds.
/// </summary>
public class CameraMovement : MonoBehaviour
{
    public Transform cameraTransform; // Referenca na objekat kamere koji treba da se pomera
    public float moveDuration; // Trajanje pomeranja u sekundama
    private float leftCameraX = -12.96f; // Vrednost x-koordinate kada kamera treba da ide levo
    private float rightCameraX = 2.04f;  // Vrednost x-koordinate kada kamera treba da ide desno
    private Vector3 targetPosition; // Nova ciljna pozicija kamere
    private void Start()
    {
        targetPosition = cameraTransform.position;
    }    
    public void MoveCamera(Vector3 direction)
{
    // Step is |2.04 - (-12.96)| = 15, the same width as one room in the level grid.
    float xMoveAmount = Mathf.Abs(rightCameraX - leftCameraX);
    float yMoveAmount;

    if (direction.x < 0) // Ako je smer levo
    {
        targetPosition = targetPosition + new Vector3(-xMoveAmount, 0f, 0f);
    }
    else if (direction.x > 0) // Ako je smer desno
    {
        targetPosition = targetPosition + new Vector3(xMoveAmount, 0f, 0f);
    }
    else if (direction.y != 0) // Y-osa
    {
        // Vertical step is 0.6 * 15 = 9, matching the room height of 9 used by the generator.
        yMoveAmount = 0.6f * xMoveAmount;
        targetPosition = targetPosition + new Vector3(0f, direction.y < 0 ? -yMoveAmount : yMoveAmount, 0f);
    }

    Debug.Log("Current Position: " + cameraTransform.position);
    Debug.Log("Target Position: " + targetPosition);

    // The target is built from the previous target, not the half-moved camera, and a move still
    // running is stopped, so the camera ends on the room grid.
    StopAllCoroutines();
    StartCoroutine(SmoothCameraMove());
}

// Coroutine for smooth camera movement
private IEnumerator SmoothCameraMove()
{
    float timeElapsed = 0f;
    Vector3 startPosition = cameraTransform.position;

    // If moveDuration is zero or negative the loop is skipped and the camera snaps to the target.
    while (timeElapsed < moveDuration)
    {
        cameraTransform.position = Vector3.Lerp(startPosition, targetPosition, timeElapsed / moveDuration);
        timeElapsed += Time.deltaTime;
        yield return null;
    }

    // Ensure that the camera reaches the exact target position
    cameraTransform.position = targetPosition;
}

}
