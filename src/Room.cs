/*
 * Holds one room's grid position, type and door flags. Rooms of type 0 get both enemies and
 * obstacles, and every other type gets neither.
 */
using UnityEngine;

public class Room
{
    public Vector2 gridPos;
    public int type;

    public bool doorTop, doorBot, doorLeft, doorRight;
    public bool hasEnemies;
    public bool hasObstacles;

    public Room(Vector2 _gridPos, int _type)
    {
            gridPos = _gridPos;
            type = _type;

        hasEnemies = (type == 0);
        hasObstacles = (type == 0);
    }
}
