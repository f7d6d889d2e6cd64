/*
 * Builds the outline of a plain rectangle by turning the given bounds into a four-corner polygon
 * and returning it as a new GraphicsPath; the constructor passes its arguments straight to
 * ShapeBase.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class RectangleShape : ShapeBase
{
    internal RectangleShape(Canvas context, float x, float y, ShapeStyle style)
        : base(context, x, y, style)
    {
    }

    /// <summary>
    /// AddPolygon adds a closed figure, so no CloseFigure call is needed; a zero width or height
    /// collapses the polygon into a line.
    /// </summary>
    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
    {
        float left;
        float top;
        float width;
        float height;
        PointF[] pointFArray;
        GraphicsPath graphicsPath;
        left = bounds.X;
        top = bounds.Y;
        width = bounds.Width;
        height = bounds.Height;
        pointFArray = new PointF[4];
        pointFArray[0] = new PointF(left, top);
        pointFArray[1] = new PointF(left + width, top);
        // Index 2 holds bottom-right and 3 bottom-left, so the polygon runs top-left, top-right,
        // bottom-right, bottom-left around the bounds.
        pointFArray[2] = new PointF(left + width, top + height);
        pointFArray[3] = new PointF(left, top + height);
        graphicsPath = new GraphicsPath();
        graphicsPath.AddPolygon(pointFArray);
        return graphicsPath;
    }
}
