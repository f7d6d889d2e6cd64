/*
 * Builds a fixed 28-vertex outline scaled to fit a given rectangle, through the CreatePath
 * override of ElementRenderer. Each vertex is a fixed fraction of the rectangle's width and height
 * added to its corner, so the figure stretches with the bounds. No state is kept between calls,
 * and every call returns a new path.
 */
using System.Drawing.Drawing2D;
using System.Drawing;
internal class BadgeShape : ElementRenderer
{
  internal BadgeShape(Canvas context, float offsetX, float offsetY, DiagramShape shape) : base(context, offsetX, offsetY, shape) { }
  internal override GraphicsPath CreatePath(RectangleF bounds)
  {
    float x = bounds.X;
    float y = bounds.Y;
    float width = bounds.Width;
    float height = bounds.Height;

    // Every fraction lies between 0 and 1, so all vertices stay inside the bounds: vertex 6
    // touches the top edge, 10 the right, 22 the bottom and 26 the left. For example, with bounds
    // at (10, 20) sized 200 by 100, vertex 10 lands at (10 + 200, 20 + 0.3098 * 100) = (210,
    // 50.98).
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

    // AddPolygon joins the vertices in array order and closes the figure from the last back to the
    // first, so reordering the array changes the outline. The caller owns the returned path and
    // must dispose it.
    GraphicsPath _path = new GraphicsPath();
    _path.AddPolygon(points);
    return _path;
  }
}
