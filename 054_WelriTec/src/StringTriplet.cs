/// <summary>
/// Immutable holder of three strings read through First, Second and Third; Clone returns a shallow
/// copy sharing the same string references.
/// </summary>
internal class StringTriplet
{
	private readonly string first;
	private readonly string second;
	private readonly string third;

	internal StringTriplet(string first, string second, string third)
	{
		this.first = first;
		this.second = second;
		this.third = third;
	}

	public StringTriplet Clone()
	{
		return (StringTriplet)MemberwiseClone();
	}

	internal string First
	{
		get { return first; }
	}

	internal string Second
	{
		get { return second; }
	}

	internal string Third
	{
		get { return third; }
	}
}
