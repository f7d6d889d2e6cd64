/*
 * Sets a color's HSL saturation to its lightness times Delta and converts back with alpha kept;
 * lightness 0.5 with Delta 0.4 gives saturation 0.2.
 */
using LanvoDex;


internal class SaturationFilter : ImageFilter
{
    public override ArgbColor Apply(ArgbColor color)
    {
        HslColor hsl = new HslColor(color);
        hsl.Saturation = hsl.Lightness * this.Delta.Value;
        return new ArgbColor(color.Alpha, hsl.ToRgb());
    }

    protected override ImageFilter Clone()
    {
        return new SaturationFilter();
    }

}
