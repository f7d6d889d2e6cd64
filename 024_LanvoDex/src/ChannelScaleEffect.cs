/*
 * Multiplies the red, green and blue values of a color by the factor from ᜂ().ᜀ() and keeps
 * A_0.ᜁ() unchanged. For each channel, Converter.ᜀ turns the value into a double, the factor is
 * applied, ColorMath.ᜁ is given the bounds 0 and 1, and the result is converted back.
 */
using System;

class ChannelScaleEffect : ColorEffect
{
    public ChannelScaleEffect()
    {
        
    }

    public ChannelScaleEffect(Options A_0) 
    {
        ᜀ(A_0);
    }

    #region ColorEffect 成员

    public override Color Transform(Color A_0)
    {
        int red = Scale(A_0.ᜃ());
        int green = Scale(A_0.ᜇ());
        int blue = Scale(A_0.ᜄ());
        return new Color(A_0.ᜁ(), red, green, blue);
    }

    protected override ColorEffect Clone()
    {
        return new ChannelScaleEffect();
    }
    #endregion

    private int Scale(int A_0)
    {
        double res = Converter.ᜀ(A_0);
        res *= ᜂ().ᜀ();
        return Converter.ᜀ(ColorMath.ᜁ(res, 0d, 1d));
    }
}
