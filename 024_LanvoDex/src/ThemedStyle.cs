/*
 * Renders with a theme color: the render context turns the stored color into a painter, which then
 * renders against that same context.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;

internal class ThemedStyle : StyleBase
{
    public ThemeColor ActiveTheme
    {
        get
        {
            return this.mfv;
        }
        set
        {
            this.mfv = value;
        }
    }

    protected override RenderResult Render(RenderContext context)
    {
        Painter painter = context.__n5feceb66ffc86f38d952786c(this.ActiveTheme);
        return painter.__n5feceb66ffc86f38d952786c(context, null);
    }

    public override Painter CreateCopy()
    {
        ThemedStyle PrstGeom1 = new ThemedStyle();
        // The copy gets this style's theme color before being passed to the inherited method and
        // returned.
        PrstGeom1.ActiveTheme = this.ActiveTheme;
        __n5feceb66ffc86f38d952786c(PrstGeom1);
        return PrstGeom1;
    }
}
