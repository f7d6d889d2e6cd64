/*
 * Draws a large ellipse filling the bounds, then two small ellipses in its upper part and a curve
 * or line below them. The curve's direction and depth come from the shape's first preset
 * adjustment value. Smoothing is set to anti-aliasing for the drawing and restored after
 * base.RenderShape.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Design;
using System.Web;

internal class GaugeRenderer : ElementRenderer
{
    internal GaugeRenderer(Canvas context, float x, float y, DiagramShape shape)
		: base(context, x, y, shape)
    {
    }

	internal override void Draw()
	{
		SmoothingMode l_old = canvas.GetSmoothingMode();
		canvas.SetSmoothingMode(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);

        float l_newX = this.originX;
        float l_newY = this.originY;

        RectangleF l_bounds = new RectangleF(l_newX, l_newY, this.element.Bounds().Width, this.element.Bounds().Height);

		// The background brush is built over the outer ellipse path. It is released before the
		// small ellipses get brushes of their own.
		GraphicsPath l_bkPath = new GraphicsPath();
		l_bkPath.AddEllipse(l_bounds);
        Brush l_bk = ChartPainter3.CreatePathBrush(element.Handles(), l_bkPath);
        Pen l_border = ChartPainter3.CreateLinePen(element.Spacing());
		canvas.FillEllipse(l_bk, l_bounds);
		canvas.DrawEllipse(l_border, l_bounds);
		l_bk.Dispose();
		l_bkPath.Dispose();
		element.Handles().Reset();

		// Each small ellipse is a tenth of the width and height. Both sit 30% down, the first 30%
		// across and the second 60% across.
		float l_eyeW = element.Bounds().Width * 0.1f;
		float l_eyeH = element.Bounds().Height * 0.1f;
		float l_eyeY = element.Y() + element.Bounds().Height * 0.3f + rotationOffset;
		float l_leftEyeX = element.X() + element.Bounds().Width * 0.3f + rotationOffset;
		float l_rightEyeX = element.X() + element.Bounds().Width * 0.6f + rotationOffset;

		GraphicsPath l_clipPath = new GraphicsPath();
		l_clipPath.AddEllipse(l_leftEyeX, l_eyeY, l_eyeW, l_eyeH);

		Brush l_sroke = null;
		// With a path gradient, each small ellipse gets a brush fitted to its own path. Otherwise
		// a rectangle brush over the whole bounds is used at factor 0.8.
		if (element.Handles().UsesPathGradient())
		{
            l_sroke = ChartPainter3.CreateSizedPathBrush(element.Handles(), l_clipPath, 0.8f, 0f);
		}
		else
		{
            l_sroke = ChartPainter3.CreateSizedRectBrush(element.Handles(), l_bounds, 0.8f, 0f);
		}

		canvas.FillEllipse(l_sroke, l_leftEyeX, l_eyeY, l_eyeW, l_eyeH);
        canvas.DrawEllipse(l_border, l_leftEyeX, l_eyeY, l_eyeW, l_eyeH);

		GraphicsPath l_clipPath2 = new GraphicsPath();
		l_clipPath2.AddEllipse(l_rightEyeX, l_eyeY, l_eyeW, l_eyeH);
		Brush l_sroke2 = null;
		if (element.Handles().UsesPathGradient())
		{
			l_sroke2 = ChartPainter3.CreateSizedPathBrush(element.Handles(), l_clipPath2, 0.8f, 0f);
		}
		else
		{
			l_sroke2 = ChartPainter3.CreateSizedRectBrush(element.Handles(), l_bounds, 0.8f, 0f);
		}

		canvas.FillEllipse(l_sroke2, l_rightEyeX, l_eyeY, l_eyeW, l_eyeH);
        canvas.DrawEllipse(l_border, l_rightEyeX, l_eyeY, l_eyeW, l_eyeH);

		// The curve sits in a band starting 2/9 across and 7/10 down, 5/9 wide and 1/10 high.
		float l_mouthX = 2.0f * element.Bounds().Width / 9.0f;
		float l_mouthY = 7.0f * element.Bounds().Height / 10.0f;
		float l_mouthW = 5.0f * element.Bounds().Width / 9.0f;
		float l_mouthH = 1.0f * element.Bounds().Height / 10.0f;
		float l_y = 0;
		float l_radius = 0;
		float l_angle = 0;

		if (element.Geometry.PresetAdjItems.Count > 0)
		{
			float l_adj = Convert.ToSingle(((ShapeProperty)element.Geometry.PresetAdjItems[0]).GetFmla());
			// The value 16473 gives a straight line, and each 1888 units away from it moves l_y by
			// one band height. For example, 18361 gives l_y equal to mouthH, and 14585 gives minus
			// mouthH. Values below 16473 give negative l_y.
			if (l_adj < 16473f)
			{
				l_y = -((16473f - l_adj) / 1888.0f) * l_mouthH;
			}
			else if (l_adj != 16473f)
			{
				l_y = (l_adj - 16473f) / 1888.0f * l_mouthH;
			}
			else
			{
				l_y = 0;
			}
		}
		else
		{
			// With no adjustment, l_y is half the band height, so the default is a downward-bowing
			// curve.
			l_y = 0.5f * l_mouthH;
		}

		float l_b = Math.Abs(l_y);

		if (l_b != 0)
		{
			// This equals b + w²/(16b), the radius of a circle whose arc across the chord width w
			// is 2b deep. For example, w = 90 and b = 5 give a radius of 106.25. The arc then
			// spans from b above the band's middle line to b below it.
			l_radius = (16.0f * l_b * l_b + l_mouthW * l_mouthW) / 16.0f / l_b;
			// This is half the angle the chord subtends at the circle's centre, in degrees, since
			// DrawArc takes degrees.
			l_angle = Convert.ToSingle(180.0 * Math.Asin((double)(l_mouthW / 2.0f / l_radius)) / Math.PI);
		}

		if (l_y < 0)
		{
			// Negative l_y draws the top part of the circle, centred on 270 degrees, so the curve
			// bulges upward with its peak at b above the middle line.
			canvas.DrawArc(l_border, l_mouthX + l_mouthW / 2.0f - l_radius + rotationOffset + element.X(), l_mouthY + l_mouthH / 2.0f - l_b + rotationOffset + element.Y(), 2.0f * l_radius, 2.0f * l_radius, 270.0f - l_angle, 2.0f * l_angle);
		}
		else if (l_y > 0)
		{
			// Positive l_y draws the bottom part, centred on 90 degrees, with the circle placed so
			// its lowest point is b below the middle line.
			canvas.DrawArc(l_border, l_mouthX + l_mouthW / 2.0f - l_radius + rotationOffset + element.X(), l_mouthY + l_mouthH / 2.0f + l_b - 2.0f * l_radius + rotationOffset + element.Y(), 2.0f * l_radius, 2.0f * l_radius, 90.0f - l_angle, 2.0f * l_angle);
		}
		else
		{
			// When l_y is zero the radius stays 0, so a straight line is drawn across the band's
			// middle instead.
			canvas.DrawLine(l_border, l_mouthX + rotationOffset + element.X(), l_mouthY + l_mouthH / 2.0f + rotationOffset + element.Y(), l_mouthX + l_mouthW + rotationOffset + element.X(), l_mouthY + l_mouthH / 2.0f + rotationOffset + element.Y());
		}

		l_sroke.Dispose();
		l_sroke2.Dispose();
		l_clipPath.Dispose();
		l_clipPath2.Dispose();
		l_border.Dispose();
		base.RenderShape();
		canvas.SetSmoothingMode(l_old);
	}		
}
