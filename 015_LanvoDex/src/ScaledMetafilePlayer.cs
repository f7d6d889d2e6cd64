/*
 * Turns metafile drawing calls into a tree of paths, text and images collected under one root
 * group, which callers read back through PageTransformGroup, scaled to a target size. Each drawing
 * call reads the pen, brush, fill mode, page transform and clip from the render state reached
 * through hyt().prs(). It wraps the result in a group tied to the current clip region and appends
 * it to the root. Between BeginRecording and EndRecording, line and curve calls instead build
 * figures in writer. Flush moves them into currentGroup, and FillPath, StrokePath,
 * StrokeAndFillPath or SelectClipPath then commit or consume that group. hasTransform, fixed at
 * construction, picks between two families of path factories and builder methods.
 */
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

internal class ScaledMetafilePlayer : IGraphicsSurface
{
    /// <summary>
    /// Target size. PageTransformGroup divides it by the page bounds to get the scale factors.
    /// </summary>
    private SizeF pageSize;
    private MetafileImage page;
    private bool isRecording;
    /// <summary>
    /// Group that every AddElement call appends to, in call order. Reset replaces it, which drops
    /// everything collected so far.
    /// </summary>
    private ChartSeriesElement rootGroup;
    /// <summary>
    /// Builder for the figure that is open while recording, or null when none is open. EnsureWriter
    /// creates it, and Flush hands it to currentGroup and clears it.
    /// </summary>
    private PathBuilder4 writer;
    /// <summary>
    /// Path group built during recording. It is set to null once committed or turned into a clip,
    /// so the fill, stroke and clip calls return early until BeginRecording or a hasTransform Flush
    /// creates a new one.
    /// </summary>
    private PathGeometry2 currentGroup;
    /// <summary>
    /// Copied once from the configuration's IsFrozen. It decides which path factory or builder
    /// method each drawing call uses.
    /// </summary>
    private bool hasTransform;

    internal ScaledMetafilePlayer(MetafileImage page, SizeF scale, bool simulateGdi, PageRecorder externalConfiguration) : base(page, simulateGdi)
    {
        this.page = page;
        pageSize = scale;
        hasTransform = externalConfiguration.IsFrozen;
        // Must run after page is assigned, because InitializeRootGroup reads the page bounds.
        InitializeRootGroup();
    }

    /// <summary>
    /// Kept behind hyt() rather than in this class. LineTo, PolyBezier, EnsureWriter and text drawn
    /// with the update flag all read or move it.
    /// </summary>
    internal PointF CurrentPoint
    {
        get
        {
            return hyt().prr();
        }
        set
        {
            hyt().prs(value);
        }
    }

    internal ChartSeriesElement PageTransformGroup
    {
        get
        {
            // Example: a target of 200x100 and bounds of 400x50 at (10,20) give factors 0.5 and 2.
            // The prepended offset (-10,-20) moves the bounds origin to zero first, so (10,20)
            // maps to (0,0) and (410,70) maps to (200,100). Each read overwrites the matrix on the
            // same root object, so any earlier reference to it sees the new value.
            float widthFactor;
            float heightFactor;
            widthFactor = pageSize.Width / page.GetBounds().Width;
            heightFactor = pageSize.Height / page.GetBounds().Height;
            rootGroup.Data = new TransformMatrix(widthFactor, 0, 0, heightFactor, 0, 0);
            rootGroup.Effect.ahbe(-page.GetBounds().X, -page.GetBounds().Y, MatrixOrder.Prepend);
            return rootGroup;
        }
    }

    internal ChartSeriesElement ResetTransform
    {
        get
        {
            // Clears the matrix on the same shared root group. A later PageTransformGroup read
            // sets it again.
            rootGroup.Data = null;
            return rootGroup;
        }
    }

    public void Reset()
    {
        InitializeRootGroup();
    }

    private void InitializeRootGroup()
    {
        // The root's Parent gets the page bounds rectangle, the same slot that AddElement fills
        // with the current clip region.
        rootGroup = new ChartSeriesElement();
        rootGroup.Parent = PathGeometry2.FromRect2(page.GetBounds());
    }

