/*
 * Multiplies a pixel's red channel by the filter's amount, clamped by MathHelper.Clamp, and passes
 * alpha, green and blue through unchanged.
 */
using System.Drawing.Imaging;

internal class BrightnessFilter : AmountFilter
{
    public override ArgbColor Apply(ArgbColor A_0)
    {
        return new ArgbColor(A_0.GetAlpha(), MathHelper.Clamp(A_0.GetRed() * this.GetAmount().GetValue()), A_0.GetGreen(), A_0.GetBlue());
    }

    protected override AmountFilter CreateCopy()
    {
        // Returns a new BrightnessFilter.
        return new BrightnessFilter();
    }
}
