/*
 * Fills with a theme color. Apply asks the render context to resolve the stored ThemeColor into a
 * ColorSpace and then computes that space's sprẜ, and Clone copies the ThemeColor into a new
 * instance.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;

internal partial class ThemeColorFill : sprἲ
{
    public ThemeColor ThemeColor()
    {
        return this.themeColor;
    }

    public void ThemeColor(ThemeColor value)
    {
        this.themeColor = value;
    }

    protected override sprẜ Apply(RenderContext context)
    {
        ColorSpace colorSpace = context.ᜀ(this.ThemeColor());
        // The cast on null selects the ColorSpace.ᜀ overload that takes a ColorTransformFactory.
        return colorSpace.ᜀ(context, (ColorTransformFactory)null);
    }

    public override ColorSpace Clone()
    {
        ThemeColorFill clone = new ThemeColorFill();
        clone.ThemeColor(this.ThemeColor());
        this.ᜀ(clone);
        return clone;
    }
}
