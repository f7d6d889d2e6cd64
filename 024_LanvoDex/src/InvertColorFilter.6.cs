/*
 * Inverts a color by replacing three channels with 255 minus their value (200 becomes 55) and
 * passing the first component through unchanged.
 */
using LanvoDex.General.Paper.Drawing;
using LanvoDex.General.Paper.Drawing.Effect;

internal class InvertColorFilter : ColorFilter
{
	public override sprḉ Invert(sprḉ color)
	{
		return new sprḉ(color.ᜁ(), 255 - color.ᜃ(), 255 - color.ᜆ(), 255 - color.ᜄ());
	}

	public override ColorCopy Copy()
	{
		return new InvertColorFilter();
	}
}
