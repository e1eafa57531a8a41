/*
 * Generates an area as a grid of wWidth by wHeight rooms, each a tWidth by tHeight character
 * matrix parsed from '.'-separated text templates, and turns it into tile-map cells and spawned
 * objects. A Build method resets roomChunks through InitChunks, fills it with random templates,
 * and marks floor cells with player '2', exit '3' and breakable '4' or '5' markers. FinishBuild
 * adds '6' crates and calls CompleteBuild, which copies the rooms into charTileMatrix, writes the
 * '1' cells to the tk2d map and spawns objects for the rooms' marker cells. roomChunks is filled
 * column by column, so index 0 is room (0, 0) and the last index is room (wWidth - 1, wHeight -
 * 1).
 */
using System.Collections.Generic;
using UnityEngine;

public class BaseAreaGenerator
{
    /// <summary>
    /// Whole-area matrix that AddChunksToMap fills from the rooms and BuildTilemap reads.
    /// </summary>
    [HideInInspector]
    public CharTileMatrix charTileMatrix;
    [HideInInspector]
    public tk2dTileMap tileMap;

    /// <summary>
    /// Area size in pixels at 16 per tile, set by CompleteBuild.
    /// </summary>
    [HideInInspector]
    public float width;
    [HideInInspector]
    public float height;
    /// <summary>
    /// Room size in tiles (tHeight, tWidth) and room counts (wHeight, wWidth); all four must be set
    /// before any Build call, since InitChunks sizes the area matrix from them.
    /// </summary>
    [HideInInspector]
    public int tHeight;
    [HideInInspector]
    public int tWidth;
    [HideInInspector]
    public int wHeight;
    [HideInInspector]
    public int wWidth;

    /// <summary>
    /// Offsets counted in rooms: added as iX * tWidth columns and iY * tHeight rows to every
    /// tile-map coordinate and spawn position.
    /// </summary>
    public int iX;
    public int iY;
    public string areaPretext;
    public List<RoomChunk> roomChunks;

    /// <summary>
    /// Takes the first tk2dTileMap found in the scene, or null if there is none.
    /// </summary>
    public BaseAreaGenerator()
    {
        tileMap = Object.FindObjectOfType<tk2dTileMap>();
    }

    /// <summary>
    /// Allocates a fresh area matrix of wWidth * tWidth by wHeight * tHeight cells and returns an
    /// empty list for the rooms.
    /// </summary>
    public List<RoomChunk> InitChunks()
    {
        List<RoomChunk> list = new List<RoomChunk>();
        charTileMatrix = new CharTileMatrix(wWidth * tWidth, wHeight * tHeight);

        return list;
    }

    /// <summary>
    /// Like Build, but mixes empty and enemy templates through GenerateChunksEx; emptyPercent is
    /// the share of rooms drawn from emptyRooms.
    /// </summary>
    public void BuildEx(TextAsset emptyRooms, TextAsset enemyRooms, float emptyPercent, bool invertPE = false)
    {
        roomChunks = InitChunks();

        // Templates are separated by '.', and empty pieces, such as after a trailing '.', are
        // dropped.
        string[] templatesN = emptyRooms.text.Split(new char[] { '.' }, System.StringSplitOptions.RemoveEmptyEntries);
        string[] enemyTemplates = enemyRooms.text.Split(new char[] { '.' }, System.StringSplitOptions.RemoveEmptyEntries);

        GenerateChunksEx(emptyPercent, templatesN, enemyTemplates);
        AddPlayerAndExit(invertPE);

        // Two breakable markers per room; when enough floor cells exist they land on different
        // cells, because a marked cell is no longer '-'.
        for (int i = 0; i < roomChunks.Count; i++)
        {
            AddBreakable(i);
            AddBreakable(i);
        }
    }

