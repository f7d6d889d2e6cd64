/// <summary>
/// Converts a glyph's contour items into an Outline of point coordinates, per-point tags and
/// per-contour end indices by walking the same items twice. The counting pass only sums
/// pointCapacity and contourCapacity. The filling pass lets AddPoint and StartContour allocate
/// arrays of those sizes on first use and then write into them. Build(glyph) runs the passes in
/// that order, and TakeResult returns the filled Outline.
/// </summary>
internal class OutlineBuilder
{
    private int pointCapacity;

    private int contourCapacity;

    private Outline outline = new Outline();

    public OutlineBuilder()
    {
    }

    public Outline TakeResult()
    {
        return outline;
    }

    public void Build(Glyph glyph)
    {
        // The counts must exist before the first write. Example: a move, a vertex, a curve and a
        // close count 1 contour and 1+1+3 = 5 points, and filling then writes those 5 points with
        // Indices[0] = 4.
        Build(glyph, true);
        Build(glyph, false);
    }

    private void Build(Glyph glyph, bool countOnly)
    {
        // Pen position. A contour opened without a preceding move starts at the previous contour's
        // last point.
        long x = 0L;
        long y = 0L;
        bool contourOpen = false;
        System.Collections.IEnumerator enumerator = glyph.Contours().Items().GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                ICloneableSink item = (ICloneableSink)enumerator.Current;

                MovablePoint move = item as MovablePoint;
                if (move != null)
                {
                    // A move adds no point, so the counting pass ignores it; filling closes any
                    // open contour.
                    contourOpen = false;
                    if (!countOnly)
                    {
                        CloseContour();
                        x = (long)move.X();
                        y = (long)move.Y();
                    }
                    continue;
                }

                Vertex vertex = item as Vertex;
                if (vertex != null)
                {
                    // The first drawing item of a contour emits the pen position as an on-curve
                    // start point, hence the extra counted point.
                    if (!contourOpen)
                    {
                        contourOpen = true;
                        if (countOnly)
                        {
                            contourCapacity++;
                            pointCapacity++;
                        }
                        else
                        {
                            StartContour();
                            AddPoint(x, y, (byte)1);
                        }
                    }
                    if (countOnly)
                    {
                        pointCapacity++;
                    }
                    else
                    {
                        x = (long)vertex.X();
                        y = (long)vertex.Y();
                        AddPoint(x, y, (byte)1);
                    }
                    continue;
                }

                AffineMatrix curve = item as AffineMatrix;
                if (curve != null)
                {
                    if (!contourOpen)
                    {
                        contourOpen = true;
                        if (countOnly)
                        {
                            contourCapacity++;
                            pointCapacity++;
                        }
                        else
                        {
                            StartContour();
                            AddPoint(x, y, (byte)1);
                        }
                    }
                    if (countOnly)
                    {
                        pointCapacity += 3;
                    }
                    else
                    {
                        x = (long)curve.M11();
                        y = (long)curve.M12();
                        AddPoint(x, y, (byte)0);
                        x = (long)curve.M21();
                        y = (long)curve.M22();
                        AddPoint(x, y, (byte)0);
                        x = (long)curve.Dx();
                        y = (long)curve.Dy();
                        AddPoint(x, y, (byte)1);
                    }
                    continue;
                }

                if (item is ClosePoint)
                {
                    contourOpen = false;
                    if (!countOnly)
                    {
                        CloseContour();
                    }
                }
            }
        }
        finally
        {
            System.IDisposable disposable = enumerator as System.IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }

        // Ends a contour left open at the end of the items; after a close item it rewrites the
        // same index.
        if (!countOnly)
        {
            CloseContour();
        }
    }

    /// <summary>
    /// SegmentCount is the running point index, and the tag is 1 for on-curve, 2 otherwise.
    /// </summary>
    public void AddPoint(long x, long y, byte onCurve)
    {
        if (outline.Points == null)
        {
            outline.Points = new ItemInfo[pointCapacity];
            outline.Tags = new char[pointCapacity];
        }
        outline.Points[(int)outline.SegmentCount] = new ItemInfo();
        outline.Points[(int)outline.SegmentCount].X = x;
        outline.Points[(int)outline.SegmentCount].Y = y;
        outline.Tags[(int)outline.SegmentCount] = (char)(onCurve != 0 ? 1 : 2);
        outline.SegmentCount++;
    }

    /// <summary>
    /// PointCount counts contours started so far.
    /// </summary>
    private void StartContour()
    {
        if (outline.Indices == null)
        {
            outline.Indices = new short[contourCapacity];
        }
        outline.PointCount++;
    }

    /// <summary>
    /// Stores the last written point's index as the current contour's end; before any contour
    /// starts it does nothing.
    /// </summary>
    private void CloseContour()
    {
        if (outline.PointCount > 0)
        {
            outline.Indices[outline.PointCount - 1] = (short)(outline.SegmentCount - 1);
        }
    }
}
