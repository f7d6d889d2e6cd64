/*
 * Raises a color's alpha by 255 times the effect's amount, rounded, and leaves red, green and blue
 * unchanged.
 */
using System.Windows.Forms;

internal class AlphaEffect : ColorEffect
{
	public override ArgbColor Apply(ArgbColor A_0)
	{
		// For example, alpha 100 with amount 0.2 gives 100 + 51 = 151.
		return new ArgbColor(A_0.GetAlpha() + MathHelper.Round(255.0 * this.GetAmount().GetValue()), A_0.GetRed(), A_0.GetGreen(), A_0.GetBlue());
	}

	protected override ColorEffect Clone()
	{
		return new AlphaEffect();
	}
}
