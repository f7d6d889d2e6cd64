/*
 * Builds an eleven-point arrow polygon made of a full-height body block, a narrower shaft and a
 * triangular head ending in a point at mid-height. Directions 3 and 4 put the body on the left
 * with the head pointing right, while 1 and 2 mirror it to point left.
 */
using System;


using System.Linq;




using System.Drawing;

using System.Drawing.Drawing2D;


internal class PointerShape : ShapeRenderer3
{
	internal PointerShape(Canvas context, float x, float y, LayoutItem item)
    : base(context, x, y, item)
	{
	}

	internal override GraphicsPath CreatePath(RectangleF bounds)
	{
		float x = this.StartX;
		float y = this.StartY;
		// The size comes from the shape's OffsetBounds and the origin from StartX/StartY; the
		// bounds argument is not read.
		float width = this.Shape.OffsetBounds().Width;
		float height = this.Shape.OffsetBounds().Height;
		float shaftThickness = 0f;
		float headHalfHeight = 0f;
		float headLength = 0f;
		float bodyLength = 0f;
		float bodyEdge = 0f;
		float headStart = 0f;
		float headTop = 0f;
		float shaftTop = 0f;
		float minSize = Math.Min(width, height);
		if (this.Shape.placement != null)
		{
			if (this.Shape.placement.AdjustValues.Count <= 0)
			{
				shaftThickness = minSize * 0.25f;
				headHalfHeight = minSize * 0.25f;
				headLength = minSize * 0.25f;
				bodyLength = width * 0.64616f;
			}
			else
			{
				// Entry 0 sets shaft thickness, 1 head half-height and 2 head length, each as a
				// fraction of the shorter side, while 3 sets body length as a fraction of the
				// width; missing later entries take the defaults.
				shaftThickness = minSize * (Convert.ToSingle(this.Shape.placement.AdjustValues[0]) / 100000f);
				headHalfHeight = minSize * (this.Shape.placement.AdjustValues.Count > 1 ? Convert.ToSingle(this.Shape.placement.AdjustValues[1]) : 25000f) / 100000f;
				headLength = minSize * (this.Shape.placement.AdjustValues.Count > 2 ? Convert.ToSingle(this.Shape.placement.AdjustValues[2]) : 25000f) / 100000f;
				bodyLength = width * (this.Shape.placement.AdjustValues.Count > 3 ? Convert.ToSingle(this.Shape.placement.AdjustValues[3]) : 64616f) / 100000f;
			}
		}
		else
		{
			shaftThickness = minSize * 0.25f;
			headHalfHeight = minSize * 0.25f;
			headLength = minSize * 0.25f;
			bodyLength = width * 0.64616f;
		}
		// Example for 200 by 100 with defaults: shaft 25, head half-height 25, head length 25 and
		// body 129.2, so headStart = 175, headTop = 25 and shaftTop = 37.5, and the shaft runs
		// between y 37.5 and 62.5.
		bodyEdge = bodyLength;
		headStart = width - headLength;
		headTop = height / 2f - headHalfHeight;
		shaftTop = height / 2f - shaftThickness / 2f;
		GraphicsPath graphicsPath = new GraphicsPath();
		PointF[] pointFArray = new PointF[11];
		int direction = this.Shape.Direction;
		if (!(direction == 1 || direction == 2))
		{
			if (direction == 3 || direction == 4)
			{
				pointFArray[0] = new PointF(x, y);
				pointFArray[1] = new PointF(x + bodyEdge, y);
				pointFArray[2] = new PointF(x + bodyEdge, y + shaftTop);
				pointFArray[3] = new PointF(x + headStart, y + shaftTop);
				pointFArray[4] = new PointF(x + headStart, y + headTop);
				pointFArray[5] = new PointF(x + width, y + height / 2f);
				pointFArray[6] = new PointF(x + headStart, y + height - headTop);
				pointFArray[7] = new PointF(x + headStart, y + height - shaftTop);
				pointFArray[8] = new PointF(x + bodyEdge, y + height - shaftTop);
				pointFArray[9] = new PointF(x + bodyEdge, y + height);
				pointFArray[10] = new PointF(x, y + height);
			}
		}
		else
		{
			// The left-pointing outline mirrors the one above: the body sits at the right from
			// width - bodyEdge to width, the shaft runs left to headLength, and the apex is at (x,
			// mid-height).
			pointFArray[0] = new PointF(x + width - bodyEdge, y);
			pointFArray[1] = new PointF(x + width, y);
			pointFArray[2] = new PointF(x + width, y + height);
			pointFArray[3] = new PointF(x + width - bodyEdge, y + height);
			pointFArray[4] = new PointF(x + width - bodyEdge, y + height - shaftTop);
			pointFArray[5] = new PointF(x + headLength, y + height - shaftTop);
			pointFArray[6] = new PointF(x + headLength, y + height - headTop);
			pointFArray[7] = new PointF(x, y + height / 2f);
			pointFArray[8] = new PointF(x + headLength, y + headTop);
			pointFArray[9] = new PointF(x + headLength, y + shaftTop);
			pointFArray[10] = new PointF(x + width - bodyEdge, y + shaftTop);
		}
		graphicsPath.AddPolygon(pointFArray);
		return graphicsPath;
	}
}
