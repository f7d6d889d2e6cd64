/// <summary>
/// Holds three string slots, each null until set, read and written through paired methods that
/// apply no validation.
/// </summary>
internal class StringTriple
{
	private string first;

	private string second;

	private string third;

	internal string First()
	{
		return first;
	}

	internal void SetFirst(string value)
	{
		first = value;
	}

	internal string Second()
	{
		return second;
	}

	internal void SetSecond(string value)
	{
		second = value;
	}

	internal string Third()
	{
		return third;
	}

	internal void SetThird(string value)
	{
		third = value;
	}
}
