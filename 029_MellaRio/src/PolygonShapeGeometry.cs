/*
 * Builds a closed GraphicsPath for an arrow joined to a rectangular block, sized by the shape's
 * bounds rectangle and placed at StartX and StartY. CreatePath first turns up to four adjust
 * tokens from the shape's canvas into pixel measures on a 21600-unit scale, falling back to fixed
 * default ratios. It then derives the shaft and head edges from those measures and emits an
 * 11-point polygon. The shape's level picks whether the tip sits on the left or the right edge,
 * and other levels yield an empty path.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class PolygonShapeGeometry : ShapeRenderer4
{
    internal PolygonShapeGeometry(Canvas canvas, float startX, float startY, Shape shape) : base(canvas, startX, startY, shape)
    {
    }

    /// <summary>
    /// Returns a new path on each call. Width and height come from the shape's bounds rectangle,
    /// while StartX and StartY supply only the position.
    /// </summary>
    internal override GraphicsPath CreatePath(RectangleF bounds)
    {
        GraphicsPath graphicsPath = null;
        PointF[] points = null;
        int orientation = 0;
        float left = this.StartX;
        float top = this.StartY;
        RectangleF rectangleF = this.Shape.getBoundsRect();
        float width = rectangleF.Width;
        rectangleF = this.Shape.getBoundsRect();
        float height = rectangleF.Height;
        float shaftHeight = 0f;
        float halfHeadHeight = 0f;
        float headLength = 0f;
        float calloutRight = 0f;
        float calloutEdge = 0f;
        float headBase = 0f;
        float headTop = 0f;
        float shaftTop = 0f;
        float calloutWidth = 0f;
        float headInset = 0f;
        float headStart = 0f;
        float shaftInset = 0f;
        // The token count and codes decide which measures take token values. Code 327 drives the
        // block width, 328 the head inset, 329 the head start and 330 the shaft inset. Each
        // combination is matched only in that ascending order, and any measure without a token
        // uses its default ratio.
        int count = this.Shape.canvas.Tokens.Count;
        switch (count)
        {
            // One token with a code outside 327 to 330, or an unlisted pair or triple, runs no
            // branch, so all four measures stay at zero instead of taking the default ratios.
            case 1:
                if (((PathToken)this.Shape.canvas.Tokens[0]).Code == 327)
                {
                    // Codes 327 and 329 count inward from the right edge: a value v gives width *
                    // (21600 - v) / 21600. For width 216 and v = 7306 this is 216 - 73.06 =
                    // 142.94, which equals the default ratio 14294/21600.
                    calloutWidth = width - width * (Convert.ToSingle(((PathToken)this.Shape.canvas.Tokens[0]).Value) / 21600f);
                    headInset = height * 5233f / 21600f;
                    headStart = width * 18106f / 21600f;
                    shaftInset = height * 7905f / 21600f;
                }
                else if (((PathToken)this.Shape.canvas.Tokens[0]).Code == 328)
                {
                    calloutWidth = width * 14294f / 21600f;
                    // Codes 328 and 330 scale the height directly. For example, height 216 and
                    // value 5233 give an inset of 52.33.
                    headInset = height * Convert.ToSingle(((PathToken)this.Shape.canvas.Tokens[0]).Value) / 21600f;
                    headStart = width * 18106f / 21600f;
                    shaftInset = height * 7905f / 21600f;
                }
                else if (((PathToken)this.Shape.canvas.Tokens[0]).Code == 329)
                {
                    calloutWidth = width * 14294f / 21600f;
                    headInset = height * 5233f / 21600f;
                    headStart = width - width * Convert.ToSingle(((PathToken)this.Shape.canvas.Tokens[0]).Value) / 21600f;
                    shaftInset = height * 7905f / 21600f;
                }
                else if (((PathToken)this.Shape.canvas.Tokens[0]).Code == 330)
                {
                    calloutWidth = width * 14294f / 21600f;
                    headInset = height * 5233f / 21600f;
                    headStart = width * 18106f / 21600f;
                    shaftInset = height * Convert.ToSingle(((PathToken)this.Shape.canvas.Tokens[0]).Value) / 21600f;
                }
                break;
            case 2:
                if (((PathToken)this.Shape.canvas.Tokens[0]).Code == 327 && ((PathToken)this.Shape.canvas.Tokens[1]).Code == 328)
                {
                    calloutWidth = width - width * (Convert.ToSingle(((PathToken)this.Shape.canvas.Tokens[0]).Value) / 21600f);
                    headInset = height * Convert.ToSingle(((PathToken)this.Shape.canvas.Tokens[1]).Value) / 21600f;
                    headStart = width * 18106f / 21600f;
                    shaftInset = height * 7905f / 21600f;
                }
                else if (((PathToken)this.Shape.canvas.Tokens[0]).Code == 327 && ((PathToken)this.Shape.canvas.Tokens[1]).Code == 329)
                {
                    calloutWidth = width - width * (Convert.ToSingle(((PathToken)this.Shape.canvas.Tokens[0]).Value) / 21600f);
                    headInset = height * 5233f / 21600f;
                    headStart = width - width * Convert.ToSingle(((PathToken)this.Shape.canvas.Tokens[1]).Value) / 21600f;
                    shaftInset = height * 7905f / 21600f;
                }
                else if (((PathToken)this.Shape.canvas.Tokens[0]).Code == 327 && ((PathToken)this.Shape.canvas.Tokens[1]).Code == 330)
                {
                    calloutWidth = width - width * (Convert.ToSingle(((PathToken)this.Shape.canvas.Tokens[0]).Value) / 21600f);
                    headInset = height * 5233f / 21600f;
                    headStart = width * 18106f / 21600f;
                    shaftInset = height * Convert.ToSingle(((PathToken)this.Shape.canvas.Tokens[1]).Value) / 21600f;
                }
                else if (((PathToken)this.Shape.canvas.Tokens[0]).Code == 328 && ((PathToken)this.Shape.canvas.Tokens[1]).Code == 329)
                {
                    calloutWidth = width * 14294f / 21600f;
                    headInset = height * Convert.ToSingle(((PathToken)this.Shape.canvas.Tokens[0]).Value) / 21600f;
                    headStart = width - width * Convert.ToSingle(((PathToken)this.Shape.canvas.Tokens[1]).Value) / 21600f;
                    shaftInset = height * 7905f / 21600f;
                }
                else if (((PathToken)this.Shape.canvas.Tokens[0]).Code == 328 && ((PathToken)this.Shape.canvas.Tokens[1]).Code == 330)
                {
                    calloutWidth = width * 14294f / 21600f;
                    headInset = height * Convert.ToSingle(((PathToken)this.Shape.canvas.Tokens[0]).Value) / 21600f;
                    headStart = width * 18106f / 21600f;
                    shaftInset = height * Convert.ToSingle(((PathToken)this.Shape.canvas.Tokens[1]).Value) / 21600f;
                }
                else if (((PathToken)this.Shape.canvas.Tokens[0]).Code == 329 && ((PathToken)this.Shape.canvas.Tokens[1]).Code == 330)
                {
                    calloutWidth = width * 14294f / 21600f;
                    headInset = height * 5233f / 21600f;
                    headStart = width - width * Convert.ToSingle(((PathToken)this.Shape.canvas.Tokens[0]).Value) / 21600f;
                    shaftInset = height * Convert.ToSingle(((PathToken)this.Shape.canvas.Tokens[1]).Value) / 21600f;
                }
                break;
            case 3:
                if (((PathToken)this.Shape.canvas.Tokens[0]).Code == 327 && ((PathToken)this.Shape.canvas.Tokens[1]).Code == 328 && ((PathToken)this.Shape.canvas.Tokens[2]).Code == 329)
                {
                    calloutWidth = width - width * (Convert.ToSingle(((PathToken)this.Shape.canvas.Tokens[0]).Value) / 21600f);
                    headInset = height * Convert.ToSingle(((PathToken)this.Shape.canvas.Tokens[1]).Value) / 21600f;
                    headStart = width - width * Convert.ToSingle(((PathToken)this.Shape.canvas.Tokens[2]).Value) / 21600f;
                    shaftInset = height * 7905f / 21600f;
                }
                else if (((PathToken)this.Shape.canvas.Tokens[0]).Code == 327 && ((PathToken)this.Shape.canvas.Tokens[1]).Code == 328 && ((PathToken)this.Shape.canvas.Tokens[2]).Code == 330)
                {
                    calloutWidth = width - width * (Convert.ToSingle(((PathToken)this.Shape.canvas.Tokens[0]).Value) / 21600f);
                    headInset = height * Convert.ToSingle(((PathToken)this.Shape.canvas.Tokens[1]).Value) / 21600f;
                    headStart = width * 18106f / 21600f;
                    shaftInset = height * Convert.ToSingle(((PathToken)this.Shape.canvas.Tokens[2]).Value) / 21600f;
                }
                else if (((PathToken)this.Shape.canvas.Tokens[0]).Code == 327 && ((PathToken)this.Shape.canvas.Tokens[1]).Code == 329 && ((PathToken)this.Shape.canvas.Tokens[2]).Code == 330)
                {
                    calloutWidth = width - width * (Convert.ToSingle(((PathToken)this.Shape.canvas.Tokens[0]).Value) / 21600f);
                    headInset = height * 5233f / 21600f;
                    headStart = width - width * Convert.ToSingle(((PathToken)this.Shape.canvas.Tokens[1]).Value) / 21600f;
                    shaftInset = height * Convert.ToSingle(((PathToken)this.Shape.canvas.Tokens[2]).Value) / 21600f;
                }
                else if (((PathToken)this.Shape.canvas.Tokens[0]).Code == 328 && ((PathToken)this.Shape.canvas.Tokens[1]).Code == 329 && ((PathToken)this.Shape.canvas.Tokens[2]).Code == 330)
                {
                    calloutWidth = width * 14294f / 21600f;
                    headInset = height * Convert.ToSingle(((PathToken)this.Shape.canvas.Tokens[0]).Value) / 21600f;
                    headStart = width - width * Convert.ToSingle(((PathToken)this.Shape.canvas.Tokens[1]).Value) / 21600f;
                    shaftInset = height * Convert.ToSingle(((PathToken)this.Shape.canvas.Tokens[2]).Value) / 21600f;
                }
                break;
            // Four tokens are read by position without checking their codes: block, head inset,
            // head start and shaft inset, in that order.
            case 4:
                calloutWidth = width - width * (Convert.ToSingle(((PathToken)this.Shape.canvas.Tokens[0]).Value) / 21600f);
                headInset = height * Convert.ToSingle(((PathToken)this.Shape.canvas.Tokens[1]).Value) / 21600f;
                headStart = width - width * Convert.ToSingle(((PathToken)this.Shape.canvas.Tokens[2]).Value) / 21600f;
                shaftInset = height * Convert.ToSingle(((PathToken)this.Shape.canvas.Tokens[3]).Value) / 21600f;
                break;
            // With no tokens or more than four, the default ratios apply. For a 216 by 216 shape
            // they give calloutWidth 142.94, headInset 52.33, headStart 181.06 and shaftInset
            // 79.05.
            default:
                calloutWidth = width * 14294f / 21600f;
                headInset = height * 5233f / 21600f;
                headStart = width * 18106f / 21600f;
                shaftInset = height * 7905f / 21600f;
                break;
        }
        // These derived values lead back to the insets: headBase equals headStart, headTop equals
        // headInset and shaftTop equals shaftInset. With the defaults at 216 by 216, shaftHeight
        // is 216 - 158.1 = 57.9, halfHeadHeight is 55.67 and headLength is 34.94.
        shaftHeight = height - 2f * shaftInset;
        halfHeadHeight = height / 2f - headInset;
        headLength = width - headStart;
        calloutRight = calloutWidth;
        calloutEdge = calloutRight;
        headBase = width - headLength;
        headTop = height / 2f - halfHeadHeight;
        shaftTop = height / 2f - shaftHeight / 2f;
        graphicsPath = new GraphicsPath();
        points = new PointF[11];
        // Levels other than 1 to 4 return the new path with no figure added.
        orientation = this.Shape.level;
        switch (orientation)
        {
            case 1:
            case 2:
                // Levels 1 and 2 place the block on the right, calloutEdge wide from the right
                // edge, with the tip at the left edge's midpoint and the head base headLength from
                // the left. The points run from the block's top-left corner around its right side,
                // then along the shaft's lower edge, the head and the shaft's upper edge.
                points[0] = new PointF(left + width - calloutEdge, top);
                points[1] = new PointF(left + width, top);
                points[2] = new PointF(left + width, top + height);
                points[3] = new PointF(left + width - calloutEdge, top + height);
                points[4] = new PointF(left + width - calloutEdge, top + height - shaftTop);
                points[5] = new PointF(left + headLength, top + height - shaftTop);
                points[6] = new PointF(left + headLength, top + height - headTop);
                points[7] = new PointF(left, top + height / 2f);
                points[8] = new PointF(left + headLength, top + headTop);
                points[9] = new PointF(left + headLength, top + shaftTop);
                points[10] = new PointF(left + width - calloutEdge, top + shaftTop);
                // AddPolygon closes the figure, so the eleven points do not repeat the start
                // point.
                graphicsPath.AddPolygon(points);
                return graphicsPath;
            case 3:
            case 4:
                // Levels 3 and 4 mirror this: the block starts at the left edge and is calloutEdge
                // wide, the shaft runs to headBase, and the tip sits at the right edge's midpoint.
                // With the defaults at 216 by 216 and a zero origin, the shaft spans y 79.05 to
                // 136.95, the head base is at x 181.06 spanning y 52.33 to 163.67, and the tip is
                // at (216, 108).
                points[0] = new PointF(left, top);
                points[1] = new PointF(left + calloutEdge, top);
                points[2] = new PointF(left + calloutEdge, top + shaftTop);
                points[3] = new PointF(left + headBase, top + shaftTop);
                points[4] = new PointF(left + headBase, top + headTop);
                points[5] = new PointF(left + width, top + height / 2f);
                points[6] = new PointF(left + headBase, top + height - headTop);
                points[7] = new PointF(left + headBase, top + height - shaftTop);
                points[8] = new PointF(left + calloutEdge, top + height - shaftTop);
                points[9] = new PointF(left + calloutEdge, top + height);
                points[10] = new PointF(left, top + height);
                graphicsPath.AddPolygon(points);
                return graphicsPath;
            default:
                return graphicsPath;
        }
    }
}
