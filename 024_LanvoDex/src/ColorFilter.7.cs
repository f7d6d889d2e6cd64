/*
 * Encodes a color by passing it through a Deflater at the level from the options, keeping its
 * original components.
 */
using System.Drawing.Drawing2D;

internal class ColorFilter : ColorFilter2
{
	public override ColorValue Encode(ColorValue color)
	{
		Deflater deflater = new Deflater(color);
		deflater.SetLevel(GetOptions().GetLevel());
		return new ColorValue(color.GetComponents(), deflater.GetResult());
	}

	protected override ColorFilter2 CreateFilter()
	{
		return new ColorFilter();
	}

	public ColorFilter()
	{
	}
}
