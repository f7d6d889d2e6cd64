/// <summary>
/// Holds three 16-bit values, defaulting to 1025, 2052 and 1033, with getters and setters. Clone
/// copies every field, and since they are value types the copy shares nothing.
/// </summary>
internal class ShortTriple
{
	private short first = 1025;

	private short second = 2052;

	private short third = 1033;

	public short First()
	{
		return first;
	}

	public void SetFirst(short value)
	{
		first = value;
	}

	public short Second()
	{
		return second;
	}

	public void SetSecond(short value)
	{
		second = value;
	}

	public short Third()
	{
		return third;
	}

	public void SetThird(short value)
	{
		third = value;
	}

	public ShortTriple Clone()
	{
		return (ShortTriple)MemberwiseClone();
	}
}
