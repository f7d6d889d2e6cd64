/// <summary>
/// Scales the saturation of a color by the effect value.
/// </summary>
internal class ScaleSaturationEffect : ColorEffectBase
{
    ///<inheritdoc/>
    public override ArgbColor Apply(ArgbColor A_0)
    {
        HslColor hsl = new HslColor(A_0);
        hsl.Saturation(hsl.Saturation() * Parameter().Value());
        return new ArgbColor(A_0.Alpha(), hsl.ToColor());
    }

    ///<inheritdoc/>
    protected override ColorEffectBase Clone()
    {
        return new ScaleSaturationEffect();
    }
}
