/*
 * Multiplies one HSL component of the color by the effect's factor, writes it back, and rebuilds
 * the color while keeping the input's first component.
 */
using LanvoDex.Graphics;
using LanvoDex.Graphics.Filters;
using LanvoDex.Graphics.Kernel;

internal class SaturationFilter : ColorEffect
{
    public override ArgbColor Apply(ArgbColor A_0)
    {
        ArgbColor namedColor = A_0;
        sprᵎ Saturation = this.ᜂ();

        HslColor hslSaturation = new HslColor(namedColor);
        // For example, a factor of 0.5 turns 0.8 into 0.4.
        hslSaturation.ᜀ(hslSaturation.ᜃ() * Saturation.ᜀ());

        return new ArgbColor(namedColor.ᜁ(), hslSaturation.ᜁ());
    }

    protected override ColorEffect Clone()
    {
        return new SaturationFilter();
    }
}
