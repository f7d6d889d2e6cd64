/// <summary>
/// Holds an array of double operands behind a plain get/set property.
/// </summary>
internal class CommandArguments
{
	private double[] values;
	public double[] Values
	{
		get
		{
			return values;
		}
		set
		{
			values=value;
		}
	}
}
