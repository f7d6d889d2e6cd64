/*
 * Replaces a color's hue with the stored Hue value by converting the color to HSL and back, and
 * keeps the input's first component. Clone carries the value over.
 */
using LanvoDex.Graphics;
using LanvoDex.Graphics.Filters;
using LanvoDex.Graphics.Kernel;

internal class HueFilter : sprữ
{
    private sprᷤ hue;

    public sprᷤ Hue
    {
        get
        {
            return hue;
        }
        set
        {
            hue = value;
        }
    }

    public override ArgbColor Apply(ArgbColor A_0)
    {
        ArgbColor namedColor = A_0;

        double newHue = this.Hue.ᜂ();
        HslColor hslColor = new HslColor(namedColor);
        // Dividing by 360 turns degrees into a fraction, so 180 becomes 0.5.
        hslColor.ᜂ(newHue / 360);

        return new ArgbColor(namedColor.ᜁ(), hslColor.ᜁ());
    }

    public override Effect Clone()
    {
        HueFilter clone = new HueFilter();
        clone.Hue = this.Hue;
        return clone;
    }
}
