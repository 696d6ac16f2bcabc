/*
 * Drives a wandering enemy that moves along one of the four axis directions at a fixed speed
 * through its Rigidbody2D. A new direction is drawn at random on start, on every collision, every
 * changeDirectionInterval seconds, and whenever the stuck check finds the body moved less than
 * 0.01 units in checkMovementInterval seconds. A collision restarts both timers, so the fresh
 * direction gets a full interval before either coroutine can replace it.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class Enemy : MonoBehaviour
{
    public float speed = 3f; // Brzina kretanja objekta
    public float changeDirectionInterval = 2f; // Interval između promena pravca kretanja
    public float checkMovementInterval = 1f; // Interval između provjera kretanja

    private Vector2 direction; // Smer kretanja objekta
    private Rigidbody2D rb;

    private Coroutine changeDirectionRoutine;
    private Coroutine checkMovementRoutine;
    private Vector2 lastPosition;

    void Start()
    {
        rb = GetComponent<Rigidbody2D>();

        ChangeDirection();

        lastPosition = rb.position;

        StartChangeDirectionRoutine();
        StartCheckMovementRoutine();
    }

    void FixedUpdate()
    {
        // With speed 3 and a 0.02 s fixed step the body advances 0.06 units per physics step.
        rb.MovePosition(rb.position + direction * speed * Time.fixedDeltaTime);
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        ChangeDirection();

        RestartChangeDirectionRoutine();
        RestartCheckMovementRoutine();
    }

    public void ChangeDirection()
    {
        // Integer Random.Range excludes the upper bound, so 0 to 3 map to the four cases with
        // equal odds.
        int randomIndex = Random.Range(0, 4);

        switch (randomIndex)
        {
            case 0:
                direction = Vector2.left;
                break;
            case 1:
                direction = Vector2.right;
                break;
            case 2:
                direction = Vector2.up;
                break;
            case 3:
                direction = Vector2.down;
                break;
        }
    }

    void StartChangeDirectionRoutine()
    {
        changeDirectionRoutine = StartCoroutine(ChangeDirectionRoutine());
    }

    void StartCheckMovementRoutine()
    {
        checkMovementRoutine = StartCoroutine(CheckMovementRoutine());
    }

    void RestartChangeDirectionRoutine()
    {
        if (changeDirectionRoutine != null)
        {
            StopCoroutine(changeDirectionRoutine);
        }
        StartChangeDirectionRoutine();
    }

    void RestartCheckMovementRoutine()
    {
        if (checkMovementRoutine != null)
        {
            StopCoroutine(checkMovementRoutine);
        }
        StartCheckMovementRoutine();
    }

    private IEnumerator ChangeDirectionRoutine()
    {
        while (true)
        {
            yield return new WaitForSeconds(changeDirectionInterval);
            ChangeDirection();
        }
    }

    private IEnumerator CheckMovementRoutine()
    {
        while (true)
        {
            yield return new WaitForSeconds(checkMovementInterval);

            // Compares against the position saved one interval ago; a body held in place stays
            // under the 0.01 threshold and gets a new direction.
            if (Vector2.Distance(rb.position, lastPosition) < 0.01f)
            {
                ChangeDirection();
            }

            lastPosition = rb.position;
        }
    }
}
