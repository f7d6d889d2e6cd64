/*
 * Builds a rectangle outline in which one corner is rounded with radius a and an adjacent corner
 * is cut by a straight diagonal of size b, both measured along the sides. The sizes are shares of
 * the shorter side from Shape.aorn.ktl, and Shape.aora selects which pair of corners is shaped.
 * When only one size is zero, the method draws a single rounded or single cut corner instead, and
 * when both are zero it returns the plain rectangle. The arcs and lines are chained in one figure,
 * so GraphicsPath joins them and CloseFigure shuts the last gap.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class RoundedCornerShape2 : ShapeRenderer7
{
    internal RoundedCornerShape2(Canvas shape, float centerX, float centerY, ShapeStyle5 sp)
        : base(shape, centerX, centerY, sp)
    {
    }
    internal override GraphicsPath CreateBasePath(RectangleF rect)
    {
        float a = 0;
        float b = 0;
        float c = 0;
        PointF[] pts = new PointF[6];
        GraphicsPath gp = new GraphicsPath();

        // adjusted separates a missing aorn, where both sizes default to 16%, from a present one;
        // only a present aorn can reach the zero-size branches below.
        bool adjusted = Shape.aorn != null;

        if (!adjusted)
        {
            a = Math.Min(rect.Width, rect.Height) * 0.16f;
            b = Math.Min(rect.Width, rect.Height) * 0.16f;
        }
        else if (Shape.aorn.ktl.Count > 0)
        {
            // Stored values are in thousandths of a percent, so 50000 means half the shorter side.
            // A list holding a single value gives b the default 16%.
            a = Math.Min(rect.Width, rect.Height) * Convert.ToSingle(Shape.aorn.ktl[0]) / 100000.0f;
            // With a 200 by 100 rect and ktl holding only 25000, a = 100 * 25000 / 100000 = 25 and
            // b = 100 * 0.16 = 16.
            b = Shape.aorn.ktl.Count > 1 ? Math.Min(rect.Width, rect.Height) * Convert.ToSingle(Shape.aorn.ktl[1]) / 100000.0f : Math.Min(rect.Width, rect.Height) * 0.16f;
        }
        else
        {
            // An empty list means no shaping at all, so both sizes are zero and the rectangle
            // branch is taken.
            a = 0;
            b = 0;
        }

        // c is the side of the square that bounds the quarter-circle, twice the radius; with a =
        // 25 the arc box is 50 by 50 at the rect's top-left until a case moves it.
        c = a * 2;
        SizeF size1 = new SizeF(c, c);
        RectangleF arc1 = new RectangleF(rect.Location, size1);

        int adj = Shape.aora;

        // A missing aorn never enters the three branches that test for zero, so it always gets the
        // combined round-and-cut shape.
        if (adjusted && a == 0 && b == 0)
        {
            gp.AddRectangle(rect);
        }
        else if (adjusted && a == 0)
        {
            // With no rounding, aora picks the single corner cut by b: 1 top-right, 2
            // bottom-right, 3 bottom-left, 4 top-left, with the points running clockwise from the
            // top edge.
            switch (adj)
            {
                case 1:
                    {
                        pts[0] = new PointF(rect.X, rect.Y);
                        pts[1] = new PointF(rect.Right - b, rect.Y);
                        pts[2] = new PointF(rect.Right, b + rect.Y);
                        pts[3] = new PointF(rect.Right, rect.Bottom);
                        pts[4] = new PointF(rect.X, rect.Bottom);
                        break;
                    }
                case 2:
                    {
                        pts[0] = new PointF(rect.X, rect.Y);
                        pts[1] = new PointF(rect.Right, rect.Y);
                        pts[2] = new PointF(rect.Right, rect.Bottom - b);
                        pts[3] = new PointF(rect.Right - b, rect.Bottom);
                        pts[4] = new PointF(rect.X, rect.Bottom);
                        break;
                    }
                case 3:
                    {
                        pts[0] = new PointF(rect.X, rect.Y);
                        pts[1] = new PointF(rect.Right, rect.Y);
                        pts[2] = new PointF(rect.Right, rect.Bottom);
                        pts[3] = new PointF(b + rect.X, rect.Bottom);
                        pts[4] = new PointF(rect.X, rect.Bottom - b);
                        break;
                    }
                case 4:
                    {
                        pts[0] = new PointF(b + rect.X, rect.Y);
                        pts[1] = new PointF(rect.Right, rect.Y);
                        pts[2] = new PointF(rect.Right, rect.Bottom);
                        pts[3] = new PointF(rect.X, rect.Bottom);
                        pts[4] = new PointF(rect.X, b + rect.Y);
                        break;
                    }
            }

            // The five points are traced in order and the last line returns to pts[0]; pts[5] is
            // not used in this branch.
            gp.AddLine(pts[0], pts[1]);
            gp.AddLine(pts[1], pts[2]);
            gp.AddLine(pts[2], pts[3]);
            gp.AddLine(pts[3], pts[4]);
            gp.AddLine(pts[4], pts[0]);
        }
        else if (adjusted && b == 0)
        {
            // With no cut, aora picks the single corner rounded by a, in a different order from
            // the cut-only branch: 1 top-left, 2 bottom-left, 3 bottom-right, 4 top-right.
            switch (adj)
            {
                case 1:
                    {
                        pts[0] = new PointF(a + rect.X, rect.Y);
                        pts[1] = new PointF(rect.Right, rect.Y);
                        pts[2] = new PointF(rect.Right, rect.Bottom);
                        pts[3] = new PointF(rect.X, rect.Bottom);
                        pts[4] = new PointF(rect.X, a + rect.Y);

                        // The arc from 180 to 270 degrees runs from (X, Y + a) to (X + a, Y); the
                        // top edge to pts[1] is the automatic join, and CloseFigure adds the left
                        // edge back to the arc start.
                        gp.AddArc(arc1, 180, 90);
                        gp.AddLine(pts[1], pts[2]);
                        gp.AddLine(pts[2], pts[3]);
                        break;
                    }
                case 2:
                    {
                        pts[0] = new PointF(rect.X, rect.Y);
                        pts[1] = new PointF(rect.Right, rect.Y);
                        pts[2] = new PointF(rect.Right, rect.Bottom);
                        pts[3] = new PointF(a + rect.X, rect.Bottom);
                        pts[4] = new PointF(rect.X, rect.Bottom - a);

                        gp.AddLine(pts[0], pts[1]);
                        gp.AddLine(pts[1], pts[2]);

                        // Moving the box down by c puts the arc at the bottom-left, starting at (X
                        // + a, Bottom), which is joined from pts[2] automatically; CloseFigure
                        // then adds the left edge.
                        arc1.Y = rect.Bottom - c;
                        gp.AddArc(arc1, 90, 90);
                        break;
                    }
                case 3:
                    {
                        pts[0] = new PointF(rect.X, rect.Y);
                        pts[1] = new PointF(rect.Right, rect.Y);
                        pts[2] = new PointF(rect.Right, rect.Bottom - a);
                        pts[3] = new PointF(rect.Right - a, rect.Bottom);
                        pts[4] = new PointF(rect.X, rect.Bottom);

                        gp.AddLine(pts[0], pts[1]);

                        arc1.X = rect.Right - c;
                        arc1.Y = rect.Bottom - c;
                        gp.AddArc(arc1, 0, 90);
                        gp.AddLine(pts[3], pts[4]);
                        break;
                    }
                case 4:
                    {
                        pts[0] = new PointF(rect.X, rect.Y);
                        pts[1] = new PointF(rect.Right - a, rect.Y);
                        pts[2] = new PointF(rect.Right, a + rect.Y);
                        pts[3] = new PointF(rect.Right, rect.Bottom);
                        pts[4] = new PointF(rect.X, rect.Bottom);

                        arc1.X = rect.Right - c;
                        gp.AddArc(arc1, 270, 90);
                        gp.AddLine(pts[3], pts[4]);
                        gp.AddLine(pts[4], pts[0]);
                        break;
                    }
            }
        }
        else
        {
            // With both sizes set, aora picks an adjacent pair: 1 rounds top-left and cuts
            // top-right, 2 cuts bottom-right and rounds bottom-left, 3 rounds bottom-right and
            // cuts bottom-left, 4 rounds top-right and cuts top-left.
            switch (adj)
            {
                case 1:
                    {
                        pts[0] = new PointF(a + rect.X, rect.Y);
                        pts[1] = new PointF(rect.Right - b, rect.Y);
                        pts[2] = new PointF(rect.Right, b + rect.Y);
                        pts[3] = new PointF(rect.Right, rect.Bottom);
                        pts[4] = new PointF(rect.X, rect.Bottom);
                        pts[5] = new PointF(rect.X, a + rect.Y);

                        gp.AddArc(arc1, 180, 90);
                        gp.AddLine(pts[1], pts[2]);
                        gp.AddLine(pts[2], pts[3]);
                        gp.AddLine(pts[3], pts[4]);
                        break;
                    }
                case 2:
                    {
                        pts[0] = new PointF(rect.X, rect.Y);
                        pts[1] = new PointF(rect.Right, rect.Y);
                        pts[2] = new PointF(rect.Right, rect.Bottom - b);
                        pts[3] = new PointF(rect.Right - b, rect.Bottom);
                        pts[4] = new PointF(a + rect.X, rect.Bottom);
                        pts[5] = new PointF(rect.X, rect.Bottom - a);

                        gp.AddLine(pts[0], pts[1]);
                        gp.AddLine(pts[1], pts[2]);
                        gp.AddLine(pts[2], pts[3]);

                        // The arc starts at (X + a, Bottom), so the bottom edge from the cut end
                        // pts[3] comes from the automatic join.
                        arc1.Y = rect.Bottom - c;
                        gp.AddArc(arc1, 90, 90);
                        break;
                    }
                case 3:
                    {
                        pts[0] = new PointF(rect.X, rect.Y);
                        pts[1] = new PointF(rect.Right, rect.Y);
                        pts[2] = new PointF(rect.Right, rect.Bottom - a);
                        pts[3] = new PointF(rect.Right - a, rect.Bottom);
                        pts[4] = new PointF(b + rect.X, rect.Bottom);
                        pts[5] = new PointF(rect.X, rect.Bottom - b);

                        gp.AddLine(pts[0], pts[1]);

                        arc1.X = rect.Right - c;
                        arc1.Y = rect.Bottom - c;
                        gp.AddArc(arc1, 0, 90);
                        // The arc ends at (Right - a, Bottom) and this line starts at pts[4], so
                        // the bottom edge between them is drawn by the join, and this line is the
                        // bottom-left cut.
                        gp.AddLine(pts[4], pts[5]);
                        gp.AddLine(pts[5], pts[0]);
                        break;
                    }
                case 4:
                    {
                        pts[0] = new PointF(b + rect.X, rect.Y);
                        pts[1] = new PointF(rect.Right - a, rect.Y);
                        pts[2] = new PointF(rect.Right, a + rect.Y);
                        pts[3] = new PointF(rect.Right, rect.Bottom);
                        pts[4] = new PointF(rect.X, rect.Bottom);
                        pts[5] = new PointF(rect.X, b + rect.Y);

                        arc1.X = rect.Right - c;
                        gp.AddArc(arc1, 270, 90);
                        gp.AddLine(pts[3], pts[4]);
                        gp.AddLine(pts[4], pts[5]);
                        // This line is the top-left cut, and CloseFigure then closes the top edge
                        // from pts[0] to the arc start at (Right - a, Y).
                        gp.AddLine(pts[5], pts[0]);
                        break;
                    }
            }
        }

        // Every shaping branch ends away from its start point, so this call draws the remaining
        // side.
        gp.CloseFigure();
        return gp;
    }
}
