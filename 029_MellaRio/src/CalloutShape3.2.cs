/*
 * Builds the outline of a callout: a rectangular box with an arrow-shaped pointer reaching out
 * from one side. Up to four adjustments, matched by property ID 327–330 and scaled from 0–21600,
 * set the box width, the head's top, the neck position and the shaft's top. Any value that is not
 * supplied falls back to a fixed default fraction. The four values are turned into offsets, and
 * Direction then decides whether the box sits on the right with the pointer going left, or the
 * reverse. The path is one eleven-point polygon placed at initialX/initialY.
 */
using System;
using System.Linq;using System.Text;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Web;

class CalloutShape3 : ElementRenderer
{
    internal CalloutShape3(Canvas context,
        float x, float y,
        DiagramShape shape)
        : base(context, x, y, shape)
    {
    }

    /// <summary>
    /// The position comes from initialX/initialY and the size from element.Bounds(). The passed
    /// bounds are not read. The result is empty unless Direction is 1–4.
    /// </summary>
    internal override GraphicsPath CreatePath(RectangleF bounds)
    {
        //Initialize values.
        float x = initialX;
        float y = initialY;
        float cx = element.Bounds().Width;
        float cy = element.Bounds().Height;
        // All four start at zero. With one to three adjustments, an ID list that matches none of
        // the listed branches leaves them at zero, and the outline collapses.
        float boxWidth = 0, headY = 0, neckX = 0, shaftY = 0;
        var adjustments = element.Geometry.Adjustments;
        int count = adjustments.Count;

        switch (count)
        {
            case 1:
                // ID 327 is stored as the complement. The box width is cx minus the scaled value,
                // so value 5400 on cx 216 gives 216 - 54 = 162.
                if (((ShapeProperty)adjustments[0]).GetPropertyId() == 327)
                {
                    boxWidth = cx - cx * (Convert.ToSingle(((ShapeProperty)adjustments[0]).GetValue()) / 21600f);
                    headY = cy * 5233f / 21600f;
                    neckX = cx * 18106f / 21600f;
                    shaftY = cy * 7905f / 21600f;
                }
                else if (((ShapeProperty)adjustments[0]).GetPropertyId() == 328)
                {
                    boxWidth = cx * 14294f / 21600f;
                    // ID 328 scales cy directly and gives the head's distance from the top edge.
                    headY = cy * Convert.ToSingle(((ShapeProperty)adjustments[0]).GetValue()) / 21600f;
                    neckX = cx * 18106f / 21600f;
                    shaftY = cy * 7905f / 21600f;
                }
                else if (((ShapeProperty)adjustments[0]).GetPropertyId() == 329)
                {
                    boxWidth = cx * 14294f / 21600f;
                    headY = cy * 5233f / 21600f;
                    // ID 329 is also a complement: the neck sits at cx minus the scaled value.
                    neckX = cx - cx * Convert.ToSingle(((ShapeProperty)adjustments[0]).GetValue()) / 21600f;
                    shaftY = cy * 7905f / 21600f;
                }
                else if (((ShapeProperty)adjustments[0]).GetPropertyId() == 330)
                {
                    boxWidth = cx * 14294f / 21600f;
                    headY = cy * 5233f / 21600f;
                    neckX = cx * 18106f / 21600f;
                    // ID 330 scales cy directly and gives the shaft's distance from the top edge.
                    shaftY = cy * Convert.ToSingle(((ShapeProperty)adjustments[0]).GetValue()) / 21600f;
                }
                break;
            case 2:
                // With two adjustments, the IDs must appear in ascending order. For example, 329
                // before 327 matches nothing.
                if (((ShapeProperty)adjustments[0]).GetPropertyId() == 327 && ((ShapeProperty)adjustments[1]).GetPropertyId() == 328)
                {
                    boxWidth = cx - cx * (Convert.ToSingle(((ShapeProperty)adjustments[0]).GetValue()) / 21600f);
                    headY = cy * Convert.ToSingle(((ShapeProperty)adjustments[1]).GetValue()) / 21600f;
                    neckX = cx * 18106f / 21600f;
                    shaftY = cy * 7905f / 21600f;
                }
                else if (((ShapeProperty)adjustments[0]).GetPropertyId() == 327 && ((ShapeProperty)adjustments[1]).GetPropertyId() == 329)
                {
                    boxWidth = cx - cx * (Convert.ToSingle(((ShapeProperty)adjustments[0]).GetValue()) / 21600f);
                    headY = cy * 5233f / 21600f;
                    neckX = cx - cx * Convert.ToSingle(((ShapeProperty)adjustments[1]).GetValue()) / 21600f;
                    shaftY = cy * 7905f / 21600f;
                }
                else if (((ShapeProperty)adjustments[0]).GetPropertyId() == 327 && ((ShapeProperty)adjustments[1]).GetPropertyId() == 330)
                {
                    boxWidth = cx - cx * (Convert.ToSingle(((ShapeProperty)adjustments[0]).GetValue()) / 21600f);
                    headY = cy * 5233f / 21600f;
                    neckX = cx * 18106f / 21600f;
                    shaftY = cy * Convert.ToSingle(((ShapeProperty)adjustments[1]).GetValue()) / 21600f;
                }
                else if (((ShapeProperty)adjustments[0]).GetPropertyId() == 328 && ((ShapeProperty)adjustments[1]).GetPropertyId() == 329)
                {
                    boxWidth = cx * 14294f / 21600f;
                    headY = cy * Convert.ToSingle(((ShapeProperty)adjustments[0]).GetValue()) / 21600f;
                    neckX = cx - cx * Convert.ToSingle(((ShapeProperty)adjustments[1]).GetValue()) / 21600f;
                    shaftY = cy * 7905f / 21600f;
                }
                else if (((ShapeProperty)adjustments[0]).GetPropertyId() == 328 && ((ShapeProperty)adjustments[1]).GetPropertyId() == 330)
                {
                    boxWidth = cx * 14294f / 21600f;
                    headY = cy * Convert.ToSingle(((ShapeProperty)adjustments[0]).GetValue()) / 21600f;
                    neckX = cx * 18106f / 21600f;
                    shaftY = cy * Convert.ToSingle(((ShapeProperty)adjustments[1]).GetValue()) / 21600f;
                }
                else if (((ShapeProperty)adjustments[0]).GetPropertyId() == 329 && ((ShapeProperty)adjustments[1]).GetPropertyId() == 330)
                {
                    boxWidth = cx * 14294f / 21600f;
                    headY = cy * 5233f / 21600f;
                    neckX = cx - cx * Convert.ToSingle(((ShapeProperty)adjustments[0]).GetValue()) / 21600f;
                    shaftY = cy * Convert.ToSingle(((ShapeProperty)adjustments[1]).GetValue()) / 21600f;
                }
                break;
            case 3:
                // With three adjustments, exactly one ID from 327–330 is missing, and the
                // remaining ones must be in ascending order.
                if (((ShapeProperty)adjustments[0]).GetPropertyId() == 327 && ((ShapeProperty)adjustments[1]).GetPropertyId() == 328 && ((ShapeProperty)adjustments[2]).GetPropertyId() == 329)
                {
                    boxWidth = cx - cx * (Convert.ToSingle(((ShapeProperty)adjustments[0]).GetValue()) / 21600f);
                    headY = cy * Convert.ToSingle(((ShapeProperty)adjustments[1]).GetValue()) / 21600f;
                    neckX = cx - cx * Convert.ToSingle(((ShapeProperty)adjustments[2]).GetValue()) / 21600f;
                    shaftY = cy * 7905f / 21600f;
                }
                else if (((ShapeProperty)adjustments[0]).GetPropertyId() == 327 && ((ShapeProperty)adjustments[1]).GetPropertyId() == 328 && ((ShapeProperty)adjustments[2]).GetPropertyId() == 330)
                {
                    boxWidth = cx - cx * (Convert.ToSingle(((ShapeProperty)adjustments[0]).GetValue()) / 21600f);
                    headY = cy * Convert.ToSingle(((ShapeProperty)adjustments[1]).GetValue()) / 21600f;
                    neckX = cx * 18106f / 21600f;
                    shaftY = cy * Convert.ToSingle(((ShapeProperty)adjustments[2]).GetValue()) / 21600f;
                }
                else if (((ShapeProperty)adjustments[0]).GetPropertyId() == 327 && ((ShapeProperty)adjustments[1]).GetPropertyId() == 329 && ((ShapeProperty)adjustments[2]).GetPropertyId() == 330)
                {
                    boxWidth = cx - cx * (Convert.ToSingle(((ShapeProperty)adjustments[0]).GetValue()) / 21600f);
                    headY = cy * 5233f / 21600f;
                    neckX = cx - cx * Convert.ToSingle(((ShapeProperty)adjustments[1]).GetValue()) / 21600f;
                    shaftY = cy * Convert.ToSingle(((ShapeProperty)adjustments[2]).GetValue()) / 21600f;
                }
                else if (((ShapeProperty)adjustments[0]).GetPropertyId() == 328 && ((ShapeProperty)adjustments[1]).GetPropertyId() == 329 && ((ShapeProperty)adjustments[2]).GetPropertyId() == 330)
                {
                    boxWidth = cx * 14294f / 21600f;
                    headY = cy * Convert.ToSingle(((ShapeProperty)adjustments[0]).GetValue()) / 21600f;
                    neckX = cx - cx * Convert.ToSingle(((ShapeProperty)adjustments[1]).GetValue()) / 21600f;
                    shaftY = cy * Convert.ToSingle(((ShapeProperty)adjustments[2]).GetValue()) / 21600f;
                }
                break;
            case 4:
                // With four adjustments, the IDs are not checked. Positions 0–3 are taken as 327,
                // 328, 329 and 330 in that order.
                boxWidth = cx - cx * (Convert.ToSingle(((ShapeProperty)adjustments[0]).GetValue()) / 21600f);
                headY = cy * Convert.ToSingle(((ShapeProperty)adjustments[1]).GetValue()) / 21600f;
                neckX = cx - cx * Convert.ToSingle(((ShapeProperty)adjustments[2]).GetValue()) / 21600f;
                shaftY = cy * Convert.ToSingle(((ShapeProperty)adjustments[3]).GetValue()) / 21600f;
                break;
            default:
                // This case covers zero or more than four adjustments. For cx 216 and cy 108: box
                // 142.94, headY 26.165, neckX 181.06, shaftY 39.525.
                boxWidth = cx * 14294f / 21600f;
                headY = cy * 5233f / 21600f;
                neckX = cx * 18106f / 21600f;
                shaftY = cy * 7905f / 21600f;
                break;
        }

        // shaftHeight is the shaft thickness, taken as the height left after removing shaftY from
        // both top and bottom.
        float shaftHeight = cy - 2 * shaftY;
        float headGap = cy / 2 - headY;
        float neckOffset = cx - neckX;
        float boxSpan = boxWidth;
        // Ignoring float rounding, neckSpan reduces back to neckX, headTop to headY and shaftTop
        // to shaftY. They are the neck's distance from the left and the head and shaft tops
        // measured from the top.
        float neckSpan = cx - neckOffset;
        float headTop = cy / 2 - headGap;
        float shaftTop = cy / 2 - shaftHeight / 2;

        var path = new GraphicsPath();
        var points = new PointF[11];

        // Directions 1 and 2 put the box on the right. Directions 3 and 4 put it on the left. Any
        // other value adds nothing, and the path comes back empty.
        switch (element.Direction)
        {
            case 1:
            case 2:
                //Box on the right, pointer to the left.
                points[0] = new PointF(x + cx - boxSpan, y);
                points[1] = new PointF(x + cx, y);
                points[2] = new PointF(x + cx, y + cy);
                points[3] = new PointF(x + cx - boxSpan, y + cy);
                points[4] = new PointF(x + cx - boxSpan, y + cy - shaftTop);
                // Here the neck sits neckOffset from the left edge, which mirrors neckX from the
                // right. With the defaults above, it is 216 - 181.06 = 34.94.
                points[5] = new PointF(x + neckOffset, y + cy - shaftTop);
                points[6] = new PointF(x + neckOffset, y + cy - headTop);
                // The pointer tip is on the left edge at mid-height.
                points[7] = new PointF(x, y + cy / 2);
                points[8] = new PointF(x + neckOffset, y + headTop);
                points[9] = new PointF(x + neckOffset, y + shaftTop);
                points[10] = new PointF(x + cx - boxSpan, y + shaftTop);

                path.AddPolygon(points);
                break;
            case 3:
            case 4:
                //Box on the left, pointer to the right.
                points[0] = new PointF(x, y);
                points[1] = new PointF(x + boxSpan, y);
                points[2] = new PointF(x + boxSpan, y + shaftTop);
                points[3] = new PointF(x + neckSpan, y + shaftTop);
                points[4] = new PointF(x + neckSpan, y + headTop);
                points[5] = new PointF(x + cx, y + cy / 2);
                points[6] = new PointF(x + neckSpan, y + cy - headTop);
                points[7] = new PointF(x + neckSpan, y + cy - shaftTop);
                points[8] = new PointF(x + boxSpan, y + cy - shaftTop);
                points[9] = new PointF(x + boxSpan, y + cy);
                points[10] = new PointF(x, y + cy);

                // AddPolygon closes the figure itself, so no CloseFigure call is needed.
                path.AddPolygon(points);
                break;
        }

        return path;
    }
}
