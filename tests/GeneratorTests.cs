/*
 * Checks the area builder on small 3 × 1 layouts of 4 × 3 rooms, along with the edge walls, the
 * Hell_3 obstacle pass and CharTileMatrix indexing; parallel test runs are off for the assembly
 * because all tests share the static scene.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GeneratorTests
{
    private const string Room = "----\n----\n1111";

    private static BaseAreaGenerator NewGenerator()
    {
        Engine.scene.Clear();
        return new BaseAreaGenerator { wWidth = 3, wHeight = 1, tWidth = 4, tHeight = 3 };
    }

    // What each room holds on its row over the ground, sorted, with both kinds of box as 'b'.
    private static string[] Objects(BaseAreaGenerator generator)
    {
        // E.g. a row "-2-4" loses its dashes, 4 and 5 both become b, and sorting gives "2b".
        return generator.roomChunks.Select(chunk => string.Concat(new string(chunk.roomChunks.matrix, 4, 4).Replace("-", string.Empty).Replace('5', '4').Replace('4', 'b').OrderBy(c => c))).ToArray();
    }

    [Fact]
    public void BuildMethodsPlaceWhatTheySay()
    {
        TextAsset templates = new TextAsset(Room + "." + Room);
        BaseAreaGenerator generator = NewGenerator();

        // Room 0 gets a 2, room 2 a 3, and each room two boxes; passing true swaps the 2 and the
        // 3.
        generator.Build(templates);
        Assert.Equal(new[] { "2bb", "bb", "3bb" }, Objects(generator));
        generator.Build(templates, true);
        Assert.Equal(new[] { "3bb", "bb", "2bb" }, Objects(generator));
        // BuildPlayerOnly with true puts only the 2, in the last room, and BuildExitOnly only the
        // 3, also there; BuildEmpty(…, 1) leaves one box per room.
        generator.BuildPlayerOnly(templates, true);
        Assert.Equal(new[] { "bb", "bb", "2bb" }, Objects(generator));
        generator.BuildExitOnly(templates);
        Assert.Equal(new[] { "bb", "bb", "3bb" }, Objects(generator));
        generator.BuildEmpty(templates, 1);
        Assert.Equal(new[] { "b", "b", "b" }, Objects(generator));

        // The second template's top-left '1' shows in the top row of rooms 1 and 2 but not room 0,
        // while the objects match Build's.
        generator.BuildEx(templates, new TextAsset("1---\n----\n1111"), 0f);
        Assert.Equal(new[] { "2bb", "bb", "3bb" }, Objects(generator));
        Assert.Equal(new[] { "----", "1---", "1---" }, generator.roomChunks.Select(chunk => new string(chunk.roomChunks.matrix, 0, 4)));
    }

    [Fact]
    public void EdgeWallsStandOnBothOuterEdges()
    {
        BaseAreaGenerator generator = NewGenerator();
        generator.BuildEmpty(new TextAsset(Room), 0);

        // Room 0 gains a '1' at column 0 of its two upper rows and room 2 at column 3; the middle
        // room gets none.
        generator.AddEdgeVerticalWalls();

        Assert.Equal("1---1---1111", new string(generator.roomChunks[0].roomChunks.matrix));
        Assert.Equal("--------1111", new string(generator.roomChunks[1].roomChunks.matrix));
        Assert.Equal("---1---11111", new string(generator.roomChunks[2].roomChunks.matrix));
    }

    [Fact]
    public void Hell_3PutsOneObstacleOverTheGroundOfEachRoom()
    {
        List<RoomChunk> rooms = new List<RoomChunk>();
        foreach (string room in new[] { "----1-1-1111", "------------" })
        {
            RoomChunk roomChunk = new RoomChunk(0, 0, 4, 3);
            roomChunk.roomChunks = CharTileMatrix.ConvertStringToMatrix(4, 3, room);
            rooms.Add(roomChunk);
        }

        // The returned list is ignored because the chunks change in place; the 'a' must land in
        // one empty cell with a '1' right below it.
        new Hell_3AutoObstacleGenerator().GenerateObstacles(rooms);

        Assert.Contains(new string(rooms[0].roomChunks.matrix), new[] { "a---1-1-1111", "--a-1-1-1111", "----1a1-1111", "----1-1a1111" });
        Assert.Equal("------------", new string(rooms[1].roomChunks.matrix));
    }

    [Fact]
    public void CharTileMatrixReadsRowsFromTheTopAndAddsChunksAtTheirTopLeftCell()
    {
        // Row 0 is "ab" and row 1 is "1-".
        CharTileMatrix chunk = CharTileMatrix.ConvertStringToMatrix(2, 2, "ab1-");
        Assert.Equal('b', chunk.GetTile(1, 0));
        Assert.Equal('1', chunk.GetTile(0, 1));

        CharTileMatrix map = new CharTileMatrix(4, 3);
        map.AddChunk(1, 1, chunk);

        Assert.Equal("-----ab--1--", new string(map.matrix));
    }
}
