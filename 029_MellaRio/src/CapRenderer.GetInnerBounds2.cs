/*
 * Computes bounding rectangles for a shape whose control points may extend beyond its base box.
 * Each method takes its points either from aorn.ktl, as values in units of 1/100000, or from fixed
 * default fractions when aorn is null. It scales each x by aosb() and each y by aosd(), then
 * measures how far the points fall below zero or above those sizes. That overshoot is added to the
 * rectangle's width and height, which stay anchored at aosf(), aosg(), and the result is inflated
 * by half of aosk().aihs() on every side. The methods share no state and can be called in any
 * order.
 */
using System;
using System.Drawing;

internal partial struct CapRenderer
{
    /// <summary>
    /// Uses three points, each stored in ktl as a (y, x) pair at an even and the following odd
    /// index. The points come from pairs at indices 4–5, 0–1 and 2–3, so ktl must hold at least six
    /// entries.
    /// </summary>
    internal static RectangleF GetInnerBounds2(ShapeStyle5 A_0)
    {
        float x1;
        float y1;
        float x2;
        float y2;
        float x3;
        float y3;
        if (A_0.aorn != null)
        {
            // Dividing by 100000 turns the stored value into a fraction of the size: ktl[5] =
            // -46667 gives -0.46667 × aosb(), the same as the default x1.
            x1 = Convert.ToSingle(A_0.aorn.ktl[5]) / 100000f * A_0.aosb();
            y1 = Convert.ToSingle(A_0.aorn.ktl[4]) / 100000f * A_0.aosd();
            x2 = Convert.ToSingle(A_0.aorn.ktl[1]) / 100000f * A_0.aosb();
            y2 = Convert.ToSingle(A_0.aorn.ktl[0]) / 100000f * A_0.aosd();
            x3 = Convert.ToSingle(A_0.aorn.ktl[3]) / 100000f * A_0.aosb();
            y3 = Convert.ToSingle(A_0.aorn.ktl[2]) / 100000f * A_0.aosd();
        }
        else
        {
            // Traced with aosb() = 120 and aosd() = 80, the default points are (-56.0004, 90),
            // (-9.9996, 15) and (-20.0004, 15).
            x1 = -0.46667f * A_0.aosb();
            y1 = 1.125f * A_0.aosd();
            x2 = -0.08333f * A_0.aosb();
            y2 = 0.1875f * A_0.aosd();
            x3 = -0.16667f * A_0.aosb();
            y3 = 0.1875f * A_0.aosd();
        }

        float extraWidth = 0f;
        float minX = x1 > x2 ? x2 : x1;
        minX = x3 > minX ? minX : x3;
        float maxX = x1 < x2 ? x2 : x1;
        maxX = x3 < maxX ? maxX : x3;
        // In the trace, minX is -56.0004, so extraWidth becomes 56.0004; maxX of -9.9996 is not
        // above 120, so nothing more is added.
        if (minX < 0f)
        {
            // Overshoot on the negative side is added to the width only; the left edge still sits
            // at aosf().
            extraWidth += -minX;
        }
        // The comparisons are strict, so a point lying exactly on 0 or on aosb() adds nothing.
        if (maxX > A_0.aosb())
        {
            extraWidth += maxX - A_0.aosb();
        }

        float extraHeight = 0f;
        float minY = y1 > y2 ? y2 : y1;
        minY = y3 > minY ? minY : y3;
        float maxY = y1 < y2 ? y2 : y1;
        maxY = y3 < maxY ? maxY : y3;
        if (minY < 0f)
        {
            extraHeight += -minY;
        }
        // In the trace, maxY of 90 exceeds 80 by 10, giving a size of 176.0004 × 90.
        if (maxY > A_0.aosd())
        {
            extraHeight += maxY - A_0.aosd();
        }

        RectangleF rectangleF = new RectangleF(A_0.aosf(), A_0.aosg(), A_0.aosb() + extraWidth, A_0.aosd() + extraHeight);
        // Inflate moves each edge outward by half of aihs(), so the width and height each grow by
        // the full aihs(). With aihs() = 4, the trace ends as 180.0004 × 94, with the origin
        // shifted by -2, -2.
        rectangleF.Inflate(A_0.aosk().aihs() / 2f, A_0.aosk().aihs() / 2f);
        return rectangleF;
    }

