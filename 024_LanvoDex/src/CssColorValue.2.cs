/*
 * Holds color text and turns it into an ArgbColor when the color is resolved. Empty text gives
 * ArgbColor.ទ and is not parsed.
 */
using LanvoDex.General.Paper.Drawing.Rendering;

internal partial class CssColorValue : StyleValueBase
{
	public CssColorValue()
	{
	}

	public CssColorValue(string value)
	{
		ColorText(value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string ColorText()
	{
		// A null value stored through the setter is replaced by an empty string on first read, so
		// callers never get null.
		return rfq ?? (rfq = string.Empty);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void ColorText(string value)
	{
		rfq = value;
	}

	protected override ArgbColor ResolveColor(RenderContext2 context)
	{
		if (ColorText().Length == 0)
		{
			return ArgbColor.ទ;
		}

		return ParseColor(ColorText());
	}

	public override Renderer Clone()
	{
		CssColorValue rotatios = new CssColorValue();
		rotatios.ColorText(ColorText());
		this.ᜀ(rotatios);
		return rotatios;
	}

	internal static ArgbColor ParseColor(string value)
	{
		// OR with -16777216 (0xFF000000) sets the top byte, which is alpha in ARGB, so a parsed
		// 0x00336699 becomes opaque 0xFF336699.
		int num = ColorParser.ᜄ(value) | -16777216;
		return new ArgbColor(num);
	}
}
