/*
 * Builds one 11-point polygon in a GraphicsPath: a rectangular box joined to an arrow that points
 * away from it. Up to four adjustment values come from the PathToken list on the shape's canvas.
 * Token codes 327 to 330 assign them to slots, and fixed defaults fill any slot the list leaves
 * out. Each value is a fraction of 21600 scaled by the shape's width or height, and together they
 * place the box's inner edge, the head's base, the head's outer edge and the shaft's edges. The
 * shape's level then chooses whether the arrow points right or left.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Rendering setup passes through unchanged to ShapeRenderer4, and this subclass supplies only the
/// outline geometry.
/// </summary>
internal class ParametricPolygonShape : ShapeRenderer4
{
    internal ParametricPolygonShape(Canvas canvas, float startX, float startY, Shape shape)
        : base(canvas, startX, startY, shape)
    {
    }

    /// <summary>
    /// Returns a new path. Position comes from StartX and StartY, and size comes from the shape's
    /// bounds rectangle.
    /// </summary>
    internal override GraphicsPath CreatePath(RectangleF bounds)
    {
        GraphicsPath path = null;
        PointF[] points = null;
        int orientation = 0;
        float left = 0;
        float top = 0;
        float width = 0;
        float height = 0;
        float shaftHeight = 0;
        float headInset = 0;
        float headLength = 0;
        float boxWidth = 0;
        float boxRight = 0;
        float headStart = 0;
        float headTop = 0;
        float shaftTop = 0;
        float adjust1 = 0;
        float adjust2 = 0;
        float adjust3 = 0;
        float adjust4 = 0;
        // Every point is offset by this origin, so the geometry below is worked out in shape-local
        // units and shifted at the end.
        left = this.StartX;
        top = this.StartY;
        width = this.Shape.getBoundsRect().Width;
        height = this.Shape.getBoundsRect().Height;
        shaftHeight = 0;
        headInset = 0;
        headLength = 0;
        boxWidth = 0;
        boxRight = 0;
        headStart = 0;
        headTop = 0;
        shaftTop = 0;
        adjust1 = 0;
        adjust2 = 0;
        adjust3 = 0;
        adjust4 = 0;
        // Tokens match by position and code. With fewer than four tokens, code 327, 328, 329 or
        // 330 fills adjust1, adjust2, adjust3 or adjust4 respectively, and slots without a token
        // keep their defaults. adjust1 and adjust3 scale with width, and adjust2 and adjust4 scale
        // with height.
        if (this.Shape.canvas.aefw.Count == 1)
        {
            if (((PathToken)this.Shape.canvas.aefw[0]).Code == 327)
            {
                // Example: a token value of 10800 on a 200-wide shape gives 200 * 0.5 = 100, so
                // the box's inner edge sits at mid-width.
                adjust1 = width * (Convert.ToSingle(((PathToken)this.Shape.canvas.aefw[0]).Value) / 21600);
                adjust2 = height * 5233 / 21600;
                adjust3 = width * 18106 / 21600;
                adjust4 = height * 7905 / 21600;
            }
            else if (((PathToken)this.Shape.canvas.aefw[0]).Code == 328)
            {
                adjust1 = width * 14294 / 21600;
                adjust2 = height * Convert.ToSingle(((PathToken)this.Shape.canvas.aefw[0]).Value) / 21600;
                adjust3 = width * 18106 / 21600;
                adjust4 = height * 7905 / 21600;
            }
            else if (((PathToken)this.Shape.canvas.aefw[0]).Code == 329)
            {
                adjust1 = width * 14294 / 21600;
                adjust2 = height * 5233 / 21600;
                adjust3 = width * Convert.ToSingle(((PathToken)this.Shape.canvas.aefw[0]).Value) / 21600;
                adjust4 = height * 7905 / 21600;
            }
            else if (((PathToken)this.Shape.canvas.aefw[0]).Code == 330)
            {
                adjust1 = width * 14294 / 21600;
                adjust2 = height * 5233 / 21600;
                adjust3 = width * 18106 / 21600;
                adjust4 = height * Convert.ToSingle(((PathToken)this.Shape.canvas.aefw[0]).Value) / 21600;
            }
        }
        else if (this.Shape.canvas.aefw.Count == 2)
        {
            // A two-token list is recognised only when its codes are in ascending order, and
            // tokens 0 and 1 fill the two slots those codes name.
            if (((PathToken)this.Shape.canvas.aefw[0]).Code == 327 && ((PathToken)this.Shape.canvas.aefw[1]).Code == 328)
            {
                adjust1 = width * (Convert.ToSingle(((PathToken)this.Shape.canvas.aefw[0]).Value) / 21600);
                adjust2 = height * Convert.ToSingle(((PathToken)this.Shape.canvas.aefw[1]).Value) / 21600;
                adjust3 = width * 18106 / 21600;
                adjust4 = height * 7905 / 21600;
            }
            else if (((PathToken)this.Shape.canvas.aefw[0]).Code == 327 && ((PathToken)this.Shape.canvas.aefw[1]).Code == 329)
            {
                adjust1 = width * (Convert.ToSingle(((PathToken)this.Shape.canvas.aefw[0]).Value) / 21600);
                adjust2 = height * 5233 / 21600;
                adjust3 = width * Convert.ToSingle(((PathToken)this.Shape.canvas.aefw[1]).Value) / 21600;
                adjust4 = height * 7905 / 21600;
            }
            else if (((PathToken)this.Shape.canvas.aefw[0]).Code == 327 && ((PathToken)this.Shape.canvas.aefw[1]).Code == 330)
            {
                adjust1 = width * (Convert.ToSingle(((PathToken)this.Shape.canvas.aefw[0]).Value) / 21600);
                adjust2 = height * 5233 / 21600;
                adjust3 = width * 18106 / 21600;
                adjust4 = height * Convert.ToSingle(((PathToken)this.Shape.canvas.aefw[1]).Value) / 21600;
            }
            else if (((PathToken)this.Shape.canvas.aefw[0]).Code == 328 && ((PathToken)this.Shape.canvas.aefw[1]).Code == 329)
            {
                adjust1 = width * 14294 / 21600;
                adjust2 = height * Convert.ToSingle(((PathToken)this.Shape.canvas.aefw[0]).Value) / 21600;
                adjust3 = width * Convert.ToSingle(((PathToken)this.Shape.canvas.aefw[1]).Value) / 21600;
                adjust4 = height * 7905 / 21600;
            }
            else if (((PathToken)this.Shape.canvas.aefw[0]).Code == 328 && ((PathToken)this.Shape.canvas.aefw[1]).Code == 330)
            {
                adjust1 = width * 14294 / 21600;
                adjust2 = height * Convert.ToSingle(((PathToken)this.Shape.canvas.aefw[0]).Value) / 21600;
                adjust3 = width * 18106 / 21600;
                adjust4 = height * Convert.ToSingle(((PathToken)this.Shape.canvas.aefw[1]).Value) / 21600;
            }
            else if (((PathToken)this.Shape.canvas.aefw[0]).Code == 329 && ((PathToken)this.Shape.canvas.aefw[1]).Code == 330)
            {
                adjust1 = width * 14294 / 21600;
                adjust2 = height * 5233 / 21600;
                adjust3 = width * Convert.ToSingle(((PathToken)this.Shape.canvas.aefw[0]).Value) / 21600;
                adjust4 = height * Convert.ToSingle(((PathToken)this.Shape.canvas.aefw[1]).Value) / 21600;
            }
        }
        else if (this.Shape.canvas.aefw.Count == 3)
        {
            // Three-token lists follow the same rule: codes in ascending order, with each token's
            // value going to the slot its code names.
            if (((PathToken)this.Shape.canvas.aefw[0]).Code == 327 && ((PathToken)this.Shape.canvas.aefw[1]).Code == 328 && ((PathToken)this.Shape.canvas.aefw[2]).Code == 329)
            {
                adjust1 = width * (Convert.ToSingle(((PathToken)this.Shape.canvas.aefw[0]).Value) / 21600);
                adjust2 = height * Convert.ToSingle(((PathToken)this.Shape.canvas.aefw[1]).Value) / 21600;
                adjust3 = width * Convert.ToSingle(((PathToken)this.Shape.canvas.aefw[2]).Value) / 21600;
                adjust4 = height * 7905 / 21600;
            }
            else if (((PathToken)this.Shape.canvas.aefw[0]).Code == 327 && ((PathToken)this.Shape.canvas.aefw[1]).Code == 328 && ((PathToken)this.Shape.canvas.aefw[2]).Code == 330)
            {
                adjust1 = width * (Convert.ToSingle(((PathToken)this.Shape.canvas.aefw[0]).Value) / 21600);
                adjust2 = height * Convert.ToSingle(((PathToken)this.Shape.canvas.aefw[1]).Value) / 21600;
                adjust3 = width * 18106 / 21600;
                adjust4 = height * Convert.ToSingle(((PathToken)this.Shape.canvas.aefw[2]).Value) / 21600;
            }
            else if (((PathToken)this.Shape.canvas.aefw[0]).Code == 327 && ((PathToken)this.Shape.canvas.aefw[1]).Code == 329 && ((PathToken)this.Shape.canvas.aefw[2]).Code == 330)
            {
                adjust1 = width * (Convert.ToSingle(((PathToken)this.Shape.canvas.aefw[0]).Value) / 21600);
                adjust2 = height * 5233 / 21600;
                adjust3 = width * Convert.ToSingle(((PathToken)this.Shape.canvas.aefw[1]).Value) / 21600;
                adjust4 = height * Convert.ToSingle(((PathToken)this.Shape.canvas.aefw[2]).Value) / 21600;
            }
            else if (((PathToken)this.Shape.canvas.aefw[0]).Code == 328 && ((PathToken)this.Shape.canvas.aefw[1]).Code == 329 && ((PathToken)this.Shape.canvas.aefw[2]).Code == 330)
            {
                adjust1 = width * 14294 / 21600;
                adjust2 = height * Convert.ToSingle(((PathToken)this.Shape.canvas.aefw[0]).Value) / 21600;
                adjust3 = width * Convert.ToSingle(((PathToken)this.Shape.canvas.aefw[1]).Value) / 21600;
                adjust4 = height * Convert.ToSingle(((PathToken)this.Shape.canvas.aefw[2]).Value) / 21600;
            }
        }
        else if (this.Shape.canvas.aefw.Count == 4)
        {
            // With exactly four tokens the codes aren't checked, and values are taken strictly by
            // list position.
            adjust1 = width * (Convert.ToSingle(((PathToken)this.Shape.canvas.aefw[0]).Value) / 21600);
            adjust2 = height * Convert.ToSingle(((PathToken)this.Shape.canvas.aefw[1]).Value) / 21600;
            adjust3 = width * Convert.ToSingle(((PathToken)this.Shape.canvas.aefw[2]).Value) / 21600;
            adjust4 = height * Convert.ToSingle(((PathToken)this.Shape.canvas.aefw[3]).Value) / 21600;
        }
        else
        {
            // These defaults apply when the list is empty or holds more than four tokens. Width
            // and height are float, so the products are computed in floating point and 14294 /
            // 21600 isn't truncated. On a 21600 by 21600 shape they give exactly 14294, 5233,
            // 18106 and 7905.
            adjust1 = width * 14294 / 21600;
            adjust2 = height * 5233 / 21600;
            adjust3 = width * 18106 / 21600;
            adjust4 = height * 7905 / 21600;
        }
        // The derived lengths reduce back to the adjustments: headStart equals adjust3, headTop
        // equals adjust2, shaftTop equals adjust4, and boxRight equals adjust1. With defaults on a
        // 21600 square, shaftHeight = 21600 - 2 * 7905 = 5790, so shaftTop = 10800 - 2895 = 7905.
        shaftHeight = height - 2 * adjust4;
        // With defaults on a 21600 square, headInset = 10800 - 5233 = 5567. The head therefore
        // spreads from 5233 to 16367 vertically, around the centre line at 10800.
        headInset = height / 2 - adjust2;
        // Default headLength is 21600 - 18106 = 3494, the tip's distance from the head base. The
        // left-pointing case uses it as the head base's x measured from the left edge, mirroring
        // headStart.
        headLength = width - adjust3;
        boxWidth = adjust1;
        boxRight = boxWidth;
        headStart = width - headLength;
        headTop = height / 2 - headInset;
        shaftTop = height / 2 - shaftHeight / 2;
        path = new GraphicsPath();
        // The 11 points are the four box corners, four corners where the shaft meets the box and
        // the head, two head-base corners and the tip.
        points = new PointF[11];
        // Level 1 or 2 puts the box on the left and the tip on the right edge, and 3 or 4 mirrors
        // this. Any other value adds no polygon, so an empty path is returned.
        orientation = this.Shape.level;
        switch (orientation)
        {
            case 1:
            case 2:
                // The outline starts at the box's top-left corner and runs along the box top, down
                // to the shaft, out to the head base and on to the tip at mid-height. It then
                // comes back in mirror image across the horizontal centre line.
                points[0] = new PointF(left, top);
                points[1] = new PointF(left + boxRight, top);
                points[2] = new PointF(left + boxRight, top + shaftTop);
                points[3] = new PointF(left + headStart, top + shaftTop);
                points[4] = new PointF(left + headStart, top + headTop);
                points[5] = new PointF(left + width, top + height / 2);
                points[6] = new PointF(left + headStart, top + height - headTop);
                points[7] = new PointF(left + headStart, top + height - shaftTop);
                points[8] = new PointF(left + boxRight, top + height - shaftTop);
                points[9] = new PointF(left + boxRight, top + height);
                points[10] = new PointF(left, top + height);
                // AddPolygon closes the figure from the last point to the first, which draws the
                // box's outer side edge without an extra point.
                path.AddPolygon(points);
                break;
            case 3:
            case 4:
                // This is the mirror image: the box sits against the right edge with its inner
                // edge at width - boxRight, and the tip lands on the left edge at mid-height.
                points[0] = new PointF(left + width - boxRight, top);
                points[1] = new PointF(left + width, top);
                points[2] = new PointF(left + width, top + height);
                points[3] = new PointF(left + width - boxRight, top + height);
                points[4] = new PointF(left + width - boxRight, top + height - shaftTop);
                // left + headLength equals left + width - adjust3. With defaults on a 21600 width,
                // the head base is 3494 from the left, mirroring 18106 in the right-pointing case.
                points[5] = new PointF(left + headLength, top + height - shaftTop);
                points[6] = new PointF(left + headLength, top + height - headTop);
                points[7] = new PointF(left, top + height / 2);
                points[8] = new PointF(left + headLength, top + headTop);
                points[9] = new PointF(left + headLength, top + shaftTop);
                points[10] = new PointF(left + width - boxRight, top + shaftTop);
                path.AddPolygon(points);
                break;
        }
        // GraphicsPath is disposable, so whatever receives this path is responsible for disposing
        // it.
        return path;
    }
}
