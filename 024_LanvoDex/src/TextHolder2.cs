/// <summary>
/// Holds a single string, set at construction and replaceable later.
/// </summary>
internal class TextHolder2
{
	private string text;

	public string GetText()
	{
		return text;
	}

	public void SetText(string value)
	{
		text = value;
	}

	public TextHolder2(string value)
	{
		text = value;
	}
}
