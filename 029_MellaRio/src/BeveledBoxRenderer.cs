/*
 * Draws a bevelled box: an inner rectangle framed by four trapezoid faces. The inner inset comes
 * from the shape's first preset adjustment value. The faces are shaded by scaling one gradient
 * brush built over the inner rectangle. The canvas smoothing mode is switched to anti-aliasing for
 * the drawing and restored only after base.RenderShape has run.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections;
using System.Drawing.Design;
using System.Web;

internal class BeveledBoxRenderer : ElementRenderer
{
    internal BeveledBoxRenderer(Canvas context, float x, float y, DiagramShape shape)
		: base(context, x, y, shape)
    {
    }
	

	internal override void Draw()
	{
		// Save the caller's smoothing mode so the final line can restore it once this shape and
		// base.RenderShape are done.
		SmoothingMode l_old = canvas.SmoothingMode();
		canvas.SetSmoothingMode(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);

		float l_x = initialX;
		float l_y = initialY;
		float l_w = this.element.Bounds().Width;
		float l_h = this.element.Bounds().Height;
		float l_deltaRatio = 0.0f;
		Pen l_border = ChartPainter3.CreateLinePen(element.Spacing());


		ArrayList l_Items = this.element.Geometry.PresetAdjItems;



		if (l_Items.Count > 0)
		{
			// The adjustment is on a 21600-unit scale, so the ratio is the fraction of width and
			// height to inset. For example, 2700 gives 0.125, which on a 200-wide box puts the
			// inner corners 25 units in.
			l_deltaRatio = Convert.ToSingle(((ShapeProperty)l_Items[0]).GetFmla()) / 21600.0f;

		}
		else
			l_deltaRatio = 0.14f;  

		// The four outer corners and the four inset corners below are combined into one inner quad
		// and four trapezoids.
		PointF l_topLeft = new PointF(l_x, l_y);
		PointF l_topRight = new PointF(l_x + l_w, l_y);
		PointF l_bottomRight = new PointF(l_x + l_w, l_y + l_h);
		PointF l_bottomLeft = new PointF(l_x, l_y + l_h);

		PointF l_topDelta = new PointF(l_x + l_deltaRatio * l_w, l_y + l_deltaRatio * l_h);
		PointF l_righttDelta = new PointF(l_x + (1 - l_deltaRatio) * l_w, l_y + l_deltaRatio * l_h);
		PointF l_rightDelta = new PointF(l_x + (1 - l_deltaRatio) * l_w, l_y + (1 - l_deltaRatio) * l_h);
		PointF l_bottomDelta = new PointF(l_x + l_deltaRatio * l_w, l_y + (1 - l_deltaRatio) * l_h);

		#region Top
		// Each face lists its two outer corners in order and then its two inner corners in
		// reverse, so the polygon goes round its edge without crossing itself.
		PointF[] l_top = new PointF[]{
			l_topLeft,
			l_topRight,
			l_righttDelta,
			l_topDelta
			};
		#endregion
		#region Right
		PointF[] l_right = new PointF[]{
			l_topRight,
			l_bottomRight,
			l_rightDelta,
			l_righttDelta
		};
		#endregion
		#region bottom
		PointF[] l_bottom = new PointF[]{
			l_bottomRight,
			l_bottomLeft,
			l_bottomDelta,
			l_rightDelta
		};
		#endregion
		#region Left
		PointF[] l_left = new PointF[]{
			l_bottomLeft,
			l_topLeft,
			l_topDelta,
			l_bottomDelta
		};
		#endregion

		#region Center
		PointF[] l_center = new PointF[]{
			l_topDelta,
			l_righttDelta,
			l_rightDelta,
			l_bottomDelta
		};
		#endregion

		// All face brushes are sized against this inner-rectangle path, so the faces share one
		// gradient and differ only by the factor passed.
		GraphicsPath l_centerPath = new GraphicsPath();
		l_centerPath.AddPolygon(l_center);

		// The right face uses factor 0.6 and the bottom face 0.8, while the top and left faces
		// share factor 1. This gives the sides different shades.
		Brush l_rightBrush = ChartPainter3.CreateSizedPathBrush(element.Handles(), l_centerPath, 0.6f, 0f);
		Brush l_bottomBrush = ChartPainter3.CreateSizedPathBrush(element.Handles(), l_centerPath, 0.8f, 0f);
		Brush l_sideBrush = ChartPainter3.CreateSizedPathBrush(element.Handles(), l_centerPath, 1f, 0f);
		Brush l_centerBrush = ChartPainter3.CreatePathBrush(element.Handles(), l_centerPath);



		// Fills are skipped when the fill settings report none, and outlines are skipped when the
		// line settings report none. Either can be drawn without the other.
		if (!element.Handles().IsNone())
		{
			canvas.FillPolygon(l_sideBrush, l_top);
			canvas.FillPolygon(l_rightBrush, l_right);
			canvas.FillPolygon(l_bottomBrush, l_bottom);
			canvas.FillPolygon(l_sideBrush, l_left);
			canvas.FillPolygon(l_centerBrush, l_center);
		}

		if (!element.Spacing().IsNone())
		{
			canvas.DrawPolygon(l_border, l_top);
			canvas.DrawPolygon(l_border, l_right);
			canvas.DrawPolygon(l_border, l_bottom);
			canvas.DrawPolygon(l_border, l_left);
			canvas.DrawPolygon(l_border, l_center);
		}

		// The pen and brushes are created on every call, even when nothing is drawn, so they are
		// released here in every case.
		if (l_border != null) l_border.Dispose();
		if (l_rightBrush != null) l_rightBrush.Dispose();
		if (l_bottomBrush != null) l_bottomBrush.Dispose();
		if (l_sideBrush != null) l_sideBrush.Dispose();
		if (l_centerBrush != null) l_centerBrush.Dispose();
		l_centerPath.Dispose();

		base.RenderShape();

		canvas.SetSmoothingMode(l_old);
	}
}
