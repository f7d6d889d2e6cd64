/*
 * Keeps alpha, red and green, and scales blue by GetThickness().afcg() with rounding: blue 200 at
 * factor 0.5 gives 100.
 */
using LanvoDex.General.Paper.Drawing.Rendering;

internal class ScaleWidthTransform : ThickPathBase
{
    public override ArgbColor __n4e07408562bedb8b60ce05c1(ArgbColor A_0)
    {
        return new ArgbColor(A_0.Alpha, A_0.Red, A_0.Green, MathUtil.RoundToInt(A_0.Blue * this.GetThickness().afcg()));
    }

    protected override ThickPathBase __n4e07408562bedb8b60ce05c1()
    {
        return new ScaleWidthTransform();
    }
}
