/*
 * Draws text as outlined glyph paths, repeated step by step along a diagonal offset, and measures
 * such text. SetFill must run first, because it supplies the fill (a solid color or a caller's
 * brush), the pen color and width, and the offsets that set the number of steps. Each step strokes
 * and then fills a new path. The MeasureText overloads get the path's extent from PathHitTester
 * and pad it by the pen width converted through the canvas.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class OutlinedTextPainter : TextBase
{
	protected Color fillColor;

	protected Color penColor;

	protected int penWidth;

	protected int offsetX;

	protected int offsetY;

	/// <summary>
	/// This brush is never disposed here, so it stays owned by the caller of SetFill.
	/// </summary>
	protected Brush fillBrush;

	/// <summary>
	/// The most recent SetFill decides whether fillColor or fillBrush is used.
	/// </summary>
	protected bool useSolidBrush;

	public OutlinedTextPainter()
	{
		// The offsets start at 0, so DrawText draws nothing until SetFill gives both offsets
		// non-zero values.
		this.penWidth = 2;
		this.fillBrush = null;
		this.useSolidBrush = true;
	}

	public void SetFill(Color fill, Color pen, int width, int dx, int dy)
	{
		this.fillColor = fill;
		this.useSolidBrush = true;
		this.penColor = pen;
		this.penWidth = width;
		this.offsetX = dx;
		this.offsetY = dy;
	}

	public void SetFill(Brush fill, Color pen, int width, int dx, int dy)
	{
		this.fillBrush = fill;
		this.useSolidBrush = false;
		this.penColor = pen;
		this.penWidth = width;
		this.offsetX = dx;
		this.offsetY = dy;
	}

	public bool DrawText(Canvas context, FontFamily fontFamily, FontStyle style, int emSize, string text, Point origin, StringFormat format)
	{
		// The step count is the smaller offset magnitude, so a zero in either axis skips drawing
		// but still returns true. With dx = 4 and dy = -6 there are 4 steps, and step 2 is shifted
		// by 2 * -4 / 4 = -2 in x and 2 * 6 / 4 = 3 in y.
		int steps = Math.Min(Math.Abs(this.offsetX), Math.Abs(this.offsetY));
		for (int step = 0; step < steps; step++)
		{
			GraphicsPath graphicsPath = new GraphicsPath();
			graphicsPath.AddString(text, fontFamily, (int)style, emSize, new Point(origin.X + step * -this.offsetX / steps, origin.Y + step * -this.offsetY / steps), format);
			// The path is stroked before it is filled, so the fill covers the inner half of the
			// outline. Each later step is drawn over the earlier ones.
			Pen pen = new Pen(this.penColor, (float)this.penWidth);
			pen.LineJoin = LineJoin.Round;
			context.__n5feceb66ffc86f38d952786c(pen, graphicsPath);
			if (this.useSolidBrush)
			{
				SolidBrush solidBrush = new SolidBrush(this.fillColor);
				context.__n5feceb66ffc86f38d952786c((Brush)solidBrush, graphicsPath);
				// Only the brush made in this loop is disposed; fillBrush is left untouched.
				solidBrush.Dispose();
			}
			else
			{
				context.__n5feceb66ffc86f38d952786c(this.fillBrush, graphicsPath);
			}
			pen.Dispose();
			graphicsPath.Dispose();
		}
		return true;
	}

	public bool DrawText(Canvas context, FontFamily fontFamily, FontStyle style, int emSize, string text, Rectangle layoutRect, StringFormat format)
	{
		// This follows the same stepping as the Point overload, but it moves the layout
		// rectangle's X and Y and keeps its size.
		int steps = Math.Min(Math.Abs(this.offsetX), Math.Abs(this.offsetY));
		for (int step = 0; step < steps; step++)
		{
			GraphicsPath graphicsPath = new GraphicsPath();
			graphicsPath.AddString(text, fontFamily, (int)style, emSize, new Rectangle(layoutRect.X + step * -this.offsetX / steps, layoutRect.Y + step * -this.offsetY / steps, layoutRect.Width, layoutRect.Height), format);
			Pen pen = new Pen(this.penColor, (float)this.penWidth);
			pen.LineJoin = LineJoin.Round;
			context.__n5feceb66ffc86f38d952786c(pen, graphicsPath);
			if (this.useSolidBrush)
			{
				SolidBrush solidBrush = new SolidBrush(this.fillColor);
				context.__n5feceb66ffc86f38d952786c((Brush)solidBrush, graphicsPath);
				solidBrush.Dispose();
			}
			else
			{
				context.__n5feceb66ffc86f38d952786c(this.fillBrush, graphicsPath);
			}
			pen.Dispose();
			graphicsPath.Dispose();
		}
		return true;
	}

	public bool MeasureText(Canvas context, FontFamily fontFamily, FontStyle style, int emSize, string text, Point origin, StringFormat format, ref float width, ref float height)
	{
		GraphicsPath path = new GraphicsPath();
		path.AddString(text, fontFamily, (int)style, emSize, origin, format);
		// The origin coordinates go in as starting values. A false result from TryHitTestPath
		// aborts the measurement.
		width = origin.X;
		height = origin.Y;
		if (!PathHitTester.TryHitTestPath(context, path, ref width, ref height))
		{
			return false;
		}
		float padding = 0f;
		float unused = 0f;
		// The pen width is converted as an x offset, and only that first result is added to both
		// width and height.
		if (!PathHitTester.ConvertOffset(context, (float)this.penWidth, 0f, ref padding, ref unused))
		{
			return false;
		}
		width += padding;
		height += padding;
		return true;
	}

	public bool MeasureText(Canvas context, FontFamily fontFamily, FontStyle style, int emSize, string text, Rectangle layoutRect, StringFormat format, ref float width, ref float height)
	{
		GraphicsPath path = new GraphicsPath();
		path.AddString(text, fontFamily, (int)style, emSize, layoutRect, format);
		// Unlike the Point overload, the starting values here are the layout size.
		width = layoutRect.Width;
		height = layoutRect.Height;
		if (!PathHitTester.TryHitTestPath(context, path, ref width, ref height))
		{
			return false;
		}
		float padding = 0f;
		float unused = 0f;
		if (!PathHitTester.ConvertOffset(context, (float)this.penWidth, 0f, ref padding, ref unused))
		{
			return false;
		}
		width += padding;
		height += padding;
		return true;
	}
}
