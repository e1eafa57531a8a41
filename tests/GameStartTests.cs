/*
 * Builds the game's starting scene and checks it end to end: the generated map against the tile
 * map, where placed objects stand, the background layers and their scrolling, and the collision
 * solver against real floors, ceilings and walls. Each test rebuilds the scene, since
 * Engine.scene, Time and StateDispatcher are static.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class GameStartTests
{
    /// <summary>
    /// Clears the shared scene first, then sends Awake to all, Start to all and one 0.02 frame,
    /// leaving StateDispatcher.timeStep at 0.02.
    /// </summary>
    private static GameLoop StartGame()
    {
        Engine.scene.Clear();
        new GameObject("TileMap").AddComponent<tk2dTileMap>();
        new GameObject("ObjectsSortGroup").tag = "ObjectsSortGroup";
        new GameObject("Hell_3").AddComponent<Hell_3Generator>();
        GameLoop gameLoop = new GameObject("GameLoop").AddComponent<GameLoop>();

        Engine.Start();
        Engine.Frame(0.02f);

        return gameLoop;
    }

    private static GameObject Find(string name)
    {
        // Single throws unless exactly one object has the name, so each Find also asserts that
        // there is exactly one.
        return Engine.scene.Single(gameObject => gameObject.name == name);
    }

    [Fact]
    public void StartBuildsTheStageWithItsObjectsAndBackground()
    {
        tk2dTileMap tilemap = StartGame().tilemap;
        BaseAreaGenerator generator = UnityEngine.Object.FindObjectOfType<GeneratorComponent>().baseAreaGenerator;

        for (int i = 0; i < generator.charTileMatrix.matrix.Length; i++)
        {
            int x, y;
            generator.charTileMatrix.ConvertIndexToPosition(i, out x, out y);
            // A '1' cell must read as tile 0, and any other cell as -1.
            Assert.Equal(generator.charTileMatrix.matrix[i] == '1' ? 0 : -1, generator.GetTilemap(x, y));
        }

        string[] placed = { "Player", "Exit", "4", "5", "6", "a" };
        // Each placed object must be in an empty tile with a solid one (id 0) just below.
        foreach (GameObject gameObject in Engine.scene.Where(gameObject => placed.Contains(gameObject.name)))
        {
            int x, y;
            tilemap.GetTileAtPosition(gameObject.transform.position, out x, out y);
            Assert.Equal(-1, tilemap.GetTile(x, y, 0));
            Assert.Equal(0, tilemap.GetTile(x, y - 1, 0));
        }

        Assert.NotNull(Find("Player"));
        Assert.NotNull(Find("Exit"));
        // One 'a' for each room of the 4 × 1 grid.
        Assert.Equal(4, Engine.scene.Count(gameObject => gameObject.name == "a"));
        Assert.All(new[] { "Layer_1", "Layer_2", "Layer_3", "Layer_4", "bottom" }, name => Assert.NotNull(Find(name).GetComponent(typeof(SpriteRenderer))));
    }

    [Fact]
    public void BackgroundScrollsItsLayersAndSetsUpEachArea()
    {
        GameLoop gameLoop = StartGame();
        float[] crawlSpeeds = { 0.22f, 0.8f, 0.18f, 0.15f };
        Vector3[] before = crawlSpeeds.Select((speed, i) => Find("Layer_" + (i + 1)).transform.position).ToArray();

        gameLoop.backgroundSystem.Update(new Vector3(1f, 2f));

        for (int i = 0; i < 4; i++)
        {
            Vector3 position = Find("Layer_" + (i + 1)).transform.position;
            // Each layer moves left by 37 × factor × 0.02, e.g. Layer_1 by 0.1628; y stays put
            // even though the input had y 2.
            Assert.Equal(before[i].x - 37f * crawlSpeeds[i] * 0.02f, position.x, 4);
            Assert.Equal(before[i].y, position.y);
        }

        gameLoop.backgroundSystem.skipSystem = true;
        Vector3 skipped = Find("Layer_1").transform.position;
        gameLoop.backgroundSystem.Update(new Vector3(1f, 0f));
        Assert.Equal(skipped.x, Find("Layer_1").transform.position.x);

        // For each area prefix: a fresh scene with a tagged ObjectsSortGroup, then a 320-wide
        // setup whose bottom height differs by area and whose Layer_2 sits under that group.
        foreach ((string area, float bottomHeight) in new[] { ("AreasData/Aviary_2/", 51f), ("AreasData/UltraLightCity_1/", 48f), ("AreasData/Hell_3/", 50f) })
        {
            Engine.scene.Clear();
            GameObject objectsSortGroup = new GameObject("ObjectsSortGroup");
            objectsSortGroup.tag = "ObjectsSortGroup";

            new BackgroundSystem().SetUpBackground(320f, area);

            SpriteRenderer bottom = (SpriteRenderer)Find("bottom").GetComponent(typeof(SpriteRenderer));
            Assert.Equal(320f, bottom.size.x);
            Assert.Equal(bottomHeight, bottom.size.y);
            SpriteRenderer layer = (SpriteRenderer)Find("Layer_2").GetComponent(typeof(SpriteRenderer));
            Assert.Same(objectsSortGroup.transform, layer.transform.parent);
            Assert.Equal(-107f, layer.transform.position.y);
            Assert.Equal(0.5f, layer.color.a);
        }
    }

    [Fact]
    public void CollisionSolverFindsEachSideOfTheGeneratedMap()
    {
        // A zero timeScale makes the start frame's scaled step 0 while the unscaled one is 0.02;
        // the scale is restored afterwards because Time is static.
        Time.timeScale = 0f;
        tk2dTileMap tilemap = StartGame().tilemap;
        Time.timeScale = 1f;
        Func<int, int, bool> empty = (x, y) => tilemap.GetTile(x, y, 0) == -1;
        // Position (minimum corner) of the first matching tile over x 0 to 47 and y 2 to 8; cells
        // off the map read as empty.
        Func<Func<int, int, bool>, Vector3> tileWhere = match => (from x in Enumerable.Range(0, 48) from y in Enumerable.Range(2, 7) where match(x, y) select tilemap.GetTilePosition(x, y)).First();
        BoxCollisionMask body = new GameObject("Body").AddComponent<BoxCollisionMask>();
        body.size = new Vector2(12f, 12f);
        CollisionSolver solver = new CollisionSolver();
        TouchContacts contacts = new TouchContacts();
        float displacement;

        Vector3 floor = tileWhere((x, y) => !empty(x, y) && empty(x, y + 1));
        // The box has half size 6, so its bottom is at 14, 2 units into a floor tile topped at 16;
        // hence a push of 2 up.
        body.transform.position = new Vector3(floor.x + 8f, floor.y + 20f);
        solver.HandleVerticalTilemapCollision(body.transform, body, Vector3.zero, out displacement, ref contacts);
        Assert.Equal(2f, displacement);
        Assert.True(contacts.down);

        Vector3 ceiling = tileWhere((x, y) => !empty(x, y) && empty(x, y - 1));
        // The box top is 2 units into the ceiling tile's base, hence -2.
        body.transform.position = new Vector3(ceiling.x + 8f, ceiling.y - 4f);
        contacts = new TouchContacts();
        solver.HandleVerticalTilemapCollision(body.transform, body, Vector3.zero, out displacement, ref contacts);
        Assert.Equal(-2f, displacement);
        Assert.True(contacts.up && !contacts.down);

        Vector3 air = tileWhere((x, y) => empty(x, y) && empty(x, y - 1) && empty(x, y + 1));
        body.transform.position = new Vector3(air.x + 8f, air.y + 8f);
        contacts = new TouchContacts();
        solver.HandleVerticalTilemapCollision(body.transform, body, Vector3.zero, out displacement, ref contacts);
        Assert.Equal(0f, displacement);
        Assert.False(contacts.up || contacts.down);

        Vector3 rightWall = tileWhere((x, y) => !empty(x, y) && empty(x - 1, y));
        // The right edge is 1 unit short of the wall; 100 × 0.02 is 2, so the move is cut to 1.
        body.transform.position = new Vector3(rightWall.x - 7f, rightWall.y + 8f);
        contacts = new TouchContacts();
        solver.HandleHorizontalTilemapCollision(body.transform, body, new Vector3(100f, 0f), out displacement, ref contacts);
        Assert.Equal(1f, displacement);
        Assert.True(contacts.right);
        // With useScaled the step is the scaled 0, so no wall is reached.
        solver.useScaled = true;
        contacts = new TouchContacts();
        solver.HandleHorizontalTilemapCollision(body.transform, body, new Vector3(100f, 0f), out displacement, ref contacts);
        Assert.False(contacts.right);
        solver.useScaled = false;
        solver.HandleTouchWalls(body.transform, body, new Vector3(100f, 0f), ref contacts);
        Assert.True(contacts.right && contacts.canGrabWall);

        Vector3 leftWall = tileWhere((x, y) => !empty(x, y) && empty(x + 1, y));
        // The left edge is at +17, 1 unit past the wall's face at +16.
        body.transform.position = new Vector3(leftWall.x + 23f, leftWall.y + 8f);
        contacts = new TouchContacts();
        solver.HandleHorizontalTilemapCollision(body.transform, body, new Vector3(-100f, 0f), out displacement, ref contacts);
        Assert.Equal(-1f, displacement);
        Assert.True(contacts.left);

        Rect tile = new Rect(0f, 0f, 16f, 16f);
        // A segment crossing the tile and one wholly inside it both count; one on x = 20 misses.
        Assert.True(solver.LineIntersectsRect(new Vector3(-5f, 8f), new Vector3(20f, 8f), tile));
        Assert.True(solver.LineIntersectsRect(new Vector3(2f, 2f), new Vector3(10f, 10f), tile));
        Assert.False(solver.LineIntersectsRect(new Vector3(20f, 0f), new Vector3(20f, 16f), tile));
    }
}
