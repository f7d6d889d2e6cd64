/*
 * Fills rectangles and builds brushes from a colour swatch. Solid swatches get a path brush from
 * the swatch's own factory, built over the rectangle. Other swatches get a SolidBrush of one
 * swatch colour, optionally scaled by a factor.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal struct BrushFactory2
{
	public static void PaintRectangle(Canvas context, RectangleF rect, ColorSwatch swatch)
	{
		// A swatch in mode None paints nothing.
		if (swatch.GetMode() == spr1082.None)
		{
			return;
		}
		// The brush is disposed as soon as the fill returns.
		using (Brush brush = CreateBrush(swatch, rect))
		{
			context.__n6b86b273ff34fce19d6b804e(brush, rect);
		}
	}

	public static Brush CreateBrush(ColorSwatch swatch, RectangleF rect)
	{
		return CreateBrushBounded(swatch, rect, false);
	}

	public static Brush CreateBrushBounded(ColorSwatch swatch, RectangleF rect, bool useAlternate)
	{
		Brush result = null;
		if (swatch.IsSolid())
		{
			GraphicsPath path = new GraphicsPath();
			path.AddRectangle(rect);
			result = swatch.GetBrushFactory().__n5feceb66ffc86f38d952786c(path, useAlternate, 1f);
		}
		else if (useAlternate)
		{
			// The alternate flag picks a different swatch colour for the plain brush.
			result = new SolidBrush(swatch.__nef2d127de37b942baad06145());
		}
		else
		{
			result = new SolidBrush(swatch.__n4e07408562bedb8b60ce05c1());
		}
		return result;
	}

	public static Brush CreateBrushScaled(ColorSwatch swatch, RectangleF rect, float factor)
	{
		Brush result = null;
		Color empty = Color.Empty;
		if (swatch.IsSolid())
		{
			GraphicsPath path = new GraphicsPath();
			path.AddRectangle(rect);
			result = swatch.GetBrushFactory().__n5feceb66ffc86f38d952786c(path, false, factor);
		}
		else
		{
			// Each RGB channel is multiplied by factor and truncated, and alpha becomes 255. For
			// example, factor 0.5 turns red 200 into 100.
			empty = Color.FromArgb((int)(ColorHelper.adjo(swatch.__n4e07408562bedb8b60ce05c1()) * factor), (int)(ColorHelper.adjp(swatch.__n4e07408562bedb8b60ce05c1()) * factor), (int)(ColorHelper.adjq(swatch.__n4e07408562bedb8b60ce05c1()) * factor));
			// When adjm holds for the base colour, the scaled colour is replaced by Color.Empty.
			if (ColorHelper.adjm(swatch.__n4e07408562bedb8b60ce05c1()))
			{
				empty = Color.Empty;
			}
			result = new SolidBrush(empty);
		}
		return result;
	}
}
