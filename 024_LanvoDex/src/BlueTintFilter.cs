/// <summary>
/// Tints a color toward blue by adding 255 times the filter strength, rounded, to the blue channel,
/// keeping red, green and alpha unchanged.
/// </summary>
internal class BlueTintFilter : ColorFilter
{
    public override RgbaColor Apply(RgbaColor A_0)
    {
        RgbaColor color = A_0;
        int num = color.GetRed();
        RgbaColor color2 = A_0;
        int num2 = color2.GetGreen();
        RgbaColor color3 = A_0;
        // Example: strength 0.2 adds 51, so blue 100 becomes 151.
        int num3 = color3.GetBlue() + ColorMath.Round(255.0 * GetStrength().GetValue());
        RgbaColor color4 = A_0;
        return new RgbaColor(num, num2, num3, color4.GetAlpha());
    }

    protected override ColorFilter Clone()
    {
        // No state from this instance is passed to the new filter.
        return new BlueTintFilter();
    }
}
