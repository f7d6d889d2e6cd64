/// <summary>
/// Shifts only the blue component by 255 times Parameter.Value, rounded to an integer, so 0.2 adds
/// 51; alpha, red and green pass through.
/// </summary>
internal class ColorScaleFilter : Brush
{
    public ColorScaleFilter()
    {
    }

    public override ArgbColor Apply(ArgbColor color)
    {
        return new ArgbColor(color.GetAlpha(), color.GetRed(), color.GetGreen(), color.GetBlue() + MathHelper.RoundToInt(255d * Parameter.Value));
    }

    protected override Brush Clone()
    {
        return new ColorScaleFilter();
    }
}
