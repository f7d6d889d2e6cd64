/*
 * Replaces the HSV hue of a color with the operator's amount outright, changing only H before
 * converting back.
 */
using LanvoDex.Actions;
using System.Diagnostics.CodeAnalysis;

internal class HueOperator : ColorOperator
{
	public override Color Apply(Color color)
	{
		HsvColor hsv = new HsvColor(color);
		hsv.setH(getAmount().getValue());
		return new Color(color.getType(), hsv.toHsv());
	}

	protected override ColorOperator Clone()
	{
		return new HueOperator();
	}
}
