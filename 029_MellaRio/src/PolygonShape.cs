/*
 * Builds the outline of a twelve-point L-shaped arrow with a head at each end, one on its vertical
 * leg and one on its horizontal leg. Shaft width, head width and head length come from adjust
 * values scaled by the shorter side. FlipMode picks the corner where the legs meet and the
 * direction each head points, with the points written out separately for each case.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class PolygonShape : ShapeRenderer7
{
    internal PolygonShape(Canvas canvas, float rotateAngle, float defaultRotateAngle,
        ShapeStyle5 shape)
        : base(canvas, rotateAngle, defaultRotateAngle, shape)
    {
    }

    internal override GraphicsPath CreateBasePath(RectangleF rect)
    {
        float x, y, width, height;
        float shaftWidth, headWidth, headLength, minSide, shaftOffset;
        x = rect.X;
        y = rect.Y;
        width = rect.Width;
        height = rect.Height;
        shaftWidth = 0f;
        headWidth = 0f;
        headLength = 0f;
        // Scaling by the shorter side means that on a 200 by 100 box with the defaults, all three
        // sizes are 25.
        minSide = Math.Min(width, height);
        // Missing adjust values take the default. All three sizes scale by the shorter side, so
        // the arrow keeps its proportions on long thin shapes.
        if (Shape.Geometry != null && Shape.Geometry.AdjustValues.Count > 0)
        {
            shaftWidth = minSide * (Convert.ToSingle(Shape.Geometry.AdjustValues[0]) / 100000f);
            headWidth = minSide * (Shape.Geometry.AdjustValues.Count > 1 ? Convert.ToSingle(Shape.Geometry.AdjustValues[1]) : 25000f) / 100000f;
            headLength = minSide * (Shape.Geometry.AdjustValues.Count > 2 ? Convert.ToSingle(Shape.Geometry.AdjustValues[2]) : 25000f) / 100000f;
        }
        else
        {
            shaftWidth = minSide * 0.25f;
            headWidth = minSide * 0.25f;
            headLength = minSide * 0.25f;
        }

        var graphicsPath = new GraphicsPath();
        // headWidth is half of a head's full span, so each head covers 2 * headWidth across its
        // leg. shaftOffset is the gap from the head's outer edge to the shaft's outer edge. With
        // the defaults on 200 by 100, shaftOffset = 25 - 12.5 = 12.5, so case 1's right leg runs
        // from x 162.5 to 187.5, a 25-wide shaft.
        shaftOffset = headWidth - shaftWidth / 2f;
        var points = new PointF[12];
        // Any FlipMode other than 1 to 4 leaves all twelve points at (0, 0).
        switch (Shape.FlipMode)
        {
            // Case 1 traced with the defaults on a 200 by 100 box: the head tip is at (175, 0),
            // with its base from x 150 to 200 at y 25. The shaft runs down to y 87.5 and left to x
            // 25. The second head has its tip at (0, 75) and its base from y 50 to 100.
            case 1:
                points[0] = new PointF(x + (width - 2f * headWidth), y + headLength);
                points[1] = new PointF(x + (width - headWidth), y);
                points[2] = new PointF(x + width, y + headLength);
                points[3] = new PointF(x + (width - shaftOffset), y + headLength);
                points[4] = new PointF(x + (width - shaftOffset), y + (height - shaftOffset));
                points[5] = new PointF(x + headLength, y + (height - shaftOffset));
                points[6] = new PointF(x + headLength, y + height);
                points[7] = new PointF(x, y + (height - headWidth));
                points[8] = new PointF(x + headLength, y + (height - 2f * headWidth));
                points[9] = new PointF(x + headLength, y + (height - 2f * headWidth + shaftOffset));
                points[10] = new PointF(x + (width - 2f * headWidth + shaftOffset),
                    y + (height - 2f * headWidth + shaftOffset));
                points[11] = new PointF(x + (width - 2f * headWidth + shaftOffset), y + headLength);
                break;
            // Case 2 mirrors case 1 top to bottom: the vertical head points down at the bottom,
            // and the horizontal leg runs along the top.
            case 2:
                points[0] = new PointF(x + (width - 2f * headWidth), y + height - headLength);
                points[1] = new PointF(x + (width - headWidth), y + height);
                points[2] = new PointF(x + width, y + height - headLength);
                points[3] = new PointF(x + (width - shaftOffset), y + height - headLength);
                points[4] = new PointF(x + (width - shaftOffset), y + shaftOffset);
                points[5] = new PointF(x + headLength, y + shaftOffset);
                points[6] = new PointF(x + headLength, y);
                points[7] = new PointF(x, y + headWidth);
                points[8] = new PointF(x + headLength, y + 2f * headWidth);
                points[9] = new PointF(x + headLength, y + 2f * headWidth - shaftOffset);
                points[10] = new PointF(x + (width - 2f * headWidth + shaftOffset),
                    y + 2f * headWidth - shaftOffset);
                points[11] = new PointF(x + (width - 2f * headWidth + shaftOffset), y + height - headLength);
                break;
            // Case 3 mirrors case 2 left to right, and case 4 mirrors case 1 left to right.
            case 3:
                points[0] = new PointF(x + 2f * headWidth, y + height - headLength);
                points[1] = new PointF(x + headWidth, y + height);
                points[2] = new PointF(x, y + height - headLength);
                points[3] = new PointF(x + shaftOffset, y + height - headLength);
                points[4] = new PointF(x + shaftOffset, y + shaftOffset);
                points[5] = new PointF(x + width - headLength, y + shaftOffset);
                points[6] = new PointF(x + width - headLength, y);
                points[7] = new PointF(x + width, y + headWidth);
                points[8] = new PointF(x + width - headLength, y + 2f * headWidth);
                points[9] = new PointF(x + width - headLength, y + 2f * headWidth - shaftOffset);
                points[10] = new PointF(x + 2f * headWidth - shaftOffset, y + 2f * headWidth - shaftOffset);
                points[11] = new PointF(x + 2f * headWidth - shaftOffset, y + height - headLength);
                break;
            case 4:
                points[0] = new PointF(x + 2f * headWidth, y + headLength);
                points[1] = new PointF(x + headWidth, y);
                points[2] = new PointF(x, y + headLength);
                points[3] = new PointF(x + shaftOffset, y + headLength);
                points[4] = new PointF(x + shaftOffset, y + height - shaftOffset);
                points[5] = new PointF(x + width - headLength, y + height - shaftOffset);
                points[6] = new PointF(x + width - headLength, y + height);
                points[7] = new PointF(x + width, y + height - headWidth);
                points[8] = new PointF(x + width - headLength, y + height - 2f * headWidth);
                points[9] = new PointF(x + width - headLength, y + height - 2f * headWidth + shaftOffset);
                points[10] = new PointF(x + 2f * headWidth - shaftOffset,
                    y + height - 2f * headWidth + shaftOffset);
                points[11] = new PointF(x + 2f * headWidth - shaftOffset, y + headLength);
                break;
        }

        // AddPolygon closes the outline from point 11 back to point 0.
        graphicsPath.AddPolygon(points);
        return graphicsPath;
    }
}
