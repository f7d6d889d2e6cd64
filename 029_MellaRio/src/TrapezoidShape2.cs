/*
 * Builds the closed path of a trapezoid that fills the shape bounds, with one edge inset at both
 * ends by an amount scaled from the smaller side of the bounds. The first adjust value sets that
 * scale in 100000ths and defaults to a quarter, and Shape.Flip picks whether the narrow edge is at
 * the top or the bottom.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class TrapezoidShape2 : ShapeRenderer7
{
    internal TrapezoidShape2(Canvas canvas, float left, float top, ShapeStyle5 style) : base(canvas, left, top, style)
    {
    }

    internal override GraphicsPath CreateBasePath(RectangleF bounds)
    {
        PointF[] array;
        float high;
        GraphicsPath graphicsPath = new GraphicsPath();
        if (this.Shape.AdjustValues == null || this.Shape.AdjustValues.Values.Count <= 0)
        {
            // E.g. bounds of 200 by 100 give 100 * 0.25 = 25; an adjust value of 50000 would give
            // 50.
            high = Math.Min(bounds.Width, bounds.Height) * 0.25f;
        }
        else
        {
            high = Math.Min(bounds.Width, bounds.Height) * (Convert.ToSingle(this.Shape.AdjustValues.Values[0]) / 1E+05f);
        }
        // A zero or negative inset falls back to a plain rectangle placed at the bounds' own
        // position.
        if (high <= 0f)
        {
            graphicsPath.AddRectangle(bounds);
            graphicsPath.CloseFigure();
            return graphicsPath;
        }
        array = new PointF[4];
        int orientation = this.Shape.Flip;
        // Flip 1 or 4 narrows the top edge and 2 or 3 the bottom; any other value adds no lines,
        // so an empty path is returned.
        if (orientation == 1 || orientation == 4)
        {
            array[0] = new PointF(high + this.OriginalLeft, this.OriginalTop);
            array[1] = new PointF(bounds.Width - high + this.OriginalLeft, this.OriginalTop);
            array[2] = new PointF(bounds.Width + this.OriginalLeft, bounds.Height + this.OriginalTop);
            array[3] = new PointF(this.OriginalLeft, bounds.Height + this.OriginalTop);
            graphicsPath.AddLine(array[0], array[1]);
            graphicsPath.AddLine(array[1], array[2]);
            graphicsPath.AddLine(array[2], array[3]);
            graphicsPath.AddLine(array[3], array[0]);
        }
        else if (orientation == 2 || orientation == 3)
        {
            array[0] = new PointF(this.OriginalLeft, this.OriginalTop);
            array[1] = new PointF(bounds.Width + this.OriginalLeft, this.OriginalTop);
            array[2] = new PointF(bounds.Width - high + this.OriginalLeft, bounds.Height + this.OriginalTop);
            array[3] = new PointF(high + this.OriginalLeft, bounds.Height + this.OriginalTop);
            graphicsPath.AddLine(array[0], array[1]);
            graphicsPath.AddLine(array[1], array[2]);
            graphicsPath.AddLine(array[2], array[3]);
            graphicsPath.AddLine(array[3], array[0]);
        }
        graphicsPath.CloseFigure();
        return graphicsPath;
    }
}
