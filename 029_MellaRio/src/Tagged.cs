/// <summary>
/// Pairs a text string with one tag object, which Tag and Label both set and return through
/// ToString.
/// </summary>
internal class Tagged
{
	private string text;

	private object tag;

	public string Text
	{
		get
		{
			return text;
		}
		set
		{
			text = value;
		}
	}

	public string Tag
	{
		get
		{
			return tag.ToString();
		}
		set
		{
			tag = value;
		}
	}

	public string Label
	{
		get
		{
			return tag.ToString();
		}
		set
		{
			tag = value;
		}
	}
}
