/*
 * Converts System.Drawing pens, brushes, string formats, line caps, joins, dash styles and
 * matrices into their PDF-library counterparts, and draws custom line caps and hatch-cell marker
 * lines on the canvas from GetCanvas. Pen and brush conversion also sets the canvas transparency
 * as a side effect. When HasStateTransparency reports stored state, the stored stroke alpha, fill
 * alpha and blend mode take precedence over the alpha read from the converted object.
 * DrawCustomCap brackets its translate and rotate between a canvas Save and Restore, so the
 * transform does not outlive the call.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.Actions;
using LanvoDex.Graphics;

internal partial class FontResolver : IDisposable
{
	internal string GetFontStyleName(FontStyle style)
	{
		// Underline is cleared first, so Bold|Underline reaches the Bold case. Any other leftover
		// bit, such as Strikeout, matches no case and falls through to the empty string.
		style &= ~FontStyle.Underline;
		switch (style)
		{
		case FontStyle.Bold:
			return PdfNamedAction.b("", 0x10);
		case FontStyle.Italic:
			return PdfNamedAction.b("", 0x10);
		case FontStyle.Bold | FontStyle.Italic:
			return PdfNamedAction.b("", 0x10);
		}
		return string.Empty;
	}

	private PdfBrush GetPenBrush(PdfPen pen)
	{
		// A pen without its own brush gets a new solid brush in its colour.
		PdfBrush pdfBrush = pen.Brush;
		if (pdfBrush == null)
		{
			pdfBrush = new PdfSolidBrush(pen.Color);
		}
		return pdfBrush;
	}

	private PdfPen CreatePen(PdfBrush brush, float width)
	{
		// The width is divided by 60, so a width of 120 yields a pen 2 units wide.
		return new PdfPen(brush, width / 60f);
	}

	private PdfStringFormat ToPdfStringFormat(StringFormat format)
	{
		PdfStringFormat pdfStringFormat = null;
		// A null format gives a null result rather than a default PdfStringFormat.
		if (format == null)
		{
			return pdfStringFormat;
		}
		// None of the values passed to these Trace calls feed into the returned format.
		GetCanvas().Trace(PdfNamedAction.b("", 0xB) + format.FormatFlags + PdfNamedAction.b("", 0xB) + (int)format.FormatFlags + PdfNamedAction.b("", 0xB));
		GetCanvas().Trace(PdfNamedAction.b("", 0xB) + format.Alignment);
		GetCanvas().Trace(PdfNamedAction.b("", 0xB) + format.LineAlignment);
		pdfStringFormat = new PdfStringFormat();
		pdfStringFormat.LineLimit = false;
		pdfStringFormat.Alignment = ToTextAlignment(format.Alignment);
		pdfStringFormat.LineAlignment = ToVerticalAlignment(format.LineAlignment);
		float firstTabOffset;
		format.GetTabStops(out firstTabOffset);
		pdfStringFormat.NoClip = true;
		// Only the DirectionRightToLeft flag sets RightToLeft; every other flag leaves it false.
		pdfStringFormat.RightToLeft = ((format.FormatFlags & StringFormatFlags.DirectionRightToLeft) != (StringFormatFlags)0);
		if (pdfStringFormat.NoClip)
		{
			pdfStringFormat.LineLimit = false;
		}
		pdfStringFormat.WordWrap = this.ToWordWrapType(format.FormatFlags);
		return pdfStringFormat;
	}

	private PdfWordWrapType ToWordWrapType(StringFormatFlags flags)
	{
		// NoWrap is the only flag that turns wrapping off; any other combination wraps at word
		// boundaries.
		if ((flags & StringFormatFlags.NoWrap) != (StringFormatFlags)0)
		{
			return PdfWordWrapType.None;
		}
		return PdfWordWrapType.Word;
	}

	/// <summary>
	/// Near maps to Top and Far to Bottom; an out-of-range value falls back to Middle, unlike
	/// ToTextAlignment, which falls back to Left.
	/// </summary>
	internal static PdfVerticalAlignment ToVerticalAlignment(StringAlignment alignment)
	{
		switch (alignment)
		{
		case StringAlignment.Near:
			return PdfVerticalAlignment.Top;
		case StringAlignment.Center:
			return PdfVerticalAlignment.Middle;
		case StringAlignment.Far:
			return PdfVerticalAlignment.Bottom;
		default:
			return PdfVerticalAlignment.Middle;
		}
	}

	internal static PdfTextAlignment ToTextAlignment(StringAlignment alignment)
	{
		switch (alignment)
		{
		case StringAlignment.Near:
			return PdfTextAlignment.Left;
		case StringAlignment.Center:
			return PdfTextAlignment.Center;
		case StringAlignment.Far:
			return PdfTextAlignment.Right;
		default:
			return PdfTextAlignment.Left;
		}
	}

	private PdfPen ToPdfPen(Pen pen)
	{
		return this.ConvertPen(pen, false);
	}

	/// <summary>
	/// The other ConvertPen overload builds the pen and reports its alpha. A zero alpha returns a
	/// plain white pen and leaves the canvas transparency as it was. Otherwise stroke and fill are
	/// both set to that alpha with Normal blending, unless stored state transparency overrides all
	/// three values.
	/// </summary>
	private PdfPen ConvertPen(Pen pen, bool compound)
	{
		float alpha;
		PdfPen pdfPen = this.ConvertPen(pen, out alpha, compound);
		if (alpha == 0f)
		{
			pdfPen = new PdfPen(PdfBrushes.White);
			return pdfPen;
		}
		if (!HasStateTransparency())
		{
			GetCanvas().SetTransparency(alpha, alpha, PdfBlendMode.Normal);
		}
		else
		{
			GetCanvas().SetTransparency(GetStrokeAlpha(), GetFillAlpha(), GetBlendMode());
		}
		return pdfPen;
	}

	private PdfBrush ToPdfBrush(Brush brush)
	{
		// Unlike ConvertPen, there is no zero-alpha branch here, so the converted brush is always
		// returned and transparency is always set.
		PdfBlendMode pdfBlendMode = PdfBlendMode.Normal;
		float alpha;
		PdfBrush pdfBrush = this.ConvertBrush(brush, out alpha);
		if (!HasStateTransparency())
		{
			GetCanvas().SetTransparency(alpha, alpha, pdfBlendMode);
		}
		else
		{
			GetCanvas().SetTransparency(GetStrokeAlpha(), GetFillAlpha(), GetBlendMode());
		}
		return pdfBrush;
	}

	private void Noop()
	{
	}

	private void MarkDisposed()
	{
		this.isDisposed = true;
	}

	private void DrawCustomCap(Pen pen, PointF[] linePoints, PointF[] capPoints, bool isStart)
	{
		// A null cap array draws nothing and leaves the canvas untouched.
		if (capPoints == null)
		{
			return;
		}
		PdfGraphicsState pdfGraphicsState = GetCanvas().Save();
		PointF pointF = PointF.Empty;
		PointF pointF2 = PointF.Empty;
		// Needs at least two line points. pointF2 is the end point where the cap sits and pointF
		// is its neighbour, so the vector points from the end back into the line.
		if (isStart)
		{
			pointF = linePoints[1];
			pointF2 = linePoints[0];
		}
		else
		{
			pointF = linePoints[linePoints.Length - 2];
			pointF2 = linePoints[linePoints.Length - 1];
		}
		float num = pointF.X - pointF2.X;
		float num2 = pointF.Y - pointF2.Y;
		float num3 = (float)Math.Sqrt((double)(num * num + num2 * num2));
		float num5 = num2 / num;
		// Atan gives only -90 to 90 degrees, so pi is added when dx is negative to recover the
		// full direction. For a neighbour at (0,0) and an end at (10,0), dx is -10, the angle
		// becomes pi, and the rotation is 180 + 90 = 270 degrees.
		float num6 = (float)Math.Atan((double)num5);
		float num7 = num / num3;
		if (num7 < 0f)
		{
			num6 += 3.1415927f;
		}
		GetCanvas().TranslateTransform(pointF2.X, pointF2.Y);
		GetCanvas().RotateTransform((float)((double)num6 * 180.0 / 3.1415926535897931) + 90f);
		PointF[] array = new PointF[capPoints.Length];
		GraphicsPath graphicsPath = new GraphicsPath();
		// Cap X coordinates scale by half the pen width and Y by the full width; a width of 4
		// multiplies X by 2 and Y by 4.
		float num8 = pen.Width / 2f;
		array[0].X = capPoints[0].X * (pen.Width - num8);
		array[0].Y = capPoints[0].Y * pen.Width;
		// Segments join consecutive cap points, so a single cap point gives an empty path.
		for (int i = 1; i < capPoints.Length; i++)
		{
			array[i].X = capPoints[i].X * (pen.Width - num8);
			array[i].Y = capPoints[i].Y * pen.Width;
			graphicsPath.AddLine(array[i - 1], array[i]);
		}
		// The caller's Pen object keeps this halved width after the method returns.
		pen.Width = num8;
		this.DrawGraphicsPath(pen, graphicsPath);
		GetCanvas().Restore(pdfGraphicsState);
	}

	/// <summary>
	/// Returns true when every point shares one X, or every point shares one Y, or each later
	/// segment's slope equals the first within float.Epsilon. For example, (0,0),(1,2),(2,4) has
	/// slopes 2 and 2 and returns true. With exactly two points that share neither coordinate, the
	/// slope loop never runs and the result stays false.
	/// </summary>
	private bool IsMonotonicPath(PointF[] points)
	{
		int num = points.Length;
		float x = points[0].X;
		bool result = false;
		for (int i = 1; i < num; i++)
		{
			// The result is reset on each pass, so a break leaves it false and only a loop that
			// finishes with matches leaves it true.
			result = false;
			if (x != points[i].X)
			{
				break;
			}
			result = true;
		}
		if (result)
		{
			return result;
		}
		float y = points[0].Y;
		for (int j = 1; j < num; j++)
		{
			result = false;
			if (y != points[j].Y)
			{
				break;
			}
			result = true;
		}
		if (result)
		{
			return result;
		}
		float dx = points[1].X - points[0].X;
		float dy = points[1].Y - points[0].Y;
		float firstSlope = dy / dx;
		for (int k = 2; k < num; k++)
		{
			dx = points[k].X - points[k - 1].X;
			dy = points[k].Y - points[k - 1].Y;
			float slope = dy / dx;
			result = false;
			// float.Epsilon is the smallest positive float, so in practice this requires the
			// slopes to be exactly equal.
			if (Math.Abs(firstSlope - slope) > float.Epsilon)
			{
				return result;
			}
			result = true;
		}
		return result;
	}

	internal static PdfLineCap ToLineCap(LineCap lineCap)
	{
		switch (lineCap)
		{
		case LineCap.Flat:
			return PdfLineCap.Flat;
		case LineCap.Square:
			return PdfLineCap.Square;
		case LineCap.Round:
			return PdfLineCap.Round;
		default:
			return PdfLineCap.Flat;
		}
	}

	/// <summary>
	/// MiterClipped has no distinct PDF join and becomes Miter, as does any unknown value.
	/// </summary>
	internal static PdfLineJoin ToLineJoin(LineJoin lineJoin)
	{
		switch (lineJoin)
		{
		case LineJoin.Miter:
			return PdfLineJoin.Miter;
		case LineJoin.Bevel:
			return PdfLineJoin.Bevel;
		case LineJoin.Round:
			return PdfLineJoin.Round;
		case LineJoin.MiterClipped:
			return PdfLineJoin.Miter;
		default:
			return PdfLineJoin.Miter;
		}
	}

	internal static PdfDashStyle ToDashStyle(DashStyle dashStyle)
	{
		switch (dashStyle)
		{
		case DashStyle.Solid:
			return PdfDashStyle.Solid;
		case DashStyle.Dash:
			return PdfDashStyle.Dash;
		case DashStyle.Dot:
			return PdfDashStyle.Dot;
		case DashStyle.DashDot:
			return PdfDashStyle.DashDot;
		case DashStyle.DashDotDot:
			return PdfDashStyle.DashDotDot;
		case DashStyle.Custom:
			return PdfDashStyle.Custom;
		default:
			return PdfDashStyle.Solid;
		}
	}

	/// <summary>
	/// Wraps the given matrix between two Y-axis flips, via a working copy, so it applies in a
	/// Y-inverted coordinate space.
	/// </summary>
	private static TransformMatrix2 CreateFlipMatrix(Matrix matrix)
	{
		TransformMatrix2 matrix3by = new TransformMatrix2();
		TransformMatrix2 matrix3by2 = new TransformMatrix2();
		matrix3by2.Multiply(matrix);
		matrix3by.Scale(1f, -1f);
		matrix3by.Multiply(matrix3by2);
		matrix3by.Scale(1f, -1f);
		return matrix3by;
	}

	private static TransformMatrix2 CreateScaledFlipMatrix(Matrix matrix, float scale)
	{
		TransformMatrix2 matrix3by = new TransformMatrix2();
		TransformMatrix2 matrix3by2 = new TransformMatrix2();
		matrix3by2.Multiply(matrix);
		// The first scale is (scale, -scale), so this adds a uniform scale before the flip
		// sandwich; a scale of 1 gives the same result as CreateFlipMatrix.
		matrix3by.Scale(scale, -scale);
		matrix3by.Multiply(matrix3by2);
		matrix3by.Scale(1f, -1f);
		return matrix3by;
	}

	/// <summary>
	/// Draws a vertical and a horizontal line through the cell centre.
	/// </summary>
	private static void DrawCrossMarker(PdfCanvas canvas, PdfPen pen, SizeF size)
	{
		float num = size.Width / 2f;
		float num2 = size.Height / 2f;
		canvas.DrawLine(pen, num, 0f, num, size.Height);
		canvas.DrawLine(pen, 0f, num2, size.Width, num2);
	}

	private static void DrawForwardSlashMarker(PdfCanvas canvas, PdfPen pen, SizeF size)
	{
		// Draws the diagonal from the top-right to the bottom-left corner, plus short segments
		// through the corners (0,0) and (W,H) that run parallel to it when the cell is square.
		canvas.DrawLine(pen, size.Width, 0f, 0f, size.Height);
		canvas.DrawLine(pen, -1f, 1f, 1f, -1f);
		canvas.DrawLine(pen, size.Width - 1f, size.Height + 1f, size.Width + 1f, size.Height - 1f);
	}

	private static void DrawBackSlashMarker(PdfCanvas canvas, PdfPen pen, SizeF size)
	{
		canvas.DrawLine(pen, 0f, 0f, size.Width, size.Height);
		canvas.DrawLine(pen, -1f, -1f, 1f, 1f);
		canvas.DrawLine(pen, size.Width - 1f, size.Height - 1f, size.Width + 1f, size.Height + 1f);
	}

	/// <summary>
	/// Draws three horizontal lines at y = 0, H/2 and H across the full width.
	/// </summary>
	private static void DrawHorizontalLinesMarker(PdfCanvas canvas, PdfPen pen, SizeF size)
	{
		float num = 0f;
		float num2 = size.Height / 2f;
		float height = size.Height;
		canvas.DrawLine(pen, 0f, num, size.Width, num);
		canvas.DrawLine(pen, 0f, num2, size.Width, num2);
		canvas.DrawLine(pen, 0f, height, size.Width, height);
	}

	private static void DrawVerticalLinesMarker(PdfCanvas canvas, PdfPen pen, SizeF size)
	{
		float num = 0f;
		float num2 = size.Height / 2f;
		float height = size.Height;
		canvas.DrawLine(pen, num, 0f, num, size.Height);
		canvas.DrawLine(pen, num2, 0f, num2, size.Height);
		canvas.DrawLine(pen, height, 0f, height, size.Height);
	}

	private static void DrawCrossHatchMarker(PdfCanvas canvas, PdfPen pen, SizeF size)
	{
		float num = size.Height / 2f;
		float num2 = size.Width / 2f;
		// All three long lines run in the top-left to bottom-right direction. The corner stubs
		// through (0,0) and (W,H) match that direction.
		canvas.DrawLine(pen, 0f, 0f, size.Width, size.Height);
		canvas.DrawLine(pen, 0f, num, num2, size.Height);
		canvas.DrawLine(pen, num2, 0f, size.Width, num);
		canvas.DrawLine(pen, -1f, -1f, 1f, 1f);
		canvas.DrawLine(pen, size.Width - 1f, size.Height - 1f, size.Width + 1f, size.Height + 1f);
	}

	private void DrawStarMarker(PdfCanvas canvas, PdfPen pen, SizeF size)
	{
		// The -0.5 translation is not undone here, so it remains on the canvas for whatever the
		// caller draws next.
		canvas.TranslateTransform(-0.5f, -0.5f);
		canvas.DrawLine(pen, new PointF(0f, 0f), new PointF(0.5f, 0.5f));
		canvas.DrawLine(pen, new PointF(0f, 1f), new PointF(1f, 0f));
		canvas.DrawLine(pen, new PointF(0f, 5f), new PointF(5f, 0f));
		canvas.DrawLine(pen, new PointF(0f, 4f), new PointF(5f, 9f));
		canvas.DrawLine(pen, new PointF(2.5f, 2.5f), new PointF(9f, 9f));
		canvas.DrawLine(pen, new PointF(4f, 0f), new PointF(6.5f, 2.5f));
		canvas.DrawLine(pen, new PointF((float)(6.5 - Math.Sqrt(0.125)), (float)(2.5 + Math.Sqrt(0.125))), new PointF(9f, 0f));
		canvas.DrawLine(pen, new PointF(6.5f, 6.5f), new PointF(9f, 4f));
		canvas.DrawLine(pen, new PointF(2.5f, 6.5f), new PointF(0.5f, 8.5f));
	}

	private static void DrawTriangleMarker(PdfCanvas canvas, PdfPen pen, SizeF size)
	{
		float num = size.Height / 2f;
		float num2 = size.Width / 2f;
		// Draws the top-right to bottom-left diagonal and two half-cell lines offset from it, all
		// parallel in a square cell, plus the same corner stubs as the forward-slash marker.
		canvas.DrawLine(pen, size.Width, 0f, 0f, size.Height);
		canvas.DrawLine(pen, 0f, num, num2, 0f);
		canvas.DrawLine(pen, num2, size.Height, size.Width, num);
		canvas.DrawLine(pen, -1f, 1f, 1f, -1f);
		canvas.DrawLine(pen, size.Width - 1f, size.Height + 1f, size.Width + 1f, size.Height - 1f);
	}

	private static void DrawQuarterMarker(PdfCanvas canvas, PdfPen pen, SizeF size)
	{
		float num2 = size.Width / 2f;
		float num3 = size.Height / 2f;
		// Draws a single line from the cell centre to the bottom-right corner.
		canvas.DrawLine(pen, num2, num3, size.Width, size.Height);
	}

	private static void DrawSquareMarker(PdfCanvas canvas, PdfPen pen, SizeF size)
	{
		float num = size.Width / 2f;
		float num2 = size.Height / 2f;
		// Draws the top, middle and bottom edges. A centre vertical line covers only the upper
		// half, and the two side edges cover only the lower half.
		canvas.DrawLine(pen, 0f, 0f, size.Width, 0f);
		canvas.DrawLine(pen, 0f, size.Height, size.Width, size.Height);
		canvas.DrawLine(pen, 0f, num2, size.Width, num2);
		canvas.DrawLine(pen, num, 0f, num, num2);
		canvas.DrawLine(pen, 0f, num2, 0f, size.Height);
		canvas.DrawLine(pen, size.Width, num2, size.Width, size.Height);
	}
}
