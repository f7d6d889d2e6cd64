using System.Drawing.Drawing2D;

using LanvoDex.General.Paper.Drawing;	

/// <summary>
/// Scales each color channel by a factor, clamped to the valid range.
/// </summary>
internal class ColorScaleEffect : ColorEffect
{
    /// <summary>
    /// constructor
    /// </summary>
    public ColorScaleEffect()
    { }

    /// <summary>
    /// constructor
    /// </summary>
    /// <param name="e"></param>
    public ColorScaleEffect(ScaleOptions e)
    {
        euc(e);
    }

    /// <summary>
    /// adjust the input color
    /// </summary>
    /// <param name="input"></param>
    /// <returns>the color adjusted</returns>
    public override Point2D __n4e07408562bedb8b60ce05c1(Point2D input)
    {
        int r = AdjustChannel(input.agld());
        int g = AdjustChannel(input.agle());
        int b = AdjustChannel(input.aglf());
        return new Point2D(input.aglc(), r, g, b);
    }

    private int AdjustChannel(int v)
    {
        double scale = MathUtil2.aajy(v);
        scale *= eub().adee();
        scale = ColorHelper.adpl(scale, 0, 1);
        return MathUtil2.aajy(scale);
    }

    protected override ColorEffect __n4e07408562bedb8b60ce05c1()
    {
        return new ColorScaleEffect();
    }
}
