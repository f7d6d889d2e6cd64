/*
 * Draws a beveled rectangle with anti-aliasing: an inner rectangle inset from the shape's bounds,
 * plus four trapezoid sides joining it to the outer edges. The inset fraction is the first aefw
 * entry divided by 21600, or 0.14 when there is none. Every brush is built against the centre
 * path: the right side uses scale 0.6, the bottom 0.8, the top and left 1, and the centre the
 * unscaled fill. Fills and outlines are each drawn or skipped as a group, and the pen, the
 * non-texture and non-hatch brushes, and the path are disposed before base.RenderContent().
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Drawing.Drawing2D;

internal class QuadrilateralRenderer : ShapeRenderer4
{
	internal QuadrilateralRenderer(Canvas canvas, float x, float y, Shape shape) : base(canvas, x, y, shape)
	{
	}

	internal override void Render()
	{
		SmoothingMode previousMode = Canvas.SmoothingMode();
		Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
		// The outer corner comes from StartX and StartY, while the size comes from the shape's
		// bounds rect.
		float left = StartX;
		float top = StartY;
		float width = Shape.getBoundsRect().Width;
		float height = Shape.getBoundsRect().Height;
		float inset = 0f;
		Pen pen = GraphicsHelper.CreatePen(Shape.arxi());
		ArrayList adjustValues = Shape.canvas.aefw;

		if( adjustValues.Count > 0)
		{
			// For example, a value of 2700 gives an inset of 0.125, so with width 200 the inner
			// left edge sits 25 units in.
			inset = Convert.ToSingle( ((PathToken)adjustValues[0]).Value) / 21600f;
		}
		else
		{
			inset = 0.14f;
		}

		PointF outerTopLeft = new PointF(left, top);
		PointF outerTopRight = new PointF( left + width, top);
		PointF outerBottomRight = new PointF( left + width, top + height);
		PointF outerBottomLeft = new PointF( left, top + height);
		// Each inner corner is moved in by the inset fraction of the width and height from its own
		// edges; an inset of 0.5 collapses the inner rectangle to a single point.
		PointF innerTopLeft = new PointF( left + inset * width, top + inset * height);
		PointF innerTopRight = new PointF( left + (1f - inset) * width, top + inset * height);
		PointF innerBottomRight = new PointF( left + (1f - inset) * width, top + (1f - inset) * height);
		PointF innerBottomLeft = new PointF( left + inset * width, top + (1f - inset) * height);
		// Each side lists its two outer corners, then the matching inner corners in reverse order,
		// so the four points trace a trapezoid without crossing.
		PointF[] topSide = new PointF[] {outerTopLeft, outerTopRight, innerTopRight, innerTopLeft};
		PointF[] rightSide = new PointF[] {outerTopRight, outerBottomRight, innerBottomRight, innerTopRight};
		PointF[] bottomSide = new PointF[] {outerBottomRight, outerBottomLeft, innerBottomLeft, innerBottomRight};
		PointF[] leftSide = new PointF[] {outerBottomLeft, outerTopLeft, innerTopLeft, innerBottomLeft};
		PointF[] center = new PointF[] {innerTopLeft, innerTopRight, innerBottomRight, innerBottomLeft};
		GraphicsPath centerPath = new GraphicsPath();
		centerPath.AddPolygon(center);
		Brush darkBrush = GraphicsHelper.CreateFillBrushForPathScaled(Shape.getSelectionHandler(), centerPath, 0.6f, 0f);
		Brush mediumBrush = GraphicsHelper.CreateFillBrushForPathScaled(Shape.getSelectionHandler(), centerPath, 0.8f, 0f);
		Brush lightBrush = GraphicsHelper.CreateFillBrushForPathScaled(Shape.getSelectionHandler(), centerPath, 1f, 0f);
		Brush centerBrush = GraphicsHelper.CreateFillBrushForPath(Shape.getSelectionHandler(), centerPath);

		// Fills are skipped when IsVisible is true, and outlines when avic is true. Both checks are
		// independent of each other.
		if( !Shape.getSelectionHandler().IsVisible)
		{
			// The top and left sides share lightBrush; the centre is filled last, on top of the
			// sides.
			Canvas.FillPolygon(lightBrush, topSide);
			Canvas.FillPolygon(darkBrush, rightSide);
			Canvas.FillPolygon(mediumBrush, bottomSide);
			Canvas.FillPolygon(lightBrush, leftSide);
			Canvas.FillPolygon(centerBrush, center);
		}

		if( !Shape.arxi().avic())
		{
			Canvas.DrawPolygon(pen, topSide);
			Canvas.DrawPolygon(pen, rightSide);
			Canvas.DrawPolygon(pen, bottomSide);
			Canvas.DrawPolygon(pen, leftSide);
			Canvas.DrawPolygon(pen, center);
		}

		pen.Dispose();
		foreach (Brush brush in new Brush[] { darkBrush, mediumBrush, lightBrush, centerBrush })
		{
			if (!(brush is TextureBrush) && !(brush is HatchBrush))
				brush.Dispose();
		}
		centerPath.Dispose();
		// Runs before the smoothing mode is restored, so the content is also drawn anti-aliased.
		base.RenderContent();
		Canvas.SetSmoothingMode(previousMode);
	}
}
