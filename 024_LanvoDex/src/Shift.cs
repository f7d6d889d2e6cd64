/// <summary>
/// Replaces a color's hue with the effect parameter, whatever the old hue was, through HslPixel,
/// and keeps the original alpha.
/// </summary>
internal class Shift : ColorEffect
{
    #region 基础方法

    public override ArgbColor Transform(ArgbColor A_0)
    {
        HslPixel HSV = new HslPixel(A_0);
        HSV.SetHue(GetParameter().GetValue());

        return new ArgbColor(A_0.GetAlpha(), HSV.ToColor());
    }

    protected override ColorEffect Clone()
    {
        return new Shift();
    }

    #endregion
}
