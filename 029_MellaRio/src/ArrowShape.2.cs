/*
 * Builds the outline of a vertical double-headed arrow as a GraphicsPath: a tip at the top centre,
 * a tip at the bottom centre and a shaft between them, all offset by StartX/StartY. Shaft width
 * and head depth come from up to two values in Shape.placement.kqt, read in units of 1/100000,
 * with 50000 as the default for each. Two degenerate size combinations return a short path before
 * the normal ten-point outline is traced.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ArrowShape : ShapeRenderer3
{
    internal ArrowShape(Canvas context, float x, float y, LayoutItem item)
        : base(context, x, y, item)
    {

    }

    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
    {
        // w becomes the shaft width and h the y offset of the bottom head's base, with Height − h
        // giving the top head's base; every branch below reassigns both.
        float w = 1;
        float h = 1;
        PointF[] pts = new PointF[10];
        GraphicsPath p = new GraphicsPath();
        if (Shape.placement != null)
        {
            // With no adjustment values the result matches the no-placement case: a half-width
            // shaft and a head depth of 50000.
            if (Shape.placement.kqt.Count <= 0)
            {
                w = bounds.Width * 0.5f;
                // k is the height-to-width ratio when the box is taller than wide, else 1, so head
                // depth is scaled by the width: at 200 tall by 100 wide, k = 2 and h = 200 × (1 −
                // 50000/200000) = 150, giving 50-deep heads and a shaft from y 50 to y 150.
                float k = bounds.Height > bounds.Width ? bounds.Height / bounds.Width : 1;
                h = bounds.Height * (1 - (50000f / (100000.0f * k)));
            }
            else
            {
                // The first value is the shaft width as a share of the box width, so 25000 on a
                // 100-wide box gives a 25-wide shaft; a second value replaces the 50000 head-depth
                // default.
                w = bounds.Width * Convert.ToSingle(Shape.placement.kqt[0]) / 100000.0f;
                float k = bounds.Height > bounds.Width ? bounds.Height / bounds.Width : 1;
                h = bounds.Height * (1 - ((Shape.placement.kqt.Count > 1 ? Convert.ToSingle(Shape.placement.kqt[1]) : 50000f) / (100000.0f * k)));
            }
        }
        else
        {
            w = bounds.Width * 0.5f;
            // A zero width makes k infinite; no guard stops this
            // here.
            float k = bounds.Height > bounds.Width ? bounds.Height / bounds.Width : 1;
            h = bounds.Height * (1 - (50000f / (100000.0f * k)));
        }
        // With no shaft width and h equal to the box width, three lines form an open path: a
        // horizontal line across the middle and a vertical line down the right edge.
        if (w <= 0 && h == bounds.Width)
        {
            pts[0] = new PointF(StartX, bounds.Height / 2 + StartY);
            pts[1] = new PointF(bounds.Width + StartX, StartY);
            pts[2] = new PointF(bounds.Width + StartX, bounds.Height / 2 + StartY);
            pts[3] = new PointF(bounds.Width + StartX, bounds.Height + StartY);
            p.AddLine(pts[0], pts[2]);
            p.AddLine(pts[1], pts[2]);
            p.AddLine(pts[2], pts[3]);
            return p;
        }
        // With both w and h at or below zero, the shape becomes a right-pointing triangle through
        // the top-left corner, the middle of the right edge and the bottom-left corner.
        if (w <= 0 && h <= 0)
        {
            pts[0] = new PointF(StartX, StartY);
            pts[1] = new PointF(bounds.Width + StartX, bounds.Height / 2 + StartY);
            pts[2] = new PointF(StartX, bounds.Height + StartY);
            p.AddLine(pts[0], pts[1]);
            p.AddLine(pts[1], pts[2]);
            p.AddLine(pts[2], pts[0]);
            return p;
        }
        // All four handled values of Shape.aoop place the same points; any other value leaves
        // every point at its default (0,0).
        switch (Shape.aoop)
        {
            case 1:
                // The points run from the left end of the top head's base, up to the top tip, then
                // out to the right and down the shaft's right side, whose left edge sits at (W −
                // w) / 2, to the bottom tip and back up the left side.
                pts[0] = new PointF(StartX, bounds.Height - h + StartY);
                pts[1] = new PointF(bounds.Width / 2 + StartX, StartY);
                pts[2] = new PointF(bounds.Width + StartX, bounds.Height - h + StartY);
                pts[3] = new PointF((bounds.Width - w) / 2 + w + StartX, bounds.Height - h + StartY);
                pts[4] = new PointF((bounds.Width - w) / 2 + w + StartX, h + StartY);
                pts[5] = new PointF(bounds.Width + StartX, h + StartY);
                pts[6] = new PointF(bounds.Width / 2 + StartX, bounds.Height + StartY);
                pts[7] = new PointF(StartX, h + StartY);
                pts[8] = new PointF((bounds.Width - w) / 2 + StartX, h + StartY);
                pts[9] = new PointF((bounds.Width - w) / 2 + StartX, bounds.Height - h + StartY);
                break;
            case 3:
                // This branch applies the StartX/StartY offset to every point, so the figure sits
                // relative to the shape's start.
                pts[0] = new PointF(StartX, bounds.Height - h + StartY);
                pts[1] = new PointF(bounds.Width / 2 + StartX, StartY);
                pts[2] = new PointF(bounds.Width + StartX, bounds.Height - h + StartY);
                pts[3] = new PointF((bounds.Width - w) / 2 + w + StartX, bounds.Height - h + StartY);
                pts[4] = new PointF((bounds.Width - w) / 2 + w + StartX, h + StartY);
                pts[5] = new PointF(bounds.Width + StartX, h + StartY);
                pts[6] = new PointF(bounds.Width / 2 + StartX, bounds.Height + StartY);
                pts[7] = new PointF(StartX, h + StartY);
                pts[8] = new PointF((bounds.Width - w) / 2 + StartX, h + StartY);
                pts[9] = new PointF((bounds.Width - w) / 2 + StartX, bounds.Height - h + StartY);
                break;
            case 2:
                pts[0] = new PointF(StartX, bounds.Height - h + StartY);
                pts[1] = new PointF(bounds.Width / 2 + StartX, StartY);
                pts[2] = new PointF(bounds.Width + StartX, bounds.Height - h + StartY);
                pts[3] = new PointF((bounds.Width - w) / 2 + w + StartX, bounds.Height - h + StartY);
                pts[4] = new PointF((bounds.Width - w) / 2 + w + StartX, h + StartY);
                pts[5] = new PointF(bounds.Width + StartX, h + StartY);
                pts[6] = new PointF(bounds.Width / 2 + StartX, bounds.Height + StartY);
                pts[7] = new PointF(StartX, h + StartY);
                pts[8] = new PointF((bounds.Width - w) / 2 + StartX, h + StartY);
                pts[9] = new PointF((bounds.Width - w) / 2 + StartX, bounds.Height - h + StartY);
                break;
            case 4:
                pts[0] = new PointF(StartX, bounds.Height - h + StartY);
                pts[1] = new PointF(bounds.Width / 2 + StartX, StartY);
                pts[2] = new PointF(bounds.Width + StartX, bounds.Height - h + StartY);
                pts[3] = new PointF((bounds.Width - w) / 2 + w + StartX, bounds.Height - h + StartY);
                pts[4] = new PointF((bounds.Width - w) / 2 + w + StartX, h + StartY);
                pts[5] = new PointF(bounds.Width + StartX, h + StartY);
                pts[6] = new PointF(bounds.Width / 2 + StartX, bounds.Height + StartY);
                pts[7] = new PointF(StartX, h + StartY);
                pts[8] = new PointF((bounds.Width - w) / 2 + StartX, h + StartY);
                pts[9] = new PointF((bounds.Width - w) / 2 + StartX, bounds.Height - h + StartY);
                break;
        }
        // Consecutive points are joined, and the tenth segment returns to point 0 before
        // CloseFigure closes the figure.
        p.AddLine(pts[0], pts[1]);
        p.AddLine(pts[1], pts[2]);
        p.AddLine(pts[2], pts[3]);
        p.AddLine(pts[3], pts[4]);
        p.AddLine(pts[4], pts[5]);
        p.AddLine(pts[5], pts[6]);
        p.AddLine(pts[6], pts[7]);
        p.AddLine(pts[7], pts[8]);
        p.AddLine(pts[8], pts[9]);
        p.AddLine(pts[9], pts[0]);
        p.CloseFigure();
        return p;
    }
}
