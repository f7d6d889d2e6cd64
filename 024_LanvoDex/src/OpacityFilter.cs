/*
 * Multiplies a color's alpha by the filter amount and clamps the product to a byte.
 */
using LanvoDex.General.Paper.Css.Model;

internal class OpacityFilter : Filter
{
	public override ArgbColor Transform(ArgbColor color)
	{
		return new ArgbColor(AngleHelper.ClampToByte(color.GetAlpha() * GetAmount().GetValue()), color);
	}

	protected override Filter Clone()
	{
		return new OpacityFilter();
	}
}
