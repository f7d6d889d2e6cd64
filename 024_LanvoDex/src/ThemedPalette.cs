/*
 * Turns a stored theme color into ARGB by getting a Renderer for it from the render context and
 * calling that renderer; Duplicate copies the color into a new instance.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;

internal class ThemedPalette : StyleValueBase
{
    public LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor Color
    {
        get
        {
            return lup;
        }
        set
        {
            lup = value;
        }
    }
    protected override ArgbColor Resolve(RenderContext2 A_0)
    {
        Renderer w1 = A_0.ᜀ(Color);
        return w1.ᜀ(A_0, null);
    }
    public override Renderer Duplicate()
    {
        ThemedPalette w1 = new ThemedPalette();
        w1.Color = Color;
        this.ᜀ(w1);
        return w1;
    }
}
