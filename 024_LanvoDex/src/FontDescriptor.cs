/// <summary>
/// Plain holder for an enabled flag, a title and a description; each pairs a public getter with an
/// internal setter of the same name, with no validation.
/// </summary>
internal class FontDescriptor
{
	private bool isEnabled;
	private string title;
	private string description;

	public bool IsEnabled()
	{
		return isEnabled;
	}

	internal void IsEnabled(bool value)
	{
		isEnabled = value;
	}

	public string Title()
	{
		return title;
	}

	internal void Title(string value)
	{
		title = value;
	}

	public string Description()
	{
		return description;
	}

	internal void Description(string value)
	{
		description = value;
	}
}
