/// <summary>
/// Turns a PathShape's move, line, curve and close segments into an OutlineData of points, point
/// types and contour end indices. Build walks the segments twice: the counting pass totals
/// pointCapacity and contourCapacity, and the filling pass adds points, with the arrays allocated
/// on first use from those totals. A contour opens at the first line or curve after a move or close
/// and starts with the current pen point. A move, a close or the end of the path records the
/// contour's last point index through EndContour.
/// </summary>
class OutlineBuilder
{
    int pointCapacity, contourCapacity;

    OutlineData outline = new OutlineData();

    public OutlineBuilder()
    {
    }


    public OutlineData GetOutline()
    {
        return outline;
    }


    public void Build(PathShape shape)
    {
        // Counting must run first, because AddPoint and BeginContour size their arrays from the
        // counts when they first allocate.
        Build(shape, true);
        Build(shape, false);
    }


    private void Build(PathShape shape, bool counting)
    {
        // The pen starts at 0,0, so a line or curve before any move begins its contour at the
        // origin.
        long x = 0, y = 0;
        bool open = false;
        foreach (PathSegment segment in shape.Path().Segments())
        {
            MoveSegment move = segment as MoveSegment;
            if (move != null)
            {
                open = false;
                if (!counting)
                {
                    EndContour();
                    x = (long)move.X();
                    y = (long)move.Y();
                }
            }
            else
            {
                LineSegment line = segment as LineSegment;
                if (line != null)
                {
                    if (!open)
                    {
                        open = true;
                        // Each new contour costs one extra point for its start; for move, line,
                        // line, close the count is one contour and three points.
                        if (counting)
                        {
                            contourCapacity++;
                            pointCapacity++;
                        }
                        else
                        {
                            BeginContour();
                            AddPoint(x, y, 1);
                        }
                    }
                    if (counting)
                    {
                        pointCapacity++;
                    }
                    else
                    {
                        x = (long)line.X();
                        y = (long)line.Y();
                        AddPoint(x, y, 1);
                    }
                }
                else
                {
                    CurveSegment curve = segment as CurveSegment;
                    if (curve != null)
                    {
                        if (!open)
                        {
                            open = true;
                            if (counting)
                            {
                                contourCapacity++;
                                pointCapacity++;
                            }
                            else
                            {
                                BeginContour();
                                AddPoint(x, y, 1);
                            }
                        }
                        if (counting)
                        {
                            // A curve adds two control points and its end point, so a move
                            // followed by one curve counts four points.
                            pointCapacity += 3;
                        }
                        else
                        {
                            x = (long)curve.Control1X();
                            y = (long)curve.Control1Y();
                            AddPoint(x, y, 0);
                            x = (long)curve.Control2X();
                            y = (long)curve.Control2Y();
                            AddPoint(x, y, 0);
                            x = (long)curve.EndX();
                            y = (long)curve.EndY();
                            AddPoint(x, y, 1);
                        }
                    }
                    else if (segment is CloseSegment)
                    {
                        open = false;
                        if (!counting)
                        {
                            EndContour();
                        }
                    }
                }
            }
        }
        // Ends the last contour for a path that does not finish with a close.
        if (!counting)
        {
            EndContour();
        }
    }


    /// <summary>
    /// A nonzero kind stores type 1 and zero stores type 2; Build passes 1 for contour starts, line
    /// ends and curve ends, and 0 for control points.
    /// </summary>
    public void AddPoint(long x, long y, byte kind)
    {
        if (outline.Points == null)
        {
            outline.Points = new OutlinePoint[pointCapacity];
            outline.PointTypes = new char[pointCapacity];
        }
        outline.Points[outline.PointCount] = new OutlinePoint();
        outline.Points[outline.PointCount].X = x;
        outline.Points[outline.PointCount].Y = y;
        outline.PointTypes[outline.PointCount] = (char)(kind != 0 ? 1 : 2);
        outline.PointCount++;
    }


    private void BeginContour()
    {
        if (outline.ContourEnds == null)
        {
            outline.ContourEnds = new short[contourCapacity];
        }
        // Only the count grows here; the contour's end index is written later by EndContour.
        outline.ContourCount++;
    }


    private void EndContour()
    {
        // Skips a move that comes before any contour; otherwise it stores the last point index, so
        // the three-point example path gets ContourEnds[0] = 2.
        if (outline.ContourCount > 0)
        {
            outline.ContourEnds[outline.ContourCount - 1] = (short)(outline.PointCount - 1);
        }
    }
}
