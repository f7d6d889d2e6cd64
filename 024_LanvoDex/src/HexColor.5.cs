/*
 * Describes a color as a hex string and turns it into an opaque Argb when rendered, with an empty
 * string giving Argb.Empty.
 */
using System;

internal partial class HexColor : ColorBase
{
	public HexColor()
	{
	}

	public HexColor(string hexValue)
	{
		this.HexValue = hexValue;
	}

	public string HexValue
	{
		get
		{
			// A null value reads back as an empty string, so callers never see null.
			if (this.hexValue == null)
			{
				this.hexValue = string.Empty;
			}
			return this.hexValue;
		}
		set
		{
			this.hexValue = value;
		}
	}

	protected override Argb ToColor(RenderContext context)
	{
		if (this.HexValue.Length == 0)
		{
			return Argb.Empty;
		}
		return HexColor.ParseHex(this.HexValue);
	}

	public override ColorValue Clone()
	{
		HexColor copy = new HexColor();
		copy.HexValue = this.HexValue;
		this.CopyTo(copy);
		return copy;
	}

	internal static Argb ParseHex(string hex)
	{
		// The OR sets all top eight bits, so 0x00336699 from the parser becomes 0xFF336699.
		int argb = HexParser.Parse(hex) | -16777216;
		return new Argb(argb);
	}
}
