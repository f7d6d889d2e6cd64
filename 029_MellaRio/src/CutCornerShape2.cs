/*
 * Builds the outline of a rectangle with one corner replaced by a quarter-circle arc, as the path
 * for the base renderer. The arc radius is a share of the shorter side, taken from the first value
 * in Shape.aorn.ktl or 16% when there is none. Shape.aora picks the corner, and a zero or negative
 * radius yields the plain rectangle.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class CutCornerShape2 : ShapeRenderer7
{
    internal CutCornerShape2(Canvas shape, float centerX, float centerY, ShapeStyle5 sp)
        : base(shape, centerX, centerY, sp)
    {
    }
    internal override GraphicsPath CreateBasePath(RectangleF rect)
    {
        float adj = 0;
        float r = 0;
        GraphicsPath gp = new GraphicsPath();

        if (Shape.aorn != null && Shape.aorn.ktl.Count > 0)
        {
            // The stored value is scaled by 1/100000 of the shorter side, so a 200 by 100 rect
            // with a value of 25000 gives adj = 100 * 25000 / 100000 = 25.
            adj = Math.Min(rect.Width, rect.Height) * Convert.ToSingle(Shape.aorn.ktl[0]) / 100000.0f;
        }
        else
        {
            adj = Math.Min(rect.Width, rect.Height) * 0.16f;
        }

        // Returning here keeps a zero or negative size away from the arc box below, which would
        // otherwise get no usable width or height.
        if (adj <= 0)
        {
            gp.AddRectangle(rect);
            gp.CloseFigure();
            return gp;
        }

        // The arc is drawn inside a square of side 2 * adj, so its radius equals adj; with adj =
        // 25 the box is 50 by 50. It starts at the rect's top-left, and each case moves it to the
        // chosen corner.
        r = adj * 2;
        SizeF size = new SizeF(r, r);
        RectangleF arc = new RectangleF(rect.Location, size);


        PointF[] pts = new PointF[5];

        int corner = Shape.aora;

        // Values 1 to 4 round the top-right, bottom-right, bottom-left and top-left corner in
        // turn; any other value adds no segments.
        switch (corner)
        {
            case 1:
                {
                    pts[0] = new PointF(rect.X, rect.Y);
                    pts[1] = new PointF(rect.Right - adj, rect.Y);
                    pts[2] = new PointF(rect.Right, adj + rect.Y);
                    pts[3] = new PointF(rect.Right, rect.Bottom);
                    pts[4] = new PointF(rect.X, rect.Bottom);

                    arc.X = rect.Right - r;
                    // GraphicsPath joins consecutive segments of one figure with straight lines,
                    // so the arc's end is linked to pts[3] automatically and the top edge back to
                    // the arc start comes from CloseFigure.
                    gp.AddArc(arc, 270, 90);
                    gp.AddLine(pts[3], pts[4]);
                    gp.AddLine(pts[4], pts[0]);
                    break;
                }

            case 2:
                {
                    pts[0] = new PointF(rect.X, rect.Y);
                    pts[1] = new PointF(rect.Right, rect.Y);
                    pts[2] = new PointF(rect.Right, rect.Bottom - adj);
                    pts[3] = new PointF(rect.Right - adj, rect.Bottom);
                    pts[4] = new PointF(rect.X, rect.Bottom);

                    gp.AddLine(pts[0], pts[1]);

                    arc.X = rect.Right - r;
                    arc.Y = rect.Bottom - r;
                    gp.AddArc(arc, 0, 90);
                    gp.AddLine(pts[4], pts[0]);
                    break;
                }

            case 3:
                {
                    pts[0] = new PointF(rect.X, rect.Y);
                    pts[1] = new PointF(rect.Right, rect.Y);
                    pts[2] = new PointF(rect.Right, rect.Bottom);
                    pts[3] = new PointF(rect.Right - adj, rect.Bottom);
                    pts[4] = new PointF(rect.X, rect.Bottom - adj);

                    gp.AddLine(pts[0], pts[1]);
                    gp.AddLine(pts[1], pts[2]);

                    arc.Y = rect.Bottom - r;
                    arc.X = rect.Left;
                    gp.AddArc(arc, 90, 90);
                    break;
                }

            case 4:
                {
                    pts[0] = new PointF(adj + rect.X, rect.Y);
                    pts[1] = new PointF(rect.Right, rect.Y);
                    pts[2] = new PointF(rect.Right, rect.Bottom);
                    pts[3] = new PointF(rect.X, rect.Bottom);
                    pts[4] = new PointF(rect.X, adj + rect.Y);

                    gp.AddArc(arc, 180, 90);
                    gp.AddLine(pts[1], pts[2]);
                    gp.AddLine(pts[2], pts[3]);
                    break;
                }
        }
        // Closing draws the last edge back to the figure's first point, and each case leaves one
        // side for this step.
        gp.CloseFigure();
        return gp;
    }
}
