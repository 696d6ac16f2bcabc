/*
 * Shows the saved Floor value, 1 when unset, in the assigned Text once at start.
 */
using UnityEngine;
using UnityEngine.UI;

public class FloorLoad : MonoBehaviour
{
    public Text floorText;

    void Start()
    {
        UpdateFloorUI();
    }

    void UpdateFloorUI()
    {
        int currentFloor = PlayerPrefs.GetInt("Floor", 1);
        floorText.text = "Floor: " + currentFloor;
    }
}
