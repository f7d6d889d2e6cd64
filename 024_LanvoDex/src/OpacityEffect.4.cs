/// <summary>
/// Adds the effect amount, scaled by 255 and passed through ColorMath.ToByte, to the blue channel,
/// leaving alpha, red and green as they were.
/// </summary>
internal class OpacityEffect : ImageEffect
{
    public override PenColor Apply(PenColor color)
    {
        return new PenColor(color.GetAlpha(), color.GetRed(), color.GetGreen(), color.GetBlue() + ColorMath.ToByte(255.0 * GetAmount().GetValue()));
    }

    protected override ImageEffect Create()
    {
        return new OpacityEffect();
    }
}
