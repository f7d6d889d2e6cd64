/*
 * Records drawing calls as a tree of FigureData nodes under a single root figure instead of
 * drawing them directly. Each shape, text run or image becomes an Anchor, ITextRun or ImageData,
 * which AddFigure wraps in a child FigureData carrying the value of ᜏ().ᜁ().ᜆ(). Shape calls take
 * their pen and brush from the GraphicsState3 returned by ᜏ().ᜁ(). Between Start and Stop, line
 * and polygon calls instead collect segments in pathBuilder, and Finish moves them into
 * currentPath. The three Clip methods and SetRegionMode then commit currentPath or hand it off,
 * and useAlternatePaths chooses between two PathFactory and BezierMath variants throughout.
 */
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

internal class FigureGraphics : PdfGraphicsBase
{
    /// <summary>
    /// Target size that CurrentTransform scales the source bounds to.
    /// </summary>
    private readonly SizeF pageSize;
    private readonly GifInfoReader source;
    /// <summary>
    /// True between Start and Stop; while set, line and polygon calls add to pathBuilder instead of
    /// emitting figures immediately.
    /// </summary>
    private bool inPath;
    /// <summary>
    /// Replaced by Initialize; every AddFigure appends a child here.
    /// </summary>
    private FigureData rootFigure;
    /// <summary>
    /// Null when no subpath is open; EnsurePathBuilder creates it lazily, and Finish and Start set
    /// it back to null.
    /// </summary>
    private BezierMath pathBuilder;
    /// <summary>
    /// Created by Start and set to null by CommitPath and SetRegionMode; Finish recreates it only
    /// in alternate mode.
    /// </summary>
    private Anchor currentPath;
    private bool useAlternatePaths;

    internal FigureGraphics(GifInfoReader source, SizeF pageSize, bool flag, sprᬃ options) : base(source, flag)
    {
        this.source = source;
        this.pageSize = pageSize;
        useAlternatePaths = options.ᜅ();
        // The root must exist before any draw call, because AddFigure appends to it.
        Initialize();
    }

    internal PointF CurrentPoint
    {
        get { return ᜏ().ᜂ(); }
        set { ᜏ().ᜁ(value); }
    }

    internal FigureData CurrentTransform
    {
        get
        {
            // Example: source width 200 and page width 600 give scaleX 3; with the translation
            // below, a source point at X+10 maps to 30.
            float scaleX = pageSize.Width / source.ᜎ().Width;
            float scaleY = pageSize.Height / source.ᜎ().Height;
            // Each read overwrites the root's transform, so this getter has a side effect and
            // returns the same root every time.
            rootFigure.ᜀ(new TransformMatrix(scaleX, 0f, 0f, scaleY, 0f, 0f));
            // With Prepend order, the shift by -X, -Y applies before the scale, moving the source
            // origin to zero first.
            rootFigure.ᜀ().ᜀ(-source.ᜎ().X, -source.ᜎ().Y, System.Drawing.Drawing2D.MatrixOrder.Prepend);
            return rootFigure;
        }
    }

    internal FigureData ResetTransform
    {
        get
        {
            // Clears the root's transform by passing null and returns that same root.
            rootFigure.ᜀ((TransformMatrix)null);
            return rootFigure;
        }
    }

    public void Reset()
    {
        // Discards everything recorded so far by building a new root.
        Initialize();
    }

    private void Initialize()
    {
        rootFigure = new FigureData();
        // The root holds an Anchor built from the source.ᜎ() rectangle.
        rootFigure.ᜀ(Anchor.ᜂ(source.ᜎ()));
    }

