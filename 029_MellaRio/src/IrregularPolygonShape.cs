/*
 * Gives the shape a jagged, star-like outline and places its label in an inner box clear of the
 * spikes. The outline comes from a fixed table of 28 points stored as fractions of the rectangle.
 * The label box is cut from fixed fractions of the shape's frame, shrunk for the line, shifted for
 * padding and margins, and then drawn as rotated text.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class IrregularPolygonShape : ShapeRenderer7
{
	internal IrregularPolygonShape(Canvas canvas, float x, float y, ShapeStyle5 shape) : base(canvas, x, y, shape)
	{
	}

	internal override GraphicsPath CreateBasePath(RectangleF rect)
	{
		float x = rect.X;
		float y = rect.Y;
		float width = rect.Width;
		float height = rect.Height;
		// The points alternate between outward tips and inward notches. Because each fraction is
		// scaled by width or height, the outline touches all four sides of rect: point 26 at the
		// left, 10 at the right, 6 at the top and 22 at the bottom. Example: a 200 by 100 rect at
		// (10, 20) puts point 10 at (210, 50.98).
		PointF[] points = new PointF[28];
		points[0] = new PointF(x + 0.0557f * width, y + 0.3832f * height);
		points[1] = new PointF(x + 0.2516f * width, y + 0.3641f * height);
		points[2] = new PointF(x + 0.2103f * width, y + 0.1712f * height);
		points[3] = new PointF(x + 0.3979f * width, y + 0.2962f * height);
		points[4] = new PointF(x + 0.4516f * width, y + 0.0898f * height);
		points[5] = new PointF(x + 0.532f * width, y + 0.2038f * height);
		points[6] = new PointF(x + 0.6866f * width, y + 0f * height);
		points[7] = new PointF(x + 0.6742f * width, y + 0.269f * height);
		points[8] = new PointF(x + 0.8351f * width, y + 0.1495f * height);
		points[9] = new PointF(x + 0.7588f * width, y + 0.3044f * height);
		points[10] = new PointF(x + 1f * width, y + 0.3098f * height);
		points[11] = new PointF(x + 0.7876f * width, y + 0.4375f * height);
		points[12] = new PointF(x + 0.8474f * width, y + 0.5245f * height);
		points[13] = new PointF(x + 0.7588f * width, y + 0.5734f * height);
		points[14] = new PointF(x + 0.8742f * width, y + 0.7228f * height);
		points[15] = new PointF(x + 0.6784f * width, y + 0.6658f * height);
		points[16] = new PointF(x + 0.6928f * width, y + 0.8043f * height);
		points[17] = new PointF(x + 0.5649f * width, y + 0.7391f * height);
		points[18] = new PointF(x + 0.5402f * width, y + 0.875f * height);
		points[19] = new PointF(x + 0.4598f * width, y + 0.8043f * height);
		points[20] = new PointF(x + 0.4062f * width, y + 0.913f * height);
		points[21] = new PointF(x + 0.3505f * width, y + 0.8397f * height);
		points[22] = new PointF(x + 0.2287f * width, y + 1f * height);
		points[23] = new PointF(x + 0.2247f * width, y + 0.8451f * height);
		points[24] = new PointF(x + 0.0619f * width, y + 0.8261f * height);
		points[25] = new PointF(x + 0.1567f * width, y + 0.712f * height);
		points[26] = new PointF(x + 0f * width, y + 0.5978f * height);
		points[27] = new PointF(x + 0.1835f * width, y + 0.538f * height);
		GraphicsPath graphicsPath = new GraphicsPath();
		// AddPolygon closes the figure, so the last point joins back to the first.
		graphicsPath.AddPolygon(points);
		return graphicsPath;
	}

	internal override void DrawLabel()
	{
		// The label box spans 28% to 65% of the frame's width and 36% to 76% of its height. A 200
		// by 100 frame at the origin gives (56, 36, 74, 40).
		RectangleF textBounds = this.Shape.Frame;
		float left = textBounds.X + textBounds.Width * 0.28f;
		float top = textBounds.Y + textBounds.Height * 0.36f;
		float width = textBounds.Width * 0.37f;
		float height = textBounds.Height * 0.4f;
		RectangleF bounds = new RectangleF(left, top, width, height);
		if (!this.Shape.Line().IsNone())
		{
			// Half the line width comes off each side. With a 2-unit line, the example box becomes
			// (57, 37, 72, 38).
			bounds.Inflate(-(this.Shape.Line().Width() / 2f), -(this.Shape.Line().Width() / 2f));
		}
		float padding = CapRenderer.MeasureFontPadding(this.Shape.Font());
		if (this.Shape.GetHorizontalAlignment() == ShapeStyleKind.Left || this.Shape.GetHorizontalAlignment() == ShapeStyleKind.TopLeft)
		{
			// Left alignment moves the box right by the padding without narrowing it, while right
			// alignment narrows it and keeps X. Margins afterwards only shift the box.
			bounds.X += padding;
		}
		else if (this.Shape.GetHorizontalAlignment() == ShapeStyleKind.Right || this.Shape.GetHorizontalAlignment() == ShapeStyleKind.TopRight)
		{
			bounds.Width -= padding;
		}
		bounds.X += (float)this.Shape.GetMargins().GetLeft();
		bounds.Y += (float)this.Shape.GetMargins().GetTop();
		CapRenderer.DrawRotatedText(this.Canvas, this.Shape, bounds, this.Shape.Text(), this.Shape.GetTextFormat(), this.Shape.Font(), this.Shape.TextColor(), this.Shape.GetHorizontalAlignment(), this.Shape.GetVerticalAlignment());
	}
}
