/// <summary>
/// Multiplies the color's value by the parameter's scale, then clamps the product into a new color.
/// </summary>
internal class ScaledValueOperation : EffectBase
{
    public override Color2 Apply(Color2 color)
    {
        return new Color2(ColorMath.Clamp(color.GetValue() * GetParameter().GetScale()), color);
    }

    protected override EffectBase CreateInstance()
    {
        return new ScaledValueOperation();
    }
}
