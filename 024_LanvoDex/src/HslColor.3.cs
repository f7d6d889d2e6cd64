internal partial class HslColor : ColorBase
{
    public Percentage GetSaturation()
    {
        return saturation;
    }

    public void SetSaturation(Percentage A_0)
    {
        saturation = A_0;
    }

    public Percentage GetLuminance()
    {
        return luminance;
    }

    public void SetLuminance(Percentage A_0)
    {
        luminance = A_0;
    }

    public Angle GetHue()
    {
        return hue;
    }

    public void SetHue(Angle A_0)
    {
        hue = A_0;
    }

    public override ColorElement Clone()
    {
        // Builds a new HslColor, copies hue, saturation and luminance through the setters, then
        // lets CopyBaseTo carry over the state held by ColorBase.
        HslColor copy = new HslColor();
        copy.SetSaturation(this.GetSaturation());
        copy.SetLuminance(this.GetLuminance());
        copy.SetHue(this.GetHue());
        this.CopyBaseTo(copy);
        return copy;
    }

    protected override ColorValue Resolve(ColorContext A_0)
    {
        // Hue is passed as a fraction of a full turn, so 180 degrees becomes 0.5; saturation and
        // luminance are passed as their stored values.
        HslConverter converter = new HslConverter(this.GetHue().GetDegrees() / 360, (double)this.GetSaturation().GetValue(), (double)this.GetLuminance().GetValue());
        return converter.ToColor();
    }

    public HslColor()
    {
        this.hue = new Angle();
        this.luminance = new Percentage(0d);
        this.saturation = new Percentage(0d);
    }
}
