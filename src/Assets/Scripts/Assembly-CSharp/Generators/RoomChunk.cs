/// <summary>
/// One room of the area grid, holding its column x, its row y and its own tile matrix, whose size
/// Width and Height report.
/// </summary>
public class RoomChunk
{
    public CharTileMatrix roomChunks;
    public int x;
    public int y;

    public int Width
    {
        get
        {
            return roomChunks.width;
        }
    }

    public int Height
    {
        get
        {
            return roomChunks.height;
        }
    }

    public RoomChunk(int _x, int _y, int _width, int _height)
    {
        x = _x;
        y = _y;
        roomChunks = new CharTileMatrix(_width, _height);
    }
}
