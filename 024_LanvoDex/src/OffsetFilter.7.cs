/// <summary>
/// Copies the pixel into a ColorBuilder, offsets its components by the parameter, and builds a new
/// color from only the original color space and those components.
/// </summary>
internal class OffsetFilter : PixelFilter
{
    public override PixelColor Apply(PixelColor A_0)
    {
        ColorBuilder builder = new ColorBuilder(A_0);
        builder.Offset(this.GetParameter().GetValue());
        return new PixelColor(A_0.GetColorSpace(), builder.GetComponents());
    }

    protected override PixelFilter CreateInstance()
    {
        return new OffsetFilter();
    }
}
