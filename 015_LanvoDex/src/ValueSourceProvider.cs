/// <summary>
/// Holds a Percentage2, which the constructor creates, and on each GetItems call wraps its Radians
/// in a new ListDataSource.
/// </summary>
internal class ValueSourceProvider : ItemSourceBase
{
	private Percentage2 values;

	public Percentage2 Values
	{
		get
		{
			return values;
		}
		set
		{
			values = value;
		}
	}

	public override TransformBase2 GetItems()
	{
		return new ListDataSource(values.Radians);
	}

	public ValueSourceProvider()
	{
		values = new Percentage2();
	}
}
