/*
 * Builds the outline of an L-shaped bar whose upright arm ends in an arrowhead, as one closed
 * nine-point polygon fitted to the given bounds. Up to three values from Shape.aorn.ktl become
 * lengths scaled by the shorter side of the bounds. Shape.aora then picks one of four mirrored
 * placements of the same outline.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class BeveledFrameShape : ShapeRenderer7
{
    internal BeveledFrameShape(Canvas canvas, float left, float top, ShapeStyle5 shape) : base(canvas, left, top, shape) { }

    internal override GraphicsPath CreateBasePath(RectangleF bounds)
    {
        GraphicsPath path = new GraphicsPath();
        float x = bounds.X;
        float y = bounds.Y;
        float width = bounds.Width;
        float height = bounds.Height;
        float thickness = 0f;
        float headWidth = 0f;
        float headLength = 0f;
        // All three lengths scale by the shorter side, with ktl values in units of 1/100000: for
        // 200×100 bounds, ktl[0] = 25000 gives a thickness of 100 × 0.25 = 25.
        float minSide = Math.Min(width, height);
        if (Shape.aorn != null && Shape.aorn.ktl.Count > 0)
        {
            thickness = minSide * (Convert.ToSingle(Shape.aorn.ktl[0]) / 100000f);
            // When ktl holds only one value, head width and head length fall back to 25000. That
            // is the same quarter of the shorter side used when there are no values at all.
            headWidth = minSide * (Shape.aorn.ktl.Count > 1 ? Convert.ToSingle(Shape.aorn.ktl[1]) : 25000f) / 100000f;
            headLength = minSide * (Shape.aorn.ktl.Count > 2 ? Convert.ToSingle(Shape.aorn.ktl[2]) : 25000f) / 100000f;
        }
        else
        {
            thickness = minSide * 0.25f;
            headWidth = minSide * 0.25f;
            headLength = minSide * 0.25f;
        }
        // This is the gap from the outer edge to the outer side of the upright arm, and it centres
        // the arm under the arrowhead tip. With the defaults on 200×100 bounds, offset is 25 −
        // 12.5 = 12.5. The tip then sits at x + 175 and the arm spans x + 162.5 to x + 187.5.
        float offset = headWidth - thickness / 2f;
        PointF[] points = new PointF[9];
        switch (Shape.aora)
        {
            // Arrowhead at the top right pointing up, with the flat arm along the bottom reaching
            // the left edge. Points run tip, outer arm side, bottom arm, then inner arm side back
            // up to the head base.
            case 1:
                {
                    points[0] = new PointF(x + (width - 2f * headWidth), y + headLength);
                    points[1] = new PointF(x + (width - headWidth), y);
                    points[2] = new PointF(x + width, y + headLength);
                    points[3] = new PointF(x + (width - offset), y + headLength);
                    points[4] = new PointF(x + (width - offset), y + height);
                    points[5] = new PointF(x, y + height);
                    points[6] = new PointF(x, y + (height - thickness));
                    points[7] = new PointF(x + (width - thickness - offset), y + (height - thickness));
                    points[8] = new PointF(x + (width - thickness - offset), y + headLength);
                    break;
                }
            // Flipped top to bottom: the arrowhead is at the bottom right pointing down, and the
            // arm runs along the top.
            case 2:
                {
                    points[0] = new PointF(x + (width - 2f * headWidth), y + height - headLength);
                    points[1] = new PointF(x + (width - headWidth), y + height);
                    points[2] = new PointF(x + width, y + height - headLength);
                    points[3] = new PointF(x + (width - offset), y + height - headLength);
                    points[4] = new PointF(x + (width - offset), y);
                    points[5] = new PointF(x, y);
                    points[6] = new PointF(x, y + thickness);
                    points[7] = new PointF(x + (width - thickness - offset), y + thickness);
                    points[8] = new PointF(x + (width - thickness - offset), y + height - headLength);
                    break;
                }
            // Case 2 mirrored left to right: the arrowhead is at the bottom left and the arm runs
            // along the top to the right edge.
            case 3:
                {
                    points[0] = new PointF(x + 2f * headWidth, y + height - headLength);
                    points[1] = new PointF(x + headWidth, y + height);
                    points[2] = new PointF(x, y + height - headLength);
                    points[3] = new PointF(x + offset, y + height - headLength);
                    points[4] = new PointF(x + offset, y);
                    points[5] = new PointF(x + width, y);
                    points[6] = new PointF(x + width, y + thickness);
                    points[7] = new PointF(x + thickness + offset, y + thickness);
                    points[8] = new PointF(x + thickness + offset, y + height - headLength);
                    break;
                }
            // Arrowhead at the top left pointing up, with the arm along the bottom reaching the
            // right edge.
            case 4:
                {
                    points[0] = new PointF(x + 2f * headWidth, y + headLength);
                    points[1] = new PointF(x + headWidth, y);
                    points[2] = new PointF(x, y + headLength);
                    points[3] = new PointF(x + offset, y + headLength);
                    points[4] = new PointF(x + offset, y + height);
                    points[5] = new PointF(x + width, y + height);
                    points[6] = new PointF(x + width, y + height - thickness);
                    points[7] = new PointF(x + thickness + offset, y + height - thickness);
                    points[8] = new PointF(x + thickness + offset, y + headLength);
                    break;
                }
        }
        // Any aora value other than 1 to 4 leaves all nine points at (0, 0).
        path.AddPolygon(points);
        return path;
    }
}
