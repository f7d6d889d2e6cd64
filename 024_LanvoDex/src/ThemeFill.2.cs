/*
 * Fills with a theme color: ApplyTo has the surface create a render target for FillColor and
 * renders it with no effect. CreateCopy copies the color and then the base properties into a new
 * instance.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;

internal class ThemeFill : FillBase
{
    private ThemeColor themeColor;

    public ThemeColor FillColor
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

    protected override ArgbColor ApplyTo(IRenderSurface surface)
    {
        RenderTarget target = surface.CreateTarget(FillColor);
        return target.Render(surface, (IEffect)null);
    }

    public override RenderTarget CreateCopy()
    {
        ThemeFill copy = new ThemeFill();
        copy.FillColor = FillColor;
        CopyPropertiesTo((FillBase)copy);
        return copy;
    }
}
