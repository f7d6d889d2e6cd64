/// <summary>
/// Multiplies red, green and blue by the effect value in linear light: each channel goes through
/// LinearRgb.ToLinear, is scaled, clamped to 0..1 and converted back, so a value of 2 brightens a
/// channel only up to full intensity; alpha is kept.
/// </summary>
internal class RgbModulation : ColorEffect
{
    public RgbModulation()
    {
    }

    public RgbModulation(EffectValue value)
    {
        this.SetValue(value);
    }

    public override Argb Apply(Argb color)
    {
        int alpha = color.Alpha();
        int red = this.Modulate(color.Red());
        int green = this.Modulate(color.Green());
        int blue = this.Modulate(color.Blue());
        return new Argb(alpha, red, green, blue);
    }

    private int Modulate(int channel)
    {
        double linear = LinearRgb.ToLinear(channel);
        linear *= this.GetValue().ToDouble();
        return LinearRgb.FromLinear(ColorMath.Clamp(linear, 0.0, 1.0));
    }

    protected override ColorEffect CreateInstance()
    {
        return new RgbModulation();
    }
}
