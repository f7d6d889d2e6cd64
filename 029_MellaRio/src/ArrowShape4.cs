/*
 * Builds the outline of a rectangle with an arrow extending from it along the vertical axis, as
 * one eleven-point polygon. CreateBasePath takes its origin from OriginalLeft and OriginalTop and
 * its size from Shape.Bounds(). It then scales up to four adjustment values, given in 1/100000
 * units, into pixel lengths. Shape.FlipMode chooses between two layouts: the rectangle at the top
 * with the tip at the bottom, or the same outline mirrored vertically.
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
///     Arrow callout shape pointing up or down.
/// </summary>
internal class ArrowShape4 : ShapeRenderer7
{
    #region Constructors

    /// <summary>
    ///     Initialize new shape object instance.
    /// </summary>
    internal ArrowShape4(Canvas canvas, float left, float top, ShapeStyle5 style) : base(canvas, left, top, style)
    {
    }

    #endregion

    #region Methods

    /// <summary>
    ///     Create arrow callout path.
    /// </summary>
    /// <param name="rect">Bounding box.</param>
    /// <returns>Path for arrow callout shape.</returns>
    internal override GraphicsPath CreateBasePath(RectangleF rect)
    {
        // The polygon is anchored at the renderer's original origin rather than at rect.X and
        // rect.Y, and its size comes from Shape.Bounds() rather than from rect.
        var left = OriginalLeft;
        var top = OriginalTop;
        var width = Shape.Bounds().Width;
        var height = Shape.Bounds().Height;

        //default adj values if adj node is not exist
        var adj1 = 0f;
        var adj2 = 0f;
        var adj3 = 0f;
        var adj4 = 0f;

        // The first three lengths scale by the smaller side; only adj4, the depth of the rectangle
        // part, scales by the full height.
        var size = height < width ? height : width;
        if (Shape.Adjustments == null)
        {
            // With no adjustment list, the first three lengths are a quarter of the smaller side
            // and the rectangle depth is 0.66019 of the height; the empty-list branch below uses
            // the same values.
            adj1 = size * 0.25f;
            adj2 = size * 0.25f;
            adj3 = size * 0.25f;
            adj4 = height * 0.66019f;
        }
        else
        {
            if (Shape.Adjustments.Values.Count > 0)
            {
                // Each raw value is divided by 100000, so 25000 becomes 0.25; a list shorter than
                // four falls back slot by slot to 25000 or 66019, matching the defaults.
                adj1 = size * (Convert.ToSingle(Shape.Adjustments.Values[0]) / 100000f);
                adj2 = size * (Shape.Adjustments.Values.Count > 1 ? Convert.ToSingle(Shape.Adjustments.Values[1]) : 25000f) / 100000f;
                adj3 = size * (Shape.Adjustments.Values.Count > 2 ? Convert.ToSingle(Shape.Adjustments.Values[2]) : 25000f) / 100000f;
                adj4 = height * (Shape.Adjustments.Values.Count > 3 ? Convert.ToSingle(Shape.Adjustments.Values[3]) : 66019f) / 100000f;
            }
            else
            {
                adj1 = size * 0.25f;
                adj2 = size * 0.25f;
                adj3 = size * 0.25f;
                adj4 = height * 0.66019f;
            }
        }

        // Example for a 100 by 200 shape with defaults: size 100, adj1 = adj2 = adj3 = 25,
        // boxHeight = 132.038, headStart = 175, headOffset = 25, shaftOffset = 37.5; the shaft is
        // 25 wide and the head spans x 25 to 75.
        var boxHeight = adj4;
        var headStart = height - adj3;
        // adj2 is half the head width, since the head runs from headOffset to width - headOffset;
        // shaftOffset centres a shaft that is adj1 wide.
        var headOffset = width / 2 - adj2;
        var shaftOffset = width / 2 - adj1 / 2;
        var points = new PointF[11];
        var path = new GraphicsPath();

        // Values 1 and 4 put the tip at the bottom centre; 2 and 3 put it at the top centre with
        // the rectangle along the bottom. Any other value leaves all eleven points at the default
        // (0, 0).
        switch (Shape.FlipMode)
        {
            case 1:
            case 4:
                points[0] = new PointF(left, top);
                points[1] = new PointF(left, top + boxHeight);
                points[2] = new PointF(left + shaftOffset, top + boxHeight);
                points[3] = new PointF(left + shaftOffset, top + headStart);
                points[4] = new PointF(left + headOffset, top + headStart);
                points[5] = new PointF(left + width / 2, top + height);
                points[6] = new PointF(left + width - headOffset, top + headStart);
                points[7] = new PointF(left + width - shaftOffset, top + headStart);
                points[8] = new PointF(left + width - shaftOffset, top + boxHeight);
                points[9] = new PointF(left + width, top + boxHeight);
                points[10] = new PointF(left + width, top);
                break;
            case 2:
            case 3:
                // The mirrored layout places the head base at top + adj3 directly, instead of at
                // height - adj3.
                points[0] = new PointF(left, top + height - boxHeight);
                points[1] = new PointF(left + shaftOffset, top + height - boxHeight);
                points[2] = new PointF(left + shaftOffset, top + adj3);
                points[3] = new PointF(left + headOffset, top + adj3);
                points[4] = new PointF(left + width / 2, top);
                points[5] = new PointF(left + width - headOffset, top + adj3);
                points[6] = new PointF(left + width - shaftOffset, top + adj3);
                points[7] = new PointF(left + width - shaftOffset, top + height - boxHeight);
                points[8] = new PointF(left + width, top + height - boxHeight);
                points[9] = new PointF(left + width, top + height);
                points[10] = new PointF(left, top + height);
                break;
        }

        // AddPolygon closes the figure by joining the last point back to the first.
        path.AddPolygon(points);

        return path;
    }

    #endregion
}
