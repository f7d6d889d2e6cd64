/// <summary>
/// Apply raises alpha by the scale times 255, rounded (scale 0.2 adds 51), passing the original
/// color along; CreateInstance returns a new instance.
/// </summary>
internal class ScalingColorSpace : ColorFilter2
{
    public override ColorValue Apply(ColorValue color)
    {
        return new ColorValue(color.GetAlpha() + MathUtil.Round(255d * GetScale().ToDouble()), color);
    }

    protected override ColorFilter2 CreateInstance()
    {
        return new ScalingColorSpace();
    }

    public ScalingColorSpace()
    {
    }
}
