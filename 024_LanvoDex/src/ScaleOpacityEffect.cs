/// <summary>
/// Wraps the color in a BoundsAdjuster, multiplies its aiet() value by base.ije().ahma(), and
/// returns the color's first component paired with the adjusted aieu() value.
/// </summary>
internal class ScaleOpacityEffect : EffectBase
{
    public override Color2 __n4e07408562bedb8b60ce05c1(Color2 color)
    {
        BoundsAdjuster adjuster = new BoundsAdjuster(color);
        adjuster.aieu(adjuster.aiet() * base.ije().ahma());
        return new Color2(color.zyb(), adjuster.aieu());
    }

    protected override EffectBase __n4e07408562bedb8b60ce05c1()
    {
        return new ScaleOpacityEffect();
    }
}
