/*
 * Builds a plus-shaped outline with an arrowhead on each of its four arms, as a single 24-point
 * polygon that runs from the top head round through the right, bottom and left heads. Position and
 * size come from the rect argument. Three adjustment values, in 1/100000 units of the smaller
 * side, set the shaft thickness, the head half-width and the head length, and all four arms share
 * them.
 */
#region

using System;
using System.Drawing;
using System.Drawing.Drawing2D;

#endregion

#region

#endregion

#region

#endregion

/// <summary>
///     Four-way arrow callout shape.
/// </summary>
internal class CrossShape2 : ShapeRenderer7
{
    #region Constructors

    /// <summary>
    ///     Initialize new shape object instance.
    /// </summary>
    internal CrossShape2(Canvas canvas, float left, float top, ShapeStyle5 style) : base(canvas, left, top, style)
    {
    }

    #endregion

    #region Methods

    /// <summary>
    ///     Create four-way arrow callout path.
    /// </summary>
    /// <param name="rect">Bounding box.</param>
    /// <returns>Path for four-way arrow callout shape.</returns>
    internal override GraphicsPath CreateBasePath(RectangleF rect)
    {
        var left = rect.X;
        var top = rect.Y;
        var width = rect.Width;
        var height = rect.Height;

        //default adj values if adj node is not exist
        var adj1 = 0f;
        var adj2 = 0f;
        var adj3 = 0f;

        // Because every length scales by the smaller side, a non-square shape keeps the same shaft
        // thickness and head size on all arms, while arm lengths follow width and height.
        var size = height < width ? height : width;
        if (Shape.Adjustments == null)
        {
            // With no adjustment list, all three lengths are a quarter of the smaller side; the
            // empty-list branch below does the same.
            adj1 = size * 0.25f;
            adj2 = size * 0.25f;
            adj3 = size * 0.25f;
        }
        else
        {
            if (Shape.Adjustments.Values.Count > 0)
            {
                // Raw values are divided by 100000, so 25000 becomes 0.25; missing second or third
                // values fall back to 25000.
                adj1 = size * (Convert.ToSingle(Shape.Adjustments.Values[0]) / 100000f);
                adj2 = size * (Shape.Adjustments.Values.Count > 1 ? Convert.ToSingle(Shape.Adjustments.Values[1]) : 25000f) / 100000f;
                adj3 = size * (Shape.Adjustments.Values.Count > 2 ? Convert.ToSingle(Shape.Adjustments.Values[2]) : 25000f) / 100000f;
            }
            else
            {
                adj1 = size * 0.25f;
                adj2 = size * 0.25f;
                adj3 = size * 0.25f;
            }
        }

        // Example for a 100 by 100 shape with defaults: headOffset = 25, headLength = 25,
        // halfShaft = 12.5, headWing = 12.5, shaftOffset = 37.5, so the top tip is at (50, 0), its
        // base runs from x 25 to 75 at y 25, and the shaft spans x 37.5 to 62.5.
        var headOffset = width / 2 - adj2;
        var headLength = adj3;
        var halfShaft = adj1 / 2;
        // headWing is how far each side of a head reaches past the shaft edge; it becomes negative
        // when adj1 is more than twice adj2.
        var headWing = adj2 - adj1 / 2;
        var shaftOffset = width / 2 - halfShaft;
        var points = new PointF[24];
        // The wing, tip, wing triples are points 0-2 (top), 6-8 (right), 12-14 (bottom) and 18-20
        // (left); the points between them trace the shaft edges and the inner corners.
        points[0] = new PointF(left + headOffset, top + headLength);
        points[1] = new PointF(left + width / 2, top);
        points[2] = new PointF(left + width - headOffset, top + headLength);
        points[3] = new PointF(left + width - shaftOffset, top + headLength);
        points[4] = new PointF(left + width - shaftOffset, top + height / 2 - halfShaft);
        // The side heads sit headLength in from the right and left edges and span height / 2 ±
        // adj2, so they use the same head half-width as the vertical heads.
        points[5] = new PointF(left + width - headLength, top + height / 2 - halfShaft);
        points[6] = new PointF(left + width - headLength, top + height / 2 - halfShaft - headWing);
        points[7] = new PointF(left + width, top + height / 2);
        points[8] = new PointF(left + width - headLength, top + height / 2 + halfShaft + headWing);
        points[9] = new PointF(left + width - headLength, top + height / 2 + halfShaft);
        points[10] = new PointF(left + width - shaftOffset, top + height / 2 + halfShaft);
        points[11] = new PointF(left + width - shaftOffset, top + height - headLength);
        points[12] = new PointF(left + width - headOffset, top + height - headLength);
        points[13] = new PointF(left + width / 2, top + height);
        points[14] = new PointF(left + headOffset, top + height - headLength);
        // headOffset + headWing works out to width / 2 - adj1 / 2, which is shaftOffset, so the
        // left shaft edge mirrors the right one at x 37.5 in the example.
        points[15] = new PointF(left + headOffset + headWing, top + height - headLength);
        points[16] = new PointF(left + headOffset + headWing, top + height / 2 + halfShaft);
        points[17] = new PointF(left + headLength, top + height / 2 + halfShaft);
        points[18] = new PointF(left + headLength, top + height / 2 + halfShaft + headWing);
        points[19] = new PointF(left, top + height / 2);
        points[20] = new PointF(left + headLength, top + height / 2 - halfShaft - headWing);
        points[21] = new PointF(left + headLength, top + height / 2 - halfShaft);
        points[22] = new PointF(left + headOffset + headWing, top + height / 2 - halfShaft);
        points[23] = new PointF(left + headOffset + headWing, top + headLength);
        var path = new GraphicsPath();
        path.AddPolygon(points);

        return path;
    }

    #endregion
}
