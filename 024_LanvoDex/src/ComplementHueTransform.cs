/// <summary>
/// Turns the hue half a turn in HSL and converts back to ARGB. For example, hue 0.7 becomes 1.2 and
/// wraps to 0.2, while exactly 1.0 stays 1.0.
/// </summary>
internal class ComplementHueTransform : ColorAdjustment
{
    public override ArgbColor Transform(ArgbColor color)
    {
        HslColor hsl = new HslColor(color);
        double hue = hsl.Hue + 0.5;
        while (hue > 1.0)
        {
            hue -= 1.0;
        }
        hsl.Hue = hue;
        return hsl.ToArgb();
    }

    public override ColorOperation CreateCopy()
    {
        return new ComplementHueTransform();
    }
}
