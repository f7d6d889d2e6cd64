/*
 * Rotates a color's hue by a configured number of degrees through an HSL round trip, keeping the
 * input's alpha.
 */
using System.Drawing.Printing;

internal class HueShiftFilter : ColorFilter
{
    private HueShiftSettings settings;
    public HueShiftSettings Settings
    {
        get
        {
            return settings;
        }
        set
        {
            settings = value;
        }
    }
    public override FilterColor Apply(FilterColor A_0)
    {
        HslColor b = new HslColor(A_0);
        // Degrees become a fraction of the hue circle, so 90 degrees adds 0.25.
        b.SetHue(b.GetHue() + Settings.GetDegrees() / 360.0);
        // Alpha is taken from the input color rather than from the HSL conversion.
        return new FilterColor(A_0.GetAlpha(), b.ToColor());
    }
    public override FilterBase Clone()
    {
        HueShiftFilter b = new HueShiftFilter();
        b.Settings = Settings;
        return b;
    }
    public HueShiftFilter()
    {
        settings = new HueShiftSettings();
    }
}
