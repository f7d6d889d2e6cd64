/*
 * Builds the outline for an equals sign: two horizontal bars spanning 13.5% to 86.5% of the width
 * and centred vertically as a block. Adjust value one sets bar thickness and value two sets the
 * gap, both as 100000ths of the shorter side of rec. The position comes from
 * OriginalLeft/OriginalTop. Zero values collapse the bars to lines.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class EqualsShape : ShapeRenderer7 {
    internal EqualsShape(Canvas canvas, float x, float y, ShapeStyle5 shape) : base(canvas, x, y, shape) {
    }
    internal override GraphicsPath CreateBasePath(RectangleF rec) {
        GraphicsPath calcPath = new GraphicsPath();
        PointF[] points = new PointF[8];
        #region OuterShape
        float adjx = 0, adjy = 0;
        if (Shape.Geometry != null && Shape.Geometry.AdjustValues.Count > 0) {
            // Thickness and gap scale by the shorter side, so a wide shape keeps proportionate
            // bars.
            adjx = Math.Min(rec.Width,rec.Height)*Convert.ToSingle(Shape.Geometry.AdjustValues[0])/100000;
            adjy = Shape.Geometry.AdjustValues.Count > 1 ? Math.Min(rec.Width, rec.Height) * Convert.ToSingle(Shape.Geometry.AdjustValues[1])/100000 : Math.Min(rec.Width, rec.Height) * 0.1176f;
        }
        else {
            // Defaults of 0.24562 and 0.1176 of the shorter side; for a 100×100 rectangle the bars
            // are about 24.56 thick with an 11.76 gap.
            adjx = Math.Min(rec.Width, rec.Height) * 0.24562f;
            adjy = Math.Min(rec.Width, rec.Height) * 0.1176f;
        }

        // With no thickness and no gap, a single line at mid-height is drawn out and back as one
        // closed figure.
        if (adjx == 0 && adjy == 0) {
            points[0] = new PointF(0.135f * rec.Width + OriginalLeft, rec.Height / 2 + OriginalTop);
            points[1] = new PointF(0.865f * rec.Width + OriginalLeft, rec.Height / 2 + OriginalTop);
            calcPath.AddLine(points[0], points[1]);
            calcPath.AddLine(points[1], points[0]);
            calcPath.CloseFigure();
            return calcPath;
        }
        #endregion
        // With no thickness but a gap, two open lines are drawn adjy apart, each starting its own
        // figure.
        if (adjx <= 0 && adjy != 0) {
            points[0] = new PointF(0.135f * rec.Width + OriginalLeft, (rec.Height - adjy) / 2 + OriginalTop);
            points[1] = new PointF(0.865f * rec.Width + OriginalLeft, (rec.Height - adjy) / 2 + OriginalTop);
            points[2] = new PointF(0.135f * rec.Width + OriginalLeft, (rec.Height - adjy) / 2 + adjy + OriginalTop);
            points[3] = new PointF(0.865f * rec.Width + OriginalLeft, (rec.Height - adjy) / 2 + adjy + OriginalTop);
            calcPath.AddLine(points[0], points[1]);
            calcPath.StartFigure();
            calcPath.AddLine(points[2], points[3]);
            calcPath.StartFigure();
            return calcPath;
        }

        // The block is 2·adjx + adjy tall and centred; with the 100×100 defaults it starts at
        // about 19.56, the first bar ends at 44.12, and the second bar runs from 55.88 to 80.44.
        points[0] = new PointF(0.135f * rec.Width + OriginalLeft, (rec.Height - 2 * adjx - adjy) / 2 + OriginalTop);
        points[1] = new PointF(0.865f * rec.Width + OriginalLeft, (rec.Height - 2 * adjx - adjy) / 2 + OriginalTop);
        points[2] = new PointF(0.865f * rec.Width + OriginalLeft, (rec.Height - 2 * adjx - adjy) / 2 + adjx + OriginalTop);
        points[3] = new PointF(0.135f * rec.Width + OriginalLeft, (rec.Height - 2 * adjx - adjy) / 2 + adjx + OriginalTop);

        #region InnerShape
        points[4] = new PointF(0.135f * rec.Width + OriginalLeft, (rec.Height - 2 * adjx - adjy) / 2 + adjx + adjy + OriginalTop);
        points[5] = new PointF(0.865f * rec.Width + OriginalLeft, (rec.Height - 2 * adjx - adjy) / 2 + adjx + adjy + OriginalTop);
        points[6] = new PointF(0.865f * rec.Width + OriginalLeft, (rec.Height - 2 * adjx - adjy) / 2 + adjx + adjy + adjx + OriginalTop);
        points[7] = new PointF(0.135f * rec.Width + OriginalLeft, (rec.Height - 2 * adjx - adjy) / 2 + adjx + adjy + adjx + OriginalTop);
        #endregion

        calcPath.AddLine(points[0], points[1]);
        calcPath.AddLine(points[1], points[2]);
        calcPath.AddLine(points[2], points[3]);
        calcPath.AddLine(points[3], points[0]);

        // Starting a new figure keeps the two bars as separate closed rectangles instead of
        // joining them.
        calcPath.StartFigure();

        calcPath.AddLine(points[4], points[5]);
        calcPath.AddLine(points[5], points[6]);
        calcPath.AddLine(points[6], points[7]);
        calcPath.AddLine(points[7], points[4]);
        calcPath.CloseFigure();
        return calcPath;
    }
}
