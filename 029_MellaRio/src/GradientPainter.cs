/*
 * Fills a bar rectangle with one solid colour picked from colour stops, according to where the
 * value probe.lmk() returns falls between the stop values. Each stop value is resolved through
 * BarRendererBase.__n5feceb66ffc86f38d952786c with probe, frame and scale. The public override
 * chooses the two-colour or three-colour path, and every path returns null instead of throwing.
 */
using System.Drawing;

internal class GradientPainter : BarRendererBase
{
	internal BorderList stops;

	internal StorageRouter scale;

	internal EvaluationContext2 probe;

	internal CellRange5 frame;

	public GradientPainter(BorderList stops, StorageRouter scale, EvaluationContext2 probe, CellRange5 frame)
	{
		this.stops = stops;
		this.scale = scale;
		this.probe = probe;
		this.frame = frame;
	}

	private BarLayer PaintTwoColorScale(RectangleF bounds, double[] values, Alignment2 alignment)
	{
		// The upper bound comes from stops.aymg() and the lower from stops.ayme(), matched with
		// colours aymj() and aymh().
		double maxValue = BarRendererBase.__n5feceb66ffc86f38d952786c(probe, stops.aymg(), frame, scale);
		double minValue = BarRendererBase.__n5feceb66ffc86f38d952786c(probe, stops.ayme(), frame, scale);
		double ratio = 0.0;
		try
		{
			// Equal stops would divide by zero, so the value snaps to the upper colour at or above
			// the stop and to the lower colour below it.
			if (maxValue == minValue)
			{
				ratio = probe.lmk() >= maxValue ? 1.0 : 0.0;
			}
			else
			{
				// Values outside the stops give a ratio below 0 or above 1, which would push channels
				// past 0..255, so the ratio is held to 0..1 and the colour stays at the nearer stop.
				ratio = (float)((probe.lmk() - minValue) / (maxValue - minValue));
				ratio = System.Math.Min(1.0, System.Math.Max(0.0, ratio));
			}
			Color maxColor = stops.aymj();
			Color minColor = stops.aymh();
			// Linear blend per channel: lower R 0, upper R 200 and ratio 0.25 give 0 + 200 × 0.25
			// = 50; alpha is always 255.
			int red = (int)((maxColor.R - minColor.R) * ratio + minColor.R);
			int green = (int)((maxColor.G - minColor.G) * ratio + minColor.G);
			int blue = (int)((maxColor.B - minColor.B) * ratio + minColor.B);
			Color color = Color.FromArgb(255, red, green, blue);
			BarLayer layer = new BarLayer();
			BarShape shape = new BarShape(bounds);
			shape.__nad48ff99415b2f007dc35b7e(new SolidFill(ColorHelper.__ne7f6c011776e8db7cd330b54(color)));
			((IElementContainer)layer).__n7b1a278f5abe8e9da907fc9c(shape);
			return layer;
		}
		catch
		{
			return null;
		}
	}

	private BarLayer PaintThreeColorScale(RectangleF bounds, double[] values, Alignment2 alignment)
	{
		double upperValue = BarRendererBase.__n5feceb66ffc86f38d952786c(probe, stops.aymg(), frame, scale);
		double lowerValue = BarRendererBase.__n5feceb66ffc86f38d952786c(probe, stops.ayme(), frame, scale);
		double midValue = BarRendererBase.__n5feceb66ffc86f38d952786c(probe, stops.aymf(), frame, scale);
		double ratio = 0.0;
		try
		{
			Color upperColor = stops.aymj();
			Color lowerColor = stops.aymh();
			// The mid stop splits the scale in two: with stops 0, 50 and 100, a value of 75 blends
			// the mid and upper colours at ratio 0.5, while 25 blends the lower and mid colours at
			// 0.5.
			if (probe.lmk() >= midValue)
			{
				lowerValue = midValue;
				lowerColor = stops.aymi();
			}
			else
			{
				upperValue = midValue;
				upperColor = stops.aymi();
			}
			// A segment of zero width has no span to divide by, so the value lands on its middle,
			// top or bottom colour.
			if (upperValue != lowerValue)
			{
				ratio = (float)((probe.lmk() - lowerValue) / (upperValue - lowerValue));
				ratio = System.Math.Min(1.0, System.Math.Max(0.0, ratio));
			}
			else if (probe.lmk() == upperValue)
			{
				ratio = 0.5;
			}
			else if (probe.lmk() > upperValue)
			{
				ratio = 1.0;
			}
			else
			{
				ratio = 0.0;
			}
			int red = (int)((upperColor.R - lowerColor.R) * ratio + lowerColor.R);
			int green = (int)((upperColor.G - lowerColor.G) * ratio + lowerColor.G);
			int blue = (int)((upperColor.B - lowerColor.B) * ratio + lowerColor.B);
			Color color = Color.FromArgb(255, red, green, blue);
			BarLayer layer = new BarLayer();
			BarShape shape = new BarShape(bounds);
			shape.__nad48ff99415b2f007dc35b7e(new SolidFill(ColorHelper.__ne7f6c011776e8db7cd330b54(color)));
			((IElementContainer)layer).__n7b1a278f5abe8e9da907fc9c(shape);
			return layer;
		}
		catch
		{
			return null;
		}
	}

	public override BarLayer __n5feceb66ffc86f38d952786c(RectangleF A_0, double[] A_1, Alignment2 A_2)
	{
		try
		{
			// When aymd() is false the two-colour scale is used.
			if (!stops.aymd())
			{
				return PaintTwoColorScale(A_0, A_1, A_2);
			}
			return PaintThreeColorScale(A_0, A_1, A_2);
		}
		catch
		{
			return null;
		}
	}

	public override bool __n5feceb66ffc86f38d952786c()
	{
		return true;
	}
}