    internal override void DrawText(PointF anchor, string text, SizeF[] advances, GdiGraphicsMode graphicsMode, float scaleX, float scaleY)
    {
        MetafileRenderState gdiContext;
        bool textIsUpdated;
        SizeF totalAdvance;
        SizeF verticalAdvance;
        TransformMatrix matrix;
        // When the alignment has the UpdateCP flag, the anchor passed in is ignored. The text
        // starts at CurrentPoint, and CurrentPoint moves on by the summed advance so the next text
        // continues after it.
        gdiContext = hyt().prs();
        textIsUpdated = (gdiContext.TextAlign & GdiTextAlign.UpdateCP) != 0;
        // Replacement comes before measuring, so any advances computed below belong to the text
        // that is actually drawn.
        text = ReplaceControlCharacters(text);
        if (advances == null)
        {
            advances = GetAdvances(text);
        }

        totalAdvance = SumAdvances(advances);
        // Adds a font-derived height to the summed advance. The result sizes the transform and the
        // background box, while the glyphs still use the per-character advances.
        verticalAdvance = AddLineHeight(totalAdvance);
        if (textIsUpdated)
        {
            anchor = CurrentPoint;
            CurrentPoint = DataUtilities.OffsetPoint(anchor, totalAdvance);
        }

        matrix = gdiContext.BuildDrawTransform(anchor, verticalAdvance, graphicsMode, scaleX, scaleY);
        // The background is appended before the text, so it comes earlier in the root group than
        // the glyphs it sits behind.
        DrawTextBackground(verticalAdvance, matrix);
        AddText(text, advances, matrix, graphicsMode, scaleX, scaleY);
    }

    private string ReplaceControlCharacters(string text)
    {
        StringBuilder processedText;
        processedText = new StringBuilder();
        // Works on the integer code values the enumerator yields, not on chars. Each control value
        // is swapped for the replacement string, and every other value is converted back to text
        // unchanged.
        foreach (int character in new TextCodeEnumerator(text))
        {
            processedText.Append(IsControlCharacter(character) ? PdfNamedAction.b("★", 9) : CodePoints.FromCodePoint(character));
        }

        return processedText.ToString();
    }

    private bool IsControlCharacter(int character)
    {
        // Two inclusive ranges, 0–31 and 128–159. For example 9 and 133 are replaced, while 32 and
        // 160 are kept.
        return character >= 128 && character <= 159 || character >= 0 && character <= 31;
    }

    private SizeF[] GetAdvances(string text)
    {
        ArrayList advances;
        advances = new ArrayList();
        // Produces one entry per code value, each with the measured width of that single character
        // and a height of 0.
        foreach (int character in new TextCodeEnumerator(text))
        {
            advances.Add(new SizeF(hyt().prs().MeasureString(CodePoints.FromCodePoint(character)).Width, 0));
        }

        return (SizeF[])advances.ToArray(typeof(SizeF));
    }

    private SizeF SumAdvances(SizeF[] advances)
    {
        SizeF totalAdvance;
        totalAdvance = new SizeF(0, 0);
        // Example: (3,0), (4,0) and (5,0) sum to (12,0). An empty array gives (0,0).
        for (int advanceIndex = 0; advanceIndex < advances.Length; advanceIndex++)
        {
            totalAdvance += advances[advanceIndex];
        }

        return totalAdvance;
    }

    private SizeF AddLineHeight(SizeF advance)
    {
        return new SizeF(advance.Width, advance.Height + hyt().prs().GetFont().wic());
    }

    private void AddText(string text, SizeF[] advances, TransformMatrix matrix, GdiGraphicsMode graphicsMode, float scaleX, float scaleY)
    {
        MetafileRenderState gdiContext;
        ChartSeriesElement paintOperation;
        gdiContext = hyt().prs();
        paintOperation = new ChartSeriesElement();
        paintOperation.Data = matrix;
        TextElement5 gdiTextOperation;
        // The text sits at the origin with an ArgbZero background. Its placement comes entirely
        // from the matrix on the wrapping group.
        gdiTextOperation = new TextElement5(gdiContext.GetFont(), gdiContext.TextColor, ArgbColor.ArgbZero, new PointF(), text, 0);
        paintOperation.hvi(gdiTextOperation);
        AddElement(paintOperation);
    }

    private void DrawTextBackground(SizeF totalAdvance, TransformMatrix matrix)
    {
        MetafileRenderState pageGdiContext;
        pageGdiContext = hyt().prs();
        // A fully transparent background would add nothing visible, so no rectangle is emitted.
        if (pageGdiContext.EffectiveBackgroundColor.Alpha == 0)
        {
            return;
        }

        PathGeometry2 rectangle;
        rectangle = CreateTextBounds(new PointF(), totalAdvance);
        rectangle.Style = new SolidPaintBrush(pageGdiContext.EffectiveBackgroundColor);
        rectangle.Effect = matrix.ahbo();
        AddElement(rectangle);
    }

