/*
 * Holds one theme color and renders it by having the context build a fill for that color,
 * converted without options.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;

internal class SolidFill : Fill
{
	public ThemeColor Color()
	{
		return themeColor;
	}

	public void SetColor(ThemeColor A_0)
	{
		themeColor = A_0;
	}

	protected override ConvertedNode Apply(RenderContext A_0)
	{
		return A_0.CreateFill(Color()).Convert(A_0, (RenderOptions)null);
	}

	public override EffectParams Clone()
	{
		SolidFill fill = new SolidFill();
		fill.SetColor(Color());
		// The clone gets its color first, then is handed to the base class's CopyTo.
		CopyTo(fill);
		return fill;
	}
}
