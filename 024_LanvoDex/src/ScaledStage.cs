/*
 * Scales each color's HSL level by the filter amount's factor, reattaching the input's original
 * alpha.
 */
using System.Windows.Forms;
using System.Drawing.Imaging;

internal class ScaledStage : AmountFilter
{
	public override ArgbColor Process(ArgbColor A_0)
	{
		var detailedTransform = new HslColor(A_0);
		// The level is multiplied by the factor, so a factor of 2 doubles it and 0.5 halves it.
		detailedTransform.SetLevel(detailedTransform.GetLevel() * GetAmount().GetFactor());
		return new ArgbColor(A_0.GetAlpha(), detailedTransform.ToColor());
	}
	protected override AmountFilter Duplicate()
	{
		return new ScaledStage();
	}
}
