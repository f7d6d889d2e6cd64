internal class TextHolder
{
	private string text;

	internal TextHolder(string value)
	{
		SetText(value);
	}

	internal void SetText(string value)
	{
		Utilities.ValidateNotEmpty(value, global::WelriTec.BookmarkStart.b("", 5));
		text = value;
	}

	public string Text()
	{
		return text;
	}
}
