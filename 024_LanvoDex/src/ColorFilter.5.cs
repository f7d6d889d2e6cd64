/// <summary>
/// Replaces each pixel's blue channel with 255 times the filter parameter's value, keeping red,
/// green and alpha unchanged.
/// </summary>
internal class ColorFilter : PixelFilter
{
    public override Color Transform(Color color)
    {
        // A parameter value of 1 gives blue 255, and 0 gives blue 0.
        return new Color(color.GetRed(), color.GetGreen(), ByteMath.ToByte(255d * GetParameter().GetValue()), color.GetAlpha());
    }

    protected override PixelFilter CreateClone()
    {
        return new ColorFilter();
    }
}
