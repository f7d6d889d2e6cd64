/// <summary>
/// Holds one string that is set through the constructor and can be replaced through the Text
/// property.
/// </summary>
internal class TextItem
{
	private string text;

	public string Text
	{
		get
		{
			return this.text;
		}
		set
		{
			this.text = value;
		}
	}

	public TextItem(string text)
	{
		this.text = text;
	}
}
