internal class Counter2
{
	private int value;

	public int Value()
	{
		return this.value;
	}

	public void Value(int value)
	{
		this.value = value;
	}
}