    public void Build(TextAsset templates, bool invertPE = false)
    {
        roomChunks = InitChunks();

        string[] templatesN = templates.text.Split(new char[] { '.' }, System.StringSplitOptions.RemoveEmptyEntries);

        GenerateChunks(templatesN);
        AddPlayerAndExit(invertPE);

        for (int i = 0; i < roomChunks.Count; i++)
        {
            AddBreakable(i);
            AddBreakable(i);
        }
    }

    /// <summary>
    /// Like Build, but places only the player marker.
    /// </summary>
    public void BuildPlayerOnly(TextAsset templates, bool invertP = false)
    {
        roomChunks = InitChunks();

        string[] templatesN = templates.text.Split(new char[] { '.' }, System.StringSplitOptions.RemoveEmptyEntries);

        GenerateChunks(templatesN);
        AddPlayer(invertP);

        for (int i = 0; i < roomChunks.Count; i++)
        {
            AddBreakable(i);
            AddBreakable(i);
        }
    }

    public void BuildPlayerOnlyEx(TextAsset templates, TextAsset enemyTemplates, float emptyPercent, bool invertP = false)
    {
        roomChunks = InitChunks();

        string[] templatesN = templates.text.Split(new char[] { '.' }, System.StringSplitOptions.RemoveEmptyEntries);
        string[] enemyTemplatesN = enemyTemplates.text.Split(new char[] { '.' }, System.StringSplitOptions.RemoveEmptyEntries);

        GenerateChunksEx(emptyPercent, templatesN, enemyTemplatesN);
        AddPlayer(invertP);

        for (int i = 0; i < roomChunks.Count; i++)
        {
            AddBreakable(i);
            AddBreakable(i);
        }
    }

    public void BuildExitOnly(TextAsset templates, bool invertE = false)
    {
        roomChunks = InitChunks();

        string[] templatesN = templates.text.Split(new char[] { '.' }, System.StringSplitOptions.RemoveEmptyEntries);

        GenerateChunks(templatesN);
        AddExit(invertE);

        for (int i = 0; i < roomChunks.Count; i++)
        {
            AddBreakable(i);
            AddBreakable(i);
        }
    }

    /// <summary>
    /// Places no player or exit; each room gets amountBreakables breakable markers.
    /// </summary>
    public void BuildEmpty(TextAsset templates, int amountBreakables = 2)
    {
        roomChunks = InitChunks();

        string[] templatesN = templates.text.Split(new char[] { '.' }, System.StringSplitOptions.RemoveEmptyEntries);

        GenerateChunks(templatesN);

        for (int i = 0; i < roomChunks.Count; i++)
        {
            for (int j = 0; j < amountBreakables; j++)
            {
                AddBreakable(i);
            }
        }
    }

    /// <summary>
    /// Each crate goes to room index x, so only the first wWidth entries of roomChunks can receive
    /// one. Example with wWidth 5: 0.12 to 0.89 times 5 is 0.6 to 4.45, the ceiling is 1 to 5, and
    /// the clamp gives 1 to 4.
    /// </summary>
    public void FinishBuild(int amountOfExpCrates)
    {
        for (int i = 0; i < amountOfExpCrates; i++)
        {
            int x = Mathf.Clamp(Mathf.CeilToInt(Random.Range(0.12f, 0.89f) * wWidth), 0, wWidth - 1);

            // With one column, the clamp already yields 0 as well.
            if (wWidth == 1)
            {
                x = 0;
            }

            AddExpCrate(x);
        }

        CompleteBuild();
    }

    /// <summary>
    /// Tiles are written before objects are spawned. Width and height are then stored in pixels;
    /// for example, tWidth 20 and wWidth 3 give a width of 960.
    /// </summary>
    public void CompleteBuild()
    {
        AddChunksToMap();
        BuildObjects();

        height = tHeight * wHeight * 16;
        width = tWidth * wWidth * 16;
    }

