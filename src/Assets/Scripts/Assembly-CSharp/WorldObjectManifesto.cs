/*
 * Places objects by loading a GameObject resource and instantiating it at a position with identity
 * rotation; Player and Exit are fixed paths, and other data is appended to the caller's path or
 * area prefix, e.g. "AreasData/Hell_3/Obstacles/" plus "a".
 */
using UnityEngine;

public class WorldObjectManifesto
{
    public void PlacePlayer(Vector3 position)
    {
        Place("Player", position);
    }

    public void PlaceExit(Vector3 position)
    {
        Place("Exit", position);
    }

    public void ParseObjectData(string data, Vector3 position, string path)
    {
        Place(path + data, position);
    }

    public void ParseObstacleData(string data, Vector3 position, string areaPretext)
    {
        Place(areaPretext + data, position);
    }

    private void Place(string resource, Vector3 position)
    {
        Object.Instantiate(Resources.Load<GameObject>(resource), position, Quaternion.identity);
    }
}
