/*
 * Recolors through HSL: converts the color, replaces its hue with one taken from the Hue angle,
 * then converts back with the original alpha.
 */
using LanvoDex;


internal class HueShift : PathTransformBase
{
    private Angle hue;

    public Angle Hue
    {
        get { return hue; }
        set { hue = value; }
    }

    public override ArgbColor GetBrush(ArgbColor color)
    {
        HslColor hsl = new HslColor(color);
        // The hue is replaced rather than offset, so each output shares this hue while saturation
        // and lightness come from the input.
        hsl.Hue = this.Hue.Gradians / 360d;
        return new ArgbColor(color.Alpha, hsl.ToRgb());
    }

    public override ColorFilter Clone()
    {
        HueShift filter = new HueShift();
        filter.Hue = this.Hue;
        return filter;
    }
}