    /// <summary>
    /// Gives every room an independently chosen random template; templatesN must not be empty.
    /// </summary>
    public void GenerateChunks(string[] templatesN)
    {
        int templateIndex = Random.Range(0, templatesN.Length);
        string template = templatesN[templateIndex];

        for (int i = 0; i < wWidth; i++)
        {
            for (int j = 0; j < wHeight; j++)
            {
                RoomChunk roomChunk = new RoomChunk(i, j, tWidth, tHeight);

                // Line breaks are stripped so that only tile characters reach
                // ConvertStringToMatrix.
                template = RemoveLineEndings(template);
                roomChunk.roomChunks = CharTileMatrix.ConvertStringToMatrix(tWidth, tHeight, template);

                roomChunks.Add(roomChunk);

                templateIndex = Random.Range(0, templatesN.Length);
                template = templatesN[templateIndex];
            }
        }
    }

    /// <summary>
    /// emptyRoomsLeft is ceil(rooms × emptyPercent). Room (0, 0) always gets an empty template and
    /// uses up one. Each later room takes an empty template on a coin flip while any remain, and an
    /// enemy one otherwise. Example: 4 × 2 rooms at 0.25 gives 2, so room (0, 0) plus at most one
    /// more room are empty.
    /// </summary>
    public void GenerateChunksEx(float emptyPercent, string[] emptyTemplates, string[] enemyTemplates)
    {
        int emptyRoomsLeft = Mathf.CeilToInt(wWidth * wHeight * emptyPercent);
        int templateIndex = Random.Range(0, emptyTemplates.Length);
        string template = emptyTemplates[templateIndex];

        for (int i = 0; i < wWidth; i++)
        {
            for (int j = 0; j < wHeight; j++)
            {
                if (i == 0 && j == 0)
                {
                    templateIndex = Random.Range(0, emptyTemplates.Length);
                    template = emptyTemplates[templateIndex];
                    emptyRoomsLeft--;
                }
                else if (emptyRoomsLeft > 0 && Random.Range(0f, 1f) > 0.5f)
                {
                    templateIndex = Random.Range(0, emptyTemplates.Length);
                    template = emptyTemplates[templateIndex];
                    emptyRoomsLeft--;
                }
                else
                {
                    templateIndex = Random.Range(0, enemyTemplates.Length);
                    template = enemyTemplates[templateIndex];
                }

                RoomChunk roomChunk = new RoomChunk(i, j, tWidth, tHeight);

                template = RemoveLineEndings(template);

                Debug.Log(templateIndex);
                roomChunk.roomChunks = CharTileMatrix.ConvertStringToMatrix(tWidth, tHeight, template);
                roomChunks.Add(roomChunk);
            }
        }
    }

    /// <summary>
    /// Rooms are flipped vertically: room row y goes to matrix rows starting at (wHeight - y - 1) *
    /// tHeight. With wHeight 3, room row 0 starts at row 2 * tHeight, the bottom band, since
    /// BuildTilemap puts matrix row 0 at the top.
    /// </summary>
    public void AddChunksToMap()
    {
        for (int i = 0; i < roomChunks.Count; i++)
        {
            charTileMatrix.AddChunk(roomChunks[i].x * tWidth, (wHeight - roomChunks[i].y - 1) * tHeight, roomChunks[i].roomChunks);
        }

        BuildTilemap();
    }

    /// <summary>
    /// Player '2' goes in room 0 and exit '3' in the last room, and inverted swaps them; with a
    /// single room both go into that room.
    /// </summary>
    public void AddPlayerAndExit(bool inverted = false)
    {
        if (!inverted)
        {
            PlaceObjectOnGround(0, '2');
            PlaceObjectOnGround(roomChunks.Count - 1, '3');
        }
        else
        {
            PlaceObjectOnGround(0, '3');
            PlaceObjectOnGround(roomChunks.Count - 1, '2');
        }
    }

