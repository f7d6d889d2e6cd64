/*
 * Four shape renderers derive from ShapeRenderer7 and build their outlines from the size of the
 * shape. CrossShape6, BarShape and FreeformShape override CreateBasePath and return a new
 * GraphicsPath holding one polygon. BracketShape instead overrides DrawShape and fills, strokes
 * and labels itself on Canvas. Where a shape reads adjustment values, it takes them from
 * Shape.aorn.ktl as fractions of 100000. Shape.aora selects a mirrored or flipped set of points.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Draws a three-headed arrow: one head on the vertical shaft and two on a crossbar whose heads
/// point left and right.
/// </summary>
internal class CrossShape6 : ShapeRenderer7
{
	internal CrossShape6(Canvas canvas, float left, float top, ShapeStyle5 style)
		: base(canvas, left, top, style)
	{
	}

	/// <summary>
	/// Works out three sizes from the adjustment values or from 25% defaults, derives the insets
	/// from them, and then places 17 corners for one of two vertical orientations. Any other aora
	/// value leaves every point at (0,0).
	/// </summary>
	internal override System.Drawing.Drawing2D.GraphicsPath CreateBasePath(System.Drawing.RectangleF bounds)
	{
		float x = bounds.X;
		float y = bounds.Y;
		float width = bounds.Width;
		float height = bounds.Height;
		float shaftWidth = 0f;
		float headWidth = 0f;
		float headLength = 0f;
		float minSide = Math.Min(width, height);
		if (Shape.aorn != null)
		{
			// Adjustment values are in units of 1/100000 of the shorter side. For example, 25000
			// on a 200 by 80 box gives 80 * 0.25 = 20. Missing values after index 0 take the
			// default 25000.
			if (Shape.aorn.ktl.Count > 0)
			{
				shaftWidth = minSide * (Convert.ToSingle(Shape.aorn.ktl[0]) / 100000f);
				headWidth = minSide * (Shape.aorn.ktl.Count > 1 ? Convert.ToSingle(Shape.aorn.ktl[1]) : 25000f) / 100000f;
				headLength = minSide * (Shape.aorn.ktl.Count > 2 ? Convert.ToSingle(Shape.aorn.ktl[2]) : 25000f) / 100000f;
				// A head width of 50000 makes each head span the whole shorter side, and the head
				// length then drops to zero.
				if (Shape.aorn.ktl.Count > 1 && Convert.ToSingle(Shape.aorn.ktl[1]) == 50000f)
				{
					headLength = 0f;
				}
				// A head width of 0 also removes the shaft, so this check runs after the sizes are
				// computed.
				if (Shape.aorn.ktl.Count > 1 && Convert.ToSingle(Shape.aorn.ktl[1]) == 0f)
				{
					shaftWidth = 0f;
				}
			}
			else
			{
				// With no adjustment values, shaft, head width and head length are all a quarter
				// of the shorter side.
				shaftWidth = minSide * 0.25f;
				headWidth = minSide * 0.25f;
				headLength = minSide * 0.25f;
			}
		}
		else
		{
			shaftWidth = minSide * 0.25f;
			headWidth = minSide * 0.25f;
			headLength = minSide * 0.25f;
		}
		// Worked defaults on a 200 by 80 box: every size is 20. headInset is 80, so the head spans
		// x+80 to x+120. halfShaft is 10 and shaftOffset is 10. shaftInset is 90, so the shaft
		// spans x+90 to x+110.
		float headInset = width / 2f - headWidth;
		float headDepth = headLength;
		float halfShaft = shaftWidth / 2f;
		float shaftOffset = headWidth - shaftWidth / 2f;
		float shaftInset = width / 2f - halfShaft;
		PointF[] array = new PointF[17];
		// aora 1 or 4 puts the apex at the top and the crossbar near the bottom. aora 2 or 3 flips
		// this vertically.
		switch (Shape.aora)
		{
		case 1:
		case 4:
			// The vertical head spans 2*headWidth and the crossbar is shaftWidth thick, centred
			// headWidth above the bottom. In the 200 by 80 example the bar runs from y+50 to y+70
			// and the side tips sit at y+60.
			array[0] = new PointF(x + headInset, y + headDepth);
			array[1] = new PointF(x + width / 2f, y);
			array[2] = new PointF(x + width - headInset, y + headDepth);
			array[3] = new PointF(x + width - shaftInset, y + headDepth);
			array[4] = new PointF(x + width - shaftInset, y + height - shaftOffset - 2f * halfShaft);
			array[5] = new PointF(x + width - headDepth, y + height - shaftOffset - 2f * halfShaft);
			array[6] = new PointF(x + width - headDepth, y + height - 2f * shaftOffset - 2f * halfShaft);
			array[7] = new PointF(x + width, y + height - shaftOffset - halfShaft);
			array[8] = new PointF(x + width - headDepth, y + height);
			array[9] = new PointF(x + width - headDepth, y + height - shaftOffset);
			array[10] = new PointF(x + headDepth, y + height - shaftOffset);
			array[11] = new PointF(x + headDepth, y + height);
			array[12] = new PointF(x, y + height - shaftOffset - halfShaft);
			array[13] = new PointF(x + headDepth, y + height - 2f * shaftOffset - 2f * halfShaft);
			array[14] = new PointF(x + headDepth, y + height - shaftOffset - 2f * halfShaft);
			array[15] = new PointF(x + shaftInset, y + height - shaftOffset - 2f * halfShaft);
			array[16] = new PointF(x + shaftInset, y + headDepth);
			break;
		case 2:
		case 3:
			// This is the same outline flipped vertically. The apex is at the bottom edge, and the
			// crossbar runs from shaftOffset to shaftOffset+shaftWidth below the top, centred at
			// headWidth.
			array[0] = new PointF(x + headInset, y + height - headDepth);
			array[1] = new PointF(x + width / 2f, y + height);
			array[2] = new PointF(x + width - headInset, y + height - headDepth);
			array[3] = new PointF(x + width - shaftInset, y + height - headDepth);
			array[4] = new PointF(x + width - shaftInset, y + shaftOffset + shaftWidth);
			array[5] = new PointF(x + width - headDepth, y + shaftOffset + shaftWidth);
			array[6] = new PointF(x + width - headDepth, y + 2f * headWidth);
			array[7] = new PointF(x + width, y + headWidth);
			array[8] = new PointF(x + width - headDepth, y);
			array[9] = new PointF(x + width - headDepth, y + shaftOffset);
			array[10] = new PointF(x + headDepth, y + shaftOffset);
			array[11] = new PointF(x + headDepth, y);
			array[12] = new PointF(x, y + headWidth);
			array[13] = new PointF(x + headDepth, y + 2f * headWidth);
			array[14] = new PointF(x + headDepth, y + 2f * headWidth - shaftOffset);
			array[15] = new PointF(x + shaftInset, y + 2f * headWidth - shaftOffset);
			array[16] = new PointF(x + shaftInset, y + height - headDepth);
			break;
		}
		GraphicsPath graphicsPath = new GraphicsPath();
		graphicsPath.AddPolygon(array);
		return graphicsPath;
	}
}


/// <summary>
/// Draws a horizontal double-headed arrow crossed by a vertical stem that runs the full height of
/// the box.
/// </summary>
internal class BarShape : ShapeRenderer7
{
	internal BarShape(Canvas canvas, float left, float top, ShapeStyle5 style)
		: base(canvas, left, top, style)
	{
	}

	/// <summary>
	/// Reads up to four adjustment values. Bar thickness, head half-height and head length scale by
	/// the shorter side, and the stem width scales by the width. The result is an 18-point polygon
	/// traced clockwise from the left tip.
	/// </summary>
	internal override System.Drawing.Drawing2D.GraphicsPath CreateBasePath(System.Drawing.RectangleF bounds)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		float barThickness = 0f;
		float headHalfHeight = 0f;
		float headLength = 0f;
		float stemWidth = 0f;
		PointF[] array = new PointF[18];
		float minSide = Math.Min(bounds.Width, bounds.Height);
		if (Shape.aorn != null)
		{
			// Values are in units of 1/100000. The first three scale by the shorter side, while
			// stemWidth scales by the full width. Missing values after index 0 take their
			// defaults.
			if (Shape.aorn.ktl.Count > 0)
			{
				barThickness = minSide * (Convert.ToSingle(Shape.aorn.ktl[0]) / 100000f);
				headHalfHeight = minSide * (Shape.aorn.ktl.Count > 1 ? Convert.ToSingle(Shape.aorn.ktl[1]) : 25000f) / 100000f;
				headLength = minSide * (Shape.aorn.ktl.Count > 2 ? Convert.ToSingle(Shape.aorn.ktl[2]) : 25000f) / 100000f;
				// The default stem is 48.123% of the width. On a 200 by 80 box that is about
				// 96.25, so the stem runs from about x+51.88 to x+148.12.
				stemWidth = bounds.Width * (Shape.aorn.ktl.Count > 3 ? Convert.ToSingle(Shape.aorn.ktl[3]) : 48123f) / 100000f;
			}
			else
			{
				barThickness = minSide * 0.25f;
				headHalfHeight = minSide * 25000f / 100000f;
				headLength = minSide * 25000f / 100000f;
				stemWidth = bounds.Width * 48123f / 100000f;
			}
		}
		else
		{
			barThickness = minSide * 0.25f;
			headHalfHeight = minSide * 25000f / 100000f;
			headLength = minSide * 25000f / 100000f;
			stemWidth = bounds.Width * 48123f / 100000f;
		}
		// Everything is centred on the middle of the box. With defaults on 200 by 80, the bar
		// spans y+30 to y+50, each head spans y+20 to y+60, and each head ends 20 from its edge.
		// The expression "- barThickness/2 + barThickness" simply gives the lower edge of the bar.
		array[0] = new PointF(bounds.X, bounds.Y + bounds.Height / 2f);
		array[1] = new PointF(bounds.X + headLength, bounds.Y + bounds.Height / 2f - headHalfHeight);
		array[2] = new PointF(bounds.X + headLength, bounds.Y + bounds.Height / 2f - barThickness / 2f);
		array[3] = new PointF(bounds.X + (bounds.Width - stemWidth) / 2f, bounds.Y + bounds.Height / 2f - barThickness / 2f);
		array[4] = new PointF(bounds.X + (bounds.Width - stemWidth) / 2f, bounds.Y);
		array[5] = new PointF(bounds.X + (bounds.Width - stemWidth) / 2f + stemWidth, bounds.Y);
		array[6] = new PointF(bounds.X + (bounds.Width - stemWidth) / 2f + stemWidth, bounds.Y + bounds.Height / 2f - barThickness / 2f);
		array[7] = new PointF(bounds.X + bounds.Width - headLength, bounds.Y + bounds.Height / 2f - barThickness / 2f);
		array[8] = new PointF(bounds.X + bounds.Width - headLength, bounds.Y + bounds.Height / 2f - headHalfHeight);
		array[9] = new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height / 2f);
		array[10] = new PointF(bounds.X + bounds.Width - headLength, bounds.Y + bounds.Height / 2f + headHalfHeight);
		array[11] = new PointF(bounds.X + bounds.Width - headLength, bounds.Y + bounds.Height / 2f - barThickness / 2f + barThickness);
		array[12] = new PointF(bounds.X + (bounds.Width - stemWidth) / 2f + stemWidth, bounds.Y + bounds.Height / 2f - barThickness / 2f + barThickness);
		array[13] = new PointF(bounds.X + (bounds.Width - stemWidth) / 2f + stemWidth, bounds.Y + bounds.Height);
		array[14] = new PointF(bounds.X + (bounds.Width - stemWidth) / 2f, bounds.Y + bounds.Height);
		array[15] = new PointF(bounds.X + (bounds.Width - stemWidth) / 2f, bounds.Y + bounds.Height / 2f - barThickness / 2f + barThickness);
		array[16] = new PointF(bounds.X + headLength, bounds.Y + bounds.Height / 2f - barThickness / 2f + barThickness);
		array[17] = new PointF(bounds.X + headLength, bounds.Y + bounds.Height / 2f + headHalfHeight);
		graphicsPath.AddPolygon(array);
		return graphicsPath;
	}
}


/// <summary>
/// Draws a curly brace straight onto the canvas rather than through CreateBasePath.
/// </summary>
internal class BracketShape : ShapeRenderer7
{
	internal BracketShape(Canvas canvas, float left, float top, ShapeStyle5 style)
		: base(canvas, left, top, style)
	{
	}

	/// <summary>
	/// The brace fills the box from Left to Left+width. Four quarter-ellipse curls, each
	/// 2*curveHeight tall, sit at the ends and around a point middleOffset below the top, with
	/// straight lines at the horizontal centre between them. The smoothing mode is changed for
	/// drawing and restored at the end.
	/// </summary>
	internal override void DrawShape()
	{
		float left = Left;
		float top = Top;
		float width = Shape.aosi().Width;
		float height = Shape.aosi().Height;
		// The caller's smoothing mode is kept so that the last line can restore it after
		// anti-aliased drawing and the label.
		SmoothingMode smoothingMode = Canvas.SmoothingMode();
		Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
		Pen pen = CapRenderer.CreatePen(Shape.aosk());
		float curveHeight = 0f;
		float middleOffset = 0f;
		if (Shape.aorn != null)
		{
			if (Shape.aorn.ktl.Count > 0)
			{
				// Each curl's radius takes ktl[0] as a fraction of roughly twice 100000. This
				// makes 2 * curveHeight come out near height * ktl[0] / 105000. A missing ktl[1]
				// keeps the default middle point.
				curveHeight = height * Convert.ToSingle(Shape.aorn.ktl[0]) / 209999.98f;
				// ktl[1] sets where the middle point sits, as a fraction of the height. For
				// example, 50000 on a height of 120 places it 60 below the top.
				middleOffset = Shape.aorn.ktl.Count > 1 ? height * Convert.ToSingle(Shape.aorn.ktl[1]) / 100000f : 3f * height / 6f;
			}
			else
			{
				// By default each curl is 1/35 of the height and the middle point sits at half the
				// height. A height of 70 gives curls 4 tall in total (curveHeight 2) and a middle
				// at 35.
				curveHeight = height / 35f;
				middleOffset = 3f * height / 6f;
			}
		}
		else
		{
			curveHeight = height / 35f;
			middleOffset = 3f * height / 6f;
		}
		switch (Shape.aora)
		{
		// aora 1 or 2 gives a "}" whose middle point reaches Left+width. The curls turn toward
		// that side.
		case 1:
		case 2:
			if (!Shape.aosj().absu())
			{
				// CloseFigure joins the bottom end back to the top end, so the fill covers the
				// area between the brace and that chord.
				GraphicsPath graphicsPath = new GraphicsPath();
				graphicsPath.AddArc(left - width / 2f, top, width, 2f * curveHeight, 270f, 90f);
				graphicsPath.AddLine(left + width / 2f, top + curveHeight, left + width / 2f, top + middleOffset - curveHeight);
				graphicsPath.AddArc(left + width / 2f, top + middleOffset - 2f * curveHeight, width, 2f * curveHeight, 180f, -90f);
				graphicsPath.AddArc(left + width / 2f, top + middleOffset, width, 2f * curveHeight, 270f, -90f);
				graphicsPath.AddLine(left + width / 2f, top + middleOffset + curveHeight, left + width / 2f, top + height - curveHeight);
				graphicsPath.AddArc(left - width / 2f, top + height - 2f * curveHeight, width, 2f * curveHeight, 0f, 90f);
				graphicsPath.CloseFigure();
				Brush brush = CapRenderer.CreatePathBrush(Shape.aosj(), graphicsPath);
				Canvas.FillPath(brush, graphicsPath);
			}
			if (!Shape.aosk().aihl())
			{
				// The outline is stroked as separate arcs and lines, so the closing chord added
				// for the fill is never drawn.
				Canvas.DrawArc(pen, left - width / 2f, top, width, 2f * curveHeight, 270f, 90f);
				Canvas.DrawArc(pen, left + width / 2f, top + middleOffset - 2f * curveHeight, width, 2f * curveHeight, 180f, -90f);
				Canvas.DrawArc(pen, left + width / 2f, top + middleOffset, width, 2f * curveHeight, 270f, -90f);
				Canvas.DrawArc(pen, left - width / 2f, top + height - 2f * curveHeight, width, 2f * curveHeight, 0f, 90f);
				Canvas.DrawLine(pen, left + width / 2f, top + curveHeight, left + width / 2f, top + middleOffset - curveHeight);
				Canvas.DrawLine(pen, left + width / 2f, top + middleOffset + curveHeight, left + width / 2f, top + height - curveHeight);
			}
			break;
		// aora 3 or 4 mirrors the brace into a "{" whose middle point reaches Left. The arc boxes
		// and sweep directions swap sides to match.
		case 3:
		case 4:
			if (!Shape.aosj().absu())
			{
				GraphicsPath graphicsPath2 = new GraphicsPath();
				graphicsPath2.AddArc(left + width / 2f, top, width, 2f * curveHeight, 270f, -90f);
				graphicsPath2.AddLine(left + width / 2f, top + curveHeight, left + width / 2f, top + middleOffset - curveHeight);
				graphicsPath2.AddArc(left - width / 2f, top + middleOffset - 2f * curveHeight, width, 2f * curveHeight, 0f, 90f);
				graphicsPath2.AddArc(left - width / 2f, top + middleOffset, width, 2f * curveHeight, 270f, 90f);
				graphicsPath2.AddLine(left + width / 2f, top + middleOffset + curveHeight, left + width / 2f, top + height - curveHeight);
				graphicsPath2.AddArc(left + width / 2f, top + height - 2f * curveHeight, width, 2f * curveHeight, 180f, -90f);
				graphicsPath2.CloseFigure();
				Brush brush2 = CapRenderer.CreatePathBrush(Shape.aosj(), graphicsPath2);
				Canvas.FillPath(brush2, graphicsPath2);
			}
			if (!Shape.aosk().aihl())
			{
				Canvas.DrawArc(pen, left + width / 2f, top, width, 2f * curveHeight, 270f, -90f);
				Canvas.DrawArc(pen, left - width / 2f, top + middleOffset - 2f * curveHeight, width, 2f * curveHeight, 0f, 90f);
				Canvas.DrawArc(pen, left - width / 2f, top + middleOffset, width, 2f * curveHeight, 270f, 90f);
				Canvas.DrawArc(pen, left + width / 2f, top + height - 2f * curveHeight, width, 2f * curveHeight, 180f, -90f);
				Canvas.DrawLine(pen, left + width / 2f, top + curveHeight, left + width / 2f, top + middleOffset - curveHeight);
				Canvas.DrawLine(pen, left + width / 2f, top + middleOffset + curveHeight, left + width / 2f, top + height - curveHeight);
			}
			break;
		}
		// The label is drawn while anti-aliasing is still on, and only then is the saved mode put
		// back.
		base.DrawLabel();
		Canvas.SetSmoothingMode(smoothingMode);
	}
}


/// <summary>
/// Draws an 11-point zigzag polygon whose sharp tip sits in one corner of the box.
/// </summary>
internal class FreeformShape : ShapeRenderer7
{
	internal FreeformShape(Canvas canvas, float left, float top, ShapeStyle5 style)
		: base(canvas, left, top, style)
	{
	}

	/// <summary>
	/// The corner positions are fixed fractions of the width and height. The origin comes from
	/// OriginalLeft and OriginalTop rather than bounds.X and bounds.Y, so only the size of bounds
	/// is used.
	/// </summary>
	internal override System.Drawing.Drawing2D.GraphicsPath CreateBasePath(System.Drawing.RectangleF bounds)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		float x = OriginalLeft;
		float y = OriginalTop;
		float width = bounds.Width;
		float height = bounds.Height;
		PointF[] array = new PointF[11];
		switch (Shape.aora)
		{
		case 1:
			// On a 100 by 50 box, this case starts at (x, y+9), passes (x+40, y) and reaches its
			// tip at (x+100, y+50).
			array[0] = new PointF(x, y + 0.18f * height);
			array[1] = new PointF(x + 0.4f * width, y);
			array[2] = new PointF(x + 0.6f * width, y + 0.28f * height);
			array[3] = new PointF(x + 0.51f * width, y + 0.32f * height);
			array[4] = new PointF(x + 0.77f * width, y + 0.56f * height);
			array[5] = new PointF(x + 0.7f * width, y + 0.6f * height);
			array[6] = new PointF(x + width, y + height);
			array[7] = new PointF(x + 0.47f * width, y + 0.7f * height);
			array[8] = new PointF(x + 0.59f * width, y + 0.65f * height);
			array[9] = new PointF(x + 0.24f * width, y + 0.46f * height);
			array[10] = new PointF(x + 0.35f * width, y + 0.4f * height);
			break;
		// This case mirrors case 1 left to right: each fraction f of the width becomes 1 - f, so
		// the tip lands at the bottom-left.
		case 4:
			array[0] = new PointF(x + width, y + 0.18f * height);
			array[1] = new PointF(x + 0.6f * width, y);
			array[2] = new PointF(x + 0.4f * width, y + 0.28f * height);
			array[3] = new PointF(x + 0.49f * width, y + 0.32f * height);
			array[4] = new PointF(x + 0.23f * width, y + 0.56f * height);
			array[5] = new PointF(x + 0.3f * width, y + 0.6f * height);
			array[6] = new PointF(x, y + height);
			array[7] = new PointF(x + 0.53f * width, y + 0.7f * height);
			array[8] = new PointF(x + 0.41f * width, y + 0.65f * height);
			array[9] = new PointF(x + 0.76f * width, y + 0.46f * height);
			array[10] = new PointF(x + 0.65f * width, y + 0.4f * height);
			break;
		// This case flips case 1 top to bottom: each fraction f of the height becomes 1 - f, so
		// the tip lands at the top-right.
		case 2:
			array[0] = new PointF(x + width, y);
			array[1] = new PointF(x + 0.7f * width, y + 0.4f * height);
			array[2] = new PointF(x + 0.77f * width, y + 0.44f * height);
			array[3] = new PointF(x + 0.51f * width, y + 0.68f * height);
			array[4] = new PointF(x + 0.6f * width, y + 0.72f * height);
			array[5] = new PointF(x + 0.4f * width, y + height);
			array[6] = new PointF(x, y + 0.82f * height);
			array[7] = new PointF(x + 0.35f * width, y + 0.6f * height);
			array[8] = new PointF(x + 0.24f * width, y + 0.54f * height);
			array[9] = new PointF(x + 0.59f * width, y + 0.35f * height);
			array[10] = new PointF(x + 0.47f * width, y + 0.3f * height);
			break;
		// This case flips case 1 both ways, turning it half a turn, so the tip lands at the
		// top-left corner.
		case 3:
			array[0] = new PointF(x, y);
			array[1] = new PointF(x + 0.3f * width, y + 0.4f * height);
			array[2] = new PointF(x + 0.23f * width, y + 0.44f * height);
			array[3] = new PointF(x + 0.49f * width, y + 0.68f * height);
			array[4] = new PointF(x + 0.4f * width, y + 0.72f * height);
			array[5] = new PointF(x + 0.6f * width, y + height);
			array[6] = new PointF(x + width, y + 0.82f * height);
			array[7] = new PointF(x + 0.65f * width, y + 0.6f * height);
			array[8] = new PointF(x + 0.76f * width, y + 0.54f * height);
			array[9] = new PointF(x + 0.41f * width, y + 0.35f * height);
			array[10] = new PointF(x + 0.53f * width, y + 0.3f * height);
			break;
		}
		graphicsPath.AddPolygon(array);
		graphicsPath.CloseFigure();
		return graphicsPath;
	}
}
