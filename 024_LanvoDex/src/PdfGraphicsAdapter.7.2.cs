/*
 * Converts System.Drawing colors, pens, brushes, string formats, line caps, joins and dash styles
 * into the PDF library's types, and draws helper shapes onto a PdfCanvas. Converting a pen or
 * brush also sets transparency on the canvas. That alpha comes from the converted value, or from
 * the adapter's stored stroke alpha, fill alpha and blend mode when an override is active, so
 * conversion belongs right before the drawing that uses it. Line ends are drawn by saving canvas
 * state, moving and rotating the origin onto the line's end, stroking a scaled cap path and
 * restoring. The static marker helpers stroke small line patterns sized by a SizeF.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Drawing2D;

using LanvoDex;
using LanvoDex.Lists;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.Exceptions;
using LanvoDex.Graphics.Fonts;
using LanvoDex.HtmlConverter;

partial class PdfGraphicsAdapter : IDisposable
{
	/// <summary>
	/// Each color goes through the explicit Color-to-PdfRGBColor cast, keeping index order; an
	/// empty array yields an empty array.
	/// </summary>
	internal static PdfRGBColor[] ConvertColors(Color[] A_0)
	{
		int a;
		PdfRGBColor[] b;
		int c;
		Color d;
		a = A_0.Length;
		b = new PdfRGBColor[a];
		for (c = 0; c < a; c++)
		{
			d = A_0[c];
			b[c] = (PdfRGBColor)d;
		}
		return b;
	}

	internal string FontStyleToName(FontStyle A_0)
	{
		FontStyle a;
		// Underline is masked off so Bold|Underline still matches the Bold case; Strikeout is not
		// masked, so Bold|Strikeout falls to the default and returns an empty string.
		a = A_0 & ~FontStyle.Underline;
		switch (a)
		{
			case FontStyle.Italic:
				return PdfNamedAction.b("", 12);
			case FontStyle.Bold:
				return PdfNamedAction.b("", 12);
			case FontStyle.Italic | FontStyle.Bold:
				return PdfNamedAction.b("", 12);
			default:
				return string.Empty;
		}
	}

	/// <summary>
	/// Falls back to a solid brush in the pen's color, so a pen without a brush still yields one.
	/// </summary>
	private PdfBrush GetBrushFromPen(PdfPen A_0)
	{
		PdfBrush a;
		a = A_0.Brush;
		if (a == null)
		{
			a = new PdfSolidBrush(A_0.Color);
		}
		return a;
	}

	private PdfPen CreateScaledPen(PdfBrush A_0, float A_1)
	{
		// The width is divided by 60, so a width of 120 becomes a 2-unit PDF pen.
		return new PdfPen(A_0, A_1 / 60.0f);
	}

	/// <summary>
	/// A null format yields null. Otherwise it first writes the format's flags, alignment and line
	/// alignment to the canvas as comments, then builds a format with clipping off and line limit
	/// off.
	/// </summary>
	private PdfStringFormat ConvertStringFormat(StringFormat A_0)
	{
		PdfStringFormat a = null;
		if (A_0 != null)
		{
			GetCanvas().WriteComment(PdfNamedAction.b("", 5) + A_0.FormatFlags + PdfNamedAction.b("", 5) + (int)A_0.FormatFlags + PdfNamedAction.b("", 5));
			GetCanvas().WriteComment(PdfNamedAction.b("", 5) + A_0.Alignment);
			GetCanvas().WriteComment(PdfNamedAction.b("", 5) + A_0.LineAlignment);

			a = new PdfStringFormat();
			a.LineLimit = false;
			a.Alignment = ConvertTextAlignment(A_0.Alignment);
			a.LineAlignment = ConvertLineAlignment(A_0.LineAlignment);

			float firstTabOffset;
			A_0.GetTabStops(out firstTabOffset);

			a.NoClip = true;
			// Right-to-left is taken only from the DirectionRightToLeft flag.
			a.RightToLeft = (A_0.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0;
			if (a.NoClip)
			{
				a.LineLimit = false;
			}
			a.WordWrap = this.ConvertWordWrap(A_0.FormatFlags);
		}
		return a;
	}

	private PdfWordWrapType ConvertWordWrap(StringFormatFlags A_0)
	{
		PdfWordWrapType a;
		// Only the NoWrap flag turns wrapping off; every other flag combination wraps by word.
		if ((A_0 & StringFormatFlags.NoWrap) != 0)
		{
			a = PdfWordWrapType.None;
		}
		else
		{
			a = PdfWordWrapType.Word;
		}
		return a;
	}

	internal static PdfVerticalAlignment ConvertLineAlignment(StringAlignment A_0)
	{
		// Center and any unknown value both map to Middle.
		switch (A_0)
		{
			case StringAlignment.Near:
				return PdfVerticalAlignment.Top;
			case StringAlignment.Far:
				return PdfVerticalAlignment.Bottom;
			default:
				return PdfVerticalAlignment.Middle;
		}
	}

	internal static PdfTextAlignment ConvertTextAlignment(StringAlignment A_0)
	{
		switch (A_0)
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

	private PdfPen ConvertPen(Pen A_0)
	{
		return ConvertPenWithTransparency(A_0, false);
	}

	/// <summary>
	/// A zero alpha swaps in a white pen and leaves the canvas transparency untouched; any other
	/// alpha is applied to both stroke and fill with Normal blending unless an override supplies
	/// its own values.
	/// </summary>
	private PdfPen ConvertPenWithTransparency(Pen A_0, bool A_1)
	{
		PdfPen b;
		float a;
		b = ConvertPen(A_0, out a, A_1);
		if (a == 0)
		{
			b = new PdfPen(PdfBrushes.White);
		}
		else if (!IsTransparencyOverridden())
		{
			GetCanvas().SetTransparency(a, a, PdfBlendMode.Normal);
		}
		else
		{
			GetCanvas().SetTransparency(GetStrokeAlpha(), GetFillAlpha(), GetBlendMode());
		}
		return b;
	}

	private PdfBrush ConvertBrush(Brush A_0)
	{
		PdfBrush c;
		float a;
		PdfBlendMode b;
		b = PdfBlendMode.Normal;
		// Unlike the pen path, a zero alpha is not special-cased here and is applied as is.
		c = ConvertBrush(A_0, out a);
		if (!IsTransparencyOverridden())
		{
			GetCanvas().SetTransparency(a, a, b);
		}
		else
		{
			GetCanvas().SetTransparency(GetStrokeAlpha(), GetFillAlpha(), GetBlendMode());
		}
		return c;
	}

	private void ResetState()
	{
	}

	private void MarkTransformDirty()
	{
		isContextDirty = true;
	}

	/// <summary>
	/// A_2 holds the cap outline in pen-width units and A_3 picks the start (true) or end of A_1; a
	/// null cap returns before any state is saved.
	/// </summary>
	private void DrawLineEnds(Pen A_0, PointF[] A_1, PointF[] A_2, bool A_3)
	{
		PdfGraphicsState a;
		PointF b, c;
		float d, e, f, g, h, i;
		PointF[] l;
		GraphicsPath m;
		float n;
		int o;
		if (A_2 == null)
		{
			return;
		}
		a = GetCanvas().Save();
		if (A_3)
		{
			b = A_1[1];
			c = A_1[0];
		}
		else
		{
			b = A_1[A_1.Length - 2];
			c = A_1[A_1.Length - 1];
		}
		d = b.X - c.X;
		e = b.Y - c.Y;
		f = (float)Math.Sqrt(d * d + e * e);
		g = e / d;
		// Atan only covers -90..90 degrees, so pi is added when the direction points to negative
		// X. Example: end (0,0) with neighbour (-1,0) gives angle 0, then pi, and a rotation of
		// 180+90 = 270 degrees.
		h = (float)Math.Atan(g);
		i = d / f;
		if (i < 0)
		{
			h += (float)Math.PI;
		}
		GetCanvas().TranslateTransform(c.X, c.Y);
		GetCanvas().RotateTransform((float)(h * 180.0 / Math.PI) + 90);
		l = new PointF[A_2.Length];
		m = new GraphicsPath();
		// X is scaled by half the width and Y by the full width; with width 4 a cap point (1,1)
		// becomes (2,4).
		n = A_0.Width / 2.0f;
		l[0].X = A_2[0].X * (A_0.Width - n);
		l[0].Y = A_2[0].Y * A_0.Width;
		for (o = 1; o < A_2.Length; o++)
		{
			l[o].X = A_2[o].X * (A_0.Width - n);
			l[o].Y = A_2[o].Y * A_0.Width;
			m.AddLine(l[o - 1], l[o]);
		}
		// The caller's Pen is modified here and keeps the halved width after return.
		A_0.Width = n;
		this.DrawPathShape(A_0, m);
		// Restoring undoes the translate and rotate so later drawing is not displaced.
		GetCanvas().Restore(a);
	}
	/// <summary>
	/// Returns true when all points share one X, or all share one Y, or every consecutive segment
	/// has the same slope, i.e. they lie on one line. At least two points are read. Two points that
	/// share neither X nor Y return false, because the slope loop never runs.
	/// </summary>
	private bool IsInsidePolygon(PointF[] A_0)
	{
		int a = A_0.Length;
		float b = A_0[0].X;
		bool c = false;
		int d = 1;
		for (; d < a; d++)
		{
			// Reset before each test so that a break leaves the result false.
			c = false;
			if (b != A_0[d].X)
			{
				break;
			}
			c = true;
		}
		if (!c)
		{
			float e = A_0[0].Y;
			int f = 1;
			for (; f < a; f++)
			{
				c = false;
				if (e != A_0[f].Y)
				{
					break;
				}
				c = true;
			}
		}
		if (c)
		{
			return c;
		}
		float g, h, i;
		g = A_0[1].X - A_0[0].X;
		h = A_0[1].Y - A_0[0].Y;
		i = h / g;
		int l = 2;
		for (; l < a; l++)
		{
			float m;
			g = A_0[l].X - A_0[l - 1].X;
			h = A_0[l].Y - A_0[l - 1].Y;
			m = h / g;
			c = false;
			// Comparing against float.Epsilon makes this an almost exact slope match.
			if (Math.Abs(i - m) > float.Epsilon)
			{
				break;
			}
			c = true;
		}
		return c;
	}
	internal static PdfLineCap ConvertLineCap(LineCap A_0)
	{
		switch (A_0)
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

	internal static PdfLineJoin ConvertLineJoin(LineJoin A_0)
	{
		switch (A_0)
		{
			case LineJoin.Miter:
				return PdfLineJoin.Miter;
			case LineJoin.Round:
				return PdfLineJoin.Round;
			case LineJoin.Bevel:
				return PdfLineJoin.Bevel;
			// MiterClipped has no separate PDF join and becomes a plain miter.
			case LineJoin.MiterClipped:
				return PdfLineJoin.Miter;
			default:
				return PdfLineJoin.Miter;
		}
	}

	internal static PdfDashStyle ConvertDashStyle(DashStyle A_0)
	{
		switch (A_0)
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
	/// Composes a (1,-1) scale, the given matrix and a second (1,-1) scale, so the transform
	/// applies in a space whose Y axis is inverted.
	/// </summary>
	private static PageTransform CreateFlippedMatrix(Matrix A_0)
	{
		PageTransform a = new PageTransform();
		PageTransform b = new PageTransform();
		b.Multiply(A_0);
		a.Scale(1, -1);
		a.Multiply(b);
		a.Scale(1, -1);
		return a;
	}
	/// <summary>
	/// Same as the flipped matrix, but the first scale also applies A_1 uniformly, with Y negated.
	/// </summary>
	private static PageTransform CreateFlippedScaledMatrix(Matrix A_0, float A_1)
	{
		PageTransform a = new PageTransform();
		PageTransform b = new PageTransform();
		b.Multiply(A_0);
		a.Scale(A_1, -A_1);
		a.Multiply(b);
		a.Scale(1, -1);
		return a;
	}
	/// <summary>
	/// Vertical stroke at mid-width and horizontal stroke at mid-height form a plus.
	/// </summary>
	private static void DrawCrossMarker(PdfCanvas A_0, PdfPen A_1, SizeF A_2)
	{
		float a, b;
		a = A_2.Width / 2;
		b = A_2.Height / 2;
		A_0.DrawLine(A_1, a, 0, a, A_2.Height);
		A_0.DrawLine(A_1, 0, b, A_2.Width, b);
	}
	/// <summary>
	/// Anti-diagonal of the cell plus two short parallel strokes centred on (0,0) and (W,H).
	/// </summary>
	private static void DrawXMarker(PdfCanvas A_0, PdfPen A_1, SizeF A_2)
	{
		A_0.DrawLine(A_1, A_2.Width, 0, 0, A_2.Height);
		A_0.DrawLine(A_1, -1f, 1f, 1f, -1f);
		A_0.DrawLine(A_1, A_2.Width - 1f, A_2.Height + 1f, A_2.Width + 1f, A_2.Height - 1f);
	}
	private static void DrawDiagonalMarker(PdfCanvas A_0, PdfPen A_1, SizeF A_2)
	{
		A_0.DrawLine(A_1, 0, 0, A_2.Width, A_2.Height);
		A_0.DrawLine(A_1, -1, -1, 1, 1);
		A_0.DrawLine(A_1, A_2.Width - 1, A_2.Height - 1, A_2.Width + 1, A_2.Height + 1);
	}
	private static void DrawHorizontalBars(PdfCanvas A_0, PdfPen A_1, SizeF A_2)
	{
		float a, b, c;
		a = 0f;
		b = A_2.Height / 2;
		c = A_2.Height;
		// Horizontal strokes at the top, middle and bottom of the cell.
		A_0.DrawLine(A_1, 0, a, A_2.Width, a);
		A_0.DrawLine(A_1, 0, b, A_2.Width, b);
		A_0.DrawLine(A_1, 0, c, A_2.Width, c);
	}
	private static void DrawVerticalBars(PdfCanvas A_0, PdfPen A_1, SizeF A_2)
	{
		float a, b, c;
		a = 0;
		b = A_2.Height / 2;
		c = A_2.Height;
		// Vertical strokes at x positions 0, half the height and the full height.
		A_0.DrawLine(A_1, a, 0, a, A_2.Height);
		A_0.DrawLine(A_1, b, 0, b, A_2.Height);
		A_0.DrawLine(A_1, c, 0, c, A_2.Height);
	}
	/// <summary>
	/// The main diagonal plus two parallels offset by half the cell, with short strokes at the two
	/// corners.
	/// </summary>
	private static void DrawDiagonalStarMarker(PdfCanvas A_0, PdfPen A_1, SizeF A_2)
	{
		float a, b;
		a = A_2.Height / 2;
		b = A_2.Width / 2;
		A_0.DrawLine(A_1, 0, 0, A_2.Width, A_2.Height);
		A_0.DrawLine(A_1, 0, a, b, A_2.Height);
		A_0.DrawLine(A_1, b, 0, A_2.Width, a);
		A_0.DrawLine(A_1, -1f, -1f, 1f, 1f);
		A_0.DrawLine(A_1, A_2.Width - 1f, A_2.Height - 1f, A_2.Width + 1f, A_2.Height + 1f);
	}
	/// <summary>
	/// Uses fixed coordinates in a 9-unit space and ignores A_2; the -0.5 translation stays on the
	/// canvas after return.
	/// </summary>
	private void DrawAsteriskMarker(PdfCanvas A_0, PdfPen A_1, SizeF A_2)
	{
		A_0.TranslateTransform(-0.5f, -0.5f);
		A_0.DrawLine(A_1, new PointF(0, 0), new PointF(0.5f, 0.5f));
		A_0.DrawLine(A_1, new PointF(0, 1), new PointF(1, 0));
		A_0.DrawLine(A_1, new PointF(0, 5), new PointF(5, 0));
		A_0.DrawLine(A_1, new PointF(0, 4), new PointF(5, 9));
		A_0.DrawLine(A_1, new PointF(2.5f, 2.5f), new PointF(9, 9));
		A_0.DrawLine(A_1, new PointF(4, 0), new PointF(6.5f, 2.5f));
		// Subtracting and adding sqrt(0.125) (about 0.354) on each axis starts this stroke 0.5
		// units from (6.5, 2.5) along the up-right diagonal.
		A_0.DrawLine(A_1, new PointF((float)(6.5 - Math.Sqrt(0.125)), (float)(2.5 + Math.Sqrt(0.125))), new PointF(9, 0));
		A_0.DrawLine(A_1, new PointF(6.5f, 6.5f), new PointF(9, 4));
		A_0.DrawLine(A_1, new PointF(2.5f, 6.5f), new PointF(0.5f, 8.5f));
	}
	/// <summary>
	/// The anti-diagonal plus two parallels offset by half the cell, with corner strokes like the X
	/// marker.
	/// </summary>
	private static void DrawTriangleOutlineMarker(PdfCanvas A_0, PdfPen A_1, SizeF A_2)
	{
		float a, b;
		a = A_2.Height / 2;
		b = A_2.Width / 2;
		A_0.DrawLine(A_1, A_2.Width, 0, 0, A_2.Height);
		A_0.DrawLine(A_1, 0, a, b, 0);
		A_0.DrawLine(A_1, b, A_2.Height, A_2.Width, a);
		A_0.DrawLine(A_1, -1f, 1f, 1f, -1f);
		A_0.DrawLine(A_1, A_2.Width - 1f, A_2.Height + 1f, A_2.Width + 1f, A_2.Height - 1f);
	}
	private static void DrawSlashMarker(PdfCanvas A_0, PdfPen A_1, SizeF A_2)
	{
		float a, b;
		a = A_2.Width / 2;
		b = A_2.Height / 2;
		// A single stroke from the cell centre to the bottom-right corner.
		A_0.DrawLine(A_1, a, b, A_2.Width, A_2.Height);
	}
}
