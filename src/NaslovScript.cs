using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Bobs the title text up and down around its starting anchored position.
/// </summary>
public class NaslovScript : MonoBehaviour
{
    public Text titleText; // Reference to your title Text component
    public float bounceAmplitude = 20f; // Amplitude of the bouncing motion
    public float bounceSpeed = 2f; // Speed of the bouncing motion

    private Vector3 initialPosition; // Initial position of the Text component

    void Start()
    {
        // Ensure the Text component is not null
        if (titleText == null)
        {
            titleText = GetComponent<Text>(); // Get the Text component if not assigned in the Inspector
        }

        // Store the initial position of the Text component
        initialPosition = titleText.rectTransform.anchoredPosition;
    }

    void Update()
    {
        // Bounce the title up and down
        float newPositionY = Mathf.Sin(Time.time * bounceSpeed) * bounceAmplitude;
        // Offset stays within ±bounceAmplitude, completing one cycle every 2π / bounceSpeed
        // seconds.
        titleText.rectTransform.anchoredPosition = initialPosition + new Vector3(0f, newPositionY, 0f);
    }
}
