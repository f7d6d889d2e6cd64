/// <summary>
/// Converts each color to HSL, sets its hue to Settings.Degrees() divided by 360 (180 gives 0.5),
/// and converts back with the original alpha; Clone carries the same Settings value over.
/// </summary>
internal class HueShiftFilter : ColorTransform
{
    private HueShiftSettings settings;

    public HueShiftSettings Settings
    {
        get
        {
            return this.settings;
        }
        set
        {
            this.settings = value;
        }
    }

    public override ArgbColor Apply(ArgbColor color)
    {
        HslColor hsl = new HslColor(color);
        hsl.SetHue(this.Settings.Degrees() / 360.0);
        return new ArgbColor(color.Alpha(), hsl.ToColor());
    }

    public override ImageTransform Clone()
    {
        HueShiftFilter filter = new HueShiftFilter();
        filter.Settings = this.Settings;
        return filter;
    }
}
