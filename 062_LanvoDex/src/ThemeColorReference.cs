/*
 * Resolves a theme color slot through the render context: the context maps ColorValue to an
 * element, and that element's ᜀ yields the color with no extra argument.
 */
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;

internal class ThemeColorReference : ElementBase
{
	public ThemeColor ColorValue
	{
		get
		{
			return _themeColor;
		}

		set
		{
			_themeColor = value;
		}
	}

	protected override ArgbColor Apply(sprὐ context)
	{
		Element pBrush = context.ᜀ(ColorValue);
		return pBrush.ᜀ(context, null);
	}

	public override Element Clone()
	{
		ThemeColorReference retVal = new ThemeColorReference();
		retVal.ColorValue = ColorValue;

		base.ᜀ(retVal);

		return retVal;
	}

	private ThemeColor _themeColor;
}
