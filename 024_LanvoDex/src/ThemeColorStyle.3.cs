/*
 * Stores a theme color and turns it into a concrete ARGB color at render time: the render context
 * maps the theme color to a paint value, which is then resolved against that same context.
 */
using System.Runtime.CompilerServices;

internal class ThemeColorStyle : CssValueBase
{
    private LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor themeColor;

    [SpecialName]
    public LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor GetThemeColor()
    {
        return this.themeColor;
    }

    [SpecialName]
    public void SetThemeColor(LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor A_0)
    {
        this.themeColor = A_0;
    }

    protected override ArgbColor ResolveWithTheme(RenderContext A_0)
    {
        CssValue4 fillPaint = A_0.__n5feceb66ffc86f38d952786c(this.GetThemeColor());
        return fillPaint.__n6b86b273ff34fce19d6b804e(A_0, (IClonableNode) null);
    }

    public override CssValue4 Clone()
    {
        ThemeColorStyle clone = new ThemeColorStyle();
        // The theme color is set on the copy before the base-class helper runs on it.
        clone.SetThemeColor(this.GetThemeColor());
        this.__n3fdba35f04dc8c462986c992(clone);
        return clone;
    }
}
