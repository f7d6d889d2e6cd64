/*
 * Converts a document's path segments into a point array, a flag array and a contour-end array on
 * a CurveWalker, making two passes over the same segments. The first pass only counts contours and
 * points. The second pass allocates arrays of exactly those sizes on first use and then fills
 * them. AddGlyphs runs the two passes in that order, because AddEntry and StartContour size their
 * arrays from the counts the first pass leaves behind. GetTable returns the walker being filled.
 */
using System;

internal class GlyphTableBuilder
{
    private CurveWalker outline = new CurveWalker();
    /// <summary>
    /// These hold the total points and contours found by the counting pass. They size the arrays
    /// and are never reset.
    /// </summary>
    private int pointCount;
    private int contourCount;

    public GlyphTableBuilder()
    {
    }

    public CurveWalker GetTable()
    {
        return this.outline;
    }

    public void AddGlyphs(Document3 document)
    {
        // The counting pass must run first, because the arrays are sized from pointCount and
        // contourCount when the first entry is added.
        this.CollectSegments(document, true);
        this.CollectSegments(document, false);
    }

    private void CollectSegments(Document3 document, bool countOnly)
    {
        // Pen position. It changes only in the filling pass, where it supplies the start point of
        // each new contour.
        long x = 0L;
        long y = 0L;
        bool inContour = false;
        foreach (IMatrixCloneable current in document.GetPath().GetSegments())
        {
            MutablePoint moveTo = current as MutablePoint;
            if (moveTo != null)
            {
                // A move ends the open contour and sets the pen position, but adds no point of its
                // own.
                inContour = false;
                if (!countOnly)
                {
                    this.EndContour();
                    x = (long) moveTo.X();
                    y = (long) moveTo.Y();
                }
                continue;
            }
            Vector2 lineTo = current as Vector2;
            if (lineTo != null)
            {
                // The first drawing segment after a move or a close opens a contour and emits the
                // pen position as its on-curve start point; the counting pass matches this by
                // counting one extra point. Example: move (0,0), line (10,0), line (10,10) gives
                // the points (0,0), (10,0), (10,10) and a contour end index of 2.
                if (!inContour)
                {
                    inContour = true;
                    if (countOnly)
                    {
                        this.contourCount++;
                        this.pointCount++;
                    }
                    else
                    {
                        this.StartContour();
                        this.AddEntry(x, y, 1);
                    }
                }
                if (countOnly)
                {
                    this.pointCount++;
                }
                else
                {
                    // The cast truncates each coordinate to a whole number.
                    x = (long) lineTo.X;
                    y = (long) lineTo.Y;
                    this.AddEntry(x, y, 1);
                }
                continue;
            }
            CompoundGlyph curve = current as CompoundGlyph;
            if (curve != null)
            {
                if (!inContour)
                {
                    inContour = true;
                    if (countOnly)
                    {
                        this.contourCount++;
                        this.pointCount++;
                    }
                    else
                    {
                        this.StartContour();
                        this.AddEntry(x, y, 1);
                    }
                }
                // Each curve adds three points: two off-curve control points, then an on-curve end
                // point.
                if (countOnly)
                {
                    this.pointCount += 3;
                }
                else
                {
                    x = (long) curve.GetControlX1();
                    y = (long) curve.GetControlY1();
                    this.AddEntry(x, y, 0);
                    x = (long) curve.GetControlX2();
                    y = (long) curve.GetControlY2();
                    this.AddEntry(x, y, 0);
                    x = (long) curve.GetEndX();
                    y = (long) curve.GetEndY();
                    this.AddEntry(x, y, 1);
                }
                continue;
            }
            if (current is EmptyGlyph)
            {
                // This type closes the contour, so the next drawing segment starts a new one at
                // the current pen position.
                inContour = false;
                if (!countOnly)
                {
                    this.EndContour();
                }
            }
        }
        if (!countOnly)
        {
            // Closes the last contour, which need not be followed by a move or a close.
            this.EndContour();
        }
    }

    public void AddEntry(long x, long y, byte onCurve)
    {
        if (this.outline.Points == null)
        {
            // The arrays are allocated once, with the length counted by the first pass.
            this.outline.Points = new PositionAccumulator[this.pointCount];
            this.outline.Flags = new char[this.pointCount];
        }
        this.outline.Points[this.outline.PointCount] = new PositionAccumulator();
        this.outline.Points[this.outline.PointCount].X = x;
        this.outline.Points[this.outline.PointCount].Y = y;
        // Flag 1 marks an on-curve point and flag 2 an off-curve one.
        this.outline.Flags[this.outline.PointCount] = (char) ((onCurve != 0) ? 1 : 2);
        this.outline.PointCount++;
    }

    private void StartContour()
    {
        if (this.outline.Indices == null)
        {
            this.outline.Indices = new short[this.contourCount];
        }
        // SegmentCount counts the contours opened so far and indexes the contour-end array.
        this.outline.SegmentCount++;
    }

    private void EndContour()
    {
        // Records the index of the last point added as the end of the current contour, and does
        // nothing before any contour is opened. Repeated calls with no new points write the same
        // value again.
        if (this.outline.SegmentCount > 0)
        {
            this.outline.Indices[this.outline.SegmentCount - 1] = (short) (this.outline.PointCount - 1);
        }
    }
}
