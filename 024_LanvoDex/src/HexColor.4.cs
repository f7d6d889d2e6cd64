/// <summary>
/// Stores a hex color string and turns it into an spr᷌ color when the color is applied. An unset or
/// empty string gives spr᷌.ទ.
/// </summary>
internal class HexColor : sprṮ
{
	private string hexValue;

	public HexColor()
	{
	}

	public HexColor(string A_0)
	{
		Value(A_0);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string Value()
	{
		// Replaces null with an empty string, so this getter never returns null.
		if (hexValue == null)
		{
			hexValue = string.Empty;
		}
		return hexValue;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Value(string A_0)
	{
		hexValue = A_0;
	}

	protected override spr᷌ Apply(RenderContext A_0)
	{
		if (Value().Length == 0)
		{
			return spr᷌.ទ;
		}
		return FromHex(Value());
	}

	public override ColorScheme Clone()
	{
		HexColor copy = new HexColor();
		copy.Value(Value());
		ᜀ(copy);
		return copy;
	}

	internal static spr᷌ FromHex(string A_0)
	{
		// OR with -16777216 (0xFF000000) sets the top byte of the ARGB value to 0xFF, whatever the
		// parsed string held.
		int argb = HexParser.ᜄ(A_0) | -16777216;
		return new spr᷌(argb);
	}
}
