/// <summary>
/// Resolves a stored hex string to a colour: a null or empty string gives ArgbZero, otherwise the
/// parsed integer has its top byte forced to 0xFF, so the colour is always opaque. GetValue turns
/// null into empty, and Clone copies both the string and the items.
/// </summary>
internal class HexColor : ItemGroup
{
	private string hexValue;

	public HexColor()
	{
	}

	public HexColor(string value)
	{
		SetValue(value);
	}

	public string GetValue()
	{
		if (hexValue == null)
		{
			hexValue = string.Empty;
		}
		return hexValue;
	}

	public void SetValue(string value)
	{
		hexValue = value;
	}

	protected override ArgbColor ComputeInitial(IThemeResolver resolver)
	{
		if (GetValue().Length == 0)
		{
			return ArgbColor.ArgbZero;
		}
		return ParseHex(GetValue());
	}

	public override IColorScheme Clone()
	{
		HexColor copy = new HexColor();
		copy.SetValue(GetValue());
		CopyItemsTo(copy);
		return copy;
	}

	internal static ArgbColor ParseHex(string text)
	{
		int argb = (int)(InvariantConvert.ParseHexInt(text) | 0xFF000000u);
		return new ArgbColor(argb);
	}
}
