/// <summary>
/// Holds a color as text and renders it by passing that text to aio.ᜀ. ColorText replaces a null
/// text with an empty string on first read, so Render and Copy never pass null onward. Copy
/// duplicates the text, then passes the new instance to the inherited ᜀ.
/// </summary>
internal class StringColorFill : ColorValueBase
{
	private string colorText;

	public StringColorFill()
	{
	}

	public StringColorFill(string text)
	{
		this.colorText = text;
	}

	public string ColorText()
	{
		if (this.colorText == null)
		{
			this.colorText = string.Empty;
		}
		return this.colorText;
	}

	public void SetColorText(string value)
	{
		this.colorText = value;
	}

	protected override Argb Render(ColorContext context)
	{
		return aio.ᜀ(this.ColorText());
	}

	public override sprᵼ Copy()
	{
		StringColorFill copy = new StringColorFill();
		copy.SetColorText(this.ColorText());
		this.ᜀ(copy);
		return copy;
	}
}
