/*
 * Draws a hexagon with pointed left and right ends and writes the shape's label inside it.
 * CreatePath stores the inset in a field that RenderContent then uses to keep the text between the
 * pointed ends. CreatePath therefore has to run first, or RenderContent sees an inset of 0.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class HexagonShape3 : ShapeRenderer4
{
    private float inset;
    internal HexagonShape3(Canvas canvas, float startX, float startY, Shape shape) : base(canvas, startX, startY, shape)
    {
    }

    internal override GraphicsPath CreatePath(RectangleF bounds)
    {
        GraphicsPath path = new GraphicsPath();
        // The inset is 24 percent of the shorter side. Example: 100 by 50 bounds give inset 12 and
        // points (12,0), (88,0), (100,25), (88,50), (12,50), (0,25), offset by StartX and StartY.
        inset = Math.Min(bounds.Width, bounds.Height) * 0.24f;

        if (inset <= 0)
        {
            path.AddRectangle(bounds);
            path.CloseFigure();
            return path;
        }
        PointF[] points = new PointF[6];
        // The points are placed from StartX and StartY; bounds.X and bounds.Y are not used.
        points[0] = new PointF(inset + StartX, 0f + StartY);
        points[1] = new PointF(bounds.Width - inset + StartX, 0f + StartY);
        points[2] = new PointF(bounds.Width + StartX, bounds.Height / 2 + StartY);
        points[3] = new PointF(bounds.Width - inset + StartX, bounds.Height + StartY);
        points[4] = new PointF(inset + StartX, bounds.Height + StartY);
        points[5] = new PointF(0f + StartX, bounds.Height / 2 + StartY);
        path.AddLine(points[0], points[1]);
        path.AddLine(points[1], points[2]);
        path.AddLine(points[2], points[3]);
        path.AddLine(points[3], points[4]);
        path.AddLine(points[4], points[5]);
        path.AddLine(points[5], points[0]);
        path.CloseFigure();
        return path;
    }

    internal override void RenderContent()
    {
        Canvas.ResetTransform();
        RectangleF bounds = Shape.getBoundsRect();

        if (Shape.getHandleStyle().IsActive() == false)
        {
            // When the handle style is not active, the text area shrinks by half the border width
            // on each side.
            bounds.Inflate(-(Shape.getHandleStyle().BorderWidth() / 2), -(Shape.getHandleStyle().BorderWidth() / 2));
        }

        float offset = GraphicsHelper.GetFontScale(Shape.getFont());

        if (Shape.getStartCap() == ShapeStyleKind.Left || Shape.getStartCap() == ShapeStyleKind.Bottom)
        {
            bounds.X += offset;
        }
        else if (Shape.getStartCap() == ShapeStyleKind.Top || Shape.getStartCap() == ShapeStyleKind.Right)
        {
            bounds.Width -= offset;
        }

        // Shifts by the shadow offsets and drops the inset from both sides so the text stays
        // inside the vertical edges.
        bounds.X += (float)Shape.getShadow().GetLeft() + inset;
        bounds.Y += (float)Shape.getShadow().GetTop();
        bounds.Width -= inset * 2;

        // Text boxes shorter than the font are grown around their center. Example: height 10 with
        // font height 16 moves Y up by 3 and sets the height to 16.
        if (bounds.Height < Shape.getFont().Height)
        {
            float height = (Shape.getFont().Height - bounds.Height) / 2;
            bounds = new RectangleF(bounds.X, bounds.Y - height, bounds.Width, Shape.getFont().Height);
        }

        GraphicsHelper.DrawTextInBounds(Canvas, Shape, bounds, Shape.getLabel(), Shape.getAlignment(), Shape.getFont(), Shape.getColor(), Shape.getStartCap(), Shape.getEndCap());
    }
}
