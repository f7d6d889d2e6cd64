/*
 * Holds a color as hue angle, saturation and lightness, starting from a new Angle and zero
 * percentages. Clone assigns the same three values to a new instance, and CopyTo carries over
 * base-class state. ToColor scales the hue from degrees by dividing by 360 and hands it, with the
 * saturation and lightness fractions, to HslConverter.
 */
using System;

internal class HslColor : ColorDefinition
{
    private Angle hue;
    private Percentage lightness;
    private Percentage saturation;

    public HslColor()
    {
        this.hue = new Angle();
        this.lightness = new Percentage(0d);
        this.saturation = new Percentage(0d);
    }

    public Percentage GetSaturation()
    {
        return this.saturation;
    }

    public void SetSaturation(Percentage value)
    {
        this.saturation = value;
    }

    public Percentage GetLightness()
    {
        return this.lightness;
    }

    public void SetLightness(Percentage value)
    {
        this.lightness = value;
    }

    public Angle GetHue()
    {
        return this.hue;
    }

    public void SetHue(Angle value)
    {
        this.hue = value;
    }

    public override CloneableBase Clone()
    {
        HslColor copy = new HslColor();
        copy.SetSaturation(this.GetSaturation());
        copy.SetLightness(this.GetLightness());
        copy.SetHue(this.GetHue());
        this.CopyTo(copy);
        return (copy);
    }

    protected override ColorValue ToColor(Context context)
    {
        // Hue is divided by 360, so 90 degrees becomes 0.25. The converter's argument order is
        // hue, saturation, lightness.
        HslConverter converter = new HslConverter(this.GetHue().GetDegrees() / 360d, this.GetSaturation().GetFraction(), this.GetLightness().GetFraction());
        return (converter.ToColorValue());
    }
}