    /// <summary>
    /// Reads four points from ktl pairs 0–1 through 6–7, so ktl must hold at least eight entries.
    /// </summary>
    internal static RectangleF GetOuterBounds(ShapeStyle5 A_0)
    {
        float x1;
        float y1;
        float x2;
        float y2;
        float x3;
        float y3;
        float x4;
        float y4;
        if (A_0.aorn != null)
        {
            x1 = Convert.ToSingle(A_0.aorn.ktl[1]) / 100000f * A_0.aosb();
            y1 = Convert.ToSingle(A_0.aorn.ktl[0]) / 100000f * A_0.aosd();
            x2 = Convert.ToSingle(A_0.aorn.ktl[3]) / 100000f * A_0.aosb();
            y2 = Convert.ToSingle(A_0.aorn.ktl[2]) / 100000f * A_0.aosd();
            x3 = Convert.ToSingle(A_0.aorn.ktl[5]) / 100000f * A_0.aosb();
            y3 = Convert.ToSingle(A_0.aorn.ktl[4]) / 100000f * A_0.aosd();
            x4 = Convert.ToSingle(A_0.aorn.ktl[7]) / 100000f * A_0.aosb();
            y4 = Convert.ToSingle(A_0.aorn.ktl[6]) / 100000f * A_0.aosd();
        }
        else
        {
            x1 = -0.08333f * A_0.aosb();
            y1 = 0.1875f * A_0.aosd();
            x2 = -0.16667f * A_0.aosb();
            y2 = 0.1875f * A_0.aosd();
            x3 = -0.16667f * A_0.aosb();
            y3 = 1f * A_0.aosd();
            x4 = -0.08333f * A_0.aosb();
            // With the default points, x ranges over -0.16667 to -0.08333 of aosb(), adding
            // 0.16667 × aosb() of width. The largest y, 1.12963 × aosd(), adds 0.12963 × aosd() of
            // height.
            y4 = 1.12963f * A_0.aosd();
        }

        float extraWidth = 0f;
        float minX = x1 > x2 ? x2 : x1;
        minX = x3 > minX ? minX : x3;
        minX = x4 > minX ? minX : x4;
        float maxX = x1 < x2 ? x2 : x1;
        maxX = x3 < maxX ? maxX : x3;
        maxX = x4 < maxX ? maxX : x4;
        if (minX < 0f)
        {
            extraWidth += -minX;
        }
        if (maxX > A_0.aosb())
        {
            extraWidth += maxX - A_0.aosb();
        }

        float extraHeight = 0f;
        float minY = y1 > y2 ? y2 : y1;
        minY = y3 > minY ? minY : y3;
        minY = y4 > minY ? minY : y4;
        float maxY = y1 < y2 ? y2 : y1;
        maxY = y3 < maxY ? maxY : y3;
        maxY = y4 < maxY ? maxY : y4;
        if (minY < 0f)
        {
            extraHeight += -minY;
        }
        if (maxY > A_0.aosd())
        {
            extraHeight += maxY - A_0.aosd();
        }

        RectangleF rectangleF = new RectangleF(A_0.aosf(), A_0.aosg(), A_0.aosb() + extraWidth, A_0.aosd() + extraHeight);
        rectangleF.Inflate(A_0.aosk().aihs() / 2f, A_0.aosk().aihs() / 2f);
        return rectangleF;
    }

