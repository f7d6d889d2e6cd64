internal partial class FontEntry2
{
	int id;
	/// <summary>
	/// Starts at -1, so an entry whose Index2 was never assigned reads back as -1 rather than 0.
	/// </summary>
	int index = -1;
	string name;
	string title;

	public int Index2
	{
		get
		{
			return index;
		}
		set
		{
			index = value;
		}
	}

	public int Id2
	{
		get
		{
			return id;
		}
		set
		{
			id = value;
		}
	}

	public string Name2
	{
		get
		{
			return name;
		}
		set
		{
			name = value;
		}
	}

	public string Title2
	{
		get
		{
			return title;
		}
		set
		{
			title = value;
		}
	}
}