    internal override void DrawString(PointF point, string text, SizeF[] advances, GdiGraphicsMode mode, float value1, float value2)
    {
        GraphicsState3 state = ᜏ().ᜁ();
        // Tests the UpdateCP bit of the alignment flags from state.jmx().
        bool updateCurrentPoint = (state.jmx() & GdiTextAlign.UpdateCP) != 0;
        // Text is sanitized before measuring, so the measured advances match the replacement
        // characters.
        text = SanitizeText(text);
        if (advances == null)
        {
            // Without caller advances, each character is measured; only widths are kept.
            advances = MeasureCharacters(text);
        }
        SizeF textSize = SumSizes(advances);
        // Example: advances with widths 5, 7 and 6 and zero heights give textSize (18, 0); boxSize
        // then takes the jmv().ᜇ() value as its height.
        SizeF boxSize = AddDescent(textSize);
        if (updateCurrentPoint)
        {
            // With UpdateCP the passed point is ignored: text starts at CurrentPoint, which is
            // replaced by StreamHelper.ᜀ(point, textSize).
            point = ᜏ().ᜂ();
            ᜏ().ᜁ(StreamHelper.ᜀ(point, textSize));
        }
        TransformMatrix transform = state.ᜀ(point, boxSize, mode, value1, value2);
        // The background goes first, so its figure precedes the text figure among the root's
        // children.
        DrawTextBackground(boxSize, transform);
        AddText(text, advances, transform, mode, value1, value2);
    }

    private string SanitizeText(string text)
    {
        StringBuilder builder = new StringBuilder();
        foreach (int code in new CharacterSequence(text))
        {
            // Control codes become the PdfNamedAction.b result; every other code is mapped through
            // GlyphMapper.ᜂ.
            builder.Append(IsControlCharacter(code) ? LanvoDex.Actions.PdfNamedAction.b("", 2) : GlyphMapper.ᜂ(code));
        }
        return builder.ToString();
    }

    private bool IsControlCharacter(int code)
    {
        // Codes 0–31 and 128–159 count as control; negatives and 32–127 fall to the next test and
        // return false, so 127 is kept and 150 is replaced.
        if (code >= 0 && code <= 31)
        {
            return true;
        }
        if (code < 128)
        {
            return false;
        }
        return code <= 159;
    }

    private SizeF[] MeasureCharacters(string text)
    {
        ArrayList sizes = new ArrayList();
        foreach (int code in new CharacterSequence(text))
        {
            SizeF size = ᜏ().ᜁ().ᜀ(GlyphMapper.ᜂ(code));
            // Height is forced to 0, so the summed height stays 0 until AddDescent.
            sizes.Add(new SizeF(size.Width, 0f));
        }
        return (SizeF[])sizes.ToArray(typeof(SizeF));
    }

    private SizeF SumSizes(SizeF[] sizes)
    {
        // An empty array sums to (0, 0).
        SizeF total = new SizeF(0f, 0f);
        for (int i = 0; i < sizes.Length; i++)
        {
            total += sizes[i];
        }
        return total;
    }

    private SizeF AddDescent(SizeF size)
    {
        return new SizeF(size.Width, size.Height + ᜏ().ᜁ().jmv().ᜇ());
    }

    private void AddText(string text, SizeF[] advances, TransformMatrix transform, GdiGraphicsMode mode, float value1, float value2)
    {
        GraphicsState3 state = ᜏ().ᜁ();
        FigureData figure = new FigureData();
        figure.ᜀ(transform);
        // The run sits at the origin; its placement comes entirely from the figure's transform.
        ITextRun run = new ITextRun(state.jmv(), state.jmw(), Color2.ទ, default(PointF), text, 0f);
        figure.ᜁ(run);
        AddFigure(figure);
    }

    private void DrawTextBackground(SizeF size, TransformMatrix transform)
    {
        // Adds no background figure when ᜏ().ᜁ().ᜟ().ᜁ() is 0.
        if (ᜏ().ᜁ().ᜟ().ᜁ() == 0)
        {
            return;
        }
        Anchor background = CreateTextBox(default(PointF), size);
        background.ᜀ(new IBitmapSource(ᜏ().ᜁ().ᜟ()));
        background.ᜀ(transform.ᜎ());
        AddFigure(background);
    }

