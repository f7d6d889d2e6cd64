/*
 * Builds a closed eight-sided path by cutting each corner of a rectangle off at distance b, a
 * fraction of its shorter side: lop[0] of ShapeContext.acwr over 100000, or 0.3 when acwr is null
 * or its lop list is empty.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class CutCornerPathBuilder2 : ShapeBase {
    internal CutCornerPathBuilder2(Canvas A_0, float A_1, float A_2, ShapeStyle A_3) : base(A_0, A_1, A_2, A_3) {
    }
    internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF A_0) {
        GraphicsPath a = new GraphicsPath();
        float b;
        if (ShapeContext.acwr != null && ShapeContext.acwr.lop.Count > 0) {
            // Example: a 200 by 100 rectangle with lop[0] = 25000 gives b = 100 × 0.25 = 25.
            b = Math.Min(A_0.Width, A_0.Height) * (Convert.ToSingle(ShapeContext.acwr.lop[0]) / 100000f);
        } else {
            b = Math.Min(A_0.Width, A_0.Height) * 0.3f;
        }
        // A zero or negative b returns the plain rectangle instead of the eight-sided path.
        if (b <= 0f) {
            a.AddRectangle(A_0);
            a.CloseFigure();
            return a;
        }
        // Points run clockwise on screen from the top edge, two per side, each b from a corner and
        // offset by ilg and ilh rather than by A_0's X and Y.
        PointF[] c = new PointF[8];
        c[0] = new PointF(b + ilg, ilh);
        c[1] = new PointF(A_0.Width - b + ilg, ilh);
        c[2] = new PointF(A_0.Width + ilg, b + ilh);
        c[3] = new PointF(A_0.Width + ilg, A_0.Height - b + ilh);
        c[4] = new PointF(A_0.Width - b + ilg, A_0.Height + ilh);
        c[5] = new PointF(b + ilg, A_0.Height + ilh);
        c[6] = new PointF(ilg, A_0.Height - b + ilh);
        c[7] = new PointF(ilg, b + ilh);
        a.AddLine(c[0], c[1]);
        a.AddLine(c[1], c[2]);
        a.AddLine(c[2], c[3]);
        a.AddLine(c[3], c[4]);
        a.AddLine(c[4], c[5]);
        a.AddLine(c[5], c[6]);
        a.AddLine(c[6], c[7]);
        a.AddLine(c[7], c[0]);
        a.CloseFigure();
        return a;
    }
}
