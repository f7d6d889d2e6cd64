/*
 * Holds a theme color; Apply resolves it through the render context into a color scheme and
 * returns that scheme's color.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;

internal partial class ColorStyle : ColorStyleBase
{
	public ThemeColor Color()
	{
		return themeColor;
	}

	public void Color(ThemeColor value)
	{
		themeColor = value;
	}

	protected override ColorValue Apply(RenderContext context)
	{
		ColorScheme scheme = context.ResolveColor(Color());
		return scheme.GetColor(context, null);
	}

	public override ColorScheme CreateCopy()
	{
		// ColorStyle is itself a ColorScheme, so the copy can be returned as one.
		ColorStyle copy = new ColorStyle();
		copy.Color(Color());
		CopyTo(copy);
		return copy;
	}

	public ColorStyle()
	{
	}
}
