/// <summary>
/// Allocates a rows-by-columns jagged float array, each row a separate zero-filled array.
/// </summary>
internal static class MatrixFactory
{
    internal static float[][] CreateJaggedArray(int rows,int columns)
    {
        float[][] result = new float[rows][];
        for (int i = 0; i < rows; i++)
            result[i] = new float[columns];
        return result;
    }
}
