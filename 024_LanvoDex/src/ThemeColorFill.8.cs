/*
 * Resolves a color through the render context's theme: the stored theme color selects a theme
 * fill, and that fill's own color becomes this fill's color; Clone copies the selection and the
 * base fill state.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;

internal partial class ThemeColorFill : ColorFill
{
	public ThemeColor ThemeColor()
	{
		return themeColor;
	}

	public void SetThemeColor(ThemeColor A_0)
	{
		themeColor = A_0;
	}

	protected override Color ApplyTo(RenderContext A_0)
	{
		Fill fill = A_0.GetThemeFill(ThemeColor());
		return fill.GetColor(A_0, null);
	}

	public override Fill Clone()
	{
		ThemeColorFill clone = new ThemeColorFill();
		clone.SetThemeColor(ThemeColor());
		CopyTo(clone);
		return clone;
	}
}
