/*
 * Contract for a pass that takes a list of room chunks and returns the list to use instead.
 */
using System.Collections.Generic;

public interface IAutoObstacleGenerator
{
    List<RoomChunk> GenerateObstacles(List<RoomChunk> originalChunks);
}
