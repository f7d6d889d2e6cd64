/// <summary>
/// Builds a closed right-triangle path filling the width and height of bounds, placed at StartX and
/// StartY rather than bounds.X and bounds.Y, with Shape.level choosing which corner holds the right
/// angle.
/// </summary>
internal class TriangleShapeGeometry : ShapeRenderer4
{
    internal TriangleShapeGeometry(Canvas canvas, float x, float y, Shape shape): 
        base(canvas, x, y, shape)
    {
    }
    
    internal override System.Drawing.Drawing2D.GraphicsPath CreatePath(System.Drawing.RectangleF bounds)
    {
        System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
        System.Drawing.PointF[] points = new System.Drawing.PointF[3];
        // The right angle sits bottom-left for level 1, top-left for 2, top-right for 3 and
        // bottom-right for 4; level 3 on a 50 by 20 box joins (0, 0), (50, 0) and (50, 20)
        // relative to the start.
        int orientation = Shape.level;
        switch (orientation)
        {
            case 1:
            {
                points[0] = new System.Drawing.PointF(StartX, StartY);
                points[1] = new System.Drawing.PointF(bounds.Width + StartX, bounds.Height + StartY);
                points[2] = new System.Drawing.PointF(StartX, bounds.Height + StartY);
                break;
            }
            case 2:
            {
                points[0] = new System.Drawing.PointF(StartX, StartY);
                points[1] = new System.Drawing.PointF(bounds.Width + StartX, StartY);
                points[2] = new System.Drawing.PointF(StartX, bounds.Height + StartY);
                break;
            }
            case 3:
            {
                points[0] = new System.Drawing.PointF(StartX, StartY);
                points[1] = new System.Drawing.PointF(bounds.Width + StartX, StartY);
                points[2] = new System.Drawing.PointF(bounds.Width + StartX, bounds.Height + StartY);
                break;
            }
            case 4:
            {
                points[0] = new System.Drawing.PointF(bounds.Width + StartX, StartY);
                points[1] = new System.Drawing.PointF(bounds.Width + StartX, bounds.Height + StartY);
                points[2] = new System.Drawing.PointF(StartX, bounds.Height + StartY);
                break;
            }
            default:
            {
                break;
            }
        }
        path.AddLine(points[0], points[1]);
        path.AddLine(points[1], points[2]);
        path.AddLine(points[2], points[0]);
        // The three lines already return to points[0]; CloseFigure marks the figure closed for
        // filling and joins.
        path.CloseFigure();
        return path;
    }
}
