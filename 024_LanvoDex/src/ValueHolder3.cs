/// <summary>
/// Stores one mutable integer, starting at zero, read and written through Value.
/// </summary>
internal class ValueHolder3
{
	private int value;

	public int Value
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

	public ValueHolder3()
	{
	}
}
