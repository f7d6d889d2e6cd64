/// <summary>
/// Raises a color's alpha by the amount times 255, rounded, so an amount of 0.2 adds 51. The kind,
/// value and tint are kept.
/// </summary>
internal class TransparencyEffect : BoundsFilter
{
    public override Color2 Transform(Color2 color)
    {
        return new Color2(color.GetKind(), color.GetValue(),
            color.GetAlpha() + FloatConverter.RoundToInt(255d * this.GetAmount().ToDouble()), color.GetTint());
    }

    protected override BoundsFilter CreateInstance()
    {
        return new TransparencyEffect();
    }

    public TransparencyEffect()
    {
    }
}
