/*
 * Builds the outline of a rectangle with one corner cut off diagonally, for the base renderer to
 * draw. The cut runs from 20% along one edge to 20% along the adjacent edge, and FlipMode chooses
 * which corner.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class CutCornerShape4 : ShapeRenderer7
{
  internal CutCornerShape4(Canvas canvas, float left, float top, ShapeStyle5 shape)
    : base(canvas, left, top, shape)
  {
  }

  internal override GraphicsPath CreateBasePath(RectangleF bounds)
  {
    float x = bounds.X;
    float y = bounds.Y;
    float width = bounds.Width;
    float height = bounds.Height;
    PointF[] points = new PointF[5];
    // Mode 1 cuts the top-left corner, 2 the bottom-left, 3 the bottom-right and 4 the top-right;
    // with bounds 0,0,100,50, mode 1 cuts from (20,0) to (0,10). Any other mode leaves all five
    // points at (0,0).
    switch (this.Shape.FlipMode)
    {
      case 1:
        points[0] = new PointF(x + 0.2f * width, y);
        points[1] = new PointF(x + width, y);
        points[2] = new PointF(x + width, y + height);
        points[3] = new PointF(x, y + height);
        points[4] = new PointF(x, y + 0.2f * height);
        break;
      case 2:
        points[0] = new PointF(x, y);
        points[1] = new PointF(x + width, y);
        points[2] = new PointF(x + width, y + height);
        points[3] = new PointF(x + 0.2f * width, y + height);
        points[4] = new PointF(x, y + 0.8f * height);
        break;
      case 3:
        points[0] = new PointF(x, y);
        points[1] = new PointF(x + width, y);
        points[2] = new PointF(x + width, y + 0.8f * height);
        points[3] = new PointF(x + 0.8f * width, y + height);
        points[4] = new PointF(x, y + height);
        break;
      case 4:
        points[0] = new PointF(x, y);
        points[1] = new PointF(x + 0.8f * width, y);
        points[2] = new PointF(x + width, y + 0.2f * height);
        points[3] = new PointF(x + width, y + height);
        points[4] = new PointF(x, y + height);
        break;
    }
    GraphicsPath graphicsPath = new GraphicsPath();
    graphicsPath.AddPolygon(points);
    return graphicsPath;
  }
}
