/*
 * Stores a theme color reference and resolves it late: Resolve asks the context for that theme
 * color's definition and resolves the definition, so one SchemeColor can give different colors
 * under different themes.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;

internal partial class SchemeColor : ColorBase
{
    public ThemeColor GetThemeColor()
    {
        return this.themeColor;
    }

    public void SetThemeColor(ThemeColor value)
    {
        this.themeColor = value;
    }

    protected override Argb Resolve(ColorContext context)
    {
        ColorDefinition definition = context.GetThemeColor(this.GetThemeColor());
        return definition.Resolve(context, null);
    }

    public override ColorDefinition Clone()
    {
        SchemeColor clone = new SchemeColor();
        clone.SetThemeColor(this.GetThemeColor());
        this.CopyTo(clone);
        return clone;
    }
}
