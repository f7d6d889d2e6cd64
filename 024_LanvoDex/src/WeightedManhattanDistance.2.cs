/// <summary>
/// Sums the absolute per-index differences of two rows, each scaled by the matching weight from the
/// row given at construction.
/// </summary>
internal class WeightedManhattanDistance : IDistanceMetric
{
	private NumericRow weights;

	internal WeightedManhattanDistance(NumericRow weights)
	{
		this.weights = weights;
	}

	double IDistanceMetric.Distance(NumericRow first, NumericRow second)
	{
		double num = 0.0;
		// Length comes from first alone, so second and weights need at least as many values; e.g.
		// (1,4),(3,1) with weights (2,1) gives 2*2+3*1=7.
		for (int i = 0; i < first.Length(); i++)
		{
			num += System.Math.Abs(first.GetValue(i) - second.GetValue(i)) * weights.GetValue(i);
		}
		return num;
	}
}
