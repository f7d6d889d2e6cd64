using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct ChartLayout3
{
    private static void PaintSegments(Canvas canvas, ChartView view, ShapeElement[] shapes, IList series)
    {
        // With fewer than two series there is no pair to band between, so nothing is drawn.
        if (series.Count < 2)
        {
            return;
        }
        IList first = (IList)series[0];
        IList last = (IList)series[series.Count - 1];

        // Starts at 1 because each step joins segment d-1 to segment d.
        for (int d = 1; d < first.Count; d++)
        {
            if (view.GetLegendWidth() < 0)
            {
                // chart drawing (PDF/image): the value axis's bool GetBounds is held in no file (here its result goes unused)
#if MELLARIO_UNSETTLED_VALUE_AXIS_BOUNDS
                view.GetTitleBox().GetBounds();
#endif
                continue;
            }
            int lastIndex = series.Count - 1;
            // Every pass of this loop uses the shape at series.Count - 2, the style of the last
            // adjacent pair, whatever d is.
            ShapeElement shape = shapes[lastIndex - 1];
            TileStyle style = shape.PageSetup();
            using (Pen pen = LineStyleRenderer.CreateDashedPen(shape.CommandQueue()))
            {
                PointF[] crossings;
                // Only the first series and the last series are compared here, never the ones in
                // between.
                bool crossed = ComputeCrossings(last, first, d, out crossings);
                // the value axis's bool GetBounds choosing the crossing bands is held in no file: the overlap bands below are drawn
#if MELLARIO_UNSETTLED_VALUE_AXIS_BOUNDS
                if (view.GetTitleBox().GetBounds())
#else
                if (false)
#endif
                {
                    if (crossed)
                    {
                        IList lastSeries = (IList)series[lastIndex];
                        PointF[] quad = new PointF[4];

                        PointF[] edge = (PointF[])lastSeries[d - 1];
                        // If the lower crossing is at or below (larger Y) the last series' start
                        // point, the first series' segment anchors the quad; otherwise the last
                        // series' own segment does.
                        PointF[] source = crossings[0].Y >= edge[0].Y ? (PointF[])first[d - 1] : edge;
                        quad[0] = source[0];
                        quad[1] = source[1];
                        quad[2] = crossings[1];
                        quad[3] = crossings[0];
                        GraphicsPath path = new GraphicsPath();
                        path.AddPolygon(quad);
                        // The third argument is 0.6666667f in this loop, 0.5f in the end-cap loop
                        // and absent in the outline loop, so the passes are styled differently.
                        using (Brush brush = BrushFactory3.CreateBrush(style, GraphicsUtilities.GetPathBounds(path), 0.6666667f))
                        {
                            canvas.FillPath(brush, path);
                        }
                        canvas.DrawPath(pen, path);
                        path.Dispose();

                        edge = (PointF[])lastSeries[d];
                        source = crossings[0].Y >= edge[0].Y ? (PointF[])first[d] : edge;
                        quad[0] = source[0];
                        quad[1] = source[1];
                        quad[2] = crossings[1];
                        quad[3] = crossings[0];
                        GraphicsPath nextPath = new GraphicsPath();
                        nextPath.AddPolygon(quad);
                        using (Brush brush = BrushFactory3.CreateBrush(style, GraphicsUtilities.GetPathBounds(nextPath), 0.6666667f))
                        {
                            canvas.FillPath(brush, nextPath);
                        }
                        canvas.DrawPath(pen, nextPath);
                        nextPath.Dispose();
                    }
                }
                else if (SegmentsOverlap(last, first, d))
                {
                    IList lastSeries = (IList)series[lastIndex];
                    // SegmentsOverlap also returns true when the last series has no segment d, so
                    // this check keeps lastSeries[d] from going out of range.
                    if (lastSeries.Count > d)
                    {
                        PointF[] quad = new PointF[4];
                        PointF[] segment = (PointF[])lastSeries[d - 1];
                        quad[0] = segment[0];
                        quad[1] = segment[1];
                        segment = (PointF[])lastSeries[d];
                        quad[2] = segment[1];
                        quad[3] = segment[0];
                        GraphicsPath path = new GraphicsPath();
                        path.AddPolygon(quad);
                        using (Brush brush = BrushFactory3.CreateBrush(style, GraphicsUtilities.GetPathBounds(path), 0.6666667f))
                        {
                            canvas.FillPath(brush, path);
                        }
                        canvas.DrawPath(pen, path);
                        path.Dispose();
                    }
                }
            }
        }

        for (int i = 1; i < series.Count; i++)
        {
            ShapeElement shape = shapes[i - 1];
            TileStyle style = shape.PageSetup();
            using (Pen pen = LineStyleRenderer.CreateDashedPen(shape.CommandQueue()))
            {
                IList previous = (IList)series[i - 1];
                IList current = (IList)series[i];
                PointF[] from;
                PointF[] to;
                // Above 180 the cap joins the first segments of the two series. Otherwise it joins
                // their last segments.
                if (view.ShadowSize() > 180)
                {
                    from = (PointF[])previous[0];
                    to = (PointF[])current[0];
                }
                else
                {
                    from = (PointF[])previous[previous.Count - 1];
                    to = (PointF[])current[current.Count - 1];
                }
                GraphicsPath path = new GraphicsPath();
                PointF[] quad = new PointF[4];
                quad[0] = from[0];
                quad[1] = from[1];
                quad[2] = to[1];
                quad[3] = to[0];
                path.AddPolygon(quad);
                using (Brush brush = BrushFactory3.CreateBrush(style, GraphicsUtilities.GetPathBounds(path), 0.5f))
                {
                    canvas.FillPath(brush, path);
                }
                canvas.DrawPath(pen, path);
                path.Dispose();
            }
        }

        for (int i = 1; i < series.Count; i++)
        {
            ShapeElement shape = shapes[i - 1];
            TileStyle style = shape.PageSetup();
            using (Pen pen = LineStyleRenderer.CreateDashedPen(shape.CommandQueue()))
            {
                IList previous = (IList)series[i - 1];
                IList current = (IList)series[i];
                // The outline needs two points per segment. For example, with 3 segments it has 6
                // points: slots 0..2 go forward along the previous series and slots 5..3 go back
                // along the current one, so the polygon closes without crossing itself.
                int count = current.Count * 2;
                PointF[] outline = new PointF[count];
                for (int j = 0; j < previous.Count; j++)
                {
                    // Segments past the end of the current series are skipped so that current[j]
                    // is never read out of range.
                    if (current.Count <= j)
                    {
                        continue;
                    }
                    PointF[] from = (PointF[])previous[j];
                    PointF[] to = (PointF[])current[j];
                    int side;
                    // Worked values: 0-90 and 360 pick point 0, 91-270 picks point 1, 271-359
                    // falls through to point 0, and anything above 360 picks point 1.
                    if (view.ShadowSize() <= 90 || view.ShadowSize() == 360)
                    {
                        side = 0;
                    }
                    else if (view.ShadowSize() <= 270 || view.ShadowSize() >= 360)
                    {
                        side = 1;
                    }
                    else
                    {
                        side = 0;
                    }
                    outline[j] = from[side];
                    // Writing this index from the end reverses the current series. For example,
                    // with count 6, j = 0 writes slot 5.
                    outline[count - j - 1] = to[side];
                }
                GraphicsPath path = new GraphicsPath();
                path.AddPolygon(outline);
                using (Brush brush = BrushFactory3.CreateBrush(style, GraphicsUtilities.GetPathBounds(path)))
                {
                    canvas.FillPath(brush, path);
                }
                canvas.DrawPath(pen, path);
                path.Dispose();
            }
        }
    }

    /// <summary>
    /// Returns true when A_0 has no segment at A_2. Otherwise it returns true only when A_0's start
    /// points have a smaller Y than A_1's at both A_2-1 and A_2.
    /// </summary>
    private static bool SegmentsOverlap(IList A_0, IList A_1, int A_2)
    {
        if (A_0.Count <= A_2)
        {
            return true;
        }
        PointF a = ((PointF[])A_0[A_2 - 1])[0];
        PointF b = ((PointF[])A_0[A_2])[0];
        PointF c = ((PointF[])A_1[A_2 - 1])[0];
        PointF d = ((PointF[])A_1[A_2])[0];
        return a.Y < c.Y && b.Y < d.Y;
    }

    private static bool ComputeCrossings(IList A_0, IList A_1, int A_2, out PointF[] A_3)
    {
        A_3 = new PointF[2];
        // If A_0 is too short, the result is false and both crossings stay at the default point.
        if (A_0.Count <= A_2)
        {
            return false;
        }
        PointF a = ((PointF[])A_0[A_2 - 1])[0];
        PointF b = ((PointF[])A_0[A_2])[0];
        PointF c = ((PointF[])A_1[A_2 - 1])[0];
        PointF d = ((PointF[])A_1[A_2])[0];
        PointF lower;
        PointF upper;
        bool crossed = TryIntersect(a, b, c, d, out lower);
        a = ((PointF[])A_0[A_2 - 1])[1];
        b = ((PointF[])A_0[A_2])[1];
        c = ((PointF[])A_1[A_2 - 1])[1];
        d = ((PointF[])A_1[A_2])[1];
        // The result of this second intersection is ignored. The return value reflects only the
        // crossing of the point-0 line.
        TryIntersect(a, b, c, d, out upper);
        A_3[0] = lower;
        A_3[1] = upper;
        return crossed;
    }
}

