/*
 * Returns a copy of the color with the same type, H and S, and with B raised by the operator's
 * amount times 255, rounded.
 */
using LanvoDex.Actions;
using System.Diagnostics.CodeAnalysis;

internal class BrightnessOperator : ColorOperator
{
	public override Color Apply(Color color)
	{
		return new Color(color.getType(), color.getH(), color.getS(), color.getB() + MathUtil.round(255.0 * getAmount().getValue()));
	}

	protected override ColorOperator Clone()
	{
		return new BrightnessOperator();
	}
}