    private Anchor CreateTextBox(PointF origin, SizeF size)
    {
        // The box's top is moved up from origin by the jmv().ᜃ() value while keeping the full box
        // size.
        return Anchor.ᜂ(new RectangleF(new PointF(origin.X, origin.Y - ᜏ().ᜁ().jmv().ᜃ()), size));
    }

    internal override void DrawPoint(PointF point, Color2 color)
    {
        // A point is recorded as a zero-length line stroked with a new Pen of the given color and
        // no brush.
        Anchor path = Anchor.ᜁ(point, point);
        AddPath(path, new Pen(color), (sprᾩ)null);
    }

    internal override void DrawPolyline(PointF point)
    {
        // Inside a path, the segment from CurrentPoint to point is appended to the builder instead
        // of producing a figure.
        if (inPath)
        {
            EnsurePathBuilder();
            PointF[] points = new PointF[2];
            points[0] = ᜏ().ᜂ();
            points[1] = point;
            if (!useAlternatePaths)
            {
                pathBuilder.ᜃ(points);
                return;
            }
            BezierMath.ᜁ(ref pathBuilder, points);
            return;
        }
        Anchor line = Anchor.ᜁ(ᜏ().ᜂ(), point);
        // Outside a path, the line is stroked only.
        AddPath(line, true, false);
    }

    internal override void FillRectangle(RectangleF rectangle)
    {
        Anchor path = Anchor.ᜂ(rectangle);
        AddPath(path, true, true);
    }

    internal override void DrawRectangle(RectangleF rectangle)
    {
        Anchor path = Anchor.ᜂ(rectangle);
        AddPath(path, false, true);
    }

    internal override void FillAndStrokeRectangle(RectangleF rectangle)
    {
        Anchor path = Anchor.ᜂ(rectangle);
        // Requests no pen, only a fill; if the state has a brush, AddPath swaps it for an
        // IBitmapSource built from state.ᜟ().
        AddPath(path, false, true, true);
    }

    internal override void DrawRectangleList(ImageBlock rectangles, Pen pen, sprᾩ brush)
    {
        // All rectangles go into one Anchor, so they share one pen and brush.
        Anchor path = new Anchor();
        for (int i = 0; i < rectangles.ᜁ().Count; i++)
        {
            path.ᜁ(BezierMath.ᜀ((RectangleF)rectangles.ᜁ()[i]));
        }
        AddPath(path, pen, brush);
    }

    internal override void DrawPolygon(PointF[] points)
    {
        // Empty input records nothing.
        if (points.Length <= 0)
        {
            return;
        }
        if (inPath)
        {
            EnsurePathBuilder();
            if (!useAlternatePaths)
            {
                pathBuilder.ᜃ(points);
                return;
            }
            BezierMath.ᜁ(ref pathBuilder, points);
            return;
        }
        Anchor path = useAlternatePaths ? PathFactory.ᜀ(points, false) : PathFactory.ᜁ(points, false);
        AddPath(path, true, false);
    }

    internal override void DrawPolyline(PointF[] points)
    {
        if (points.Length <= 0)
        {
            return;
        }
        if (inPath)
        {
            if (!useAlternatePaths)
            {
                EnsurePathBuilder();
                pathBuilder.ᜂ(points);
                return;
            }
            // CurrentPoint is set before EnsurePathBuilder, so a newly created alternate builder
            // starts at the first point.
            CurrentPoint = points[0];
            EnsurePathBuilder();
            BezierMath.ᜀ(ref pathBuilder, points);
            return;
        }
        Anchor path = useAlternatePaths ? PathFactory.ᜀ(points) : PathFactory.ᜁ(points);
        AddPath(path, true, false);
    }

