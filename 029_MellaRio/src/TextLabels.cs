/// <summary>
/// Stores three independent text labels (title, subtitle and caption) with plain get and set access
/// and no validation, plus an internal integer field.
/// </summary>
internal class TextLabels {
	private string title;

	private string subtitle;

	private string caption;

	public string Title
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

	public string Subtitle
	{
		get
		{
			return this.subtitle;
		}
		set
		{
			this.subtitle = value;
		}
	}

	public string Caption
	{
		get
		{
			return this.caption;
		}
		set
		{
			this.caption = value;
		}
	}

	internal int lowestSentinel = -2147483647;
}
