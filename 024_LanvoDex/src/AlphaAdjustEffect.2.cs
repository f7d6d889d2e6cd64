/// <summary>
/// Keeps a color's first three components and adds 255 times base.ije().ahma(), passed through
/// ColorMath.aieo, to the fourth; the clone method returns a fresh AlphaAdjustEffect.
/// </summary>
internal class AlphaAdjustEffect : EffectBase
{
    public override Color2 __n4e07408562bedb8b60ce05c1(Color2 color)
    {
        return new Color2(color.zyb(), color.zyc(), color.zyd(), color.zye() + ColorMath.aieo((double) byte.MaxValue * base.ije().ahma()));
    }

    protected override EffectBase __n4e07408562bedb8b60ce05c1()
    {
        return new AlphaAdjustEffect();
    }
}