    private PathGeometry2 CreateTextBounds(PointF location, SizeF advance)
    {
        // The box's top edge is raised by the font value from wia(), so it starts above the
        // anchor's y and spans the given advance.
        return PathGeometry2.FromRect2(new RectangleF(new PointF(location.X, location.Y - hyt().prs().GetFont().wia()), advance));
    }

    internal override void SetPixel(PointF location, ArgbColor color)
    {
        PathGeometry2 rectangle;
        // A pixel becomes a zero-length line stroked with a pen of the requested color and no
        // brush.
        rectangle = PathGeometry2.FromLine(location, location);
        rectangle.Matrix = new PenSettings(color);
        RenderShape(rectangle, new PenSettings(color), null);
    }

    internal override void LineTo(PointF location)
    {
        PathGeometry2 picturePath;
        // While recording, the segment from CurrentPoint to location joins the open figure. The
        // hasTransform branch passes writer by ref, so the call may replace the builder.
        if (isRecording)
        {
            PointF[] newPoints;
            EnsureWriter();
            newPoints = new PointF[2];
            newPoints[0] = CurrentPoint;
            newPoints[1] = location;
            if (hasTransform)
            {
                PathBuilder4.AppendPoints(ref writer, newPoints);
            }
            else
            {
                writer.AddPolyline(newPoints);
            }
            return;
        }

        picturePath = PathGeometry2.FromLine(CurrentPoint, location);
        // Outside recording the segment is stroked only, never filled.
        DrawShape(picturePath, true, false);
    }

    internal override void DrawRectangle(RectangleF rect)
    {
        PathGeometry2 picturePath;
        picturePath = PathGeometry2.FromRect2(rect);
        DrawShape(picturePath, true, true);
    }

    internal override void FillRectangle(RectangleF rect)
    {
        PathGeometry2 picturePath;
        picturePath = PathGeometry2.FromRect2(rect);
        DrawShape(picturePath, false, true);
    }

    internal override void FillBackgroundRectangle(RectangleF rect)
    {
        PathGeometry2 picturePath;
        picturePath = PathGeometry2.FromRect2(rect);
        // The trailing true makes DrawShape swap the state's brush for a solid brush in the
        // background color.
        DrawShape(picturePath, false, true, true);
    }

    internal override void DrawRegion(MfRegionRecord path, PenSettings pen, PsBrush brush)
    {
        PathGeometry2 picturePath;
        picturePath = new PathGeometry2();
        for (int i = 0; i < path.Regions.Count; i++)
        {
            // Each rectangle of the region becomes its own sub-path of one shape. The pen and
            // brush come from the caller, not from the render state.
            picturePath.hvi(PathBuilder4.FromRectangle((RectangleF)path.Regions[i]));
        }

        RenderShape(picturePath, pen, brush);
    }

    internal override void Polyline(PointF[] points)
    {
        PathGeometry2 picturePath;
        // Empty input draws nothing and leaves the open figure untouched.
        if (points.Length <= 0)
        {
            return;
        }

        if (isRecording)
        {
            EnsureWriter();
            if (hasTransform)
            {
                PathBuilder4.AppendPoints(ref writer, points);
            }
            else
            {
                writer.AddPolyline(points);
            }
            return;
        }

        // The false argument keeps the figure open, and DrawShape gets outline only, no fill.
        picturePath = hasTransform ? GraphicsPathFactory.ClosedBezierPath(points, false) : GraphicsPathFactory.BezierPath(points, false);
        DrawShape(picturePath, true, false);
    }

    internal override void PolyBezier(PointF[] points)
    {
        PathGeometry2 picturePath;
        if (points.Length <= 0)
        {
            return;
        }

        if (isRecording)
        {
            if (hasTransform)
            {
                // The new start point is set before EnsureWriter, so a builder created here starts
                // at the first control point.
                CurrentPoint = points[0];
                EnsureWriter();
                PathBuilder4.AppendBezierPoints(ref writer, points);
            }
            else
            {
                EnsureWriter();
                writer.AddBeziers(points);
            }
            return;
        }

        picturePath = hasTransform ? GraphicsPathFactory.ClosedOpenBezierPath(points) : GraphicsPathFactory.OpenBezierPath(points);
        DrawShape(picturePath, true, false);
    }

