/*
 * Builds a five-point chevron with a flat back edge and a point on the other side. The point is
 * set back from the corners by an indent from Shape.aorn and faces the way Shape.aora selects.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ChevronShape2 : ShapeRenderer7 {
#region Constructors
internal ChevronShape2(Canvas canvas, float x, float y, ShapeStyle5 style) : base(canvas, x, y, style) {
}
#endregion
#region Methods
internal override GraphicsPath CreateBasePath(RectangleF bounds) { 
float x=bounds.X;
float y=bounds.Y;
float width=bounds.Width;
float height=bounds.Height;
float arrow=0f;
GraphicsPath graphicsPath;
// The indent is the shorter side times the first value over 100000, or half of that side by
// default.
float num=Math.Min(width, height);
if (Shape.aorn != null && Shape.aorn.ktl.Count > 0)
{
arrow = num * (Convert.ToSingle(Shape.aorn.ktl[0])/100000f);
}
else
{
arrow = num * 0.5f;
}
graphicsPath = new GraphicsPath();
PointF[] points = new PointF[5];
// Values 1 and 2 point right, 3 and 4 point left, and other values return an empty path; the
// default trace for 200 by 100 is (0,0), (150,0), (200,50), (150,100), (0,100).
switch (Shape.aora)
{
case 1:
case 2:
	points[0] = new PointF(x, y);
	points[1] = new PointF(x + width - arrow, y);
	points[2] = new PointF(x + width, y + height / 2f);
	points[3] = new PointF(x + width - arrow, y + height);
	points[4] = new PointF(x, y + height);
	graphicsPath.AddPolygon(points);
	break;
case 3:
case 4:
	points[0] = new PointF(x + width, y);
	points[1] = new PointF(x + arrow, y);
	points[2] = new PointF(x, y + height / 2f);
	points[3] = new PointF(x + arrow, y + height);
	points[4] = new PointF(x + width, y + height);
	graphicsPath.AddLine(points[0], points[1]);
	graphicsPath.AddLine(points[1], points[2]);
	graphicsPath.AddLine(points[2], points[3]);
	graphicsPath.AddLine(points[3], points[4]);
	graphicsPath.AddLine(points[4], points[0]);
	break;
}
return graphicsPath;}
#endregion
}
