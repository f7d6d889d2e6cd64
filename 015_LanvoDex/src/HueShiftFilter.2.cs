/*
 * Gives every color the hue set by HueAmount, keeping its other channels and alpha.
 */
using LanvoDex.Graphics;
partial class HueShiftFilter : FilterBase
{
    public HueRotation HueAmount
    {
        get
        {
            return this.hue; ;
        }
        set
        {
            this.hue = value;
        }
    }
    public override Argb Apply(Argb color)
    {
        ColorChannels hsl = new ColorChannels(color);
        // Overwrites the hue with Angle/360; for example, 90 degrees gives 0.25 whatever the input
        // hue was.
        hsl.Hue = this.HueAmount.Angle / 360d;
        return new Argb(color.Alpha, hsl.RGB);
    }
    public override IPixelFilter Clone()
    {
        HueShiftFilter filter = new HueShiftFilter();
        // The copy shares the same HueAmount value, so both filters produce identical output.
        filter.HueAmount = this.HueAmount;
        return filter;
    }
}
