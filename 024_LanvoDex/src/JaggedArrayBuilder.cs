/*
 * Allocates a rows-by-columns jagged float array in which every row is its own zero-filled array
 * of the given length.
 */
using Spire.License;
using System.Drawing.Drawing2D;

internal static class JaggedArrayBuilder
{
    internal static float[][] CreateJaggedArray(int rows, int columns)
    {
        float[][] result = new float[rows][];
        for (int row = 0; row < rows; ++row)
        {
            result[row] = new float[columns];
        }

        return result;
    }
}
