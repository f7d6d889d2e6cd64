/*
 * Builds an eleven-point polygon for a box with an arrow: a full-height box on one side, a
 * narrower shaft, and a triangular head whose tip sits at mid-height on the opposite edge. Sizes
 * come from the shape's own bounds and its adjustment values divided by 100000, and the position
 * comes from OriginalLeft and OriginalTop. The Flip value picks which side the head points to.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

class ArrowShape10 : ShapeRenderer7
{
    internal ArrowShape10(Canvas canvas, float left, float top, ShapeStyle5 shape)
        : base(canvas, left, top, shape)
    {
    }

    internal override GraphicsPath CreateBasePath(RectangleF bounds)
    {
        GraphicsPath path = new GraphicsPath();
        PointF[] points = new PointF[11];
        // The origin is the renderer's original position rather than bounds.X/Y, and the size
        // below comes from Shape.GetBounds(), so the bounds argument is not read here.
        float topLeftAdjusting_x = base.OriginalLeft;
        float topLeftAdjusting_y = base.OriginalTop;
        float width = base.Shape.GetBounds().Width;
        float height = base.Shape.GetBounds().Height;
        float num5 = 0f;
        float num6 = 0f;
        float num7 = 0f;
        float num8 = 0f;
        float num9 = 0f;
        float num10 = 0f;
        float num11 = 0f;
        float num12 = 0f;
        // Shaft thickness, head height and head length scale with the shorter side, so the arrow
        // keeps its proportions on long or tall shapes; only the box width scales with the full
        // width.
        float num13 = Math.Min(width, height);
        // A list that is present must hold Values[0]; later entries fall back to the same defaults
        // as the no-adjustment case (25000 becomes 0.25, 64616 becomes 0.64616).
        if (base.Shape.Adjustments == null || base.Shape.Adjustments.Values.Count <= 0)
        {
            num5 = 0.25f * num13;
            num6 = 0.25f * num13;
            num7 = 0.25f * num13;
            num8 = 0.64616f * width;
        }
        else
        {
            num5 = num13 * (Convert.ToSingle(base.Shape.Adjustments.Values[0]) / 100000f);
            num6 = num13 * ((base.Shape.Adjustments.Values.Count > 1 ? Convert.ToSingle(base.Shape.Adjustments.Values[1]) : 25000f) / 100000f);
            num7 = num13 * ((base.Shape.Adjustments.Values.Count > 2 ? Convert.ToSingle(base.Shape.Adjustments.Values[2]) : 25000f) / 100000f);
            num8 = width * ((base.Shape.Adjustments.Values.Count > 3 ? Convert.ToSingle(base.Shape.Adjustments.Values[3]) : 64616f) / 100000f);
        }
        // Worked example with defaults on a 200 by 100 shape: num13 = 100, num5 = num6 = num7 =
        // 25, num9 = 129.232, num10 = 175, num11 = 25 and num12 = 37.5. The shaft then spans y
        // 37.5 to 62.5, the head base spans y 25 to 75, and a right-pointing tip lands at (200,
        // 50).
        num9 = num8;
        num10 = width - num7;
        // num11 is the inset of the head's outer corners from the top and bottom, so the head is 2
        // * num6 tall. num12 is the inset of the shaft edges, leaving a shaft num5 thick centred
        // on the middle.
        num11 = (height / 2f) - num6;
        num12 = (height / 2f) - (num5 / 2f);
        switch (base.Shape.Flip)
        {
            case 1:
            case 2:
                // This mirrors the case below: the box takes the right num9 of the width, the head
                // base sits num7 from the left, and the tip (points[7]) touches the left edge at
                // mid-height.
                points[0] = new PointF(topLeftAdjusting_x + width - num9, topLeftAdjusting_y);
                points[1] = new PointF(topLeftAdjusting_x + width, topLeftAdjusting_y);
                points[2] = new PointF(topLeftAdjusting_x + width, topLeftAdjusting_y + height);
                points[3] = new PointF(topLeftAdjusting_x + width - num9, topLeftAdjusting_y + height);
                points[4] = new PointF(topLeftAdjusting_x + width - num9, topLeftAdjusting_y + height - num12);
                points[5] = new PointF(topLeftAdjusting_x + num7, topLeftAdjusting_y + height - num12);
                points[6] = new PointF(topLeftAdjusting_x + num7, topLeftAdjusting_y + height - num11);
                points[7] = new PointF(topLeftAdjusting_x, topLeftAdjusting_y + (height / 2f));
                points[8] = new PointF(topLeftAdjusting_x + num7, topLeftAdjusting_y + num11);
                points[9] = new PointF(topLeftAdjusting_x + num7, topLeftAdjusting_y + num12);
                points[10] = new PointF(topLeftAdjusting_x + width - num9, topLeftAdjusting_y + num12);
                break;

            case 3:
            case 4:
                // The box runs from 0 to num9, the shaft from num9 to num10, and the head from
                // num10 to the right edge. Points run clockwise on screen from the top-left
                // corner.
                points[0] = new PointF(topLeftAdjusting_x, topLeftAdjusting_y);
                points[1] = new PointF(topLeftAdjusting_x + num9, topLeftAdjusting_y);
                points[2] = new PointF(topLeftAdjusting_x + num9, topLeftAdjusting_y + num12);
                points[3] = new PointF(topLeftAdjusting_x + num10, topLeftAdjusting_y + num12);
                points[4] = new PointF(topLeftAdjusting_x + num10, topLeftAdjusting_y + num11);
                points[5] = new PointF(topLeftAdjusting_x + width, topLeftAdjusting_y + (height / 2f));
                points[6] = new PointF(topLeftAdjusting_x + num10, topLeftAdjusting_y + height - num11);
                points[7] = new PointF(topLeftAdjusting_x + num10, topLeftAdjusting_y + height - num12);
                points[8] = new PointF(topLeftAdjusting_x + num9, topLeftAdjusting_y + height - num12);
                points[9] = new PointF(topLeftAdjusting_x + num9, topLeftAdjusting_y + height);
                points[10] = new PointF(topLeftAdjusting_x, topLeftAdjusting_y + height);
                break;
        }
        // AddPolygon closes the figure, so points[10] joins back to points[0].
        path.AddPolygon(points);
        return path;
    }
}
