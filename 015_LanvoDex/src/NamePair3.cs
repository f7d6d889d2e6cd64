/// <summary>
/// Holds two mutable strings, First and Second, both set by the constructor.
/// </summary>
internal class NamePair3
{
	private string first;

	private string second;

	public string First
	{
		get
		{
			return first;
		}
		set
		{
			first = value;
		}
	}

	public string Second
	{
		get
		{
			return second;
		}
		set
		{
			second = value;
		}
	}

	public NamePair3(string first, string second)
	{
		this.first = first;
		this.second = second;
	}
}
