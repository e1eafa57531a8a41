/*
 * Keeps a grid of tile characters in one row-major array, cell (x, y) at index y * width + x, with
 * row 0 being the first in any source text; new grids start as all '-'.
 */
using UnityEngine;

public class CharTileMatrix
{
    public int width;
    public int height;
    public char[] matrix;

    public CharTileMatrix(int _width, int _height)
    {
        width = _width;
        height = _height;
        matrix = new string('-', _width * _height).ToCharArray();
    }

    public static CharTileMatrix ConvertStringToMatrix(int _width, int _height, string text)
    {
        CharTileMatrix charTileMatrix = new CharTileMatrix(_width, _height);
        // Copies exactly width × height characters as they are, newlines included; shorter text
        // throws ArgumentOutOfRangeException, and anything past that count is left out.
        text.CopyTo(0, charTileMatrix.matrix, 0, charTileMatrix.matrix.Length);

        return charTileMatrix;
    }

    public char GetTile(int _x, int _y)
    {
        return matrix[_y * width + _x];
    }

    public void SetTile(char value, int index)
    {
        matrix[index] = value;
    }

    public void SetTile(char value, int _x, int _y)
    {
        matrix[_y * width + _x] = value;
    }

    public void ConvertIndexToPosition(int index, out int _x, out int _y)
    {
        _y = Mathf.FloorToInt(index / width);
        _x = index - _y * width;
    }

    /// <summary>
    /// Places chunk cell (x, y) at (_x + x, _y + y), e.g. a 2 × 2 chunk at (1, 1) in a 4-wide grid
    /// fills indices 5, 6, 9 and 10.
    /// </summary>
    public void AddChunk(int _x, int _y, CharTileMatrix chunk)
    {
        for (int i = 0; i < chunk.matrix.Length; i++)
        {
            int x, y;
            chunk.ConvertIndexToPosition(i, out x, out y);
            SetTile(chunk.matrix[i], _x + x, _y + y);
        }
    }
}
