/*
 * Builds a fixed, irregular twelve-spike star that uses no adjustment values. Its 24 vertices are
 * given as fractions of the bounds, scaled into the rectangle and joined as one polygon, so the
 * shape stretches with the box.
 */
using System.Drawing;
using System.Drawing.Drawing2D;


internal class StarShape5 : ShapeRenderer4 {
#region Constructors
internal StarShape5(Canvas canvas, float x, float y, Shape shape) : base(canvas, x, y, shape) {
}
#endregion
#region Methods
internal override GraphicsPath CreatePath(RectangleF bounds) { 
float x=bounds.X;
float y=bounds.Y;
float width=bounds.Width;
float height=bounds.Height;
// Even indices are spike tips near the box edges and odd indices are inner vertices; tips 4, 10,
// 16 and 22 lie exactly on the top, right, bottom and left sides.
PointF[] points=new PointF[24];
// Each vertex is the origin plus fraction times size; in a box at (10,20) sized 200 by 100,
// points[4] lands at (144.34, 20).
points[0] = new PointF(x + 0.015f * width, y + 0.105f * height);
points[1] = new PointF(x + 0.3369f * width, y + 0.2916f * height);
points[2] = new PointF(x + 0.3841f * width, y + 0.105f * height);
points[3] = new PointF(x + 0.5f * width, y + 0.2682f * height);
points[4] = new PointF(x + 0.6717f * width, y + 0f * height);
points[5] = new PointF(x + 0.6545f * width, y + 0.2478f * height);
points[6] = new PointF(x + 0.8519f * width, y + 0.207f * height);
points[7] = new PointF(x + 0.7725f * width, y + 0.3382f * height);
points[8] = new PointF(x + 0.9742f * width, y + 0.3761f * height);
points[9] = new PointF(x + 0.8155f * width, y + 0.484f * height);
points[10] = new PointF(x + 1f * width, y + 0.6152f * height);
points[11] = new PointF(x + 0.779f * width, y + 0.6006f * height);
points[12] = new PointF(x + 0.8412f * width, y + 0.8367f * height);
points[13] = new PointF(x + 0.6502f * width, y + 0.6706f * height);
points[14] = new PointF(x + 0.6137f * width, y + 0.9155f * height);
points[15] = new PointF(x + 0.4871f * width, y + 0.691f * height);
points[16] = new PointF(x + 0.3927f * width, y + 1f * height);
points[17] = new PointF(x + 0.3562f * width, y + 0.7201f * height);
points[18] = new PointF(x + 0.221f * width, y + 0.8192f * height);
points[19] = new PointF(x + 0.2618f * width, y + 0.6443f * height);
points[20] = new PointF(x + 0.0064f * width, y + 0.6764f * height);
points[21] = new PointF(x + 0.1695f * width, y + 0.5481f * height);
points[22] = new PointF(x + 0f * width, y + 0.3994f * height);
points[23] = new PointF(x + 0.2124f * width, y + 0.3557f * height);
GraphicsPath graphicsPath=new GraphicsPath();
// AddPolygon closes the outline from point 23 back to point 0.
graphicsPath.AddPolygon(points);
return graphicsPath;}
#endregion
}
