/// <summary>
/// Holds one mutable int, zero until set.
/// </summary>
internal class ValueBox2
{
	private int value;

	public int Value()
	{
		return value;
	}

	public void Value(int newValue)
	{
		value = newValue;
	}
}
