/*
 * Builds a random map of connected rooms on a grid centred on the start room, then instantiates a
 * prefab per room along with stairs, a key, hearts and obstacles. Start runs the steps in a fixed
 * order: CreateRooms fills the rooms array and picks the exit room, SetRoomDoors derives door
 * flags from occupied neighbours, and DrawMap reads those flags to choose prefabs. Grid position
 * (x, y) is stored at array index (x + gridSizeX, y + gridSizeY), and world position is grid
 * position times (15, 9).
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class LevelGeneration : MonoBehaviour
{
    /// <summary>
    /// Polled by the enemy spawners; it stays false if Start returns early on a missing prefab, so
    /// they keep waiting.
    /// </summary>
    public bool isGenerationComplete = false;
    /// <summary>
    /// Half-extent of the grid: 4 by 4 gives an 8 by 8 array and grid coordinates from -4 to 3 on
    /// each axis.
    /// </summary>
    Vector2 worldSize = new Vector2(4, 4);
    public Room[,] rooms;
    List<Vector2> takenPositions = new List<Vector2>();
    int gridSizeX, gridSizeY, numberOfRooms = 10;
    public GameObject roomPrefabU;
    public GameObject roomPrefabD;
    public GameObject roomPrefabR;
    public GameObject roomPrefabL;
    public GameObject roomPrefabUD;
    public GameObject roomPrefabRL;
    public GameObject roomPrefabUR;
    public GameObject roomPrefabUL;
    public GameObject roomPrefabDR;
    public GameObject roomPrefabDL;
    public GameObject roomPrefabULD;
    public GameObject roomPrefabRUL;
    public GameObject roomPrefabDRU;
    public GameObject roomPrefabLDR;
    public GameObject roomPrefabUDRL;
    public GameObject[] obstaclePrefabs;
    public GameObject stairsPrefab;
    public GameObject keyPrefab;
    public GameObject hearthPrefab;
    private Room startRoom;
    private Room endRoom;
    private int currentFloor;

void Start()
{
    // Only the room prefabs are checked here; obstacle, stairs, key and hearth prefabs are used
    // unchecked.
    if (roomPrefabU == null || roomPrefabD == null || roomPrefabR == null || roomPrefabL == null
        || roomPrefabUD == null || roomPrefabRL == null
        || roomPrefabUR == null || roomPrefabUL == null || roomPrefabDR == null || roomPrefabDL == null
        || roomPrefabULD == null || roomPrefabRUL == null || roomPrefabDRU == null || roomPrefabLDR == null || roomPrefabUDRL == null)
    {
        Debug.LogError("Neki od prefabova nije dodeljen u editoru!");
        return;
    }

    CalculateRoomCount();
    // Caps the count at the number of array cells, 64 for the default world size.
    if (numberOfRooms >= (worldSize.x * 2) * (worldSize.y * 2))
    {
        numberOfRooms = Mathf.RoundToInt((worldSize.x * 2) * (worldSize.y * 2));
    }
    gridSizeX = Mathf.RoundToInt(worldSize.x);
    gridSizeY = Mathf.RoundToInt(worldSize.y);
    CreateRooms();
    SetRoomDoors();
    DrawMap();
    isGenerationComplete = true;
}

void CalculateRoomCount()
{
    // 25 is only the fallback when no difficulty was chosen; e.g. RoomCount 10 on floor 3 gives 10
    // + 2 × 3 = 16 rooms.
    numberOfRooms = PlayerPrefs.GetInt("RoomCount", 25);
    currentFloor = PlayerPrefs.GetInt("Floor", 1);

    // Inkrementiraj broj prostorija na osnovu trenutnog sprata
    numberOfRooms += (currentFloor - 1) * 3; // Primer: 3 dodatne prostorije po spratu
}


void CreateRooms()
{
    //Setup
    rooms = new Room[gridSizeX * 2, gridSizeY * 2];
    // The start room sits at grid (0, 0), which is array index (4, 4) with the default size.
    rooms[gridSizeX, gridSizeY] = new Room(Vector2.zero, 1);
    takenPositions.Insert(0, Vector2.zero);
    startRoom = rooms[gridSizeX, gridSizeY];
    Vector2 checkPos = Vector2.zero;
    // randomCompare is the chance to keep a position with more than one neighbour; it falls from
    // 0.2 towards 0.01 as rooms are added, so later rooms branch outwards more often.
    float randomCompare = 0.2f , randomCompareStart = 0.2f , randomCompareEnd = 0.01f;
    //magic numbers
    for (int i = 0; i < numberOfRooms - 1; i++)
    {
        // For 10 rooms t runs 0, 1/9 … 8/9, so the last chance is about 0.2 − 0.19 × 0.89 ≈ 0.03.
        float t = i / (numberOfRooms - 1f);
        randomCompare = Mathf.Lerp(randomCompareStart, randomCompareEnd, t);
        checkPos = NewPosition();
        // A crowded spot is rerolled with chance 1 − randomCompare; the retry loop stops after 100
        // tries and keeps its last candidate even if still crowded.
        if (NumberOfNeighbors(checkPos, takenPositions) > 1 && Random.value > randomCompare)
        {
            int iterations = 0;
            do
            {
                checkPos = SelectiveNewPosition();
                iterations++;
            } while (NumberOfNeighbors(checkPos, takenPositions) > 1 && iterations < 100);
        }
        // Adding gridSize turns grid coordinates into non-negative array indices, e.g. (-4, 3)
        // into (0, 7).
        rooms[(int) (checkPos.x + gridSizeX), (int) (checkPos.y + gridSizeY)] = new Room(checkPos, 0);
        takenPositions.Insert(0, checkPos);
    }
    // The exit is chosen after all rooms exist and before the key and hearts, which both exclude
    // it.
    endRoom = GetFarthestRoom();
    endRoom.type = 2;
    AddKeyToRandomRoom();
    AddHearthToRandomRoom();
}
/// <summary>
/// Picks an existing room, steps one cell up, down, left or right at random, and repeats until the
/// cell is free and lies within -gridSize to gridSize − 1 on both axes.
/// </summary>
Vector2 NewPosition()
{
    int x = 0, y = 0;
    Vector2 checkingPos = Vector2.zero;
    do
    {
        // Rounding Random.value × (Count − 1) gives the first and last entries half the odds of
        // the others.
        int index = Mathf.RoundToInt(Random.value * (takenPositions.Count - 1));
        x = (int) takenPositions[index].x;
        y = (int) takenPositions[index].y;
        bool UpDown = (Random.value < 0.5f);
        bool positive = (Random.value < 0.5f);
        if (UpDown)
        {
            if (positive)
            {
                y += 1;
            }
            else
            {
                y -= 1;
            }
        }
        else
        {
            if (positive)
            {
                x += 1;
            }
            else
            {
                x -= 1;
            }
        }
        checkingPos = new Vector2(x, y);
    } while (takenPositions.Contains(checkingPos) || x >= gridSizeX || x < -gridSizeX || y >= gridSizeY || y < -gridSizeY);//make sure the position is valid
    return checkingPos;
}
/// <summary>
/// Like NewPosition, but the room it grows from is first resampled, up to 100 times, until it has
/// at most one neighbour, which favours extending the ends of branches.
/// </summary>
Vector2 SelectiveNewPosition()
{ // method differs from the above in the commented way
    int index = 0, inc = 0;
    int x = 0, y = 0;
    Vector2 checkingPos = Vector2.zero;
    do
    {
        // The counter resets on every outer attempt, so the message below refers only to the final
        // one.
        inc = 0;
        do
        {
            //instead of getting a room to find an adject empty space, we start  
            //with one that only first picked once, to make more 
            //overlaps
            index = Mathf.RoundToInt(Random.value * (takenPositions.Count - 1));
            inc++;
        } while (NumberOfNeighbors(takenPositions[index], takenPositions) > 1 && inc < 100);
        x = (int) takenPositions[index].x;
        y = (int) takenPositions[index].y;
        bool UpDown = (Random.value < 0.5f);
        bool positive = (Random.value < 0.5f);
        if (UpDown)
        {
            if (positive)
            {
                y += 1;
            }
            else
            {
                y -= 1;
            }
        }
        else
        {
            if (positive)
            {
                x += 1;
            }
            else
            {
                x -= 1;
            }
        }
        checkingPos = new Vector2(x, y);
    } while (takenPositions.Contains(checkingPos) || x >= gridSizeX || x < -gridSizeX || y >= gridSizeY || y < -gridSizeY);//make sure the position is valid
    if (inc >= 100)
    {
        print("Error: could not find position with only one neighbor");
    }

    return checkingPos;
}

/// <summary>
/// Counts occupied cells among the four orthogonal neighbours, e.g. (0, 0) with (1, 0) and (0, 1)
/// taken gives 2.
/// </summary>
int NumberOfNeighbors(Vector2 checkingPos, List<Vector2> usedPositions)
{
    int ret = 0;//start at zero, add 1 for each side there is already a room
    if (usedPositions.Contains(checkingPos + Vector2.right))
    {
        ret++;
    }
    if (usedPositions.Contains(checkingPos + Vector2.left))
    {
        ret++;
    }
    if (usedPositions.Contains(checkingPos + Vector2.up))
    {
        ret++;
    }
    if (usedPositions.Contains(checkingPos + Vector2.down))
    {
        ret++;
    }
    return ret;
}

/// <summary>
/// Skips rooms of type 1 and returns the room with the largest straight-line distance from the
/// start; the strict comparison keeps the first one found on ties, in array order with x outer and
/// y inner.
/// </summary>
Room GetFarthestRoom()
{
    Room farthestRoom = null;
    float maxDistance = 0f;

    foreach (Room room in rooms)
    {
        if (room != null && room.type != 1)
        {
            float distance = Vector2.Distance(room.gridPos, startRoom.gridPos);
            if (distance > maxDistance)
            {
                maxDistance = distance;
                farthestRoom = room;
            }
        }
    }

    return farthestRoom;
}

void AddKeyToRandomRoom()
{
    List<Room> possibleRooms = new List<Room>();

    foreach (Room room in rooms)
    {
        if (room != null && room != startRoom && room != endRoom)
        {
            possibleRooms.Add(room);
        }
    }

    if (possibleRooms.Count > 0)
    {
        int randomIndex = Random.Range(0, possibleRooms.Count);
        Room randomRoom = possibleRooms[randomIndex];
        Vector2 roomPos = randomRoom.gridPos;
        // Multiplying by the 15 by 9 room spacing puts the key at the room's centre in world
        // space.
        roomPos.x *= 15f;
        roomPos.y *= 9f;

        Instantiate(keyPrefab, roomPos, Quaternion.identity);
    }
}
void AddHearthToRandomRoom()
{
    List<Room> possibleRooms = new List<Room>();

    foreach (Room room in rooms)
    {
        if (room != null && room != startRoom && room != endRoom)
        {
            possibleRooms.Add(room);
        }
    }
    // Floor n places n − 1 hearts, none on floor 1, each in a different room because the used room
    // is removed; fewer appear if rooms run out.
    for (int i = 0; i < currentFloor - 1; i++)
    {
        if (possibleRooms.Count > 0)
        {
            int randomIndex = Random.Range(0, possibleRooms.Count);
            Room randomRoom = possibleRooms[randomIndex];
            Vector2 roomPos = randomRoom.gridPos;
            roomPos.x *= 15f;
            roomPos.y *= 9f;

            Instantiate(hearthPrefab, roomPos, Quaternion.identity);

            possibleRooms.RemoveAt(randomIndex);
        }
    }
}

void DrawMap()
{
    foreach (Room room in rooms)
    {
        if (room == null)
        {
            continue;
        }
        Vector2 drawPos = room.gridPos;
        drawPos.x *= 15;
        drawPos.y *= 9;
        // Determine the correct prefab based on room connectivity
        GameObject roomPrefab = DetermineRoomPrefab(room);
        Instantiate(roomPrefab, drawPos, Quaternion.identity);

        if (room.hasObstacles)
        {
            SpawnObstacles(drawPos);
        }

        if (room.type == 2) // Soba je izlazna
        {
            // Instanciranje stepenica unutar sobe
            Instantiate(stairsPrefab, drawPos, Quaternion.identity);
        }
    }
}

    void SpawnObstacles(Vector2 roomPosition)
    {
        // Needs at least one obstacle prefab; the chosen one is placed at (-2, 1) from the room
        // centre, the sum of the two offsets.
        int randomIndex = Random.Range(0, obstaclePrefabs.Length);
        GameObject obstaclePrefab = obstaclePrefabs[randomIndex];
        Vector2 centerOffset = new Vector2(-3f, 0f); 
        Instantiate(obstaclePrefab, roomPosition + new Vector2(1f, 1f) + centerOffset, Quaternion.identity);
    }

    GameObject DetermineRoomPrefab(Room room)
{
    if (room.doorTop && room.doorBot && room.doorRight && room.doorLeft)
    {
        return roomPrefabUDRL;
    }
    else if (room.doorTop && room.doorBot && room.doorRight)
    {
         return roomPrefabDRU;
    }
    else if (room.doorTop && room.doorBot && room.doorLeft)
    {
        return roomPrefabULD;
    }
    else if (room.doorTop && room.doorRight && room.doorLeft)
    {
        return roomPrefabRUL;
    }
    else if (room.doorBot && room.doorRight && room.doorLeft)
    {
        return roomPrefabLDR;
    }
    else if (room.doorTop && room.doorBot)
    {
        return roomPrefabUD;
    }
    else if (room.doorRight && room.doorLeft)
    {
        return roomPrefabRL;
    }
    else if (room.doorTop && room.doorRight)
    {
        return roomPrefabUR;
    }
    else if (room.doorTop && room.doorLeft)
    {
        return roomPrefabUL;
    }
    else if (room.doorBot && room.doorRight)
    {
        return roomPrefabDR;
    }
    else if (room.doorBot && room.doorLeft)
    {
        return roomPrefabDL;
    }
    else if (room.doorTop)
    {
        return roomPrefabU;
    }
    else if (room.doorBot)
    {
        return roomPrefabD;
    }
    else if (room.doorRight)
    {
        return roomPrefabR;
    }
    else if (room.doorLeft)
    {
        return roomPrefabL;
    }

    //nece doci do ovde
    return null;
}

    /// <summary>
    /// Sets each door flag from whether the adjacent array cell holds a room; cells on the array
    /// edge get no door on that side, and index y + 1 is the top side.
    /// </summary>
    void SetRoomDoors()
    {
        for (int x = 0; x < ((gridSizeX * 2)); x++)
        {
            for (int y = 0; y < ((gridSizeY * 2)); y++)
            {
                if (rooms[x, y] == null)
                {
                    continue;
                }
                if (y - 1 < 0) //Check below
                {
                    rooms[x, y].doorBot = false;
                }
                else
                {
                    rooms[x, y].doorBot = (rooms[x, y - 1] != null);
                }
                if (y + 1 >= gridSizeY * 2)
                {
                    rooms[x, y].doorTop = false;
                }
                else
                {
                    rooms[x, y].doorTop = (rooms[x, y + 1] != null);
                }
                if (x - 1 < 0) //Check left
                {
                    rooms[x, y].doorLeft = false;
                }
                else
                {
                    rooms[x, y].doorLeft = (rooms[x - 1, y] != null);
                }
                if (x + 1 >= gridSizeX * 2)
                {
                    rooms[x, y].doorRight = false;
                }
                else
                {
                    rooms[x, y].doorRight = (rooms[x + 1, y] != null);
                }
            }
        }
    }

    /// <summary>
    /// Holds a value only after CreateRooms has run, which is why callers wait for the completion
    /// flag first.
    /// </summary>
    public Room GetStartRoom()
    {
        return startRoom;
    }

}
