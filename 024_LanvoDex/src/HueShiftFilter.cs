/*
 * Adjusts each color by the HueSettings angle: Process wraps the color in sprើ, passes it the
 * angle scaled by 1/360, then rebuilds an ArgbColor, keeping A_0.ᜁ().
 */
using LanvoDex.General;
using LanvoDex.Exporting.XPS.Schema;
using LanvoDex.Security;
using LanvoDex.Graphics;
using LanvoDex.Texts;
using LanvoDex.Interactive.Annotations;

internal class HueShiftFilter : ImageFilter
{
    private Angle hueSettings;

    public Angle HueSettings
    {
        get
        {
            return hueSettings;
        }
        set
        {
            hueSettings = value;
        }
    }

    public override ArgbColor Process(ArgbColor A_0)
    {
        sprើ color = new sprើ(A_0);
        // If HueSettings.ᜂ() returns 90, the value passed is 90 / 360.0 = 0.25.
        color.ᜂ(HueSettings.ᜂ() / 360.0);
        return new ArgbColor(A_0.ᜁ(), color.ᜁ());
    }

    public override sprᮀ Clone()
    {
        HueShiftFilter tint = new HueShiftFilter();
        // Clone carries HueSettings over, so both filters apply the same angle.
        tint.HueSettings = HueSettings;
        return tint;
    }
}
