/// <summary>
/// Converter whose Evaluate returns its input unchanged: 2.5 yields 2.5.
/// </summary>
internal class ValueConverter : ConverterBase
{
	public double Evaluate(double value)
	{
		return value;
	}
}
