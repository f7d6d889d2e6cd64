/// <summary>
/// Returns the square root of the absolute value, so Evaluate(-9) gives 3 rather than NaN.
/// </summary>
internal class SquareRootFunction : MathFunction
{
	public double Evaluate(double value)
	{
		return System.Math.Sqrt(System.Math.Abs(value));
	}
}
