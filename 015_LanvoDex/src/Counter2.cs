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

	// the subroutine bias TableBuildContext.Position() holds, under 015 ContentStreamProcessor's name
	public int GetBias()
	{
		return this.value;
	}
}
