/*
 * Holds a CSS rgb() color as three channel values and turns them into a byte-based Color. The
 * constructor starts every channel at zero. ToColor scales each channel's normalized value to the
 * 0–255 range. Clone rebuilds the object through the properties and then copies base-class state.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Defines a class for css color rgb.
/// </summary>
internal partial class RgbColor : ColorBase
{
    public ChannelValue Red
    {
        get
        {
            return this.red;
        }
        set
        {
            this.red = value;
        }
    }

    public ChannelValue Green
    {
        get
        {
            return this.green;
        }
        set
        {
            this.green = value;
        }
    }

    public ChannelValue Blue
    {
        get
        {
            return this.blue;
        }
        set
        {
            this.blue = value;
        }
    }

    protected override Color ToColor(ColorSpace space)
    {
        // Multiplying by 255 maps a normalized 0..1 channel onto the byte range; for example, 0.5
        // becomes 127.5 before ColorMath.ToByte converts it.
        int R = ColorMath.ToByte(this.Red.GetNormalized() * 255);
        int G = ColorMath.ToByte(this.Green.GetNormalized() * 255);
        int B = ColorMath.ToByte(this.Blue.GetNormalized() * 255);

        return new Color(R, G, B);
    }

    public override CssValue Clone()
    {
        RgbColor rgb = new RgbColor();
        rgb.Red = this.Red;
        rgb.Green = this.Green;
        rgb.Blue = this.Blue;
        // Base-class state is copied separately because the three assignments above cover only
        // this class's channels.
        base.CopyTo(rgb);

        return rgb;
    }
     
    public RgbColor()
    {
        this.blue = new ChannelValue(0d);
        this.green = new ChannelValue(0d);
        this.red = new ChannelValue(0d);
    }
}