    internal override void PolyPolyline(PointF[][] pointArrays)
    {
        PathGeometry2 picturePath;
        // With hasTransform, all arrays join one builder. Otherwise each array becomes its own
        // open figure that is flushed into currentGroup at once.
        if (isRecording)
        {
            if (hasTransform)
            {
                EnsureWriter();
                for (int pointIndex = 0; pointIndex < pointArrays.GetLength(0); pointIndex++)
                {
                    PathBuilder4.AppendPoints(ref writer, pointArrays[pointIndex]);
                }
            }
            else
            {
                for (int pointIndex = 0; pointIndex < pointArrays.Length; pointIndex++)
                {
                    EnsureWriter();
                    writer.AddPolyline(pointArrays[pointIndex]);
                    Flush(false);
                }
            }
            return;
        }

        picturePath = hasTransform ? GraphicsPathFactory.ClosedBezierPaths(pointArrays, false) : GraphicsPathFactory.BezierPaths(pointArrays, false);
        DrawShape(picturePath, true, false);
    }

    internal override void Polygon(PointF[] points)
    {
        PathGeometry2 picturePath;
        if (points.Length <= 0)
        {
            return;
        }

        // Without hasTransform, recording adds a closed figure. With hasTransform the polygon is
        // drawn at once even while recording, and writer is replaced by the element returned by
        // hvg(0).
        if (isRecording && !hasTransform)
        {
            EnsureWriter();
            writer.AddPolyline(points);
            Flush(true);
            return;
        }

        picturePath = hasTransform ? GraphicsPathFactory.ClosedBezierPath(points, true) : GraphicsPathFactory.BezierPath(points, true);
        if (hasTransform)
        {
            writer = (PathBuilder4)picturePath.hvg(0);
        }

        DrawShape(picturePath, true, true);
    }

    internal override void PolyPolygon(PointF[][] pointArrays)
    {
        PathGeometry2 picturePath;
        if (pointArrays.Length <= 0)
        {
            return;
        }

        // Each array becomes a separate closed figure in currentGroup.
        if (isRecording && !hasTransform)
        {
            for (int pointsIndex = 0; pointsIndex < pointArrays.Length; pointsIndex++)
            {
                EnsureWriter();
                writer.AddPolyline(pointArrays[pointsIndex]);
                Flush(true);
            }
            return;
        }

        picturePath = hasTransform ? GraphicsPathFactory.ClosedBezierPaths(pointArrays, true) : GraphicsPathFactory.BezierPaths(pointArrays, true);
        DrawShape(picturePath, true, true);
    }

    internal override void Arc(RectangleF rect, PointF location, PointF corner)
    {
        // An empty rectangle produces no arc, and the arc is stroked without fill.
        if (rect.IsEmpty)
        {
            return;
        }

        PathGeometry2 picturePath;
        picturePath = hasTransform ? GraphicsPathFactory.ArcSweepPath(rect, location, corner) : GraphicsPathFactory.ArcPath(rect, location, corner);
        DrawShape(picturePath, true, false);
    }

    internal override void Ellipse(RectangleF rect)
    {
        if (rect.IsEmpty)
        {
            return;
        }

        PathGeometry2 picturePath;
        // Both branches produce a closed shape that is stroked and filled.
        picturePath = hasTransform ? GraphicsPathFactory.EllipsePath(rect) : GraphicsPathFactory.RectanglePath(rect);
        DrawShape(picturePath, true, true);
    }

    internal override void Chord(RectangleF rect, PointF location, PointF corner)
    {
        if (rect.IsEmpty)
        {
            return;
        }

        PathGeometry2 picturePath;
        // Stroked and filled, so the closed chord or arc shape is painted inside as well as
        // outlined.
        picturePath = hasTransform ? GraphicsPathFactory.ClosedArcSweepPath(rect, location, corner) : GraphicsPathFactory.CounterclockwiseArcPath(rect, location, corner);
        DrawShape(picturePath, true, true);
    }

    internal override void Pie(RectangleF rect, PointF location, PointF corner)
    {
        PathGeometry2 picturePath;
        // Stroked and filled like Chord, using the start-point or end-point arc factory depending
        // on hasTransform.
        picturePath = hasTransform ? GraphicsPathFactory.ArcStartPath(rect, location, corner) : GraphicsPathFactory.ArcEndPath(rect, location, corner);
        DrawShape(picturePath, true, true);
    }

    internal override void RoundRect(RectangleF rect, SizeF arcSize)
    {
        PathGeometry2 picturePath;
        picturePath = hasTransform ? GraphicsPathFactory.RoundedRectangleArcsPath(rect, arcSize) : GraphicsPathFactory.RoundedRectanglePath(rect, arcSize);
        DrawShape(picturePath, true, true);
    }