    internal override void DrawPolyPolygon(PointF[][] polygons)
    {
        if (inPath)
        {
            if (!useAlternatePaths)
            {
                // In default mode each polygon is ended as its own unclosed subpath; alternate
                // mode feeds all of them into one open builder.
                foreach (PointF[] polygon in polygons)
                {
                    EnsurePathBuilder();
                    pathBuilder.ᜃ(polygon);
                    Finish(false);
                }
                return;
            }
            EnsurePathBuilder();
            for (int i = 0; i < polygons.Length; i++)
            {
                BezierMath.ᜁ(ref pathBuilder, polygons[i]);
            }
            return;
        }
        Anchor path = useAlternatePaths ? PathFactory.ᜀ(polygons, false) : PathFactory.ᜁ(polygons, false);
        AddPath(path, true, false);
    }

    internal override void FillPolyline(PointF[] points)
    {
        if (points.Length <= 0)
        {
            return;
        }
        // In alternate mode, a call inside a path still emits an immediate figure.
        if (inPath && !useAlternatePaths)
        {
            EnsurePathBuilder();
            pathBuilder.ᜃ(points);
            Finish(true);
            return;
        }
        Anchor path = useAlternatePaths ? PathFactory.ᜀ(points, true) : PathFactory.ᜁ(points, true);
        if (useAlternatePaths)
        {
            // In alternate mode, pathBuilder is replaced by element 0 of the new path, read
            // through a cast to sprᮢ.
            pathBuilder = (BezierMath)((sprᮢ)path).ᜀ(0);
        }
        AddPath(path, true, true);
    }

    internal override void FillPolyPolygon(PointF[][] polygons)
    {
        if (polygons.Length <= 0)
        {
            return;
        }
        if (inPath && !useAlternatePaths)
        {
            foreach (PointF[] polygon in polygons)
            {
                EnsurePathBuilder();
                pathBuilder.ᜃ(polygon);
                Finish(true);
            }
            return;
        }
        Anchor path = useAlternatePaths ? PathFactory.ᜀ(polygons, true) : PathFactory.ᜁ(polygons, true);
        AddPath(path, true, true);
    }

    internal override void DrawArc(RectangleF bounds, PointF start, PointF end)
    {
        // Empty bounds record nothing.
        if (bounds.IsEmpty)
        {
            return;
        }
        Anchor path = useAlternatePaths ? PathFactory.ᜅ(bounds, start, end) : PathFactory.ᜆ(bounds, start, end);
        AddPath(path, true, false);
    }

    internal override void FillEllipse(RectangleF bounds)
    {
        if (bounds.IsEmpty)
        {
            return;
        }
        Anchor path = useAlternatePaths ? PathFactory.ᜀ(bounds) : PathFactory.ᜁ(bounds);
        AddPath(path, true, true);
    }

    internal override void FillArc(RectangleF bounds, PointF start, PointF end)
    {
        if (bounds.IsEmpty)
        {
            return;
        }
        Anchor path = useAlternatePaths ? PathFactory.ᜂ(bounds, start, end) : PathFactory.ᜃ(bounds, start, end);
        AddPath(path, true, true);
    }

    internal override void DrawPie(RectangleF bounds, PointF start, PointF end)
    {
        Anchor path = useAlternatePaths ? PathFactory.ᜀ(bounds, start, end) : PathFactory.ᜁ(bounds, start, end);
        AddPath(path, true, true);
    }

    internal override void DrawEllipse(RectangleF bounds, SizeF corner)
    {
        Anchor path = useAlternatePaths ? PathFactory.ᜀ(bounds, corner) : PathFactory.ᜁ(bounds, corner);
        AddPath(path, true, true);
    }

    internal override void DrawImage(RectangleF bounds, RectangleF imageBounds, byte[] data)
    {
        FigureData figure = new FigureData();
        PointF location = new PointF(imageBounds.Left, imageBounds.Top);
        SizeF size = new SizeF(imageBounds.Width, imageBounds.Height);
        ImageData image = new ImageData(location, size, data);
        figure.ᜁ(image);
        // The image figure takes its transform from ᜏ().ᜁ().ᜌ().ᜉ().ᜎ().
        figure.ᜀ(ᜏ().ᜁ().ᜌ().ᜉ().ᜎ());
        AddFigure(figure);
    }

