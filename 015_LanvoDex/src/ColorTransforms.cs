/// <summary>
/// Three color transforms each build a new Color2 and keep the alpha. The first blends every
/// channel in linear light, toward white for a positive Amount and toward black for a negative one.
/// The second scales only green, and the third turns the hue half a circle in HSL.
/// </summary>
internal class AdjustedColorTransform : TransformBase
{
    public AdjustedColorTransform() { }
    public AdjustedColorTransform(BaselineKind amount) { Amount = amount; }

    public override Color2 Transform(Color2 color)
    {
        int red = AdjustChannel(color.Red);
        int green = AdjustChannel(color.Green);
        int blue = AdjustChannel(color.Blue);
        return new Color2(color.Alpha, red, green, blue);
    }

    private int AdjustChannel(int channel)
    {
        double value = LinearRgb.ToLinear(channel);
        double amount = Amount.Value;
        // With amount 0.5, a linear value of 0.2 becomes 0.2*0.5+0.5 = 0.6; with amount -0.5 it
        // becomes 0.2*0.5 = 0.1.
        if (amount > 0d) value = value * amount + (1d - amount);
        else value *= 1d + amount;
        return LinearRgb.ToSrgbByte(value);
    }

    protected override TransformBase Clone() { return new AdjustedColorTransform(); }
}

internal class ColorBrightnessTransform : TransformBase
{
    public override Color2 Transform(Color2 color)
    {
        return new Color2(color.Alpha, color.Red, MathHelper.RoundToInt(color.Green * Amount.Value), color.Blue);
    }

    protected override TransformBase Clone() { return new ColorBrightnessTransform(); }
}

internal class ColorRoundingTransform : ChildItem
{
    public override Color2 Transform(Color2 color)
    {
        HslColor2 hsl = new HslColor2(color);
        double hue = hsl.Hue + 0.5;
        // This wraps the hue back into the 0 to 1 range, e.g. 0.7 + 0.5 = 1.2 becomes 0.2.
        if (hue > 1d) hue--;
        hsl.Hue = hue;
        return hsl.ToRgb();
    }

    public override ColorItem Clone() { return new ColorRoundingTransform(); }
}
