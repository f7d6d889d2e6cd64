/// <summary>
/// Shifts a color's hue by the effect parameter: the color goes through HslPixel, the parameter is
/// added to its current hue, and the original alpha is kept.
/// </summary>
internal class Offset : ColorEffect
{
    #region 基础方法

    public override ArgbColor Transform(ArgbColor A_0)
    {
        HslPixel HSV = new HslPixel(A_0);
        HSV.SetHue(HSV.GetHue() + GetParameter().GetValue());

        return new ArgbColor(A_0.GetAlpha(), HSV.ToColor());
    }

    protected override ColorEffect Clone()
    {
        return new Offset();
    }
    #endregion
}
