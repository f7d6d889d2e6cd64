/// <summary>
/// Shifts each color's hue by a stored Angle: the color goes to HSL, degrees divided by 360 are
/// added to the hue (90° adds 0.25), and the result returns to RGB with the original alpha. Clone
/// copies the rotation, and the default is a new Angle().
/// </summary>
internal class HueRotationFilter : PixelFilter
{
    private Angle rotation;

    public Angle GetRotation()
    {
        return rotation;
    }

    public void SetRotation(Angle value)
    {
        rotation = value;
    }

    public override ArgbColor Apply(ArgbColor color)
    {
        HslColor hsl = new HslColor(color);
        hsl.SetHue(hsl.GetHue() + this.GetRotation().GetDegrees() / 360d);
        return new ArgbColor(color.GetAlpha(), hsl.ToRgb());
    }

    public override FilterBase Clone()
    {
        HueRotationFilter filter = new HueRotationFilter();
        filter.SetRotation(this.GetRotation());
        return filter;
    }

    public HueRotationFilter()
        : base()
    {
        this.rotation = new Angle();
    }
}
