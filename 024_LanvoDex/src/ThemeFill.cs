/*
 * Paints a stored theme color by asking the canvas to resolve it to a brush and taking that
 * brush's color; a duplicate gets the same theme, then CopyTo.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;
using System.Drawing;

internal partial class ThemeFill : FillBrush
{
	public ThemeColor Theme
	{
		get
		{
			return themeColor;
		}
		set
		{
			themeColor = value;
		}
	}

	protected override Argb Render(Canvas A_0)
	{
		Brush brush = A_0.ResolveThemeColor(Theme);
		return brush.GetColor(A_0, (RenderContext)null);
	}

	public override Brush Duplicate()
	{
		ThemeFill themeFill = new ThemeFill();
		themeFill.Theme = Theme;
		CopyTo(themeFill);
		return themeFill;
	}
}
