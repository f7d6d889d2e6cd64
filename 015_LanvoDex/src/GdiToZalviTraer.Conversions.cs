/*
 * Translates System.Drawing pens, brushes, colors, string formats, caps, joins, dash styles and
 * matrices into the PdfCanvas types, and draws arrow caps and small hatch tiles. ToPdfPen and
 * ToPdfBrush also set transparency on the canvas returned by GetCanvas as a side effect, so the
 * draw that uses their result should follow before anything else changes that state. DrawArrowCap
 * saves and restores the canvas state around its own transforms. The hatch helpers draw one tile
 * in tile coordinates, from 0 to the given size.
 */
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial class GdiToZalviTraer : IDisposable
{
	/// <summary>
	/// Returns an array the same length as the input, each entry built by the implicit Color to
	/// PdfRGBColor conversion; an empty input gives an empty array.
	/// </summary>
	internal static PdfRGBColor[] ToRgbColors(Color[] colors)
	{
		int num = colors.Length;
		PdfRGBColor[] array = new PdfRGBColor[num];
		for (int i = 0; i < num; i++)
		{
			Color color = colors[i];
			array[i] = color;
		}
		return array;
	}

	internal string ToFontStyleAction(FontStyle style)
	{
		// Clearing the Underline bit lets Bold|Underline match the Bold case; Regular or Underline
		// alone falls to default and yields an empty string, and so does any style with Strikeout
		// set, since that bit is kept.
		switch (style & ~FontStyle.Underline)
		{
		case FontStyle.Bold:
			return PdfNamedAction.b("雮讯赙轟钾钫", 1);
		case FontStyle.Italic:
			return PdfNamedAction.b("雮讯赙轟钾钫", 1);
		case FontStyle.Bold | FontStyle.Italic:
			return PdfNamedAction.b("雮讯赙轟钾钫", 1);
		default:
			return string.Empty;
		}
	}

	private PdfBrush GetBrushFromPen(PdfPen pen)
	{
		PdfBrush pdfBrush = pen.Brush;
		if (pdfBrush == null)
		{
			pdfBrush = new PdfSolidBrush(pen.Color);
		}
		return pdfBrush;
	}

	private PdfPen CreatePen(PdfBrush brush, float width)
	{
		// The GDI width is divided by 60, so a width of 120 becomes a PDF pen of width 2.
		return new PdfPen(brush, width / 60f);
	}

	private PdfStringFormat ToPdfStringFormat(StringFormat format)
	{
		PdfStringFormat result = null;
		// A null format gives a null result rather than a default PdfStringFormat.
		if (format != null)
		{
			// Before converting, text built from the flags (as name and as number), the alignment
			// and the line alignment is passed to the canvas bud method.
			GetCanvas().bud(string.Concat(new object[] { PdfNamedAction.b("", 11), format.FormatFlags, PdfNamedAction.b("", 11), (int)format.FormatFlags, PdfNamedAction.b("", 11) }));
			GetCanvas().bud(string.Concat((object)PdfNamedAction.b("", 11), (object)format.Alignment));
			GetCanvas().bud(string.Concat((object)PdfNamedAction.b("", 11), (object)format.LineAlignment));
			result = new PdfStringFormat();
			result.LineLimit = false;
			result.Alignment = ToTextAlignment(format.Alignment);
			result.LineAlignment = ToVerticalAlignment(format.LineAlignment);
			format.GetTabStops(out float _);
			result.NoClip = true;
			// Only the DirectionRightToLeft flag decides right-to-left layout; other flags are
			// read only by ToWordWrapType.
			result.RightToLeft = (format.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0;
			if (result.NoClip)
			{
				result.LineLimit = false;
			}
			result.WordWrap = ToWordWrapType(format.FormatFlags);
		}
		return result;
	}

	private PdfWordWrapType ToWordWrapType(StringFormatFlags flags)
	{
		PdfWordWrapType result = PdfWordWrapType.Word;
		// NoWrap turns wrapping off; every other flag combination keeps word wrapping.
		if ((flags & StringFormatFlags.NoWrap) != 0)
		{
			return PdfWordWrapType.None;
		}
		return result;
	}

	internal static PdfVerticalAlignment ToVerticalAlignment(StringAlignment alignment)
	{
		// GDI Near/Center/Far map to Top/Middle/Bottom; any value outside the enum is treated as
		// Middle.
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
		// Near maps to Left and Far to Right, so right-to-left handling rests on the RightToLeft
		// property; unknown values give Left.
		switch (alignment)
		{
		case StringAlignment.Center:
			return PdfTextAlignment.Center;
		case StringAlignment.Far:
			return PdfTextAlignment.Right;
		case StringAlignment.Near:
			return PdfTextAlignment.Left;
		default:
			return PdfTextAlignment.Left;
		}
	}

	private PdfPen ToPdfPen(Pen pen)
	{
		return ToPdfPen(pen, false);
	}

	private PdfPen ToPdfPen(Pen pen, bool flag)
	{
		PdfPen pdfPen = null;
		float alpha = 1f;
		// ConvertPen reports the pen's alpha through the out parameter, which decides the branch
		// below.
		pdfPen = ConvertPen(pen, out alpha, flag);
		// A fully transparent pen is swapped for a white pen and the canvas transparency is left
		// as it was.
		if (alpha == 0f)
		{
			pdfPen = new PdfPen(PdfBrushes.White);
		}
		else if (GetBuffered())
		{
			GetCanvas().SetTransparency(GetScaleX(), GetScaleY(), GetBlendMode());
		}
		else
		{
			// Otherwise the pen's alpha is passed for both transparency values with a Normal
			// blend.
			GetCanvas().SetTransparency(alpha, alpha, PdfBlendMode.Normal);
		}
		return pdfPen;
	}

	private PdfBrush ToPdfBrush(Brush brush)
	{
		PdfBlendMode blendMode = PdfBlendMode.Normal;
		float alpha = 1f;
		PdfBrush result = ConvertBrush(brush, out alpha);
		// Same transparency rule as ToPdfPen, but there is no zero-alpha replacement: a
		// transparent brush is returned as converted.
		if (GetBuffered())
		{
			GetCanvas().SetTransparency(GetScaleX(), GetScaleY(), GetBlendMode());
		}
		else
		{
			GetCanvas().SetTransparency(alpha, alpha, blendMode);
		}
		return result;
	}

	private void Reset()
	{
	}

	private void MarkDisposed()
	{
		isContainerOpen = true;
	}

	private void DrawArrowCap(Pen pen, PointF[] points, PointF[] capPoints, bool atStart)
	{
		if (capPoints != null)
		{
			PdfGraphicsState pdfGraphicsState = GetCanvas().Save();
			PointF pointF = PointF.Empty;
			PointF pointF2 = PointF.Empty;
			// The cap sits at the tip point, oriented along the segment from its neighbour:
			// points[1] to points[0] at the start, the last two points at the end; at least two
			// points are needed.
			if (atStart)
			{
				pointF = points[1];
				pointF2 = points[0];
			}
			else
			{
				pointF = points[points.Length - 2];
				pointF2 = points[points.Length - 1];
			}
			float dx = pointF.X - pointF2.X;
			float dy = pointF.Y - pointF2.Y;
			float length = (float)Math.Sqrt(dx * dx + dy * dy);
			float slope = dy / dx;
			// Atan only covers half a turn, so when dx is negative, pi is added. Example: tip
			// (0,0), neighbour (-3,0) gives dx -3, slope 0, angle pi, so the rotation is 180 + 90
			// = 270 degrees.
			float angle = (float)Math.Atan(slope);
			float direction = dx / length;
			if (direction < 0f)
			{
				angle += (float)Math.PI;
			}
			// The tip becomes the origin and the axes are rotated so cap points can be given in
			// the cap's own frame.
			GetCanvas().TranslateTransform(pointF2.X, pointF2.Y);
			GetCanvas().RotateTransform((float)((double)angle * 180.0 / Math.PI) + 90f);
			PointF[] array = new PointF[capPoints.Length];
			GraphicsPath graphicsPath = new GraphicsPath();
			float halfWidth = pen.Width / 2f;
			// X is scaled by half the pen width and Y by the full width; with width 4, a cap point
			// (1,1) becomes (2,4).
			array[0].X = capPoints[0].X * (pen.Width - halfWidth);
			array[0].Y = capPoints[0].Y * pen.Width;
			for (int i = 1; i < capPoints.Length; i++)
			{
				array[i].X = capPoints[i].X * (pen.Width - halfWidth);
				array[i].Y = capPoints[i].Y * pen.Width;
				// Consecutive scaled points are joined, so the first point only starts the
				// outline.
				graphicsPath.AddLine(array[i - 1], array[i]);
			}
			// This halves the width of the caller's Pen object itself, so the cap is stroked at
			// half width.
			pen.Width = halfWidth;
			DrawPathWithPen(pen, graphicsPath);
			// Restoring the saved state undoes the translate and rotate for later drawing.
			GetCanvas().Restore(pdfGraphicsState);
		}
	}

	private bool IsSelfIntersecting(PointF[] points)
	{
		// Returns true when all points lie on one line: all sharing X, all sharing Y, or every
		// segment having the first segment's slope within float.Epsilon. Example:
		// (0,0),(1,2),(2,4) gives slopes 2 and 2, so true; two points that share neither X nor Y
		// give false.
		int num = points.Length;
		float x = points[0].X;
		bool result = false;
		for (int i = 1; i < num; i++)
		{
			result = false;
			if (x != points[i].X)
			{
				break;
			}
			result = true;
		}
		if (!result)
		{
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
			if (Math.Abs(firstSlope - slope) > float.Epsilon)
			{
				return result;
			}
			result = true;
		}
		return result;
	}

	internal static PdfLineCap ToLineCap(LineCap cap)
	{
		// Flat, Triangle, anchor and custom caps all become Flat.
		switch (cap)
		{
		case LineCap.Round:
			return PdfLineCap.Round;
		case LineCap.Square:
			return PdfLineCap.Square;
		default:
			return PdfLineCap.Flat;
		}
	}

	internal static PdfLineJoin ToLineJoin(LineJoin join)
	{
		switch (join)
		{
		case LineJoin.Round:
			return PdfLineJoin.Round;
		case LineJoin.Bevel:
			return PdfLineJoin.Bevel;
		// Both MiterClipped and Miter, and any other value, become Miter.
		case LineJoin.MiterClipped:
			return PdfLineJoin.Miter;
		default:
			return PdfLineJoin.Miter;
		}
	}

	internal static PdfDashStyle ToDashStyle(DashStyle style)
	{
		// Values not listed fall back to Solid.
		switch (style)
		{
		case DashStyle.DashDotDot:
			return PdfDashStyle.DashDotDot;
		case DashStyle.DashDot:
			return PdfDashStyle.DashDot;
		case DashStyle.Custom:
			return PdfDashStyle.Custom;
		case DashStyle.Solid:
			return PdfDashStyle.Solid;
		case DashStyle.Dash:
			return PdfDashStyle.Dash;
		case DashStyle.Dot:
			return PdfDashStyle.Dot;
		default:
			return PdfDashStyle.Solid;
		}
	}

	private static Transform2 BuildFlippedMatrix(Matrix matrix)
	{
		// The native matrix is placed between two Scale(1,-1) calls, so it acts in a space with
		// the Y axis flipped.
		Transform2 transform = new Transform2();
		Transform2 source = new Transform2();
		source.SetNativeMatrix(matrix);
		transform.Scale(1f, -1f);
		transform.Multiply(source);
		transform.Scale(1f, -1f);
		return transform;
	}

	private static Transform2 BuildScaledFlippedMatrix(Matrix matrix, float scale)
	{
		Transform2 transform = new Transform2();
		Transform2 source = new Transform2();
		source.SetNativeMatrix(matrix);
		// Like BuildFlippedMatrix, but the first scale also applies a uniform scale factor
		// together with the flip.
		transform.Scale(scale, 0f - scale);
		transform.Multiply(source);
		transform.Scale(1f, -1f);
		return transform;
	}

	private static void DrawCrosshair(PdfCanvas canvas, PdfPen pen, SizeF size)
	{
		// Draws a vertical and a horizontal line through the tile centre.
		float x = size.Width / 2f;
		float y = size.Height / 2f;
		canvas.DrawLine(pen, x, 0f, x, size.Height);
		canvas.DrawLine(pen, 0f, y, size.Width, y);
	}

	private static void DrawSlash(PdfCanvas canvas, PdfPen pen, SizeF size)
	{
		// The anti-diagonal runs corner to corner; the short parallel strokes through (0,0) and
		// (W,H) cover the neighbouring diagonals that only touch those corners.
		canvas.DrawLine(pen, size.Width, 0f, 0f, size.Height);
		canvas.DrawLine(pen, -1f, 1f, 1f, -1f);
		canvas.DrawLine(pen, size.Width - 1f, size.Height + 1f, size.Width + 1f, size.Height - 1f);
	}

	private static void DrawBackslash(PdfCanvas canvas, PdfPen pen, SizeF size)
	{
		// The main diagonal plus short parallel strokes at the top-right and bottom-left corners.
		canvas.DrawLine(pen, 0f, 0f, size.Width, size.Height);
		canvas.DrawLine(pen, -1f, -1f, 1f, 1f);
		canvas.DrawLine(pen, size.Width - 1f, size.Height - 1f, size.Width + 1f, size.Height + 1f);
	}

	private static void DrawHorizontalLines(PdfCanvas canvas, PdfPen pen, SizeF size)
	{
		// Lines at the top edge, the middle and the bottom edge of the tile.
		float y = 0f;
		float y2 = size.Height / 2f;
		float y3 = size.Height;
		canvas.DrawLine(pen, 0f, y, size.Width, y);
		canvas.DrawLine(pen, 0f, y2, size.Width, y2);
		canvas.DrawLine(pen, 0f, y3, size.Width, y3);
	}

	private static void DrawVerticalLines(PdfCanvas canvas, PdfPen pen, SizeF size)
	{
		float x = 0f;
		float x2 = size.Height / 2f;
		float x3 = size.Height;
		canvas.DrawLine(pen, x, 0f, x, size.Height);
		canvas.DrawLine(pen, x2, 0f, x2, size.Height);
		canvas.DrawLine(pen, x3, 0f, x3, size.Height);
	}

	private static void DrawDiagonalHatch(PdfCanvas canvas, PdfPen pen, SizeF size)
	{
		// The main diagonal plus two parallel lines through the edge midpoints, which halves the
		// hatch spacing inside the tile.
		float num = size.Height / 2f;
		float num2 = size.Width / 2f;
		canvas.DrawLine(pen, 0f, 0f, size.Width, size.Height);
		canvas.DrawLine(pen, 0f, num, num2, size.Height);
		canvas.DrawLine(pen, num2, 0f, size.Width, num);
		canvas.DrawLine(pen, -1f, -1f, 1f, 1f);
		canvas.DrawLine(pen, size.Width - 1f, size.Height - 1f, size.Width + 1f, size.Height + 1f);
	}

	private void DrawSketchPattern(PdfCanvas canvas, PdfPen pen, SizeF size)
	{
		// The half-unit shift moves the fixed coordinates, laid out in a 9-unit area whatever size
		// is passed.
		canvas.TranslateTransform(-0.5f, -0.5f);
		canvas.DrawLine(pen, new PointF(0f, 0f), new PointF(0.5f, 0.5f));
		canvas.DrawLine(pen, new PointF(0f, 1f), new PointF(1f, 0f));
		canvas.DrawLine(pen, new PointF(0f, 5f), new PointF(5f, 0f));
		canvas.DrawLine(pen, new PointF(0f, 4f), new PointF(5f, 9f));
		canvas.DrawLine(pen, new PointF(2.5f, 2.5f), new PointF(9f, 9f));
		canvas.DrawLine(pen, new PointF(4f, 0f), new PointF(6.5f, 2.5f));
		// Sqrt(0.125) is about 0.354, so this line starts that far from (6.5,2.5) along a
		// 45-degree direction, down-left and away from the corner.
		canvas.DrawLine(pen, new PointF((float)(6.5 - Math.Sqrt(0.125)), (float)(2.5 + Math.Sqrt(0.125))), new PointF(9f, 0f));
		canvas.DrawLine(pen, new PointF(6.5f, 6.5f), new PointF(9f, 4f));
		canvas.DrawLine(pen, new PointF(2.5f, 6.5f), new PointF(0.5f, 8.5f));
	}

	private static void DrawDiamondCross(PdfCanvas canvas, PdfPen pen, SizeF size)
	{
		float y = size.Height / 2f;
		float x = size.Width / 2f;
		// The anti-diagonal plus lines from the left midpoint to the top midpoint and from the
		// bottom midpoint to the right midpoint, with corner strokes as in DrawSlash.
		canvas.DrawLine(pen, size.Width, 0f, 0f, size.Height);
		canvas.DrawLine(pen, 0f, y, x, 0f);
		canvas.DrawLine(pen, x, size.Height, size.Width, y);
		canvas.DrawLine(pen, -1f, 1f, 1f, -1f);
		canvas.DrawLine(pen, size.Width - 1f, size.Height + 1f, size.Width + 1f, size.Height - 1f);
	}

	private static void DrawCenterLine(PdfCanvas canvas, PdfPen pen, SizeF size)
	{
		// A single line from the tile centre to the bottom-right corner.
		float x = size.Width / 2f;
		float y = size.Height / 2f;
		canvas.DrawLine(pen, x, y, size.Width, size.Height);
	}
}
