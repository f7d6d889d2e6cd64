/// <summary>
/// Turns a colour's hue half a turn in HSL: 0.5 is added and results past 1 wrap, so hue 0.7
/// becomes 1.2, then 0.2.
/// </summary>
internal class RoundingFilter : FilterBase
{
    #region Override methods

    public override Color2 Apply(Color2 color)
    {
        HslColor hsl = new HslColor(color);
        double   hue = hsl.Hue + 0.5;

        if (hue > 1d)
            hue--;

        hsl.Hue = hue;
        return hsl.ToRgb();
    }

    public override ColorModifier CreateInstance()
    {
        return new RoundingFilter();
    }

    #endregion
}
