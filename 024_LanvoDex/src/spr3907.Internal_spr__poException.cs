/*
 * Shifts a color's hue by adding the operator's amount to its current HSV hue, and keeps the
 * color's type.
 */
using LanvoDex.Actions;
using System.Diagnostics.CodeAnalysis;

internal class HueShiftOperator : ColorOperator
{
	public override Color Apply(Color color)
	{
		HsvColor hsv = new HsvColor(color);
		hsv.setH(hsv.getH() + getAmount().getValue());
		return new Color(color.getType(), hsv.toHsv());
	}

	protected override ColorOperator Clone()
	{
		return new HueShiftOperator();
	}
}
