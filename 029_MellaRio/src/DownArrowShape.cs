/*
 * Builds the outline polygon for a vertical block arrow: a full-width box at one end, a narrower
 * shaft, and a triangular head at the other end. The first three adjust values are fractions in
 * 100000ths of the shorter side: shaft width, head half-overhang and head length. The fourth is a
 * fraction of the height for the box length. Flip picks a downward or upward orientation.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class DownArrowShape : ShapeRenderer7 {
    internal DownArrowShape(Canvas canvas, float x, float y, ShapeStyle5 shape) : base(canvas, x, y, shape) { }
    /// <summary>
    /// The rec argument is ignored; size comes from the shape bounds and position from
    /// OriginalLeft/OriginalTop.
    /// </summary>
    internal override GraphicsPath CreateBasePath(RectangleF rec) {
        float width = Shape.GetBounds().Width, height = Shape.GetBounds().Height;
        float adjx = 0, adjy = 0, yw = 0, yh = 0, xw = 0, xh = 0, headY = 0, minsfl = Math.Min(width, height);
        if (Shape.Geometry != null && Shape.Geometry.AdjustValues.Count > 0) {
            adjx = minsfl * (Convert.ToSingle(Shape.Geometry.AdjustValues[0]) / 100000);
            // Missing later adjust values default to 25000, 25000 and 66019 respectively.
            adjy = minsfl * (Shape.Geometry.AdjustValues.Count > 1 ? Convert.ToSingle(Shape.Geometry.AdjustValues[1]) : 25000) / 100000;
            yw = minsfl * (Shape.Geometry.AdjustValues.Count > 2 ? Convert.ToSingle(Shape.Geometry.AdjustValues[2]) : 25000) / 100000;
            yh = height * (Shape.Geometry.AdjustValues.Count > 3 ? Convert.ToSingle(Shape.Geometry.AdjustValues[3]) : 66019) / 100000;
        }
        else {
            adjx = 0.25f * minsfl;
            adjy = 0.25f * minsfl;
            yw = 0.25f * minsfl;
            yh = 0.66019f * height;
        }
        // Worked for width 100 and height 200 with defaults: adjx = adjy = yw = 25 and yh ≈
        // 132.04. That gives headY = 175, xw = 25 and xh = 37.5, so the shaft spans x 37.5–62.5,
        // the head base runs from 25 to 75 at y 175, and the tip sits at (50, 200).
        headY = height - yw;
        xw = width / 2 - adjy;
        xh = width / 2 - adjx / 2;
        PointF[] pointsF = new PointF[11];
        var path = new GraphicsPath();
        // Flip 2 or 3 puts the box at the top and the tip at the bottom centre; 1 or 4 mirrors it
        // vertically. For any other value the eleven points keep their default (0,0).
        switch (Shape.Flip) {
            case 2:
            case 3:
                pointsF[0] = new PointF(OriginalLeft, OriginalTop);
                pointsF[1] = new PointF(OriginalLeft, OriginalTop + yh);
                pointsF[2] = new PointF(OriginalLeft + xh, OriginalTop + yh);
                pointsF[3] = new PointF(OriginalLeft + xh, OriginalTop + headY);
                pointsF[4] = new PointF(OriginalLeft + xw, OriginalTop + headY);
                pointsF[5] = new PointF(OriginalLeft + width / 2, OriginalTop + height);
                pointsF[6] = new PointF(OriginalLeft + width - xw, OriginalTop + headY);
                pointsF[7] = new PointF(OriginalLeft + width - xh, OriginalTop + headY);
                pointsF[8] = new PointF(OriginalLeft + width - xh, OriginalTop + yh);
                pointsF[9] = new PointF(OriginalLeft + width, OriginalTop + yh);
                pointsF[10] = new PointF(OriginalLeft + width, OriginalTop);
                break;
            case 1:
            case 4:
                // In the mirrored case the box occupies the bottom yh of the height and the head
                // starts yw below the top.
                pointsF[0] = new PointF(OriginalLeft, OriginalTop + height - yh);
                pointsF[1] = new PointF(OriginalLeft + xh, OriginalTop + height - yh);
                pointsF[2] = new PointF(OriginalLeft + xh, OriginalTop + yw);
                pointsF[3] = new PointF(OriginalLeft + xw, OriginalTop + yw);
                pointsF[4] = new PointF(OriginalLeft + width / 2, OriginalTop);
                pointsF[5] = new PointF(OriginalLeft + width - xw, OriginalTop + yw);
                pointsF[6] = new PointF(OriginalLeft + width - xh, OriginalTop + yw);
                pointsF[7] = new PointF(OriginalLeft + width - xh, OriginalTop + height - yh);
                pointsF[8] = new PointF(OriginalLeft + width, OriginalTop + height - yh);
                pointsF[9] = new PointF(OriginalLeft + width, OriginalTop + height);
                pointsF[10] = new PointF(OriginalLeft, OriginalTop + height);
                break;
        }
        path.AddPolygon(pointsF);
        return path;
    }
}
