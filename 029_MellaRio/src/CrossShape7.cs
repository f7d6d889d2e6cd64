/*
 * Builds the outline of a diagonal cross, with two bars running corner to corner whose thickness
 * comes from the first adjust value. The bars are tilted at the angle of the bounds' diagonal. The
 * corners of the outline are offset from that diagonal by the bar's half thickness, resolved into
 * x and y parts. A zero or negative thickness gives two plain diagonal strokes instead of a closed
 * outline.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class CrossShape7 : ShapeRenderer7
{
    internal CrossShape7(Canvas canvas, float left, float top, ShapeStyle5 shape)
        : base(canvas, left, top, shape)
    {
    }

    internal override GraphicsPath CreateBasePath(RectangleF bounds)
    {
        GraphicsPath graphicsPath = new GraphicsPath();
        // This is the diagonal's angle in radians; the atan result goes to degrees and back. For
        // example, 100 by 100 bounds give 45°.
        float num1 = (float)AngleConverter3.ToRadians(AngleConverter3.ToDegrees(Math.Atan((double)(bounds.Height / bounds.Width))));
        PointF[] pointFArray = new PointF[12];
        float num2 = 0.0f;
        // Bar thickness is the smaller side times the first adjust value over 100000, or times
        // 0.24153 when there is no geometry or adjust value. With the default, 100 by 100 bounds
        // give 24.153.
        if (this.Shape.Geometry != null)
        {
            if (this.Shape.Geometry.AdjustValues.Count > 0)
                num2 = Math.Min(bounds.Width, bounds.Height) * System.Convert.ToSingle(this.Shape.Geometry.AdjustValues[0]) / 100000f;
            else
                num2 = Math.Min(bounds.Width, bounds.Height) * 0.24153f;
        }
        else
            num2 = Math.Min(bounds.Width, bounds.Height) * 0.24153f;
        // A zero or negative thickness produces two open diagonals between points inset 24% and
        // 76% of each side. The StartFigure calls keep the two strokes from being joined into one
        // line.
        if ((double)num2 <= 0.0)
        {
            pointFArray[0] = new PointF(0.24f * bounds.Width + this.OriginalLeft, 0.24f * bounds.Height + this.OriginalTop);
            pointFArray[1] = new PointF(bounds.Width * 0.76f + this.OriginalLeft, bounds.Height * 0.24f + this.OriginalTop);
            pointFArray[2] = new PointF(0.76f * bounds.Width + this.OriginalLeft, bounds.Height * 0.76f + this.OriginalTop);
            pointFArray[3] = new PointF(0.24f * bounds.Width + this.OriginalLeft, bounds.Height * 0.76f + this.OriginalTop);
            graphicsPath.AddLine(pointFArray[0], pointFArray[2]);
            graphicsPath.StartFigure();
            graphicsPath.AddLine(pointFArray[1], pointFArray[3]);
            graphicsPath.StartFigure();
            return graphicsPath;
        }
        // The half thickness is split into parts: num6 and num7 offset each arm corner across the
        // diagonal, and num10 and num11 are the vertical and horizontal reach from the centre to
        // where the bar edges meet. For 100 by 100 bounds, num5 is about 12.08, num6 and num7
        // about 8.54, and num10 and num11 about 17.08.
        float num5 = num2 / 2f;
        float num6 = (float)(num5 * Math.Sin((double)num1));
        float num7 = (float)(num5 * Math.Cos((double)num1));
        // The bar ends are inset by 24% of the width and of the height.
        float num8 = 0.24f * bounds.Width;
        float num9 = 0.24f * bounds.Height;
        float num10 = num5 / (float) Math.Cos((double) num1);
        float num11 = num5 / (float) Math.Sin((double) num1);
        // All twelve points are offset from OriginalLeft and OriginalTop, and only the width and
        // height of bounds are used. In the 100 by 100 example, point 0 is at (OriginalLeft +
        // 32.54, OriginalTop + 15.46) and point 1 is at (OriginalLeft + 50, OriginalTop + 32.92).
        pointFArray[0] = new PointF(this.OriginalLeft + num6 + num8, this.OriginalTop + num9 - num7);
        pointFArray[1] = new PointF(this.OriginalLeft + bounds.Width / 2f, this.OriginalTop + bounds.Height / 2f - num10);
        pointFArray[2] = new PointF(this.OriginalLeft + bounds.Width / 2f + num8 - num6, this.OriginalTop + num9 - num7);
        pointFArray[3] = new PointF(this.OriginalLeft + bounds.Width / 2f + num8 + num6, this.OriginalTop + num9 + num7);
        pointFArray[4] = new PointF(this.OriginalLeft + bounds.Width / 2f + num11, this.OriginalTop + bounds.Height / 2f);
        pointFArray[5] = new PointF(this.OriginalLeft + bounds.Width / 2f + num8 + num6, this.OriginalTop + bounds.Height - (num9 + num7));
        pointFArray[6] = new PointF(this.OriginalLeft + bounds.Width / 2f + num8 - num6, this.OriginalTop + bounds.Height - (num9 - num7));
        pointFArray[7] = new PointF(this.OriginalLeft + bounds.Width / 2f, this.OriginalTop + bounds.Height / 2f + num10);
        pointFArray[8] = new PointF(this.OriginalLeft + num8 + num6, this.OriginalTop + bounds.Height - (num9 - num7));
        pointFArray[9] = new PointF(this.OriginalLeft + num8 - num6, this.OriginalTop + bounds.Height - (num9 + num7));
        pointFArray[10] = new PointF(this.OriginalLeft + bounds.Width / 2f - num11, this.OriginalTop + bounds.Height / 2f);
        pointFArray[11] = new PointF(this.OriginalLeft + num8 - num6, this.OriginalTop + num9 + num7);
        // The lines join the points in order, and CloseFigure adds the last edge back to point 0.
        graphicsPath.AddLine(pointFArray[0], pointFArray[1]);
        graphicsPath.AddLine(pointFArray[1], pointFArray[2]);
        graphicsPath.AddLine(pointFArray[2], pointFArray[3]);
        graphicsPath.AddLine(pointFArray[3], pointFArray[4]);
        graphicsPath.AddLine(pointFArray[4], pointFArray[5]);
        graphicsPath.AddLine(pointFArray[5], pointFArray[6]);
        graphicsPath.AddLine(pointFArray[6], pointFArray[7]);
        graphicsPath.AddLine(pointFArray[7], pointFArray[8]);
        graphicsPath.AddLine(pointFArray[8], pointFArray[9]);
        graphicsPath.AddLine(pointFArray[9], pointFArray[10]);
        graphicsPath.AddLine(pointFArray[10], pointFArray[11]);
        graphicsPath.AddLine(pointFArray[11], pointFArray[0]);
        graphicsPath.CloseFigure();
        return graphicsPath;
    }
}
