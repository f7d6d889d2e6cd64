/// <summary>
/// Pairs one radius's weights with their precomputed products.
/// </summary>
internal class KernelTable
{
	internal readonly int[] Weights;

	internal readonly int[,] WeightedValues;

	public KernelTable(int[] weights, int[,] weightedValues)
	{
		Weights = weights;
		WeightedValues = weightedValues;
	}
}
