/*
 * Drops one obstacle tile 'a' into each room at a random floor cell, meaning an empty '-' cell
 * whose cell at y + 1 is solid '1'. GetEmptySpaces collects those cell indices for one room, and
 * rooms with none are left unchanged. The matrices are changed in place and the same list is
 * returned.
 */
using System.Collections.Generic;
using UnityEngine;

public class Hell_3AutoObstacleGenerator : IAutoObstacleGenerator
{
    public List<RoomChunk> GenerateObstacles(List<RoomChunk> originalChunks)
    {
        char obstacle = 'a';

        for (int i = 0; i < originalChunks.Count; i++)
        {
            List<int> emptySpaces = GetEmptySpaces(i, originalChunks);

            if (emptySpaces.Count > 0)
            {
                int index = Random.Range(0, emptySpaces.Count);
                originalChunks[i].roomChunks.SetTile(obstacle, emptySpaces[index]);
            }
        }

        return originalChunks;
    }

    public List<int> GetEmptySpaces(int roomNumber, List<RoomChunk> chunks)
    {
        List<int> list = new List<int>();
        int x = 0, y = 0;

        for (int i = 0; i < chunks[roomNumber].roomChunks.matrix.Length; i++)
        {
            chunks[roomNumber].roomChunks.ConvertIndexToPosition(i, out x, out y);

            // The y + 1 bound stops the last row from reading past the matrix.
            if (y + 1 < chunks[roomNumber].roomChunks.height && chunks[roomNumber].roomChunks.GetTile(x, y + 1) == '1' && chunks[roomNumber].roomChunks.GetTile(x, y) == '-')
            {
                list.Add(i);
            }
        }

        return list;
    }
}
