/// <summary>
/// Stores a title, description, width and height for subclasses. The string getters never return
/// null: a null value passed to a setter becomes an empty string on the next read.
/// </summary>
internal abstract class TextAttributeBase
{
	private string title = string.Empty;

	private string description = string.Empty;

	/// <summary>
	/// Width and height start at zero and are stored without any range check.
	/// </summary>
	private int width;

	private int height;

	protected TextAttributeBase()
	{
	}

	public string Description()
	{
		if (description == null)
		{
			description = string.Empty;
		}
		return description;
	}

	public void Description(string value)
	{
		description = value;
	}

	public int Width()
	{
		return width;
	}

	public void Width(int value)
	{
		width = value;
	}

	public string Title()
	{
		if (title == null)
		{
			title = string.Empty;
		}
		return title;
	}

	public void Title(string value)
	{
		title = value;
	}

	public int Height()
	{
		return height;
	}

	public void Height(int value)
	{
		height = value;
	}
}
