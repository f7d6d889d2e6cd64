/// <summary>
/// Wraps a double array by reference: the setter keeps the caller's array itself, without copying
/// it.
/// </summary>
class NumericBuffer
{
	private double[] values;

	public double[] Values()
	{
		return values;
	}

	public void Values(double[] value)
	{
		values = value;
	}
}
