/*
 * Stores a ThemeColor and, at render time, turns it into RGB through the ColorContext; clones
 * carry the same theme color.
 */
using System.Drawing.Imaging;
using System.Runtime.CompilerServices;

using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;

internal class ThemeColorFormat : sprᶋ
{
	public ThemeColor ThemeColor
	{
		get
		{
			return lkw;
		}
		set
		{
			lkw = value;
		}
	}

	protected override RgbTriple Render(ColorContext context)
	{
		// The context maps the theme color to a ColorCopy, whose result is returned.
		ColorCopy colorCopy = context.ᜀ(ThemeColor);
		return colorCopy.ᜀ(context, (sprᷟ)null);
	}

	public override ColorCopy Clone()
	{
		ThemeColorFormat copy = new ThemeColorFormat();
		copy.ThemeColor = ThemeColor;
		ᜀ(copy);
		return copy;
	}
}
