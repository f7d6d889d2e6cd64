/*
 * Builds an eleven-point outline of a rectangular box joined to a narrower shaft that ends in a
 * pointed head. Level 1 or 4 puts the box along the bottom with the head pointing up. Level 2 or 3
 * puts the box along the top with the head pointing down. Position comes from StartX and StartY,
 * while size comes from the shape's bounds rectangle rather than the bounds argument. Four sizes
 * (box, head, neck and shaft) come from the canvas adjustments scaled against 21600, or from fixed
 * defaults, and every vertex is derived from them.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class NotchedRectangleShape : ShapeRenderer4 {

internal NotchedRectangleShape(Canvas canvas, float startX, float startY, Shape shape) : base(canvas, startX, startY, shape) { }

internal override GraphicsPath CreatePath(RectangleF bounds) {
    float left = StartX;
    float top = StartY;
    RectangleF widthRect = Shape.getBoundsRect();
    float width = widthRect.Width;
    RectangleF heightRect = Shape.getBoundsRect();
    float height = heightRect.Height;
    float boxAdjust;
    float headAdjust;
    float neckAdjust;
    float shaftAdjust;
    int count = Shape.canvas.Adjustments.Count;
    // Exactly four adjustments are read by position, with no check of their codes. Zero, or more
    // than four, adjustments fall back to the defaults alone.
    if (count == 4) {
        boxAdjust = height - height * (AdjustmentValue(0) / 21600F);
        headAdjust = width * AdjustmentValue(1) / 21600F;
        neckAdjust = height - height * AdjustmentValue(2) / 21600F;
        shaftAdjust = width * AdjustmentValue(3) / 21600F;
    } else {
        boxAdjust = height * 14294F / 21600F;
        headAdjust = width * 5233F / 21600F;
        neckAdjust = height * 18106F / 21600F;
        shaftAdjust = width * 7905F / 21600F;
        // With one to three adjustments, each one replaces the single default picked by its code,
        // 327 to 330.
        if (count >= 1 && count <= 3) {
            // The adjustments must name distinct handles in ascending order; otherwise the outline collapses.
            int previousCode = 326;
            for (int index = 0; index < count; index++) {
                int code = AdjustmentCode(index);
                if (code <= previousCode || code > 330) {
                    // Zeroing here also discards any overrides already applied by earlier
                    // adjustments in this loop.
                    boxAdjust = 0F;
                    headAdjust = 0F;
                    neckAdjust = 0F;
                    shaftAdjust = 0F;
                    break;
                }
                previousCode = code;
                switch (code) {
                case 327:
                    boxAdjust = height - height * (AdjustmentValue(index) / 21600F);
                    break;
                case 328:
                    headAdjust = width * AdjustmentValue(index) / 21600F;
                    break;
                case 329:
                    neckAdjust = height - height * AdjustmentValue(index) / 21600F;
                    break;
                case 330:
                    shaftAdjust = width * AdjustmentValue(index) / 21600F;
                    break;
                }
            }
        }
    }

    // shaftInset reduces to shaftAdjust, headInset to headAdjust, and headBase to neckAdjust. For
    // example, width 216 with the default shaftAdjust of 79.05 leaves a shaft 57.9 wide, between x
    // offsets 79.05 and 136.95.
    float shaftWidth = width - 2F * shaftAdjust;
    float headHalfWidth = width / 2F - headAdjust;
    float headLength = height - neckAdjust;
    float boxSize = boxAdjust;
    float boxHeight = boxSize;
    float headBase = height - headLength;
    float headInset = width / 2F - headHalfWidth;
    float shaftInset = width / 2F - shaftWidth / 2F;
    PointF[] points = new PointF[11];
    GraphicsPath path = new GraphicsPath();
    switch (Shape.level) {
    case 1:
    case 4:
        // With the defaults and height 216, the box top sits 216 - 142.94 = 73.06 below the top
        // edge and the head base 34.94 below it, so the shaft runs between those two heights.
        points[0] = new PointF(left, top + height - boxHeight);
        points[1] = new PointF(left + shaftInset, top + height - boxHeight);
        points[2] = new PointF(left + shaftInset, top + headLength);
        points[3] = new PointF(left + headInset, top + headLength);
        points[4] = new PointF(left + width / 2F, top);
        points[5] = new PointF(left + width - headInset, top + headLength);
        points[6] = new PointF(left + width - shaftInset, top + headLength);
        points[7] = new PointF(left + width - shaftInset, top + height - boxHeight);
        points[8] = new PointF(left + width, top + height - boxHeight);
        points[9] = new PointF(left + width, top + height);
        points[10] = new PointF(left, top + height);
        break;
    case 2:
    case 3:
        points[0] = new PointF(left, top);
        points[1] = new PointF(left, top + boxHeight);
        points[2] = new PointF(left + shaftInset, top + boxHeight);
        points[3] = new PointF(left + shaftInset, top + headBase);
        points[4] = new PointF(left + headInset, top + headBase);
        points[5] = new PointF(left + width / 2F, top + height);
        points[6] = new PointF(left + width - headInset, top + headBase);
        points[7] = new PointF(left + width - shaftInset, top + headBase);
        points[8] = new PointF(left + width - shaftInset, top + boxHeight);
        points[9] = new PointF(left + width, top + boxHeight);
        points[10] = new PointF(left + width, top);
        break;
    }
    // Any other level leaves all eleven points at (0,0).
    path.AddPolygon(points);
    return path;
}

/// <summary>
/// Each adjustment must be a PathToken, or the cast throws.
/// </summary>
private float AdjustmentValue(int index) {
    return Convert.ToSingle(((PathToken)Shape.canvas.Adjustments[index]).Value);
}

private int AdjustmentCode(int index) {
    return ((PathToken)Shape.canvas.Adjustments[index]).Code;
}
}
