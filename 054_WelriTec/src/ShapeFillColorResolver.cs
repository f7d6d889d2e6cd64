/// <summary>
/// Returns the input colour unchanged unless both its type and index match two fixed codes. In that
/// case it derives a colour from fillColor, darkening it for mode 1, raising its luminance for mode
/// 2, and returning it unmodified for any other mode.
/// </summary>
internal class ShapeFillColorResolver
{
    internal static Color3 ResolveFillColor(Color3 color, Color3 fillColor)
    {
        if (color.GetColorType() != 239)
        {
            return color;
        }
        if (color.GetColorIndex() != 240)
        {
            return color;
        }
        Color3 baseColor = fillColor;
        switch (color.GetModifierMode())
        {
            case 1:
                {
                    double shade = color.GetModifierValue();
                    // Modifier value v becomes (255 - v)/255. With level 200 and v = 64, the
                    // factor is about 0.749, giving a level of 200 - 149.8, which rounds to 50. A
                    // v of 255 leaves the level unchanged.
                    shade = (255d - shade) / 255d;
                    ColorAdjuster adjuster = new ColorAdjuster(baseColor);
                    adjuster.SetLevel((float)AngleMath.Round(AngleMath.Clamp(adjuster.GetLevel() - adjuster.GetLevel() * shade, 0d, 255d)));
                    return adjuster.ToColor();
                }
            case 2:
                {
                    double tint = color.GetModifierValue();
                    tint = (255d - tint) / 255d;
                    ColorMetrics metrics = new ColorMetrics(baseColor.ToArgb());
                    // Luminance moves toward 1 by the tint fraction. For L = 0.4 and v = 128, the
                    // result is about 0.4 + 0.6 × 0.498 ≈ 0.699.
                    metrics.SetLuminance(metrics.GetLuminance() + (1d - metrics.GetLuminance()) * tint);
                    return metrics.ToColor();
                }
            default:
                return baseColor;
        }
    }
}
