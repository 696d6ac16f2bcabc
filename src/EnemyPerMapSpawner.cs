/*
 * Spawns a floor-scaled number of enemies in random rooms once LevelGeneration reports that the
 * map is built. The total is startEnemiesPerMap plus addWithFloor times the Floor value, e.g. 2 +
 * 1 × 3 = 5 on floor 3, and each attempt spawns only with chance probability.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class EnemyPerMapSpawner : MonoBehaviour
{
    public GameObject enemyPrefab;
    public float probability = 1f; // Verovatnoca spawnovanja neprijatelja u sobi
    public int startEnemiesPerMap;
    public int addWithFloor;

    private List<Room> roomsToSpawnIn = new List<Room>(); // Sobe gde se spawnuju neprijatelji
    private int floor;

    void Start()
    {
        floor = PlayerPrefs.GetInt("Floor", 1);
        
        startEnemiesPerMap += addWithFloor * floor;
        Debug.Log("Ukupan broj neprijatelja na mapi: " + startEnemiesPerMap);
        StartCoroutine(SpawnEnemiesAfterGeneration());
    }

    private IEnumerator SpawnEnemiesAfterGeneration()
    {
        LevelGeneration levelGen = FindObjectOfType<LevelGeneration>();

        // LevelGeneration fills its rooms array in its own Start, so this waits for its flag
        // before reading the grid.
        yield return new WaitUntil(() => levelGen.isGenerationComplete); // Cekanje da se zavrsi generacija mape

        Room startRoom = levelGen.GetStartRoom();
        Room[,] rooms = levelGen.rooms;


        for (int x = rooms.GetLowerBound(0); x <= rooms.GetUpperBound(0); x++)
        {
            for (int y = rooms.GetLowerBound(1); y <= rooms.GetUpperBound(1); y++)
            {
                Room room = rooms[x, y];
                if (room != null && room != startRoom) // Ne spawnuje se u sobi gde je igrac
                {
                    roomsToSpawnIn.Add(room);
                }
            }
        }

        for(int i=0; i<startEnemiesPerMap; i++)
        {
            SpawnEnemyInRandomRoom();
        }
    }

    private void SpawnEnemyInRandomRoom()
    {
        if(roomsToSpawnIn.Count == 0)
        {
            return; //Nema dostupnih soba
        }

        // Rooms are drawn with replacement, so one room can receive several enemies while another
        // gets none.
        int randomRoomIndex = Random.Range(0, roomsToSpawnIn.Count);
        // 15 by 9 is the world spacing LevelGeneration uses for rooms, so grid (1, -1) maps to the
        // room centred at (15, -9).
        Vector2 roomPos = roomsToSpawnIn[randomRoomIndex].gridPos * new Vector2(15f, 9f); // Pretpostavlja se da je velicina prefaba jednaka 15x9

        Vector2 spawnOffset = new Vector2(Random.Range(-3f, 3f), Random.Range(-2f, 2f));
        Vector2 spawnPos = roomPos + spawnOffset;

        if(Random.Range(0f, 1f) <= probability)
        {
            Instantiate(enemyPrefab, spawnPos, Quaternion.identity);
        }
    }
}
