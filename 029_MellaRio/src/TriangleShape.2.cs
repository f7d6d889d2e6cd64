/*
 * Builds a closed isosceles triangle filling the bounds, pointing down for ShapeType 2 or 3 and up
 * for 1 or 4.
 */
using System.Drawing;

internal class TriangleShape : ElementRenderer
{
	internal TriangleShape(Canvas context, float x, float y, DiagramShape shape) : base(context, x, y, shape)
	{
	}

	internal override System.Drawing.Drawing2D.GraphicsPath CreatePath(RectangleF bounds)
	{
		System.Drawing.Drawing2D.GraphicsPath gp = new System.Drawing.Drawing2D.GraphicsPath();
		PointF[] points = new PointF[3];
		float halfWidth = bounds.Width/2;
		// Points are offset by the inherited initialX and initialY rather than bounds.X and
		// bounds.Y, so bounds supplies only the size.
		switch (element.ShapeType)
		{                      
			// With bounds of 40 by 30 and an origin of (0,0), this gives (0,0), (40,0) and
			// (20,30).
			case 2:
				points[0] = new PointF( initialX, initialY);
				points[1] = new PointF( bounds.Width + initialX, initialY);
				points[2] = new PointF( halfWidth + initialX, bounds.Height +initialY);
				break;
			case 3:
				points[0] = new PointF( initialX, initialY);
				points[1] = new PointF( bounds.Width + initialX, initialY);
				points[2] = new PointF( halfWidth + initialX, bounds.Height +initialY);
				break;
			case 1:
				points[0] = new PointF( halfWidth + initialX, initialY);
				points[1] = new PointF( bounds.Width + initialX, bounds.Height +initialY);
				points[2] = new PointF( initialX, bounds.Height +initialY);
				break;
			case 4:
				points[0] = new PointF( halfWidth + initialX, initialY);
				points[1] = new PointF( bounds.Width + initialX, bounds.Height +initialY);
				points[2] = new PointF( initialX, bounds.Height +initialY);
				break;
		}
		// Any other ShapeType leaves all three points at the origin, giving a zero-area figure.
		gp.AddLine(points[0],points[1]);
		gp.AddLine(points[1],points[2]);
		gp.AddLine(points[2],points[0]);
		
		gp.CloseFigure();
		return gp;
	}

}
