/*
 * Builds the outline polygon for a horizontal block arrow: a full-height box at one end, a
 * narrower shaft, and a triangular head. The first three adjust values are 100000ths of the
 * shorter side: shaft thickness, head half-overhang and head length. The fourth is a fraction of
 * the width giving the box length. Flip chooses a right-pointing or left-pointing arrow.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class RightArrowShape2 : ShapeRenderer7 {
    internal RightArrowShape2(Canvas canvas, float x, float y, ShapeStyle5 shape) : base(canvas, x, y, shape) { }
    /// <summary>
    /// The rec argument is ignored; size comes from the shape bounds and position from
    /// OriginalLeft/OriginalTop.
    /// </summary>
    internal override GraphicsPath CreateBasePath(RectangleF rec) {
        float width = Shape.GetBounds().Width, height = Shape.GetBounds().Height;
        float xw = 0, yw = 0, yh = 0, xh = 0, adjx = 0, adjy = 0, headX = 0, xwadj = Math.Min(width, height);
        if (Shape.Geometry != null && Shape.Geometry.AdjustValues.Count > 0) {
            adjx = xwadj * (Convert.ToSingle(Shape.Geometry.AdjustValues[0]) / 100000);
            adjy = xwadj * (Shape.Geometry.AdjustValues.Count > 1 ? Convert.ToSingle(Shape.Geometry.AdjustValues[1]) : 25000) / 100000;
            xw = xwadj * (Shape.Geometry.AdjustValues.Count > 2 ? Convert.ToSingle(Shape.Geometry.AdjustValues[2]) : 25000) / 100000;
            // Missing later adjust values default to 25000, 25000 and 64616; yh here is a
            // horizontal length, despite its name.
            yh = width * (Shape.Geometry.AdjustValues.Count > 3 ? Convert.ToSingle(Shape.Geometry.AdjustValues[3]) : 64616) / 100000;
        }
        else {
            adjx = xwadj * 0.25f;
            adjy = xwadj * 0.25f;
            xw = xwadj * 0.25f;
            yh = width * 0.64616f;
        }
        // Worked for width 200 and height 100 with defaults: adjx = adjy = xw = 25 and yh ≈
        // 129.23. That gives headX = 175, yw = 25 and xh = 37.5, so the shaft spans y 37.5–62.5
        // and the tip is at (200, 50).
        headX = width - xw;
        yw = height / 2 - adjy;
        xh = height / 2 - adjx / 2;
        GraphicsPath path = new GraphicsPath();
        PointF[] pointsF = new PointF[11];
        // Flip 3 or 4 places the box on the right and the tip at the left middle. Flip 1 or 2
        // places the box on the left and the tip on the right. For any other value no polygon is
        // added and an empty path is returned.
        switch (Shape.Flip) {
            case 3:
            case 4:
                pointsF[0] = new PointF(OriginalLeft + width - yh, OriginalTop);
                pointsF[1] = new PointF(OriginalLeft + width, OriginalTop);
                pointsF[2] = new PointF(OriginalLeft + width, OriginalTop + height);
                pointsF[3] = new PointF(OriginalLeft + width - yh, OriginalTop + height);
                pointsF[4] = new PointF(OriginalLeft + width - yh, OriginalTop + height - xh);
                pointsF[5] = new PointF(OriginalLeft + xw, OriginalTop + height - xh);
                pointsF[6] = new PointF(OriginalLeft + xw, OriginalTop + height - yw);
                pointsF[7] = new PointF(OriginalLeft, OriginalTop + height / 2);
                pointsF[8] = new PointF(OriginalLeft + xw, OriginalTop + yw);
                pointsF[9] = new PointF(OriginalLeft + xw, OriginalTop + xh);
                pointsF[10] = new PointF(OriginalLeft + width - yh, OriginalTop + xh);
                path.AddPolygon(pointsF);
                break;
            case 1:
            case 2:
                pointsF[0] = new PointF(OriginalLeft, OriginalTop);
                pointsF[1] = new PointF(OriginalLeft + yh, OriginalTop);
                pointsF[2] = new PointF(OriginalLeft + yh, OriginalTop + xh);
                // The shaft runs from the end of the box at yh to the head base at headX.
                pointsF[3] = new PointF(OriginalLeft + headX, OriginalTop + xh);
                pointsF[4] = new PointF(OriginalLeft + headX, OriginalTop + yw);
                pointsF[5] = new PointF(OriginalLeft + width, OriginalTop + height / 2);
                pointsF[6] = new PointF(OriginalLeft + headX, OriginalTop + height - yw);
                pointsF[7] = new PointF(OriginalLeft + headX, OriginalTop + height - xh);
                pointsF[8] = new PointF(OriginalLeft + yh, OriginalTop + height - xh);
                pointsF[9] = new PointF(OriginalLeft + yh, OriginalTop + height);
                pointsF[10] = new PointF(OriginalLeft, OriginalTop + height);
                path.AddPolygon(pointsF);
                break;
        }
        return path;
    }
}
