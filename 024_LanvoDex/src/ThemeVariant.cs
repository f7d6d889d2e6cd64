/*
 * Wraps one theme color as a renderable element, rendering it through whatever renderer the
 * context supplies for that color.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;

internal class ThemeVariant : ThemeElement
{
	private ThemeColor accent;

	public ThemeColor Accent
	{
		get
		{
			return accent;
		}
		set
		{
			accent = value;
		}
	}

	protected override RenderResult Build(RenderContext context)
	{
		Renderer renderer = context.GetRenderer(Accent);
		// Passes a null filter, so no filter is applied.
		return renderer.Render(context, (IFilter)null);
	}

	public override Renderer Clone()
	{
		ThemeVariant clone = new ThemeVariant();
		// The clone shares the same accent object and then goes through the inherited CopyTo.
		clone.Accent = Accent;
		CopyTo(clone);
		return clone;
	}
}