    /// <summary>
    /// Picks '5' or '4' with equal chance.
    /// </summary>
    public void AddBreakable(int room)
    {
        PlaceObjectOnGround(room, (Random.Range(0f, 1f) < 0.5f) ? '5' : '4');
    }

    public void AddExpCrate(int room)
    {
        PlaceObjectOnGround(room, '6');
    }

    public void AddPlayer(bool inverted = false)
    {
        if (!inverted)
        {
            PlaceObjectOnGround(0, '2');
        }
        else
        {
            PlaceObjectOnGround(roomChunks.Count - 1, '2');
        }
    }

    public void AddExit(bool inverted = false)
    {
        if (!inverted)
        {
            PlaceObjectOnGround(roomChunks.Count - 1, '3');
        }
        else
        {
            PlaceObjectOnGround(0, '3');
        }
    }

    /// <summary>
    /// Writes a solid column at the left edge of room 0 and at the right edge of the last room; it
    /// must run before AddChunksToMap to reach the tile map.
    /// </summary>
    public void AddEdgeVerticalWalls()
    {
        for (int i = 0; i < tHeight; i++)
        {
            roomChunks[0].roomChunks.SetTile('1', 0, i);
            roomChunks[roomChunks.Count - 1].roomChunks.SetTile('1', tWidth - 1, i);
        }
    }

    public void BuildObjects()
    {
        for (int i = 0; i < roomChunks.Count; i++)
        {
            SpawnObject(roomChunks[i].roomChunks, roomChunks[i].x, roomChunks[i].y);
        }
    }

    /// <summary>
    /// A floor cell is a '-' cell with '1' directly below it at y + 1. One such cell is picked at
    /// random and overwritten, and if the room has none, nothing is placed. Placed markers stop
    /// being '-', so repeated calls never overwrite one another.
    /// </summary>
    public void PlaceObjectOnGround(int room, char cObject)
    {
        int _x = 0, _y = 0;
        List<int> list = new List<int>();

        for (int i = 0; i < roomChunks[room].roomChunks.matrix.Length; i++)
        {
            roomChunks[room].roomChunks.ConvertIndexToPosition(i, out _x, out _y);

            if (_y + 1 < roomChunks[room].roomChunks.height && roomChunks[room].roomChunks.GetTile(_x, _y + 1) == '1' && roomChunks[room].roomChunks.GetTile(_x, _y) == '-')
            {
                list.Add(i);
            }
        }

        if (list.Count > 0)
        {
            int index = Random.Range(0, list.Count);
            roomChunks[room].roomChunks.SetTile(cObject, list[index]);
        }
    }

    /// <summary>
    /// Spawns one object per marker cell of one room, skipping '-' and '1'. For digits, '2' places
    /// the player, '3' the exit, and any other digit a BreakBoxes object; any other character is an
    /// obstacle looked up under areaPretext.
    /// </summary>
    public void SpawnObject(CharTileMatrix ctm, int xDelta, int yDelta)
    {
        int _x = 0, _y = 0;

        for (int i = 0; i < ctm.matrix.Length; i++)
        {
            ctm.ConvertIndexToPosition(i, out _x, out _y);
            char tile = ctm.GetTile(_x, _y);

            if (!tile.Equals('-') && !tile.Equals('1'))
            {
                // Pixel centre of the cell: 16 px per tile plus 8, with y measured up from the
                // room's bottom. Example: cell (2, 3) of room (1, 0), with tWidth 20, room height
                // 12 and iX = iY = 0, gives x = 32 + 320 + 8 = 360 and y = 9 × 16 + 8 = 152.
                Vector3 position = new Vector3(_x * 16 + xDelta * tWidth * 16 + iX * tWidth * 16 + 8, (ctm.height - _y) * 16 + yDelta * tHeight * 16 + iY * tHeight * 16 + 8);

                if (char.IsNumber(tile))
                {
                    switch (tile)
                    {
                        case '2':
                            StateDispatcher.worldObjectManifesto.PlacePlayer(position);
                            break;
                        case '3':
                            StateDispatcher.worldObjectManifesto.PlaceExit(position);
                            break;
                        default:
                            StateDispatcher.worldObjectManifesto.ParseObjectData(tile + string.Empty, position, "BreakBoxes/");
                            break;
                    }
                }
                else
                {
                    if (tile == 'z')
                    {
                        // 'z' obstacles sit 4 pixels lower.
                        position.y -= 4f;
                    }

                    StateDispatcher.worldObjectManifesto.ParseObstacleData(tile + string.Empty, position, areaPretext);
                }
            }
        }
    }

