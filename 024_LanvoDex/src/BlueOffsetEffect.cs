/// <summary>
/// Adds the amount times 255, rounded, to the blue channel (0.2 adds 51), leaving alpha, red and
/// green unchanged.
/// </summary>
internal class BlueOffsetEffect : Effect
{
    public override Color Apply(Color color)
    {
        return new Color(color.GetAlpha(), color.GetRed(), color.GetGreen(), color.GetBlue() + MathHelper.Round(255d * GetAmount().GetValue()));
    }

    protected override Effect Clone()
    {
        return new BlueOffsetEffect();
    }
}
