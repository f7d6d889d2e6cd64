/// <summary>
/// Adds the filter's opacity, multiplied by 255, to a color's alpha while keeping its red, green
/// and blue.
/// </summary>
internal class OpacityColorFilter : ColorFilter
{
    public override Color ApplyOpacity(Color A_0)
    {
        return new Color(A_0.GetRed(), A_0.GetGreen(), A_0.GetBlue(), A_0.GetAlpha() + AngleMath.Round(255.0 * GetOpacity().GetValue()));
    }

    protected override ColorFilter CreateEmpty()
    {
        return new OpacityColorFilter();
    }
}
