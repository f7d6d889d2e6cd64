/*
 * Builds an eleven-point polygon made of a full-height block joined to an arrow. The arrow has a
 * shaft pt thick and a triangular head 2*pt1 tall and pt2 long, whose tip touches the middle of
 * the far side. pt, pt1 and pt2 scale the shorter side and the block width pt3 scales the full
 * width, all from up to four adjustments on a 100000 scale. Orientation 1 or 2 puts the block on
 * the left, 3 or 4 mirrors it, and any other value returns an empty path.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class NotchedRectangleShape : ShapeRenderer3
{
	internal NotchedRectangleShape(Canvas pattern, float imageWidth, float imageHeight, LayoutItem shapeProperty) 
		: base(pattern, imageWidth, imageHeight, shapeProperty)
	{
	}

	internal override GraphicsPath CreatePath(RectangleF rect)
	{
		// Position and size come from StartX/StartY and OffsetBounds; the rect argument is not
		// read.
		float left = StartX;
		float top = StartY;
		float width = Shape.OffsetBounds().Width;
		float height = Shape.OffsetBounds().Height;
		float pt = 0;
		float pt1 = 0;
		float pt2 = 0;
		float pt3 = 0;
		float pt4 = 0;
		float pt5 = 0;
		float pt6 = 0;
		float pt7 = 0;
		float m = Math.Min(width, height);

		if (Shape.placement == null)
		{
			pt = m * 0.25f;
			pt1 = m * 0.25f;
			pt2 = m * 0.25f;
			pt3 = width * 0.64616f;
		}
		else
		{
			if (Shape.placement.Adjustments.Count > 0)
			{
				pt = m * (Convert.ToSingle(Shape.placement.Adjustments[0]) / 100000);
				// Each adjustment past the supplied count falls back to 25000, or to 64616 for the
				// fourth.
				pt1 = m * (Shape.placement.Adjustments.Count > 1 ? Convert.ToSingle(Shape.placement.Adjustments[1]) : 25000f) / 100000;
				pt2 = m * (Shape.placement.Adjustments.Count > 2 ? Convert.ToSingle(Shape.placement.Adjustments[2]) : 25000f) / 100000;
				pt3 = width * (Shape.placement.Adjustments.Count > 3 ? Convert.ToSingle(Shape.placement.Adjustments[3]) : 64616f) / 100000;
			}
			else
			{
				pt = m * 0.25f;
				pt1 = m * 0.25f;
				pt2 = m * 0.25f;
				pt3 = width * 0.64616f;
			}
		}
		pt4 = pt3;
		pt5 = width - pt2;
		pt6 = height / 2 - pt1;
		// For 200 x 100 with defaults: pt3 = 129.232, pt5 = 175, pt6 = 25 and pt7 = 37.5. The
		// shaft then spans y 37.5 to 62.5 and the head y 25 to 75, with the tip at (200, 50) in
		// orientation 1.
		pt7 = height / 2 - pt / 2;

		GraphicsPath path = new GraphicsPath();
		PointF[] points = new PointF[11];
		switch (Shape.orientation)
		{
			case 3:
			case 4:
				points[0] = new PointF(left + width - pt4, top);
				points[1] = new PointF(left + width, top);
				points[2] = new PointF(left + width, top + height);
				points[3] = new PointF(left + width - pt4, top + height);
				points[4] = new PointF(left + width - pt4, top + height - pt7);
				// left + pt2 equals left + width - pt5, so the mirrored head has the same length
				// as in orientations 1 and 2.
				points[5] = new PointF(left + pt2, top + height - pt7);
				points[6] = new PointF(left + pt2, top + height - pt6);
				points[7] = new PointF(left, top + height / 2);
				points[8] = new PointF(left + pt2, top + pt6);
				points[9] = new PointF(left + pt2, top + pt7);
				points[10] = new PointF(left + width - pt4, top + pt7);
				path.AddPolygon(points);
				break;
			case 1:
			case 2:
				points[0] = new PointF(left, top);
				points[1] = new PointF(left + pt4, top);
				points[2] = new PointF(left + pt4, top + pt7);
				points[3] = new PointF(left + pt5, top + pt7);
				points[4] = new PointF(left + pt5, top + pt6);
				points[5] = new PointF(left + width, top + height / 2);
				points[6] = new PointF(left + pt5, top + height - pt6);
				points[7] = new PointF(left + pt5, top + height - pt7);
				points[8] = new PointF(left + pt4, top + height - pt7);
				points[9] = new PointF(left + pt4, top + height);
				points[10] = new PointF(left, top + height);
				path.AddPolygon(points);
				break;
			default:
				break;
		}
		return path;
	}
}
