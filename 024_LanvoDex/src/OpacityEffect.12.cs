/// <summary>
/// Derives a ColorStop from the input color and 255 scaled by iar().afav(), and creates new
/// OpacityEffect instances.
/// </summary>
class OpacityEffect : EffectBase
{
    public override ColorStop __n4e07408562bedb8b60ce05c1(ColorStop color)
    {
        return new ColorStop(ColorMath.aftg((double)byte.MaxValue * iar().afav()), color);
    }
    protected override EffectBase __n4e07408562bedb8b60ce05c1()
    {
        return new OpacityEffect();
    }
    public OpacityEffect()
    {
    }
}
