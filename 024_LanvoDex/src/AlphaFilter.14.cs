/*
 * Adds the settings amount, scaled by 255, to a color's green channel; alpha, red and blue pass
 * through.
 */
using System.Drawing.Printing;

internal class AlphaFilter : AdjustmentFilter
{
    public override FilterColor Apply(FilterColor A_0)
    {
        // An amount of 1.0 adds 255 to green.
        return new FilterColor(A_0.GetAlpha(), A_0.GetRed(), A_0.GetGreen() + MathUtil.Round(255.0 * GetSettings().GetAmount()), A_0.GetBlue());
    }
    protected override AdjustmentFilter Clone()
    {
        return new AlphaFilter();
    }
    public AlphaFilter()
    {
    }
}
