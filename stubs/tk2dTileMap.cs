// Stand-in for 2D Toolkit's tile map asset: keeps each layer's tile ids (-1 where none) in tiles of
// 16 units from the map's own position; building the map only renders in the real asset.
using System.Collections.Generic;
using UnityEngine;

public class tk2dTileMap : MonoBehaviour
{
    private Dictionary<(int, int, int), int> tiles = new Dictionary<(int, int, int), int>();

    public void SetTile(int x, int y, int layer, int tile)
    {
        tiles[(x, y, layer)] = tile;
    }

    public int GetTile(int x, int y, int layer)
    {
        int tile;
        return tiles.TryGetValue((x, y, layer), out tile) ? tile : -1;
    }

    public void Build()
    {
    }

    public void GetTileAtPosition(Vector3 position, out int x, out int y)
    {
        x = Mathf.FloorToInt((position.x - transform.position.x) / 16f);
        y = Mathf.FloorToInt((position.y - transform.position.y) / 16f);
    }

    public int GetTileIdAtPosition(Vector3 position, int layer)
    {
        int x, y;
        GetTileAtPosition(position, out x, out y);
        return GetTile(x, y, layer);
    }

    public Vector3 GetTilePosition(int x, int y)
    {
        return new Vector3(transform.position.x + x * 16f, transform.position.y + y * 16f);
    }
}
