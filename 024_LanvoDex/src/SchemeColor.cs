/*
 * Holds a reference to a theme palette slot rather than a fixed colour. The actual value is
 * computed from whatever theme context is supplied at resolve time.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;

internal class SchemeColor : ColorModelBase
{
	private ThemeColor themeColor;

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

	protected override ColorValue Resolve(ThemeContext context)
	{
		// Because the result comes entirely from the context, one SchemeColor can yield different
		// colours under different themes.
		return context.GetThemeColor(this.ThemeColor).ComputeColor(context, null);
	}

	public override ColorSource Clone()
	{
		SchemeColor schemeColor = new SchemeColor();
		schemeColor.ThemeColor = this.ThemeColor;
		CopyTo(schemeColor);
		return schemeColor;
	}
}
