/// <summary>
/// Passes Atan2(y, x), which lies in (-π, π], to UnitConverter.ᜂ.
/// </summary>
internal class MarginArgumentRule : IScalarFunction
{
	public double ComputeAngle(double x, double y)
	{
		double radian = System.Math.Atan2(y, x);
		return UnitConverter.ᜂ(radian);
	}

	public MarginArgumentRule()
	{
	}
}
