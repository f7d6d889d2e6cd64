/// <summary>
/// Holds four free-form text values that describe one entry.
/// </summary>
internal class EntryMetadata
{
	public string Label
	{
		get;
		set;
	}

	public string Description
	{
		get;
		set;
	}

	public string Tag
	{
		get;
		set;
	}

	public string Note
	{
		get;
		set;
	}
}
