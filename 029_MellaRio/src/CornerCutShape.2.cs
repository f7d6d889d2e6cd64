/*
 * Builds the outline of a rectangle with one corner cut off on a diagonal, as a five-point polygon
 * that fills the given bounds. The element's SubShapeIndex picks which corner is cut, and the
 * constructor only passes its arguments on to ElementRenderer.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class CornerCutShape : ElementRenderer
{
    internal CornerCutShape(Canvas context, float x, float y, DiagramShape shape) : base(context, x, y, shape)
    {
    }

    /// <summary>
    /// Reads the corner choice from the element on each call, so a changed SubShapeIndex takes
    /// effect the next time a path is built.
    /// </summary>
    internal override GraphicsPath CreatePath(RectangleF bounds)
    {
        float x = bounds.X;
        float y = bounds.Y;
        float width = bounds.Width;
        float height = bounds.Height;
        PointF[] array = new PointF[5];
        // Any index other than 1 to 4 leaves all five points at (0,0), so the polygon has no area.
        switch (this.element.SubShapeIndex)
        {
            // Index 1 cuts the top-left corner with legs of 20% of the width and 20% of the
            // height; for bounds (0,0,100,50) the points are (20,0), (100,0), (100,50), (0,50),
            // (0,10).
            case 1:
                array[0] = new PointF(x + 0.2f * width, y);
                array[1] = new PointF(x + width, y);
                array[2] = new PointF(x + width, y + height);
                array[3] = new PointF(x, y + height);
                array[4] = new PointF(x, y + 0.2f * height);
                break;
            // Index 2 cuts the bottom-left corner, index 3 the bottom-right corner and index 4 the
            // top-right corner, each with the same 20% legs.
            case 2:
                array[0] = new PointF(x, y);
                array[1] = new PointF(x + width, y);
                array[2] = new PointF(x + width, y + height);
                array[3] = new PointF(x + 0.2f * width, y + height);
                array[4] = new PointF(x, y + 0.8f * height);
                break;
            case 3:
                array[0] = new PointF(x, y);
                array[1] = new PointF(x + width, y);
                array[2] = new PointF(x + width, y + 0.8f * height);
                array[3] = new PointF(x + 0.8f * width, y + height);
                array[4] = new PointF(x, y + height);
                break;
            case 4:
                array[0] = new PointF(x, y);
                array[1] = new PointF(x + 0.8f * width, y);
                array[2] = new PointF(x + width, y + 0.2f * height);
                array[3] = new PointF(x + width, y + height);
                array[4] = new PointF(x, y + height);
                break;
        }
        GraphicsPath result = new GraphicsPath();
        result.AddPolygon(array);
        return result;
    }
}
