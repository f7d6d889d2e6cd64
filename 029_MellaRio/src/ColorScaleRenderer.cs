/*
 * Fills a cell's rectangle with one solid color blended between threshold colors by where the
 * cell's value falls. CreateShapes picks the two-color path when the style has no custom styles
 * and the three-color path otherwise. Each path resolves its thresholds through ResolveValue,
 * turns the cell's value into a 0-1 ratio, and blends the RGB channels linearly. The result is a
 * group holding one filled rectangle, or null if anything throws.
 */
using System.Drawing;

internal class ColorScaleRenderer : CellContent
{
	internal CellStyle4 style;

	internal StorageProxy2 storage;

	internal Cell cell;

	internal RangeBounds bounds;

	public ColorScaleRenderer(CellStyle4 style, StorageProxy2 storage, Cell cell, RangeBounds bounds)
	{
		this.style = style;
		this.storage = storage;
		this.cell = cell;
		this.bounds = bounds;
	}

	private ShapeGroup RenderTwoColor(RectangleF rect, double[] values, ItemKind kind)
	{
		// TotalStyle gives the upper threshold and NormalStyle the lower one; these run before the
		// try, so a failure here reaches CreateShapes, which returns null.
		double maximum = (double)ResolveValue(cell, style.TotalStyle, bounds, storage);
		double minimum = (double)ResolveValue(cell, style.NormalStyle, bounds, storage);
		double ratio = 0.0;
		try
		{
			if (maximum == minimum)
			{
				// Equal thresholds leave no range to divide by, so a value at or above them takes
				// the high color and anything lower takes the low color.
				ratio = cell.ToDouble() >= maximum ? 1.0 : 0.0;
			}
			else
			{
				// The ratio is clamped, so a value outside the thresholds takes the end color; e.g.
				// min 0, max 10, value 15 gives 1.0 and channel values stay within 0-255.
				ratio = (float)((cell.ToDouble() - minimum) / (maximum - minimum));
				ratio = ratio < 0.0 ? 0.0 : (ratio > 1.0 ? 1.0 : ratio);
			}
			Color high = style.BorderColor;
			Color low = style.ForeColor;
			// Linear blend per channel, e.g. low R 0, high R 200 and ratio 0.25 give 50; the int
			// cast truncates fractions.
			int red = (int)((high.R - low.R) * ratio + low.R);
			int green = (int)((high.G - low.G) * ratio + low.G);
			int blue = (int)((high.B - low.B) * ratio + low.B);
			Color fill = Color.FromArgb(255, red, green, blue);
			ShapeGroup group = new ShapeGroup();
			ClipPath path = ClipPath.CreateRectangle(rect);
			path.SetBrush(new ColorBrush(ColorConverter.FromColor(fill)));
			group.Add(path);
			return group;
		}
		catch
		{
			return null;
		}
	}

	private ShapeGroup RenderThreeColor(RectangleF rect, double[] values, ItemKind kind)
	{
		double maximum = (double)ResolveValue(cell, style.TotalStyle, bounds, storage);
		double minimum = (double)ResolveValue(cell, style.NormalStyle, bounds, storage);
		double midpoint = (double)ResolveValue(cell, style.HeaderStyle, bounds, storage);
		double ratio = 0.0;
		try
		{
			Color high = style.BorderColor;
			Color low = style.ForeColor;
			// BackColor is the midpoint color: values at or above the midpoint blend BackColor to
			// BorderColor, values below blend ForeColor to BackColor.
			if (cell.ToDouble() >= midpoint)
			{
				minimum = midpoint;
				low = style.BackColor;
			}
			else
			{
				maximum = midpoint;
				high = style.BackColor;
			}
			if (maximum != minimum)
			{
				ratio = (float)((cell.ToDouble() - minimum) / (maximum - minimum));
				ratio = ratio < 0.0 ? 0.0 : (ratio > 1.0 ? 1.0 : ratio);
			}
			else if (cell.ToDouble() == maximum)
			{
				// A zero-width half with the value exactly on it gets the even mix of its two
				// colors.
				ratio = 0.5;
			}
			else if (cell.ToDouble() > maximum)
			{
				ratio = 1.0;
			}
			else
			{
				ratio = 0.0;
			}
			int red = (int)((high.R - low.R) * ratio + low.R);
			int green = (int)((high.G - low.G) * ratio + low.G);
			int blue = (int)((high.B - low.B) * ratio + low.B);
			Color fill = Color.FromArgb(255, red, green, blue);
			ShapeGroup group = new ShapeGroup();
			ClipPath path = ClipPath.CreateRectangle(rect);
			path.SetBrush(new ColorBrush(ColorConverter.FromColor(fill)));
			group.Add(path);
			return group;
		}
		catch
		{
			return null;
		}
	}

	public override ShapeGroup CreateShapes(RectangleF rect, double[] values, ItemKind kind)
	{
		try
		{
			if (!style.HasCustomStyles())
			{
				return RenderTwoColor(rect, values, kind);
			}
			return RenderThreeColor(rect, values, kind);
		}
		catch
		{
			return null;
		}
	}

	public override bool HasContent()
	{
		return true;
	}
}
