// Does the engine's part: lays out the scene that the game runs in, runs a few frames,
// then prints the generated level and where each object was placed.
using UnityEngine;

// All four objects must exist before Engine.Start, because GameLoop's Awake and Start look up the
// tile map and generator by type.
new GameObject("TileMap").AddComponent<tk2dTileMap>();
new GameObject("ObjectsSortGroup").tag = "ObjectsSortGroup";
new GameObject("Hell_3").AddComponent<Hell_3Generator>();
new GameObject("GameLoop").AddComponent<GameLoop>();

Engine.Start();

for (int i = 0; i < 3; i++)
{
    Engine.Frame(1f / 60f);
}

BaseAreaGenerator baseAreaGenerator = Object.FindObjectOfType<GeneratorComponent>().baseAreaGenerator;
baseAreaGenerator.DrawMatrix(baseAreaGenerator.charTileMatrix.width, baseAreaGenerator.charTileMatrix.height, baseAreaGenerator.charTileMatrix.matrix);

foreach (GameObject gameObject in Engine.scene)
{
    Debug.Log(gameObject.name + " at " + gameObject.transform.position);
}
