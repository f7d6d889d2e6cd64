/*
 * Asks the context to resolve the stored theme color into another color definition, then resolves
 * that definition with a null scope and returns its color. Clone copies the theme color and the
 * transforms, so the copy resolves through whatever context it is later given.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;

internal class ThemeColorDefinition : TransformedColorDefinition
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

	protected override Argb ComputeColor(ColorContext context)
	{
		ColorDefinition definition = context.ResolveThemeColor(ThemeColor);
		return definition.ResolveColor(context, (ColorScope)null);
	}

	public override ColorDefinition Clone()
	{
		ThemeColorDefinition clone = new ThemeColorDefinition();
		clone.ThemeColor = ThemeColor;
		CopyTransformsTo(clone);
		return clone;
	}
}