    /// <summary>
    /// Uses only two points, taken from the first four ktl entries.
    /// </summary>
    internal static RectangleF GetCompactBounds(ShapeStyle5 A_0)
    {
        float x1;
        float x2;
        float y1;
        float y2;
        if (A_0.aorn != null)
        {
            x1 = Convert.ToSingle(A_0.aorn.ktl[1]) / 100000f * A_0.aosb();
            x2 = Convert.ToSingle(A_0.aorn.ktl[3]) / 100000f * A_0.aosb();
            y1 = Convert.ToSingle(A_0.aorn.ktl[0]) / 100000f * A_0.aosd();
            y2 = Convert.ToSingle(A_0.aorn.ktl[2]) / 100000f * A_0.aosd();
        }
        else
        {
            x1 = -0.08333f * A_0.aosb();
            // With the defaults, x2 at -0.38333 × aosb() is the leftmost point, so extraWidth is
            // 0.38333 × aosb(). The y2 of 1.125 adds 0.125 × aosd() of height.
            x2 = -0.38333f * A_0.aosb();
            y1 = 0.1875f * A_0.aosd();
            y2 = 1.125f * A_0.aosd();
        }

        float extraWidth = 0f;
        float minX = x1 > x2 ? x2 : x1;
        float maxX = x1 < x2 ? x2 : x1;
        if (minX < 0f)
        {
            extraWidth += -minX;
        }
        if (maxX > A_0.aosb())
        {
            extraWidth += maxX - A_0.aosb();
        }

        float extraHeight = 0f;
        // The vertical range here is taken from y1 and y2.
        float minY = y1 > y2 ? y2 : y1;
        float maxY = y1 < y2 ? y2 : y1;
        if (minY < 0f)
        {
            extraHeight += -minY;
        }
        if (maxY > A_0.aosd())
        {
            extraHeight += maxY - A_0.aosd();
        }

        // When every point lies within 0..aosb() and 0..aosd(), both extras stay zero and only the
        // inflation changes the base box.
        RectangleF rectangleF = new RectangleF(A_0.aosf(), A_0.aosg(), A_0.aosb() + extraWidth, A_0.aosd() + extraHeight);
        rectangleF.Inflate(A_0.aosk().aihs() / 2f, A_0.aosk().aihs() / 2f);
        return rectangleF;
    }

    /// <summary>
    /// Reads the same ktl indices and uses the same defaults as GetInnerBounds2, so it returns the
    /// same rectangle for the same input.
    /// </summary>
    internal static RectangleF GetMarginBounds(ShapeStyle5 A_0)
    {
        float x1;
        float y1;
        float x2;
        float y2;
        float x3;
        float y3;
        if (A_0.aorn != null)
        {
            x1 = Convert.ToSingle(A_0.aorn.ktl[5]) / 100000f * A_0.aosb();
            y1 = Convert.ToSingle(A_0.aorn.ktl[4]) / 100000f * A_0.aosd();
            x2 = Convert.ToSingle(A_0.aorn.ktl[1]) / 100000f * A_0.aosb();
            y2 = Convert.ToSingle(A_0.aorn.ktl[0]) / 100000f * A_0.aosd();
            x3 = Convert.ToSingle(A_0.aorn.ktl[3]) / 100000f * A_0.aosb();
            y3 = Convert.ToSingle(A_0.aorn.ktl[2]) / 100000f * A_0.aosd();
        }
        else
        {
            x1 = -0.46667f * A_0.aosb();
            y1 = 1.125f * A_0.aosd();
            x2 = -0.08333f * A_0.aosb();
            y2 = 0.1875f * A_0.aosd();
            x3 = -0.16667f * A_0.aosb();
            y3 = 0.1875f * A_0.aosd();
        }

        float extraWidth = 0f;
        float minX = x1 > x2 ? x2 : x1;
        minX = x3 > minX ? minX : x3;
        float maxX = x1 < x2 ? x2 : x1;
        maxX = x3 < maxX ? maxX : x3;
        if (minX < 0f)
        {
            extraWidth += -minX;
        }
        if (maxX > A_0.aosb())
        {
            extraWidth += maxX - A_0.aosb();
        }

        float extraHeight = 0f;
        float minY = y1 > y2 ? y2 : y1;
        minY = y3 > minY ? minY : y3;
        float maxY = y1 < y2 ? y2 : y1;
        maxY = y3 < maxY ? maxY : y3;
        if (minY < 0f)
        {
            extraHeight += -minY;
        }
        if (maxY > A_0.aosd())
        {
            extraHeight += maxY - A_0.aosd();
        }

        // The width and height carry the overshoot from both directions, while the position
        // remains aosf(), aosg().
        RectangleF rectangleF = new RectangleF(A_0.aosf(), A_0.aosg(), A_0.aosb() + extraWidth, A_0.aosd() + extraHeight);
        rectangleF.Inflate(A_0.aosk().aihs() / 2f, A_0.aosk().aihs() / 2f);
        return rectangleF;
    }
}
