/// <summary>
/// Plain holder for a title, description, enabled flag and FormatKind category; each property reads
/// or writes its backing field with no checks, so a new instance holds null, false and the zero
/// category.
/// </summary>
internal class DefinedNameInfo
{
	private string title;

	private string description;

	private bool isEnabled;

	private FormatKind category;

	internal DefinedNameInfo()
	{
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

	internal string Description
	{
		get
		{
			return this.description;
		}
		set
		{
			this.description = value;
		}
	}

	internal bool IsEnabled
	{
		get
		{
			return this.isEnabled;
		}
		set
		{
			this.isEnabled = value;
		}
	}

	internal FormatKind Category
	{
		get
		{
			return this.category;
		}
		set
		{
			this.category = value;
		}
	}
}
