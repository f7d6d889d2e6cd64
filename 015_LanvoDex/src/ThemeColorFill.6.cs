/*
 * Renders by asking the RenderContext for the shape tied to Theme and rendering that shape without
 * a ColorMapping. Clone copies Theme, then calls ᜀ on the copy.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;

internal partial class ThemeColorFill : sprἸ
{
	public ThemeColor Theme
	{
		get
		{
			return gdu;
		}
		set
		{
			gdu = value;
		}
	}

	protected override sprẢ Render(RenderContext context)
	{
		Shape shape = context.ᜀ(Theme);
		return shape.ᜀ(context, (ColorMapping)null);
	}

	public override Shape Clone()
	{
		ThemeColorFill clone = new ThemeColorFill();
		clone.Theme = Theme;
		ᜀ(clone);
		return clone;
	}
}
