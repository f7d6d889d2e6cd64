/// <summary>
/// Lightens or darkens the red, green and blue channels by the settings amount and keeps alpha as
/// is. AdjustComponent does the work on each channel in unit range through ColorMath.
/// </summary>
internal class LightnessTransform : ColorTransform
{
    public LightnessTransform()
    {
    }

    public LightnessTransform(ColorSettings settings)
    {
        SetSettings(settings);
    }

    public override Color Transform(Color color)
    {
        int red = AdjustComponent(color.GetRed());
        int green = AdjustComponent(color.GetGreen());
        int blue = AdjustComponent(color.GetBlue());
        return new Color(color.GetAlpha(), red, green, blue);
    }

    private int AdjustComponent(int component)
    {
        double value = ColorMath.ToUnit(component);
        double amount = GetSettings().GetAmount();
        // A positive amount blends the channel toward 1.0, so 0.2 at amount 0.5 becomes 0.6. Zero
        // or a negative amount scales it toward 0.0, so 0.2 at -0.5 becomes 0.1.
        if (amount > 0.0)
        {
            value = value * amount + (1.0 - amount);
        }
        else
        {
            value *= 1.0 + amount;
        }
        return ColorMath.FromUnit(value);
    }

    protected override ColorTransform Clone()
    {
        return new LightnessTransform();
    }
}
