/*
 * Scales a color's saturation by the effect's Amount in a hue/saturation channel model and keeps
 * the original alpha.
 */
using LanvoDex.Graphics;
class FilterSaturate : ColorEffect
{
    public override Argb Apply(Argb color)
    {
        ColorChannels hsl = new ColorChannels(color);
        hsl.Saturation = hsl.Saturation * this.Amount.Value;
        return new Argb(color.Alpha, hsl.RGB);
    }
    protected override ColorEffect Clone()
    {
        return new FilterSaturate();
    }
}
