/// <summary>
/// Allocates a rows-by-columns jagged float array whose rows are separate and zero-filled.
/// </summary>
internal static class MatrixFactory
{
	internal static float[][] CreateMatrix(int rows, int columns)
	{
		float[][] matrix = new float[rows][];
		for (int i = 0; i < rows; i++)
		{
			matrix[i] = new float[columns];
		}
		return matrix;
	}
}
