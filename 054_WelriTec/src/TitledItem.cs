/// <summary>
/// Stores a title and a caption as two independent strings, both null until set, with no checks on
/// assignment.
/// </summary>
internal class TitledItem
{
	private string title;

	private string caption;

	internal string Title()
	{
		return this.title;
	}

	internal void SetTitle(string value)
	{
		this.title = value;
	}

	internal string Caption()
	{
		return this.caption;
	}

	internal void SetCaption(string value)
	{
		this.caption = value;
	}

	public TitledItem()
	{
	}
}
