/*
 * Resolves a stored hex color name to a ColorValue. An unset or empty name yields Transparent, and
 * any parsed value is forced fully opaque.
 */
using System;

internal class NamedColor : ColorDefinition
{
	private string colorName;

	public NamedColor(){}

	public NamedColor(string name) 
	{
		this.SetColorName(name);
	}

	public string GetColorName()
	{
		// A null name is replaced by an empty string, so the length check and Clone never see
		// null.
		if (this.colorName == null) 
		{
			this.colorName = string.Empty;
		}
		return this.colorName;
	}

	public void SetColorName(string name)
	{
		this.colorName = name;
	}

	protected override ColorValue ToColor(Context context)
	{
		if (this.GetColorName().Length == 0) 
		{
			return ColorValue.Transparent;
		}
		return NamedColor.ParseHex(this.GetColorName());
	}

	public override CloneableBase Clone()
	{
		NamedColor copy = new NamedColor();
		copy.SetColorName(this.GetColorName());
		this.CopyTo(copy);
		return (copy);
	}

	internal static ColorValue ParseHex(string value)
	{
		// ORing with 0xFF000000 sets the alpha byte to 255. For example, a parsed 0x336699 becomes
		// 0xFF336699.
		int argb = (HexParser.ToInt32(value) | (-16777216));
		return new ColorValue(argb);
	}

}
