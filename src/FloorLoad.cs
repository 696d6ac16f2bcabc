using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the floor number saved in PlayerPrefs, defaulting to 1.
/// </summary>
public class FloorLoad : MonoBehaviour
{
    private int currentFloor;
    public Text floorText;

    void Start()
    {
        UpdateFloorUI();
    }

    void UpdateFloorUI()
    {
        // This local hides the field of the same name, which stays unset.
        int currentFloor = PlayerPrefs.GetInt("Floor", 1);
        floorText.text = "Floor: " + currentFloor;
    }
}
