/// <summary>
/// Allocates a jagged float array indexed [col][row], with a separate zero-filled inner array of
/// length rows for each column.
/// </summary>
internal static class ArrayFactory
{
    internal static float[][] CreateJaggedArray( int columns, int rows )
    {
        float[][] returnImageArray = new float[columns][];

        for ( int col = 0; col < columns; col++ )
        {
            returnImageArray[col] = new float[rows];
        }

        return returnImageArray;
    }
}
