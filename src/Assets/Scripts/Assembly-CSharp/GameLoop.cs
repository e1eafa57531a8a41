/*
 * Sets the stage up: Awake registers this loop and a fresh WorldObjectManifesto in StateDispatcher
 * and finds the tile map, Start has the scene's GeneratorComponent load its stage, and each Update
 * copies the unscaled and scaled frame times into StateDispatcher.
 */
using UnityEngine;

public class GameLoop : MonoBehaviour
{
    public tk2dTileMap tilemap;
    public BackgroundSystem backgroundSystem;

    private void Awake()
    {
        StateDispatcher.gameLoop = this;
        StateDispatcher.worldObjectManifesto = new WorldObjectManifesto();
        tilemap = Object.FindObjectOfType<tk2dTileMap>();
    }

    private void Start()
    {
        GeneratorComponent generatorComponent = Object.FindObjectOfType<GeneratorComponent>();
        generatorComponent.Init();
        generatorComponent.LoadStage();

        backgroundSystem = new BackgroundSystem();
        // Reads the width and areaPretext that LoadStage has just set, so it has to come after it.
        backgroundSystem.SetUpBackground(generatorComponent.baseAreaGenerator.width, generatorComponent.baseAreaGenerator.areaPretext);
    }

    private void Update()
    {
        StateDispatcher.timeStep = Time.unscaledDeltaTime;
        StateDispatcher.scaledtimeStep = Time.deltaTime;
    }
}
