/*
 * Renders a theme color by resolving it through the render context and rendering the resolved
 * color; cloning copies the theme color and base state.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;

internal class ThemeColorSpace : ColorSpace
{
	private ThemeColor color;

	public ThemeColor Color
	{
		get
		{
			return color;
		}
		set
		{
			color = value;
		}
	}

	protected override Bounds Render(RenderContext context)
	{
		ChangeArgs resolved = context.Resolve(Color);
		return resolved.Render(context, (Product)null);
	}

	public override ChangeArgs Clone()
	{
		ThemeColorSpace clone = new ThemeColorSpace();
		clone.Color = Color;
		// Base-class state is copied separately from Color.
		CopyTo(clone);
		return clone;
	}
}