    /// <summary>
    /// Copies the area matrix into tile-map layer 0: '1' becomes tile 0 and anything else becomes
    /// -1, which clears the cell. Matrix row r goes to map y = height - r, so row 0 is the top;
    /// Build then commits the changes.
    /// </summary>
    public void BuildTilemap()
    {
        for (int i = 0; i < charTileMatrix.matrix.Length; i++)
        {
            int row = Mathf.FloorToInt(i / charTileMatrix.width);
            int column = i - row * charTileMatrix.width;

            if (charTileMatrix.matrix[i] == '1')
            {
                tileMap.SetTile(column + iX * tWidth, charTileMatrix.height - row + iY * tHeight, 0, 0);
            }
            else
            {
                tileMap.SetTile(column + iX * tWidth, charTileMatrix.height - row + iY * tHeight, 0, -1);
            }
        }

        tileMap.Build();
    }

    /// <summary>
    /// Uses the same flipped mapping as BuildTilemap, so _y is a matrix row.
    /// </summary>
    public int GetTilemap(int _x, int _y, int layer = 0)
    {
        return tileMap.GetTile(_x + iX * tWidth, charTileMatrix.height - _y + iY * tHeight, layer);
    }

    public void SetTilemap(int _x, int _y, int value)
    {
        tileMap.SetTile(_x + iX * tWidth, charTileMatrix.height - _y + iY * tHeight, 0, value);
    }

    public void SetTilemap(int _x, int _y, int slayer, int value)
    {
        tileMap.SetTile(_x + iX * tWidth, charTileMatrix.height - _y + iY * tHeight, slayer, value);
    }

    public void GetPosition(int indexN, out int _x, out int _y)
    {
        charTileMatrix.ConvertIndexToPosition(indexN, out _x, out _y);
    }

    /// <summary>
    /// Reads the whole-area matrix, not a single room.
    /// </summary>
    public char CheckNeighbor(int x, int y, int dirX, int dirY)
    {
        return charTileMatrix.GetTile(x + dirX, y + dirY);
    }

    /// <summary>
    /// Strips CR, LF and the Unicode line and paragraph separators; null or empty input comes back
    /// unchanged.
    /// </summary>
    public string RemoveLineEndings(string value)
    {
        if (string.IsNullOrEmpty(value))
        {
            return value;
        }

        string lineSeparator = '\u2028'.ToString();
        string paragraphSeparator = '\u2029'.ToString();

        return value.Replace("\r\n", string.Empty).Replace("\n", string.Empty).Replace("\r", string.Empty)
            .Replace(lineSeparator, string.Empty)
            .Replace(paragraphSeparator, string.Empty);
    }

    /// <summary>
    /// Logs the matrix one row per line and returns the same characters with no breaks.
    /// </summary>
    public string DrawMatrix(int width, int height, char[] matrix)
    {
        string lines = string.Empty;
        string tiles = string.Empty;

        for (int i = 0; i < width * height; i++)
        {
            lines += matrix[i];
            tiles += matrix[i];
            int row = Mathf.FloorToInt(i / width);
            int column = i - row * width;

            if (column + 1 == width)
            {
                lines += "\n";
            }
        }

        Debug.Log(lines);

        return tiles;
    }
}
