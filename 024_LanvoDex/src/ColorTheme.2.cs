/*
 * Holds one theme color, the Shade. Applying it asks the render context for that color's factory
 * and returns the gradient stop that factory creates. Cloning copies Shade and the base-class
 * state.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;

internal partial class ColorTheme : ThemeBase
{
	public ThemeColor Shade
	{
		get
		{
			return shadeColor;
		}
		set
		{
			shadeColor = value;
		}
	}

	protected override GradientStop Apply(RenderContext2 A_0)
	{
		ThemeFactory themeFactory = A_0.GetColorFactory(Shade);
		return themeFactory.CreateStop(A_0, (IInstanceFactory)null);
	}

	public override ThemeFactory Clone()
	{
		ColorTheme colorTheme = new ColorTheme();
		colorTheme.Shade = Shade;
		this.CopyBaseTo(colorTheme);
		return colorTheme;
	}
}
