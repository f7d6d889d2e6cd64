/*
 * Builds a closed 17-point outline with one arrowhead at the middle of the top or bottom edge, a
 * stem running from it, and a crossbar at the stem's far end with arrowheads pointing left and
 * right. The stem width, head size and tip inset come from up to three adjust values, each in
 * 100000ths of the shorter bounds side, and default to a quarter of it. FlipMode 1 or 4 points the
 * single arrowhead up, and 2 or 3 points it down.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class CornerShape : ShapeRenderer3
{
    internal CornerShape(Canvas renderContext, float left, float top, LayoutItem item)
        : base(renderContext, left, top, item)
    {
    }

    internal override GraphicsPath CreatePath(RectangleF bounds)
    {
        float x = bounds.X;
        float y = bounds.Y;
        float width = bounds.Width;
        float height = bounds.Height;
        // All three sizes scale by the shorter side, so a wide, flat box keeps the arrowheads
        // within its height.
        float shortSide = Math.Min(width, height);
        float stemWidth;
        float headSize;
        float tipInset;
        // Only the first adjust value is required; a missing second or third value falls back to
        // 25000, which is a quarter of shortSide.
        if (Shape.placement != null && Shape.placement.AdjustValues.Count > 0)
        {
            stemWidth = shortSide * (Convert.ToSingle(Shape.placement.AdjustValues[0]) / 100000f);
            headSize = shortSide * (Shape.placement.AdjustValues.Count > 1 ? Convert.ToSingle(Shape.placement.AdjustValues[1]) : 25000f) / 100000f;
            tipInset = shortSide * (Shape.placement.AdjustValues.Count > 2 ? Convert.ToSingle(Shape.placement.AdjustValues[2]) : 25000f) / 100000f;
            // These tests compare the raw head value: exactly 50000 drops the tip inset and
            // exactly 0 drops the stem, while 49999 keeps both.
            if (Shape.placement.AdjustValues.Count > 1 && Convert.ToSingle(Shape.placement.AdjustValues[1]) == 50000f)
            {
                tipInset = 0f;
            }
            else if (Shape.placement.AdjustValues.Count > 1 && Convert.ToSingle(Shape.placement.AdjustValues[1]) == 0f)
            {
                stemWidth = 0f;
            }
        }
        else
        {
            // With no adjust values, each of the three sizes is a quarter of the shorter side.
            stemWidth = shortSide * 0.25f;
            headSize = shortSide * 0.25f;
            tipInset = shortSide * 0.25f;
        }

        // Worked example with defaults, width 100 and height 80: shortSide 80 gives stem, head and
        // inset 20, so headInset 30, halfStem 10, headDepth 10 and stemInset 40.
        float headInset = width / 2f - headSize;
        float inset = tipInset;
        float halfStem = stemWidth / 2f;
        float headDepth = headSize - stemWidth / 2f;
        float stemInset = width / 2f - halfStem;
        // The points follow the outline in order, and AddPolygon closes the figure from the last
        // point back to the first.
        PointF[] points = new PointF[17];
        switch (Shape.FlipMode)
        {
            case 1:
            case 4:
                // In the example the tip is at (x+50, y), the barbs are at (x+30, y+20) and (x+70,
                // y+20), and the stem runs between x+40 and x+60.
                points[0] = new PointF(x + headInset, y + inset);
                points[1] = new PointF(x + width / 2f, y);
                points[2] = new PointF(x + width - headInset, y + inset);
                points[3] = new PointF(x + width - stemInset, y + inset);
                points[4] = new PointF(x + width - stemInset, y + height - headDepth - 2f * halfStem);
                points[5] = new PointF(x + width - inset, y + height - headDepth - 2f * halfStem);
                points[6] = new PointF(x + width - inset, y + height - 2f * headDepth - 2f * halfStem);
                // The side tips sit headDepth plus halfStem above the bottom edge, at y+60 in the
                // example.
                points[7] = new PointF(x + width, y + height - headDepth - halfStem);
                points[8] = new PointF(x + width - inset, y + height);
                points[9] = new PointF(x + width - inset, y + height - headDepth);
                points[10] = new PointF(x + inset, y + height - headDepth);
                points[11] = new PointF(x + inset, y + height);
                points[12] = new PointF(x, y + height - headDepth - halfStem);
                points[13] = new PointF(x + inset, y + height - 2f * headDepth - 2f * halfStem);
                points[14] = new PointF(x + inset, y + height - headDepth - 2f * halfStem);
                points[15] = new PointF(x + stemInset, y + height - headDepth - 2f * halfStem);
                points[16] = new PointF(x + stemInset, y + inset);
                break;
            case 2:
            case 3:
                // Here the single arrowhead is at the bottom, and the crossbar heights are
                // measured down from y instead of up from the bottom edge.
                points[0] = new PointF(x + headInset, y + height - inset);
                points[1] = new PointF(x + width / 2f, y + height);
                points[2] = new PointF(x + width - headInset, y + height - inset);
                points[3] = new PointF(x + width - stemInset, y + height - inset);
                points[4] = new PointF(x + width - stemInset, y + headDepth + stemWidth);
                points[5] = new PointF(x + width - inset, y + headDepth + stemWidth);
                points[6] = new PointF(x + width - inset, y + 2f * headSize);
                points[7] = new PointF(x + width, y + headSize);
                points[8] = new PointF(x + width - inset, y);
                points[9] = new PointF(x + width - inset, y + headDepth);
                points[10] = new PointF(x + inset, y + headDepth);
                points[11] = new PointF(x + inset, y);
                points[12] = new PointF(x, y + headSize);
                points[13] = new PointF(x + inset, y + 2f * headSize);
                points[14] = new PointF(x + inset, y + 2f * headSize - headDepth);
                points[15] = new PointF(x + stemInset, y + 2f * headSize - headDepth);
                points[16] = new PointF(x + stemInset, y + height - inset);
                break;
        }

        GraphicsPath path = new GraphicsPath();
        path.AddPolygon(points);
        return path;
    }
}
