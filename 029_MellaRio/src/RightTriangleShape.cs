/*
 * Draws a right triangle by building geometry from static vertex, segment and connection-point
 * tables in a 21600-unit square. It passes that geometry, with the element's box, fill, line,
 * handle values, angle and flip flags, to ShapeRenderer6, which renders it on the canvas.
 */
using System.Drawing;

internal class RightTriangleShape : ElementRenderer
{
    internal const int NoValue = -2147483648;
    private static readonly Point[] Vertices;

    private static readonly ushort[] Segments;

    private static readonly Point[] ConnectionPoints;

    internal RightTriangleShape(Canvas context, float x, float y, DiagramShape shape) : base(context, x, y, shape)
    {
    }

    internal override void Draw()
    {
        int x = (int)element.X();
        int y = (int)element.Y();
        int width = (int)element.Width();
        int height = (int)element.Height();
        RectangleF bounds = new RectangleF(x, y, width, height);
        // Vertices are in a 21600 by 21600 space matching the size arguments. The two -2147483648
        // arguments equal NoValue.
        ShapeGeometry geometry = new ShapeGeometry(Vertices, Segments, null, null, null, 21600, 21600, -2147483648, -2147483648, ConnectionPoints);
        ShapeRenderer6 renderer = new ShapeRenderer6(ShapeKind6.RightTriangle, x, y, width, height, element.Spacing().GetFill(), element.Spacing().GetLine(), element.Handles().GetValues(), geometry);
        renderer.AssignAngle((float)element.Angle());
        // Horizontal flip is taken from Hidden() and vertical flip from Locked().
        renderer.AssignFlipHorizontal(element.Hidden());
        renderer.AssignFlipVertical(element.Locked());
        renderer.Render(canvas, element, bounds);
    }

    /// <summary>
    /// The runtime runs this once before first use, so Draw sees filled tables. The
    /// connection-point table is empty.
    /// </summary>
    static RightTriangleShape()
    {
        Vertices = new Point[] { new Point(0, 0), new Point(21600, 0), new Point(21600, 21600) };
        Segments = new ushort[] { 2, 32768 };
        ConnectionPoints = new Point[0];
    }
}
