/*
 * Builds a twelve-pointed zigzag outline around an ellipse filling the bounds, and draws the label
 * in a centred box inside the shape's text area. Tips lie on the outer ellipse every 30°. Valleys
 * lie on a smaller ellipse halfway between them, and its size comes from the first adjustment
 * value.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

	internal class DialShape : ShapeRenderer7
	{
		internal DialShape(Canvas canvas, float left, float top, ShapeStyle5 style)
			: base(canvas, left, top, style)
		{
		}

		internal override GraphicsPath CreateBasePath(RectangleF bounds)
		{
			float left = bounds.X;
			float top = bounds.Y;
			float width = bounds.Width;
			float height = bounds.Height;
			float depth = 0f;
			// Both branches scale the height, because Min returns it when width exceeds height and
			// Max returns it otherwise. The adjustment is read in hundred-thousandths.
			if (Shape.aorn != null && Shape.aorn.ktl.Count > 0)
			{
				if (width > height)
				{
					depth = System.Math.Min(width, height) * Convert.ToSingle(Shape.aorn.ktl[0]) / 100000f;
				}
				else
				{
					depth = System.Math.Max(width, height) * Convert.ToSingle(Shape.aorn.ktl[0]) / 100000f;
				}
			}
			else
			{
				if (width > height)
				{
					depth = System.Math.Min(width, height) * 38541f / 100000f;
				}
				else
				{
					depth = System.Math.Max(width, height) * 38541f / 100000f;
				}
			}
			// With height 100 and the default 38541, depth is 38.541, inset is 11.459 and
			// innerHeight is 77.082; innerWidth keeps the bounds' aspect ratio.
			float inset = bounds.Height / 2f - depth;
			float innerHeight = height - 2f * inset;
			float innerWidth = innerHeight * width / height;
			GraphicsPath path = new GraphicsPath();
			PointF[] points = new PointF[3];
			for (int i = 0; i < 12; i++)
			{
				// Sine is negated because screen y grows downward, so angles run counter-clockwise
				// on screen. Each coordinate is truncated to a whole number before use.
				points[0] = new PointF((int)(left + width / 2f + System.Math.Cos(AngleConverter3.ToRadians((double)i * 30.0)) * (double)width / 2.0), (int)(top + height / 2f + -System.Math.Sin(AngleConverter3.ToRadians((double)i * 30.0)) * (double)height / 2.0));
				points[2] = new PointF((int)(left + width / 2f + System.Math.Cos(AngleConverter3.ToRadians((double)(i + 1) * 30.0)) * (double)width / 2.0), (int)(top + height / 2f + -System.Math.Sin(AngleConverter3.ToRadians((double)(i + 1) * 30.0)) * (double)height / 2.0));
				points[1] = new PointF((int)(left + width / 2f + System.Math.Cos(AngleConverter3.ToRadians(15.0 + (double)i * 30.0)) * (double)innerWidth / 2.0), (int)(top + height / 2f + -System.Math.Sin(AngleConverter3.ToRadians(15.0 + (double)i * 30.0)) * (double)innerHeight / 2.0));
				path.AddLine(points[0], points[1]);
				path.AddLine(points[1], points[2]);
			}
			return path;
		}

		internal override void DrawLabel()
		{
			RectangleF textArea = Shape.aotf();
			// The label box covers 26% to 74% across and 27% to 75% down the text area. It is then
			// shrunk, padded and offset before drawing.
			float labelLeft = textArea.X + textArea.Width * 0.26f;
			float labelTop = textArea.Y + textArea.Height * 0.27f;
			float labelWidth = textArea.Width * 0.48f;
			float labelHeight = textArea.Height * 0.48f;
			RectangleF labelBounds = new RectangleF(labelLeft, labelTop, labelWidth, labelHeight);
			if (!Shape.aosk().aihl())
			{
				labelBounds.Inflate(-(Shape.aosk().aihs() / 2f), -(Shape.aosk().aihs() / 2f));
			}
			float padding = CapRenderer.MeasureFontPadding(Shape.aosl());
			if (Shape.aosn() == ShapeStyleKind.Left || Shape.aosn() == ShapeStyleKind.LeftJustified)
			{
				labelBounds.X += padding;
			}
			else if (Shape.aosn() == ShapeStyleKind.Right || Shape.aosn() == ShapeStyleKind.RightJustified)
			{
				labelBounds.Width -= padding;
			}
			labelBounds.X += (float)Shape.aorv().absj();
			labelBounds.Y += (float)Shape.aorv().absl();
			CapRenderer.DrawRotatedText(Canvas, Shape, labelBounds, Shape.aosw(), Shape.aosr(), Shape.aosl(), Shape.aosm(), Shape.aosn(), Shape.aoso());
		}
	}
