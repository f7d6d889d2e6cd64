/*
 * Builds a six-sided arrow tab and lays out its label; the point and the notch on the opposite
 * side share one indent. Shape.aora sets the direction, and DrawLabel narrows the text box by the
 * Shape.aosn() alignment before CapRenderer.DrawRotatedText draws it.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ArrowTabShape : ShapeRenderer7 {
#region Constructors
internal ArrowTabShape(Canvas canvas, float x, float y, ShapeStyle5 style) : base(canvas, x, y, style) {
}
#endregion
#region Methods
internal override GraphicsPath CreateBasePath(RectangleF bounds) { 
float x=bounds.X;
float y=bounds.Y;
float width=bounds.Width;
float height=bounds.Height;
float num=0f;
// The indent is the shorter side times the first value over 100000, so 25000 on a 200 by 100 box
// gives 25; with no values it is half, 50.
float num2=Math.Min(width, height);
GraphicsPath graphicsPath;
if (Shape.aorn != null && Shape.aorn.ktl.Count > 0)
{
num = num2 * (Convert.ToSingle(Shape.aorn.ktl[0])/100000f);
}
else
{
num = num2 * 0.5f;
}
graphicsPath = new GraphicsPath();
PointF[] points = new PointF[6];
// Values 1 and 2 point right, 3 and 4 point left, and other values leave the path empty; the
// default trace for 200 by 100 is (0,0), (150,0), (200,50), (150,100), (0,100), with the notch at
// (50,50).
switch (Shape.aora)
{
case 1:
case 2:
	points[0] = new PointF(x, y);
	points[1] = new PointF(x + width - num, y);
	points[2] = new PointF(x + width, y + height / 2f);
	points[3] = new PointF(x + width - num, y + height);
	points[4] = new PointF(x, y + height);
	points[5] = new PointF(x + num, y + height / 2f);
	graphicsPath.AddPolygon(points);
	break;
case 3:
case 4:
	points[0] = new PointF(x + width, y);
	points[1] = new PointF(x + num, y);
	points[2] = new PointF(x, y + height / 2f);
	points[3] = new PointF(x + num, y + height);
	points[4] = new PointF(x + width, y + height);
	points[5] = new PointF(x + width - num, y + height / 2f);
	graphicsPath.AddLine(points[0], points[1]);
	graphicsPath.AddLine(points[1], points[2]);
	graphicsPath.AddLine(points[2], points[3]);
	graphicsPath.AddLine(points[3], points[4]);
	graphicsPath.AddLine(points[4], points[5]);
	graphicsPath.AddLine(points[5], points[0]);
	break;
}
return graphicsPath;}
internal override void DrawLabel() { 
RectangleF bounds=Shape.aosi();
if (!Shape.aosk().aihl())
{
// Negative inflation trims half of aihs() from each side.
bounds.Inflate((Shape.aosk().aihs())/-2f, (Shape.aosk().aihs())/-2f);
}
float circleWidth = Shape.aosi().Width / 3f;
float textWidth2 = CapRenderer.MeasureFontPadding(Shape.aosl());
// Reserves a third of the untrimmed width plus the font padding: with width 300 and padding 4,
// Right or Distributed shifts X by 104 and Left or Justify only lose 104 of width, while other
// kinds keep the box.
if (Shape.aosn() == ShapeStyleKind.Right || Shape.aosn() == ShapeStyleKind.Distributed)
{
bounds.X += textWidth2 + circleWidth;
bounds.Width -= textWidth2 + circleWidth;
}
else if (Shape.aosn() == ShapeStyleKind.Left || Shape.aosn() == ShapeStyleKind.Justify)
{
bounds.Width -= textWidth2 + circleWidth;
}
CapRenderer.DrawRotatedText(Canvas, Shape, bounds, (Shape.aosw()), (Shape.aosr()), Shape.aosl(), Shape.aosm(), Shape.aosn(), Shape.aoso());}
#endregion
}
