/// <summary>
/// Resource entry with a title. Reading an unset or null-assigned title stores and returns an empty
/// string.
/// </summary>
internal class ImageResource : ResourceEntry2
{
	private string title;

	[System.Runtime.CompilerServices.SpecialName]
	public string Title()
	{
		if (title == null)
		{
			title = string.Empty;
		}
		return title;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Title(string value)
	{
		title = value;
	}
}
