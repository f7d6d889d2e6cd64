/// <summary>
/// CSS color value held as text, parsed into a color on demand and copied with its base state when
/// cloned.
/// </summary>
internal class TextNode : ColorValue
{
	private string text;

	public TextNode()
	{
	}

	public TextNode(string A_0)
	{
		text = A_0;
	}

	public string GetText()
	{
		// A null text is stored as an empty string, so parsing and cloning never receive null.
		if (text == null)
		{
			text = string.Empty;
		}
		return text;
	}

	public void SetText(string A_0)
	{
		text = A_0;
	}

	protected override Color2 ParseColor(ChartSourceSettings A_0)
	{
		return ColorConverter3.Parse(GetText());
	}

	public override CssValue Clone()
	{
		TextNode clone = new TextNode();
		clone.SetText(GetText());
		CopyTo(clone);
		return clone;
	}
}
