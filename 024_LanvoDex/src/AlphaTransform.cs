/// <summary>
/// Returns the color with red, green and blue unchanged and alpha raised by 255 times the amount
/// fraction, so 0.2 adds 51.
/// </summary>
internal class AlphaTransform : ColorTransform
{
    public override ColorValue2 Apply(ColorValue2 color)
    {
        return new ColorValue2(color.GetRed(), color.GetGreen(), color.GetBlue(), color.GetAlpha() + MathUtil.Round(255.0 * this.GetAmount().ToFraction()));
    }

    protected override ColorTransform CreateInstance()
    {
        return new AlphaTransform();
    }
}
