/*
 * Multiplies each of a color's three components, read as H, S and B, by the operator's amount on a
 * unit scale, and keeps the color's type.
 */
using LanvoDex.Actions;
using System.Diagnostics.CodeAnalysis;

internal class ScaleOperator : ColorOperator
{
	public ScaleOperator()
	{
	}

	public ScaleOperator(ColorSettings settings)
	{
		setSettings(settings);
	}

	public override Color Apply(Color color)
	{
		int first = convertToColorValue(color.getH());
		int second = convertToColorValue(color.getS());
		int third = convertToColorValue(color.getB());
		return new Color(color.getType(), first, second, third);
	}

	private int convertToColorValue(int component)
	{
		double num = ColorScale.toUnit(component);
		num *= getAmount().getValue();
		// The result is clamped to 0–1 before fromUnit. For example, a unit value of 0.6 times an
		// amount of 2 gives 1.2, which becomes 1.0.
		return ColorScale.fromUnit(MathUtil.clamp(num, 0.0, 1.0));
	}

	protected override ColorOperator Clone()
	{
		return new ScaleOperator();
	}
}
