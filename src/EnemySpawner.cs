/*
 * Places EnemyCount enemies in every generated room, the start room included, after
 * LevelGeneration sets its completion flag.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class EnemySpawner : MonoBehaviour
{
    public GameObject enemyPrefab;
    public int enemiesPerRoom = 3;

    private List<Room> roomsToSpawnIn = new List<Room>();

    void Start()
    {
        // The PlayerPrefs value replaces the inspector value; it is 1, 2 or 3 from the difficulty
        // menu and 1 when unset.
        enemiesPerRoom = PlayerPrefs.GetInt("EnemyCount", 1);
        Debug.Log("Broj neprijatelja po sobi: " + enemiesPerRoom);
        StartCoroutine(SpawnEnemiesAfterGeneration());
    }

    private IEnumerator SpawnEnemiesAfterGeneration()
    {
        LevelGeneration levelGen = FindObjectOfType<LevelGeneration>();
        
        yield return new WaitUntil(() => levelGen.isGenerationComplete);

        Room startRoom = levelGen.GetStartRoom();
        Room[,] rooms = levelGen.rooms;

        for (int x = rooms.GetLowerBound(0); x <= rooms.GetUpperBound(0); x++)
        {
            for (int y = rooms.GetLowerBound(1); y <= rooms.GetUpperBound(1); y++)
            {
                Room room = rooms[x, y];
                if (room != null)
                {
                    roomsToSpawnIn.Add(room);
                }
            }
        }

        foreach (Room room in roomsToSpawnIn)
        {
            SpawnEnemiesInRoom(room);
        }
    }

    private void SpawnEnemiesInRoom(Room room)
    {
        // Grid coordinates times the 15 by 9 room spacing give the room centre in world units.
        Vector2 roomPos = room.gridPos * new Vector2(15f, 9f);

        for (int i = 0; i < enemiesPerRoom; i++)
        {
            // Offsets stay within 3 units horizontally and 2 vertically of the centre, so enemies
            // in one room land at random spots that may overlap.
            Vector2 spawnOffset = new Vector2(Random.Range(-3f, 3f), Random.Range(-2f, 2f));
            Vector2 spawnPos = roomPos + spawnOffset;
            Instantiate(enemyPrefab, spawnPos, Quaternion.identity);
        }
    }
}
