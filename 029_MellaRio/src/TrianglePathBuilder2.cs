/*
 * Builds a closed triangular GraphicsPath inside a box of the given size placed at StartX, StartY.
 * The first token in Shape.canvas.aefw sets how far the apex sits along the width. Shape.level
 * decides whether the apex is on the top edge or the bottom edge.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class TrianglePathBuilder2 : ShapeRenderer4 {
    internal TrianglePathBuilder2(Canvas canvas, float startX, float startY, Shape shape) : base(canvas, startX, startY, shape) {
    }
    internal override System.Drawing.Drawing2D.GraphicsPath CreatePath(System.Drawing.RectangleF bounds) {
        float width;
        int orientation;
        System.Drawing.Drawing2D.GraphicsPath path;
        System.Drawing.PointF[] points;
        // Only the first token is read, and its Code is not checked. A value of 5400 on a 120-wide
        // box puts the apex 120 * 5400 / 21600 = 30 in from the left. Without tokens the apex is
        // centred.
        if (Shape.canvas.aefw.Count > 0)
        {
            width = bounds.Width * System.Convert.ToSingle(((PathToken)Shape.canvas.aefw[0]).Value) / 21600f;
        }
        else width = bounds.Width / 2f;
        path = new System.Drawing.Drawing2D.GraphicsPath();
        points = new System.Drawing.PointF[3];
        orientation = Shape.level;
        // Levels 2 and 3 put the base along the top edge and the apex on the bottom. Levels 1 and
        // 4 put the apex on top and the base along the bottom. Any other level leaves all three
        // points at (0, 0).
        switch (orientation)
        {
            case 2:
                points[0] = new System.Drawing.PointF(StartX, StartY);
                points[1] = new System.Drawing.PointF(bounds.Width + StartX, StartY);
                points[2] = new System.Drawing.PointF(width + StartX, bounds.Height + StartY);
                break;
            case 1:
                points[0] = new System.Drawing.PointF(width + StartX, StartY);
                points[1] = new System.Drawing.PointF(bounds.Width + StartX, bounds.Height + StartY);
                points[2] = new System.Drawing.PointF(StartX, bounds.Height + StartY);
                break;
            case 3:
                points[0] = new System.Drawing.PointF(StartX, StartY);
                points[1] = new System.Drawing.PointF(bounds.Width + StartX, StartY);
                points[2] = new System.Drawing.PointF(width + StartX, bounds.Height + StartY);
                break;
            case 4:
                points[0] = new System.Drawing.PointF(width + StartX, StartY);
                points[1] = new System.Drawing.PointF(bounds.Width + StartX, bounds.Height + StartY);
                points[2] = new System.Drawing.PointF(StartX, bounds.Height + StartY);
                break;
        }
        path.AddLine(points[0], points[1]);
        path.AddLine(points[1], points[2]);
        path.AddLine(points[2], points[0]);
        path.CloseFigure();
        return path;
    }
}
