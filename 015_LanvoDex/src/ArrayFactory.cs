/// <summary>
/// Allocates a rows-by-columns jagged float array with separate zero-filled rows.
/// </summary>
internal static class ArrayFactory
{
	internal static float[][] CreateJaggedArray(int rows, int columns)
	{
		float[][] array = new float[rows][];
		for (int i = 0; i < rows; i++)
		{
			array[i] = new float[columns];
		}
		return array;
	}
}
