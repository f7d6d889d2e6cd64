/*
 * A shape node holding a theme color; resolving asks the render input for an effect color for that
 * theme color and evaluates it with no extra argument.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;

internal class ThemeColorShape : ShapeNodeBase
{
    private ThemeColor colorScheme;

    public ThemeColor ColorScheme
    {
        get
        {
            return colorScheme;
        }
        set
        {
            colorScheme = value;
        }
    }

    protected override Color Resolve(RenderInput A_0)
    {
        EffectColor color = A_0.ᜀ(ColorScheme);
        return color.ᜀ(A_0, (sprḇ)null);
    }

    public override EffectColor CreateCopy()
    {
        ThemeColorShape copy = new ThemeColorShape();
        copy.ColorScheme = ColorScheme;
        // The theme color is set on the copy before it is handed to ᜀ.
        ᜀ(copy);
        return copy;
    }
}
