/// <summary>
/// Returns its input unchanged; for example, Evaluate(2.5) gives 2.5.
/// </summary>
internal class PassThroughTransform : NumericFunction
{
	public double Evaluate(double value)
	{
		return value;
	}

	public PassThroughTransform()
	{
	}
}
