/// <summary>
/// Holds a title and a settings list; the list starts as a new NamedItemList, and the setter can
/// replace it with any value.
/// </summary>
internal class DocumentContext
{
	private string title;

	private NamedItemList settings;

	internal DocumentContext()
	{
		this.settings = new NamedItemList();
	}

	internal string Title
	{
		get
		{
			return this.title;
		}
		set
		{
			this.title = value;
		}
	}

	internal NamedItemList Settings
	{
		get
		{
			return this.settings;
		}
		set
		{
			this.settings = value;
		}
	}
}
