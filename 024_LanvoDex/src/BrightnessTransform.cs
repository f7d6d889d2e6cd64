/// <summary>
/// Brightens or darkens a color by multiplying its red, green and blue channels by the input's
/// value, leaving alpha unchanged.
/// </summary>
internal class BrightnessTransform : BoxTransform
{
    public BrightnessTransform()
    {
    }
    public BrightnessTransform(ColorInput input)
    {
        this.SetInput(input);
    }
    public override Color Adjust(Color color)
    {
        int red = this.AdjustChannel(color.GetRed());
        int green = this.AdjustChannel(color.GetGreen());
        int blue = this.AdjustChannel(color.GetBlue());
        return new Color(color.GetAlpha(), red, green, blue);
    }
    private int AdjustChannel(int channel)
    {
        double value = ColorMath.ToUnit(channel);
        value *= base.GetInput().GetValue();
        // Clamping caps the scaled channel, so with a factor of 1.5, a unit value of 0.8 becomes
        // 1.2 and is stored as 1.
        return ColorMath.FromUnit(MathHelper.Clamp(value, 0d, 1d));
    }
    protected override BoxTransform CreateInstance()
    {
        return new BrightnessTransform();
    }

}
