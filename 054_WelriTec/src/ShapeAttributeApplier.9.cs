/*
 * Parses the width string, turns it into a non-negative ratio, scales it by the shape's coordinate
 * width and stores the result; unrecognised forms leave the shape unchanged.
 */
using WelriTec.Fields.Shape;

internal partial class ShapeAttributeApplier
{
	private static void WriteShapeWidth(ShapeBase shape, string value)
	{
		PositionValue position = new PositionValue(value);
		double ratio;
		if (position.hue())
		{
			// The first form is divided by 100, so 50 gives 0.5.
			ratio = position.hul() / 100.0;
		}
		else if (position.hud())
		{
			ratio = UnitConverter.efn(position.hum());
		}
		else
		{
			return;
		}
		if (ratio < 0.0)
		{
			ratio = 0.0;
		}
		int width = AngleMath.aajc(ratio * shape.CoordSizeWidth);
		shape.__n5feceb66ffc86f38d952786c(327, width);
	}
}
