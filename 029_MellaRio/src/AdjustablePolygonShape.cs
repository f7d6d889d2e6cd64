/*
 * Builds a closed 11-point polygon shaped like a rectangle joined to an arrow that points down or
 * up, sized to the shape's bounds. Up to four adjustment tokens from the canvas override the
 * default proportions, and each token picks its target by code. Lengths are read on a 0–21600
 * scale of the shape's width or height. The shape's level chooses the arrow's direction, and the
 * result is returned as a new GraphicsPath.
 */
using System;
using System.Drawing;

/// <summary>
/// 表示竖直方向的箭头标注
/// </summary>
class AdjustablePolygonShape : ShapeRenderer4
{
    /// <summary>
    /// 初始化 AdjustablePolygonShape 类的新实例。
    /// </summary>
    internal AdjustablePolygonShape(Canvas document, float left, float top,
        Shape bounds)
        : base(document, left, top, bounds)
    {
    }

    /// <summary>
    /// 根据调整值和形状属性获得路径
    /// </summary>
    internal override System.Drawing.Drawing2D.GraphicsPath
        CreatePath(System.Drawing.RectangleF r)
    {
        // The polygon is placed at StartX/StartY, while its size comes from the shape's bounds
        // rectangle, not from the r argument.
        float x = this.StartX, y = this.StartY;
        System.Drawing.RectangleF rect = this.Shape.getBoundsRect();
        float w = rect.Width;
        System.Drawing.RectangleF rect1 = this.Shape.getBoundsRect();
        float h = rect1.Height;
        // Only t, rx, ry and rw are chosen from adjustments. Every other offset is derived from
        // them after the branches.
        float t = 0.0F, rx = 0.0F, ry = 0.0F, rw = 0.0F, dx1 = 0.0F, dx2 = 0.0F, dy1 = 0.0F, dy3 = 0.0F;
        float dx4 = 0.0F, dx5 = 0.0F, dy4 = 0.0F, dy5 = 0.0F;
        // Code 327 sets t and code 329 sets ry, both as fractions of h. Code 328 sets rx and code
        // 330 sets rw, both as fractions of w. For example, a 327 value of 10800 with h = 200
        // gives t = 100.
        var adjusts = this.Shape.canvas.adjustValues;
        int adjustCount = adjusts.Count;
        // With one token, only its own length is overridden and the other three keep their
        // defaults.
        if (adjustCount == 1)
        {
            if (((PathToken)adjusts[0]).Code == 327)
            {
                t = h * (Convert.ToSingle(((PathToken)adjusts[0]).Value) / 21600);
                rx = w * 5233 / 21600;
                ry = h * 18106 / 21600;
                rw = w * 7905 / 21600;
            }
            else if (((PathToken)adjusts[0]).Code == 328)
            {
                t = h * 14294 / 21600;
                rx = w * Convert.ToSingle(((PathToken)adjusts[0]).Value) / 21600;
                ry = h * 18106 / 21600;
                rw = w * 7905 / 21600;
            }
            else if (((PathToken)adjusts[0]).Code == 329)
            {
                t = h * 14294 / 21600;
                rx = w * 5233 / 21600;
                ry = h * Convert.ToSingle(((PathToken)adjusts[0]).Value) / 21600;
                rw = w * 7905 / 21600;
            }
            else if (((PathToken)adjusts[0]).Code == 330)
            {
                t = h * 14294 / 21600;
                rx = w * 5233 / 21600;
                ry = h * 18106 / 21600;
                rw = w * Convert.ToSingle(((PathToken)adjusts[0]).Value) / 21600;
            }
        }
        else if (adjustCount == 2)
        {
            // With two tokens, their codes must appear in ascending order as one of the listed
            // pairs. Any other pair leaves all four lengths at 0.
            if (((PathToken)adjusts[0]).Code == 327 && ((PathToken)adjusts[1]).Code == 328)
            {
                t = h * (Convert.ToSingle(((PathToken)adjusts[0]).Value) / 21600);
                rx = w * Convert.ToSingle(((PathToken)adjusts[1]).Value) / 21600;
                ry = h * 18106 / 21600;
                rw = w * 7905 / 21600;
            }
            else if (((PathToken)adjusts[0]).Code == 327 && ((PathToken)adjusts[1]).Code == 329)
            {
                t = h * (Convert.ToSingle(((PathToken)adjusts[0]).Value) / 21600);
                rx = w * 5233 / 21600;
                ry = h * Convert.ToSingle(((PathToken)adjusts[1]).Value) / 21600;
                rw = w * 7905 / 21600;
            }
            else if (((PathToken)adjusts[0]).Code == 327 && ((PathToken)adjusts[1]).Code == 330)
            {
                t = h * (Convert.ToSingle(((PathToken)adjusts[0]).Value) / 21600);
                rx = w * 5233 / 21600;
                ry = h * 18106 / 21600;
                rw = w * Convert.ToSingle(((PathToken)adjusts[1]).Value) / 21600;
            }
            else if (((PathToken)adjusts[0]).Code == 328 && ((PathToken)adjusts[1]).Code == 329)
            {
                t = h * 14294 / 21600;
                rx = w * Convert.ToSingle(((PathToken)adjusts[0]).Value) / 21600;
                ry = h * Convert.ToSingle(((PathToken)adjusts[1]).Value) / 21600;
                rw = w * 7905 / 21600;
            }
            else if (((PathToken)adjusts[0]).Code == 328 && ((PathToken)adjusts[1]).Code == 330)
            {
                t = h * 14294 / 21600;
                rx = w * Convert.ToSingle(((PathToken)adjusts[0]).Value) / 21600;
                ry = h * 18106 / 21600;
                rw = w * Convert.ToSingle(((PathToken)adjusts[1]).Value) / 21600;
            }
            else if (((PathToken)adjusts[0]).Code == 329 && ((PathToken)adjusts[1]).Code == 330)
            {
                t = h * 14294 / 21600;
                rx = w * 5233 / 21600;
                ry = h * Convert.ToSingle(((PathToken)adjusts[0]).Value) / 21600;
                rw = w * Convert.ToSingle(((PathToken)adjusts[1]).Value) / 21600;
            }
        }
        else if (adjustCount == 3)
        {
            // With three tokens, the codes must again be ascending, and an unlisted combination
            // leaves all four lengths at 0.
            if (((PathToken)adjusts[0]).Code == 327 && ((PathToken)adjusts[1]).Code == 328
                && ((PathToken)adjusts[2]).Code == 329)
            {
                t = h * (Convert.ToSingle(((PathToken)adjusts[0]).Value) / 21600);
                rx = w * Convert.ToSingle(((PathToken)adjusts[1]).Value) / 21600;
                ry = h * Convert.ToSingle(((PathToken)adjusts[2]).Value) / 21600;
                rw = w * 7905 / 21600;
            }
            else if (((PathToken)adjusts[0]).Code == 327 && ((PathToken)adjusts[1]).Code == 328
                && ((PathToken)adjusts[2]).Code == 330)
            {
                t = h * (Convert.ToSingle(((PathToken)adjusts[0]).Value) / 21600);
                rx = w * Convert.ToSingle(((PathToken)adjusts[1]).Value) / 21600;
                ry = h * 18106 / 21600;
                rw = w * Convert.ToSingle(((PathToken)adjusts[2]).Value) / 21600;
            }
            else if (((PathToken)adjusts[0]).Code == 327 && ((PathToken)adjusts[1]).Code == 329
                && ((PathToken)adjusts[2]).Code == 330)
            {
                t = h * (Convert.ToSingle(((PathToken)adjusts[0]).Value) / 21600);
                rx = w * 5233 / 21600;
                ry = h * Convert.ToSingle(((PathToken)adjusts[1]).Value) / 21600;
                rw = w * Convert.ToSingle(((PathToken)adjusts[2]).Value) / 21600;
            }
            else if (((PathToken)adjusts[0]).Code == 328 && ((PathToken)adjusts[1]).Code == 329
                && ((PathToken)adjusts[2]).Code == 330)
            {
                t = h * 14294 / 21600;
                rx = w * Convert.ToSingle(((PathToken)adjusts[0]).Value) / 21600;
                ry = h * Convert.ToSingle(((PathToken)adjusts[1]).Value) / 21600;
                rw = w * Convert.ToSingle(((PathToken)adjusts[2]).Value) / 21600;
            }
        }
        else if (adjustCount == 4)
        {
            // With four tokens, values are taken by position and their codes are not checked.
            t = h * (Convert.ToSingle(((PathToken)adjusts[0]).Value) / 21600);
            rx = w * Convert.ToSingle(((PathToken)adjusts[1]).Value) / 21600;
            ry = h * Convert.ToSingle(((PathToken)adjusts[2]).Value) / 21600;
            rw = w * Convert.ToSingle(((PathToken)adjusts[3]).Value) / 21600;
        }
        else
        {
            // With no tokens, or more than four, the default proportions are used.
            t = h * 14294 / 21600;
            rx = w * 5233 / 21600;
            ry = h * 18106 / 21600;
            rw = w * 7905 / 21600;
        }
        // The derived values simplify: dx4 = rx, dx5 = rw, dy5 = ry and dy4 = t. So rw is the
        // inset of the narrow stem from each side, and rx is the inset of the wider head base.
        dx1 = w - 2 * rw;
        dx2 = w / 2 - rx;
        dy1 = h - ry;
        dy3 = t;
        dy4 = t;
        // dy5 = h - (h - ry) = ry, the height where the head begins in the downward case.
        dy5 = h - dy1;
        dx4 = w / 2 - dx2;
        // dx5 = w/2 - (w - 2·rw)/2 = rw.
        dx5 = w / 2 - dx1 / 2;
        System.Drawing.PointF[] p = new PointF[11];
        System.Drawing.Drawing2D.GraphicsPath p1 = new System.Drawing.Drawing2D.GraphicsPath();
        int direction = this.Shape.level;
        // Levels 1 and 4 put the rectangle at the top and the tip at bottom centre. With w = h =
        // 21600 and the defaults, the points run (0,0), (0,14294), (7905,14294), (7905,18106),
        // (5233,18106), (10800,21600), then mirror back up to (21600,0).
        if (direction == 1 || direction == 4)
        {
            p[0] = new PointF(x, y);
            p[1] = new PointF(x, y + dy4);
            p[2] = new PointF(x + dx5, y + dy4);
            p[3] = new PointF(x + dx5, y + dy5);
            p[4] = new PointF(x + dx4, y + dy5);
            // Tip of the arrow, at the horizontal centre of the bottom edge.
            p[5] = new PointF(x + w / 2, y + h);
            p[6] = new PointF(x + w - dx4, y + dy5);
            p[7] = new PointF(x + w - dx5, y + dy5);
            p[8] = new PointF(x + w - dx5, y + dy4);
            p[9] = new PointF(x + w, y + dy4);
            p[10] = new PointF(x + w, y);
        }
        else if (direction == 2 || direction == 3)
        {
            // Levels 2 and 3 mirror this vertically. The rectangle sits along the bottom from y +
            // h - t down to y + h, and the tip is at top centre.
            p[0] = new PointF(x, y + h - dy4);
            p[1] = new PointF(x + dx5, y + h - dy4);
            // dy1 = h - ry, so the head's base lies ry above the bottom edge.
            p[2] = new PointF(x + dx5, y + dy1);
            p[3] = new PointF(x + dx4, y + dy1);
            p[4] = new PointF(x + w / 2, y);
            p[5] = new PointF(x + w - dx4, y + dy1);
            p[6] = new PointF(x + w - dx5, y + dy1);
            p[7] = new PointF(x + w - dx5, y + h - dy4);
            p[8] = new PointF(x + w, y + h - dy4);
            p[9] = new PointF(x + w, y + h);
            p[10] = new PointF(x, y + h);
        }
        // AddPolygon closes the figure from p[10] back to p[0].
        p1.AddPolygon(p);
        // A new GraphicsPath is created on every call and handed to the caller.
        return p1;
    }
}
