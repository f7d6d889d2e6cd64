/// <summary>
/// Holds two strings that can be set through the constructor and changed later through the First
/// and Second properties.
/// </summary>
internal class StringPair2
{
	private string first;

	private string second;

	public string First
	{
		get
		{
			return this.first;
		}
		set
		{
			this.first = value;
		}
	}

	public string Second
	{
		get
		{
			return this.second;
		}
		set
		{
			this.second = value;
		}
	}

	public StringPair2(string first, string second)
	{
		this.first = first;
		this.second = second;
	}
}