    internal override void DrawTransformedImage(RectangleF bounds, RectangleF imageBounds, TransformMatrix transform, byte[] data)
    {
        FigureData figure = new FigureData();
        PointF location = new PointF(imageBounds.Left, imageBounds.Top);
        SizeF size = new SizeF(imageBounds.Width, imageBounds.Height);
        ImageData image = new ImageData(location, size, data);
        figure.ᜁ(image);
        figure.ᜀ(ᜏ().ᜁ().ᜌ().ᜉ().ᜎ());
        // The extra transform is prepended to the state transform.
        figure.ᜀ().ᜀ(transform, System.Drawing.Drawing2D.MatrixOrder.Prepend);
        AddFigure(figure);
    }

    private void AddPath(Anchor path, bool stroke, bool fill)
    {
        AddPath(path, stroke, fill, false);
    }

    private void AddPath(Anchor path, bool stroke, bool fill, bool useBackground)
    {
        GraphicsState3 state = ᜏ().ᜁ();
        // The pen is copied, so the recorded path holds its own Pen object rather than the
        // state's.
        Pen pen = stroke ? ClonePen(state.jms()) : null;
        sprᾩ brush = fill ? state.jmt() : null;
        // The background brush replaces the fill only when a fill was requested and a brush
        // exists.
        if (useBackground && brush != null)
        {
            brush = new IBitmapSource(state.ᜟ());
        }
        AddPath(path, pen, brush);
    }

    /// <summary>
    /// Returns null for null. Any exception is swallowed, so the result may be null (if
    /// construction failed) or a partly copied pen.
    /// </summary>
    public static Pen ClonePen(Pen pen)
    {
        Pen clone = null;
        if (pen == null)
        {
            return null;
        }
        try
        {
            // The constructor is chosen by whether the ᜐ field is nonzero.
            if ((int)pen.ᜐ != 0)
            {
                clone = new Pen(pen.ᜌ(), pen.ᜀ());
            }
            else
            {
                clone = new Pen(pen.ᜎ(), pen.ᜀ());
            }
            if (pen.ᜌ() != null)
            {
                clone.ᜀ(pen.ᜌ());
            }
            clone.ᜀ(pen.ᜁ());
            clone.ᜁ(pen.ᜃ());
            clone.ᜀ(pen.ᜇ());
            clone.ᜁ(pen.ᜂ());
            // ᜋ is copied only when ᜍ() is nonzero.
            if ((int)pen.ᜍ() != 0)
            {
                clone.ᜁ(pen.ᜋ());
            }
            clone.ᜀ(pen.ᜍ());
            clone.ᜀ(pen.ᜄ());
            clone.ᜀ(pen.ᜅ());
            clone.ᜐ = pen.ᜐ;
        }
        catch
        {
        }
        return clone;
    }

    private void AddPath(Anchor path, Pen pen, sprᾩ brush)
    {
        // With neither pen nor brush there is nothing to draw, so no figure is added.
        if (pen == null && brush == null)
        {
            return;
        }
        path.ᜀ(pen);
        path.ᜀ(brush);
        GraphicsState3 state = ᜏ().ᜁ();
        // The fill rule comes from the state's ᜅ() value, converted by FillRuleConverter.
        path.ᜀ(FillRuleConverter.ᜀ(state.ᜅ()));
        path.ᜀ(state.ᜌ().ᜉ().ᜎ());
        AddFigure(path);
    }

    internal override void SetFillMode(GdiFillMode mode)
    {
        // Affects only an open path; outside a path the call is ignored.
        if (inPath)
        {
            currentPath.ᜀ(FillRuleConverter.ᜀ(ᜏ().ᜁ().ᜅ()));
        }
    }

