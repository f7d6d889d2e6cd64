/*
 * Adds the filter intensity, scaled to the 0–255 range, to a color's red channel and passes alpha,
 * green and blue through unchanged.
 */
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

internal class GreenBoostFilter : ColorFilter
{
    public override ArgbColor Apply(ArgbColor A_0)
    {
        // With intensity 0.2 the offset is Round(51.0) = 51, so a red value of 100 becomes 151.
        return new ArgbColor(A_0.Alpha(), A_0.Red() + MathHelper.Round(255.0 * this.Intensity().Value()), A_0.Green(), A_0.Blue());
    }

    protected override ColorFilter CreateNew()
    {
        
        return new GreenBoostFilter();
    }

    public GreenBoostFilter()
    {
    }
}