internal partial class StrokeContext : IDocumentSession
{
    private TextBoxLayout layout;
    private int index;
    private string label;
    private PatternKind startCap;
    private PatternKind secondary;
    private TextItemCollection2 items;
    internal bool isFresh;
    private bool disposed;

    internal StrokeContext(ChartView A_0, object A_1, AreaKind A_2)
    {
        // Stays true until SetIndex is first called.
        isFresh = true;
        layout = new TextBoxLayout(A_0, A_1, A_2);
        index = 0;
        label = "";
        // The text flow and the format settings are both set to left alignment, so a new label
        // starts left-aligned in both.
        layout.GetTextFlow().SetMode(TextAlign.Left);
        startCap = PatternKind.Solid;
        secondary = PatternKind.Solid;
        layout.FormatSettings().Kind(TextAlign.Left);
        items = new TextItemCollection2();
    }

    internal TextBoxLayout GetRenderer()
    {
        return layout;
    }

    public ITextLayout GetLayout()
    {
        return layout;
    }

    public int GetIndex()
    {
        return index;
    }

    public void SetIndex(int A_0)
    {
        index = A_0;
        isFresh = false;
    }

    public string Title()
    {
        return label;
    }

    public void SetLabel(string A_0)
    {
        label = A_0;
    }

    public PatternKind GetStartCap()
    {
        return startCap;
    }

    public void SetStartCap(PatternKind A_0)
    {
        startCap = A_0;
    }

    public PatternKind Secondary()
    {
        return secondary;
    }

    public void ApplyPrimary(PatternKind A_0)
    {
        secondary = A_0;
    }

    public ITextRunCollection Items()
    {
        return items;
    }

    internal bool HasItems()
    {
        return items.Count > 0;
    }

    /// <summary>
    /// A null label and an empty label both count as having no label.
    /// </summary>
    internal bool HasLabel()
    {
        return label != null && label.Length > 0;
    }

    ~StrokeContext()
    {
        Dispose14(false);
    }

    public void Dispose()
    {
        Dispose14(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Repeated calls do nothing after the first one. The layout is disposed only on the explicit
    /// Dispose path, because the finalizer just marks the object as disposed.
    /// </summary>
    protected virtual void Dispose14(bool A_0)
    {
        if (disposed)
        {
            return;
        }
        if (A_0 && layout != null)
        {
            layout.Dispose();
        }
        disposed = true;
    }
}