    private void EnsurePathBuilder()
    {
        if (pathBuilder == null)
        {
            // The alternate builder is seeded with CurrentPoint, and the default one starts empty.
            pathBuilder = useAlternatePaths ? new BezierMath(CurrentPoint) : new BezierMath();
        }
    }

    internal override void Flush()
    {
        // Closes any open subpath.
        Finish(true);
    }

    internal override void Start()
    {
        inPath = true;
        // Discards any uncommitted path and pending builder.
        currentPath = new Anchor();
        pathBuilder = null;
    }

    internal override void Stop()
    {
        // The transform must be applied before inPath is cleared, because ApplyPathTransform
        // returns early when inPath is false.
        Finish(false);
        ApplyPathTransform();
        inPath = false;
    }

    internal override void Sync()
    {
        ApplyPathTransform();
    }

    private void ApplyPathTransform()
    {
        if (!inPath)
        {
            return;
        }
        // Proceeds only when TransformMatrix.ᜁ(currentPath.ᜁ(), null) returns true.
        if (!TransformMatrix.ᜁ(currentPath.ᜁ(), (TransformMatrix)null))
        {
            return;
        }
        currentPath.ᜀ(ᜏ().ᜁ().ᜌ().ᜉ().ᜎ());
    }

    public override void Finish(bool close)
    {
        if (pathBuilder == null)
        {
            return;
        }
        // The close flag is passed to the builder before it is moved into currentPath.
        pathBuilder.ᜀ(close);
        // Only alternate mode recreates a path after a commit; default mode relies on currentPath
        // being non-null.
        if (currentPath == null && useAlternatePaths)
        {
            currentPath = new Anchor();
        }
        currentPath.ᜁ(pathBuilder);
        pathBuilder = null;
    }

    internal override void ClipToPath()
    {
        sprᾩ brush = ᜏ().ᜁ().jmt();
        // Requires both a current path and a state brush; the path is then closed, given the brush
        // and committed.
        if (currentPath == null)
        {
            return;
        }
        if (brush == null)
        {
            return;
        }
        Finish(true);
        currentPath.ᜀ(brush);
        CommitPath();
    }

    internal override void ClipToRegion()
    {
        Pen pen = ᜏ().ᜁ().jms();
        if (currentPath == null)
        {
            return;
        }
        if (pen == null)
        {
            return;
        }
        // The path is left unclosed and given only the state pen.
        Finish(false);
        currentPath.ᜀ(pen);
        CommitPath();
    }

    internal override void ClipToPathAndRegion()
    {
        sprᾩ brush = ᜏ().ᜁ().jmt();
        Pen pen = ᜏ().ᜁ().jms();
        if (currentPath == null)
        {
            return;
        }
        // Proceeds if either brush or pen exists; a null one is still assigned.
        if (brush == null && pen == null)
        {
            return;
        }
        Finish(false);
        currentPath.ᜀ(brush);
        currentPath.ᜀ(pen);
        CommitPath();
    }

    private void CommitPath()
    {
        AddFigure(currentPath);
        // After committing, later path calls need a new Start to get a fresh currentPath.
        currentPath = null;
    }

    internal override void SetRegionMode(GdiRegionMode mode)
    {
        if (currentPath == null)
        {
            return;
        }
        Finish(true);
        // The path goes to ᜏ().ᜁ().ᜀ with the mode rather than into rootFigure.
        ᜏ().ᜁ().ᜀ(currentPath, mode);
        currentPath = null;
    }

    private void AddFigure(sprΩ element)
    {
        FigureData figure = new FigureData();
        // Each child figure carries the state's ᜆ() value, followed by the element.
        figure.ᜀ(ᜏ().ᜁ().ᜆ());
        figure.ᜁ(element);
        rootFigure.ᜁ(figure);
    }
}
