/*
 * Builds a five-point closed outline inside the given bounds whose tip sits at the vertical middle
 * of one side. The tip is on the right for level 1 or 2 and on the left for level 3 or 4. Any
 * other level returns an empty path. The tip's depth comes from the first canvas adjustment scaled
 * against 21600, or from a fixed fraction when there are no adjustments.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ChevronShape : ShapeRenderer4 {

internal ChevronShape(Canvas canvas, float startX, float startY, Shape shape) : base(canvas, startX, startY, shape) { }

internal override GraphicsPath CreatePath(RectangleF bounds) {
    float left = bounds.X;
    float top = bounds.Y;
    float width = bounds.Width;
    float height = bounds.Height;
    float inset;
    if (Shape.canvas.Adjustments.Count > 0) {
        // inset = width * (1 - value / 21600). For example, width 200 and value 16200 give 50, so
        // the tip spans the last 50 units.
        inset = width - width * (Convert.ToSingle(((PathToken)Shape.canvas.Adjustments[0]).Value) / 21600F);
    } else {
        inset = width - width * 0.73583335F;
    }

    GraphicsPath path = new GraphicsPath();
    PointF[] points = new PointF[5];
    int direction = Shape.level;
    switch (direction) {
    case 1:
    case 2:
        points[0] = new PointF(left, top);
        points[1] = new PointF(left + width - inset, top);
        points[2] = new PointF(left + width, top + height / 2F);
        points[3] = new PointF(left + width - inset, top + height);
        points[4] = new PointF(left, top + height);
        path.AddPolygon(points);
        break;
    case 3:
    case 4:
        points[0] = new PointF(left + width, top);
        points[1] = new PointF(left + inset, top);
        points[2] = new PointF(left, top + height / 2F);
        points[3] = new PointF(left + inset, top + height);
        points[4] = new PointF(left + width, top + height);
        path.AddLine(points[0], points[1]);
        path.AddLine(points[1], points[2]);
        path.AddLine(points[2], points[3]);
        path.AddLine(points[3], points[4]);
        path.AddLine(points[4], points[0]);
        break;
    }
    return path;
}
}