    internal override void DrawImage(RectangleF rect, RectangleF srca, byte[] contents)
    {
        ChartSeriesElement paintOperation;
        PointF destLocation;
        SizeF scale;
        EmbeddedImage image;
        paintOperation = new ChartSeriesElement();
        // The image is placed at the top-left of srca and sized to srca. The group carries the
        // current page transform.
        destLocation = new PointF(srca.Left, srca.Top);
        scale = new SizeF(srca.Width, srca.Height);
        image = new EmbeddedImage(destLocation, scale, contents);
        paintOperation.hvi(image);
        paintOperation.Data = hyt().prs().PageTransform.ncm().ahbo();
        AddElement(paintOperation);
    }

    internal override void DrawImage(RectangleF rect, RectangleF srca, TransformMatrix xForm, byte[] contents)
    {
        ChartSeriesElement paintOperation;
        PointF destLocation;
        SizeF scale;
        EmbeddedImage image;
        paintOperation = new ChartSeriesElement();
        destLocation = new PointF(srca.Left, srca.Top);
        scale = new SizeF(srca.Width, srca.Height);
        image = new EmbeddedImage(destLocation, scale, contents);
        paintOperation.hvi(image);
        paintOperation.Data = hyt().prs().PageTransform.ncm().ahbo();
        // Prepending xForm means it acts on the image's own coordinates before the page transform.
        paintOperation.Effect.ahbe(xForm, MatrixOrder.Prepend);
        AddElement(paintOperation);
    }

    private void DrawShape(PathGeometry2 shape, bool drawOutline, bool drawFill)
    {
        DrawShape(shape, drawOutline, drawFill, false);
    }

    private void DrawShape(PathGeometry2 shape, bool drawOutline, bool drawFill, bool fillWithBackground)
    {
        MetafileRenderState pageGdiContext;
        PenSettings pen;
        PsBrush brush;
        pen = null;
        brush = null;
        // The pen is a fresh PenSettings built by ClonePath, while the brush is used as the state
        // returns it. When the background flag is set, the brush is replaced only if the state has
        // one, so a missing brush still means no fill.
        pageGdiContext = hyt().prs();
        if (drawOutline)
        {
            pen = ClonePath(pageGdiContext.GetPen());
        }
        if (drawFill)
        {
            brush = pageGdiContext.GetBrush();
        }
        if (fillWithBackground && brush != null)
        {
            brush = new SolidPaintBrush(pageGdiContext.EffectiveBackgroundColor);
        }
        RenderShape(shape, pen, brush);
    }

    public static PenSettings ClonePath(PenSettings source)
    {
        // Returns null for null input. Kind 0 is rebuilt from the stroke color and any other kind
        // from the brush. The dash pattern is copied only for non-solid styles. If a setter
        // throws, the partly filled copy is returned, or null if the constructor threw.
        PenSettings copiedPen;
        copiedPen = null;
        if (source == null)
        {
            return null;
        }

        try
        {
            if ((int)source.PenKind == 0)
            {
                copiedPen = new PenSettings(source.StrokeColor, source.Width);
            }
            else
            {
                copiedPen = new PenSettings(source.Brush, source.Width);
            }
            if (source.Brush != null)
            {
                copiedPen.Brush = source.Brush;
            }
            copiedPen.StartCap = source.StartCap;
            copiedPen.EndCap = source.EndCap;
            copiedPen.DashCapStyle = source.DashCapStyle;
            copiedPen.DashOffset = source.DashOffset;
            if (source.DashStyle != DashStyle.Solid)
            {
                copiedPen.DashPattern = source.DashPattern;
            }
            copiedPen.DashStyle = source.DashStyle;
            copiedPen.LineJoin = source.LineJoin;
            copiedPen.MiterLimit = source.MiterLimit;
            copiedPen.PenKind = source.PenKind;
        }
        catch
        {
            return copiedPen;
        }

        return copiedPen;
    }

    private void RenderShape(PathGeometry2 shape, PenSettings pen, PsBrush brush)
    {
        MetafileRenderState gdiContext;
        // A shape with neither pen nor brush would be invisible, so it is dropped.
        if (pen == null && brush == null)
        {
            return;
        }
        shape.Matrix = pen;
        shape.Style = brush;
        gdiContext = hyt().prs();
        // The fill rule and transform come from the render state at this moment, not from when the
        // path was built.
        shape.FillRule = ObjectRecordFactory.ToFillMode(gdiContext.FillMode);
        shape.Effect = gdiContext.PageTransform.ncm().ahbo();
        AddElement(shape);
    }

