/// <summary>
/// Converts a color to HSL, adds 0.5 to its hue (wrapping past 1), and converts back to ARGB.
/// </summary>
internal class FractionNormalizer : ColorEffect
{
    public override ArgbColor Normalize(ArgbColor color)
    {
        HslColor hsl = new HslColor(color);
        double hue = hsl.GetHue() + 0.5;
        // Wraps the hue back into range: for example, 0.75 becomes 1.25, then 0.25.
        if (hue > 1)
        {
            hue--;
        }
        hsl.SetHue(hue);
        return hsl.ToArgb();
    }

    public override Effect CreateInstance()
    {
        return new FractionNormalizer();
    }
}
