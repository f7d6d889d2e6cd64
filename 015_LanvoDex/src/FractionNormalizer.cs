/// <summary>
/// Shifts a color's hue by half a turn in HSL, treating hue as a 0–1 fraction; Create returns a new
/// instance.
/// </summary>
internal class FractionNormalizer : ColorAdjustmentFilter
{
    public override ColorValue Normalize(ColorValue color)
    {
        HslColor hsl = new HslColor(color);
        double hue = hsl.GetHue() + 0.5;
        // Wraps the sum back into range: hue 0.7 becomes 1.2, then 0.2. A sum of exactly 1.0 is
        // not wrapped.
        if (hue > 1.0)
        {
            hue -= 1.0;
        }
        hsl.SetHue(hue);
        return hsl.ToColor();
    }

    public override FilterBase Create()
    {
        return new FractionNormalizer();
    }
}
