internal partial class HexColorEntry : ColorSchemeEntry
{
	[System.Runtime.CompilerServices.SpecialName]
	public string Text()
	{
		// Null is replaced by an empty string and stored, so Text never returns null; Label below
		// follows the same rule.
		if (text == null)
		{
			text = string.Empty;
		}
		return text;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetText(string value)
	{
		text = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string Label()
	{
		if (label == null)
		{
			label = string.Empty;
		}
		return label;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetLabel(string value)
	{
		label = value;
	}

	protected override RgbColor Resolve(RenderContext context)
	{
		// Only the label sets the colour: an empty label gives Transparent instead of being passed
		// to HexColor.FromHex, and Text plays no part.
		if (Label().Length == 0)
		{
			return RgbColor.Transparent;
		}
		return HexColor.FromHex(Label());
	}

	public override ColorScheme Clone()
	{
		HexColorEntry obj = new HexColorEntry();
		obj.SetText(Text());
		obj.SetLabel(Label());
		CopyTo(obj);
		return obj;
	}
}
