/// <summary>
/// Rotates hue half a turn in HSL, so 0.7 becomes 1.2 and wraps to 0.2, while 0.5 reaches exactly 1
/// and stays there.
/// </summary>
internal class RoundEffect : ColorMappingEffect
{
    public RoundEffect()
    {
    }

    public override ArgbColor Transform(ArgbColor color)
    {
        HslColor hsl = new HslColor(color);
        double hue = hsl.Hue + 0.5;
        if (hue > 1d)
        {
            hue--;
        }
        hsl.Hue = hue;
        return hsl.ToColor();
    }

    public override ColorMapping CreateCopy()
    {
        return new RoundEffect();
    }
}
