/// <summary>
/// Returns a copy of the pixel with its alpha raised by the parameter times 255, rounded; a
/// parameter of 0.2 adds 51.
/// </summary>
internal class AlphaFilter : PixelFilter
{
    public override PixelColor Apply(PixelColor A_0)
    {
        return new PixelColor(A_0.GetColorSpace(), A_0.GetComponents(), A_0.GetAlpha() + MathUtil.Round(255.0 * this.GetParameter().GetValue()), A_0.GetPattern());
    }

    protected override PixelFilter CreateInstance()
    {
        return new AlphaFilter();
    }
}
