/*
 * Draws a face-like figure with anti-aliasing: a filled and outlined ellipse over the shape's
 * bounds, two small eye ellipses, and a mouth that is either an arc or a straight line. The
 * mouth's bend comes from the first entry of Shape.canvas.aefw when one exists, and is otherwise
 * half the mouth height. Fill brushes come from GraphicsHelper using the shape's
 * getSelectionHandler(), and the single pen comes from arxi(). The previous smoothing mode is
 * restored only after base.RenderContent() has run.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Drawing.Drawing2D;

internal class ArcShapeRenderer : ShapeRenderer4
{
	internal ArcShapeRenderer(Canvas canvas, float x, float y, Shape shape) : base(canvas, x, y, shape)
	{
	}

	internal override void Render()
	{
		SmoothingMode previousMode = Canvas.SmoothingMode();
		Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
		// The face uses OriginX and OriginY as its corner, while the eyes and mouth below are
		// positioned from arxk() and getY() plus PendingOffset.
		RectangleF faceBounds = new RectangleF(OriginX, OriginY, Shape.getBoundsRect().Width, Shape.getBoundsRect().Height);
		GraphicsPath facePath = new GraphicsPath();
		facePath.AddEllipse(faceBounds);
		Brush faceBrush = GraphicsHelper.CreateFillBrushForPath(Shape.getSelectionHandler(), facePath);
		Pen pen = GraphicsHelper.CreatePen(Shape.arxi());
		Canvas.FillEllipse(faceBrush, faceBounds);
		Canvas.DrawEllipse(pen, faceBounds);
		_ = Shape.getSelectionHandler().OutlineColor;

		GraphicsPath leftEyePath = new GraphicsPath();
		// The eye is 10% of the bounds in each direction, placed at 30% across and 30% down; with
		// 100x80 bounds it is 10x8 at offset (30, 24). The fill and outline calls repeat these
		// coordinates and must stay in step with the path.
		leftEyePath.AddEllipse(Shape.arxk() + Shape.getBoundsRect().Width * 0.3f + PendingOffset, Shape.getY() + Shape.getBoundsRect().Height * 0.3f + PendingOffset, Shape.getBoundsRect().Width * 0.1f, Shape.getBoundsRect().Height * 0.1f);
		Brush leftEyeBrush = null;
		// The eye fill is fitted either to the eye's own path or to the whole face bounds,
		// depending on HasFill(); both use the same 0.8 scale.
		if( Shape.getSelectionHandler().HasFill())
		{
			leftEyeBrush = GraphicsHelper.CreateFillBrushForPathScaled(Shape.getSelectionHandler(), leftEyePath, 0.8f, 0f);
		}
		else
		{
			leftEyeBrush = GraphicsHelper.CreateFillBrushForRectScaled(Shape.getSelectionHandler(), faceBounds, 0.8f, 0f);
		}
		Canvas.FillEllipse(leftEyeBrush, Shape.arxk() + Shape.getBoundsRect().Width * 0.3f + PendingOffset, Shape.getY() + Shape.getBoundsRect().Height * 0.3f + PendingOffset, Shape.getBoundsRect().Width * 0.1f, Shape.getBoundsRect().Height * 0.1f);
		Canvas.DrawEllipse(pen, Shape.arxk() + Shape.getBoundsRect().Width * 0.3f + PendingOffset, Shape.getY() + Shape.getBoundsRect().Height * 0.3f + PendingOffset, Shape.getBoundsRect().Width * 0.1f, Shape.getBoundsRect().Height * 0.1f);

		GraphicsPath rightEyePath = new GraphicsPath();
		// Same as the left eye but placed 60% across, so with a 100-wide bounds it starts at
		// offset 60.
		rightEyePath.AddEllipse(Shape.arxk() + Shape.getBoundsRect().Width * 0.6f + PendingOffset, Shape.getY() + Shape.getBoundsRect().Height * 0.3f + PendingOffset, Shape.getBoundsRect().Width * 0.1f, Shape.getBoundsRect().Height * 0.1f);
		Brush rightEyeBrush = null;
		if( Shape.getSelectionHandler().HasFill())
		{
			rightEyeBrush = GraphicsHelper.CreateFillBrushForPathScaled(Shape.getSelectionHandler(), rightEyePath, 0.8f, 0f);
		}
		else
		{
			rightEyeBrush = GraphicsHelper.CreateFillBrushForRectScaled(Shape.getSelectionHandler(), faceBounds, 0.8f, 0f);
		}
		Canvas.FillEllipse(rightEyeBrush, Shape.arxk() + Shape.getBoundsRect().Width * 0.6f + PendingOffset, Shape.getY() + Shape.getBoundsRect().Height * 0.3f + PendingOffset, Shape.getBoundsRect().Width * 0.1f, Shape.getBoundsRect().Height * 0.1f);
		Canvas.DrawEllipse(pen, Shape.arxk() + Shape.getBoundsRect().Width * 0.6f + PendingOffset, Shape.getY() + Shape.getBoundsRect().Height * 0.3f + PendingOffset, Shape.getBoundsRect().Width * 0.1f, Shape.getBoundsRect().Height * 0.1f);

		// The mouth box is relative to the bounds: it starts at 2/9 of the width and 7/10 of the
		// height, and spans 5/9 by 1/10. For example, 90x100 bounds give x 20, y 70, width 50 and
		// height 10.
		float mouthX = 2f * Shape.getBoundsRect().Width / 9f;
		float mouthY = 7f * Shape.getBoundsRect().Height / 10f;
		float mouthWidth = 5f * Shape.getBoundsRect().Width / 9f;
		float mouthHeight = 1f * Shape.getBoundsRect().Height / 10f;
		float curve = 0f;
		float radius = 0f;
		float halfAngle = 0f;

		if( Shape.canvas.aefw.Count > 0)
		{
			float adjustValue = Convert.ToSingle( ((PathToken)Shape.canvas.aefw[0]).Value);
			// An adjust value of 16473 is neutral and gives a straight line, and each 1888 units
			// away adds one mouth height of bend. For example, 18361 gives +mouthHeight and 14585
			// gives -mouthHeight.
			if( adjustValue < 16473f)
			{
				curve = -((16473f - adjustValue) / 1888f) * mouthHeight;
			}
			else if( adjustValue != 16473f)
			{
				curve = (adjustValue - 16473f) / 1888f * mouthHeight;
			}
			else
			{
				curve = 0f;
			}
		}
		else
		{
			// Without adjust values, the default positive bend makes the mouth curve downward.
			curve = 0.5f * mouthHeight;
		}

		float sagitta = Math.Abs( curve);
		// A zero sagitta would divide by zero, so radius and halfAngle stay 0 and the
		// straight-line branch draws instead.
		if( sagitta != 0f)
		{
			// Computes sagitta + width²/(16·sagitta). With sagitta 5 and width 50: (400 + 2500) /
			// 16 / 5 = 36.25, and halfAngle = asin(25 / 36.25) ≈ 43.6°.
			radius = ( 16f * sagitta * sagitta + mouthWidth * mouthWidth) / 16f / sagitta;
			halfAngle = Convert.ToSingle( 180d * Math.Asin( mouthWidth / 2f / radius) / Math.PI);
		}

		if( curve < 0f)
		{
			// A negative bend centres the arc on 270° (the top of the circle), with its top point
			// sagitta above the mouth's midline, so the arc bulges upward.
			Canvas.DrawArc(pen, mouthX + mouthWidth / 2f - radius + PendingOffset + Shape.arxk(), mouthY + mouthHeight / 2f - sagitta + PendingOffset + Shape.getY(), 2f * radius, 2f * radius, 270f - halfAngle, 2f * halfAngle);
		}
		else if( curve > 0f)
		{
			// A positive bend centres the arc on 90° (the bottom of the circle), with its lowest
			// point sagitta below the midline, so the arc bulges downward.
			Canvas.DrawArc(pen, mouthX + mouthWidth / 2f - radius + PendingOffset + Shape.arxk(), mouthY + mouthHeight / 2f + sagitta - 2f * radius + PendingOffset + Shape.getY(), 2f * radius, 2f * radius, 90f - halfAngle, 2f * halfAngle);
		}
		else
		{
			// With no bend, a horizontal line spans the mouth width at half the mouth height.
			Canvas.DrawLine(pen, mouthX + PendingOffset + Shape.arxk(), mouthY + mouthHeight / 2f + PendingOffset + Shape.getY(), mouthX + mouthWidth + PendingOffset + Shape.arxk(), mouthY + mouthHeight / 2f + PendingOffset + Shape.getY());
		}

		pen.Dispose();
		facePath.Dispose();
		leftEyePath.Dispose();
		rightEyePath.Dispose();
		// Runs before the smoothing mode is restored, so the content is also drawn anti-aliased.
		base.RenderContent();
		Canvas.SetSmoothingMode(previousMode);
	}
}
