/// <summary>
/// Converts a color by keeping its red, green and alpha and replacing blue with 255 times the
/// current level, rounded; CreateConverter supplies a fresh instance.
/// </summary>
internal class ColorConverter : ColorFilter
{
    public override Color Convert(Color color)
    {
        return new Color(color.GetRed(), color.GetGreen(), AngleMath.Round(255d * GetLevel().GetValue()), color.GetAlpha());
    }

    protected override ColorFilter CreateConverter()
    {
        return new ColorConverter();
    }

    public ColorConverter()
    {
    }
}
