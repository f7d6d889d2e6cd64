/*
 * Stores one theme color and turns it into a concrete ARGB color: BuildFor has the resolver look
 * up the stored color, then visits that result with the same resolver. Clone gives a new instance
 * carrying the same color.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;

internal class ThemeColorState : ShapeContainerBase
{
    /// <summary>
    /// Holds its default value until SetThemeColor runs; BuildFor passes it to the resolver
    /// unchanged.
    /// </summary>
    private LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor colorTheme;

    /// <summary>
    /// Gets the theme color.
    /// </summary>
    public LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor GetThemeColor()
    {
        return this.colorTheme;
    }

    /// <summary>
    /// Sets the color.
    /// </summary>
    /// <param name="themeColor">Color of the theme.</param>
    public void SetThemeColor(LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor themeColor)
    {
        this.colorTheme = themeColor;
    }

    protected override ArgbColor BuildFor(IThemeResolver resolver)
    {
        AxisCollection resolved = resolver.ResolveThemeColor(GetThemeColor());
        // The visit gets the resolver and a null axis, and its result is the final color.
        return resolved.Visit(resolver, (ChartAxis2)null);
    }

    public override AxisCollection Clone()
    {
        ThemeColorState copy = new ThemeColorState();

        copy.SetThemeColor(this.GetThemeColor());
        this.CopyChildrenFrom(copy);

        return copy;
    }
}
