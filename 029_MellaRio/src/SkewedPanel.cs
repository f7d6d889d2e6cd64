/*
 * Builds a four-point parallelogram whose top and bottom edges are offset against each other by
 * 21% of the shorter side. SubShapeIndex 1 and 3 give the same outline with the top shifted right,
 * and 2 and 4 give the same outline with the bottom shifted right.
 */
using System;


using System.Linq;




using System.Windows.Forms;


using System.Security.Permissions;

using System.Drawing;

using System.Drawing.Drawing2D;

internal class SkewedPanel : ElementRenderer
{
	internal SkewedPanel(Canvas context, float x, float y, DiagramShape shape)
    : base(context, x, y, shape)
	{
	}

	internal override GraphicsPath CreatePath(RectangleF bounds)
	{
		PointF[] pointFArray = new PointF[4];
		// Example for 100 by 40 bounds: skew = 8.4, and case 1 gives (8.4, 0), (100, 0), (91.6,
		// 40), (0, 40) relative to the start point.
		float skew = 0.210000f * Math.Min(bounds.Width, bounds.Height);
		int direction = this.element.SubShapeIndex;
		switch (direction)
		{
			case 1:
				// Only the bounds' size is used; every point is placed from initialX and initialY
				// rather than from bounds.X and bounds.Y.
				pointFArray[0] = new PointF(skew + this.initialX, this.initialY);
				pointFArray[1] = new PointF(bounds.Width + this.initialX, this.initialY);
				pointFArray[2] = new PointF(bounds.Width - skew + this.initialX, bounds.Height + this.initialY);
				pointFArray[3] = new PointF(this.initialX, bounds.Height + this.initialY);
				break;
			case 2:
				pointFArray[0] = new PointF(this.initialX, this.initialY);
				pointFArray[1] = new PointF(bounds.Width - skew + this.initialX, this.initialY);
				pointFArray[2] = new PointF(bounds.Width + this.initialX, bounds.Height + this.initialY);
				pointFArray[3] = new PointF(skew + this.initialX, bounds.Height + this.initialY);
				break;
			case 3:
				pointFArray[0] = new PointF(skew + this.initialX, this.initialY);
				pointFArray[1] = new PointF(bounds.Width + this.initialX, this.initialY);
				pointFArray[2] = new PointF(bounds.Width - skew + this.initialX, bounds.Height + this.initialY);
				pointFArray[3] = new PointF(this.initialX, bounds.Height + this.initialY);
				break;
			case 4:
				pointFArray[0] = new PointF(this.initialX, this.initialY);
				pointFArray[1] = new PointF(bounds.Width - skew + this.initialX, this.initialY);
				pointFArray[2] = new PointF(bounds.Width + this.initialX, bounds.Height + this.initialY);
				pointFArray[3] = new PointF(skew + this.initialX, bounds.Height + this.initialY);
				break;
			default:
				break;
		}
		GraphicsPath graphicsPath = new GraphicsPath();
		graphicsPath.AddPolygon(pointFArray);
		return graphicsPath;
	}
}
