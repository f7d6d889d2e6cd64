/*
 * A fill that resolves its ThemeColor through the render context into another fill and returns
 * that fill's colour, passing no brush.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;

internal class ThemeColorFill : FillBase
{
	private ThemeColor themeColor;

	public ThemeColorFill()
	{
	}

	public ThemeColor ThemeColor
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

	protected override ArgbColor Render(RenderContext2 context)
	{
		FillResult fill = context.ResolveThemeColor(ThemeColor);
		return fill.GetColor(context, (Brush)null);
	}

	/// <summary>
	/// Copies the theme colour and then the base state through CopyBaseTo.
	/// </summary>
	public override FillResult Clone()
	{
		ThemeColorFill clone = new ThemeColorFill();
		clone.ThemeColor = ThemeColor;
		CopyBaseTo(clone);
		return clone;
	}
}
