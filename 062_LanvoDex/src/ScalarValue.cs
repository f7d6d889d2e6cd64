/// <summary>
/// A mutable wrapper around a single double value.
/// </summary>
internal class ScalarValue
{
	private double value;

	public double Value
	{
		get
		{
			return value;
		}
		set
		{
			this.value = value;
		}
	}
}