    internal override void SetPolyFillMode(GdiFillMode fillRule)
    {
        // Outside recording this does nothing. While recording, it applies the state's fill mode
        // to the group under construction.
        if (isRecording)
        {
            currentGroup.FillRule = ObjectRecordFactory.ToFillMode(hyt().prs().FillMode);
        }
    }

    private void EnsureWriter()
    {
        if (writer == null)
        {
            // With hasTransform the new builder is seeded with CurrentPoint, so figures continue
            // from the last drawn position.
            writer = hasTransform ? new PathBuilder4(CurrentPoint) : new PathBuilder4();
        }
    }

    internal override void Flush()
    {
        Flush(true);
    }

    internal override void BeginRecording()
    {
        // Starts a fresh group and discards any unflushed builder from before.
        isRecording = true;
        currentGroup = new PathGeometry2();
        writer = null;
    }

    internal override void EndRecording()
    {
        // The last figure stays open. The transform is applied while isRecording is still true,
        // because ApplyCurrentTransform returns at once when it is false.
        Flush(false);
        ApplyCurrentTransform();
        isRecording = false;
    }

    internal override void FlushState()
    {
        ApplyCurrentTransform();
    }

    private void ApplyCurrentTransform()
    {
        if (isRecording == false)
        {
            return;
        }

        // The page transform is assigned only when TransformMatrix.ahbg matches the group's Effect
        // against null.
        if (TransformMatrix.ahbg(currentGroup.Effect, null))
        {
            currentGroup.Effect = hyt().prs().PageTransform.ncm().ahbo();
        }
    }

    public override void Flush(bool closeFigure)
    {
        if (writer == null)
        {
            return;
        }

        // closeFigure marks whether the figure's end joins its start. With hasTransform, a group
        // already committed or cleared is recreated here, so later figures are not lost.
        writer.IsClosed = closeFigure;
        if (currentGroup == null && hasTransform)
        {
            currentGroup = new PathGeometry2();
        }

        currentGroup.hvi(writer);
        writer = null;
    }

    internal override void FillPath()
    {
        PsBrush brush;
        // Nothing happens without an open group or a brush. Otherwise the last figure is closed
        // before the group is filled and committed.
        brush = hyt().prs().GetBrush();
        if (currentGroup == null)
        {
            return;
        }
        if (brush == null)
        {
            return;
        }
        Flush(true);
        currentGroup.Style = brush;
        CommitCurrentGroup();
    }

    internal override void StrokePath()
    {
        PenSettings pen;
        pen = hyt().prs().GetPen();
        if (currentGroup == null)
        {
            return;
        }
        if (pen == null)
        {
            return;
        }
        // Stroking leaves the last figure open, unlike FillPath.
        Flush(false);
        currentGroup.Matrix = pen;
        CommitCurrentGroup();
    }

    internal override void StrokeAndFillPath()
    {
        PsBrush brush;
        PenSettings pen;
        brush = hyt().prs().GetBrush();
        pen = hyt().prs().GetPen();
        if (currentGroup == null)
        {
            return;
        }
        // Proceeds if either a pen or a brush exists. A null pen or brush simply leaves that part
        // unpainted.
        if (brush == null && pen == null)
        {
            return;
        }
        Flush(false);
        currentGroup.Style = brush;
        currentGroup.Matrix = pen;
        CommitCurrentGroup();
    }

    private void CommitCurrentGroup()
    {
        AddElement(currentGroup);
        // Clearing the group makes further fill or stroke calls no-ops until recording restarts.
        currentGroup = null;
    }

    internal override void SelectClipPath(GdiRegionMode graphicsMode)
    {
        if (currentGroup == null)
        {
            return;
        }
        // The closed path is merged into the clip region and discarded, never drawn.
        Flush(true);
        hyt().prs().CombineClipRegion(currentGroup, graphicsMode);
        currentGroup = null;
    }

    private void AddElement(PathElement2 shape)
    {
        ChartSeriesElement paintOperation;
        paintOperation = new ChartSeriesElement();
        // Each element gets its own wrapper tied to the clip region current at the time of the
        // call.
        paintOperation.Parent = hyt().prs().GetClipRegion();
        paintOperation.hvi(shape);
        rootGroup.hvi(paintOperation);
    }
}
