/*
 * Draws a circle-and-cross symbol in the item's offset bounds: an ellipse inscribed in the bounds,
 * optionally filled and outlined, with two diagonal lines through its centre, and then lets the
 * base class render its content. Antialiasing is switched on for all of this, and the previous
 * smoothing mode is restored at the end.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing;

internal class CrossedBoxShape : ShapeRenderer3
{
    internal CrossedBoxShape(Canvas context, float x, float y, LayoutItem item)
        : base(context, x, y, item)
    {

    }

    internal override void __n5feceb66ffc86f38d952786c()
    {
        SmoothingMode smo = Target.SmoothingMode();
        Target.SetSmoothingMode(SmoothingMode.AntiAlias);
        float sh = StartX;
        float sv = StartY;
        float w = Shape.OffsetBounds().Width;
        float h = Shape.OffsetBounds().Height;
        RectangleF re = new RectangleF(sh, sv, w, h);
        Pen pen = GeometryHelper3.mxo(Shape.PaddingCalc());
        GraphicsPath p = new GraphicsPath();
        p.AddRectangle(re);
        Brush brush = GeometryHelper3.mxo(Shape.LayoutHandler(), p);
        if (!Shape.LayoutHandler().abqf())
        {
            Target.FillEllipse(brush, re);
        }
        if (!Shape.PaddingCalc().aiey())
        {
            Target.DrawEllipse(pen, sh, sv, w, h);
            // Each endpoint lies on the ellipse at x = cx + (w/2)·cos θ and y = cy − (h/2)·sin θ,
            // with y subtracted because screen y grows downward; angles 45/225 and 135/315, passed
            // through AngleMath.aecy, give the two diagonals.
            Target.DrawLine(pen,
                sh + w / 2 + (float)(w / 2 * Math.Cos(AngleMath.aecy(45))), sv + h / 2 - (float)(h / 2 * Math.Sin(AngleMath.aecy(45))),
                sh + w / 2 + (float)(w / 2 * Math.Cos(AngleMath.aecy(225))), sv + h / 2 - (float)(h / 2 * Math.Sin(AngleMath.aecy(225))));
            Target.DrawLine(pen,
                sh + w / 2 + (float)(w / 2 * Math.Cos(AngleMath.aecy(135))),
                sv + h / 2 + (float)(-h / 2 * Math.Sin(AngleMath.aecy(135))),
                sh + w / 2 + (float)(w / 2 * Math.Cos(AngleMath.aecy(315))),
                sv + h / 2 - (float)(h / 2 * Math.Sin(AngleMath.aecy(315))));
        }
        base.RenderContent();

        Target.SetSmoothingMode(smo);
    }
}
