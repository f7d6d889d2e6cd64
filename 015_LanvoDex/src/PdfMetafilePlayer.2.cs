/*
 * Turns replayed metafile drawing calls into a tree of graphics objects rooted at the transform
 * field, appended in call order. Shapes are built as BitmapData2 objects by PathFactory or
 * CreateRectangle. ApplyRasterization gives each one the current pen, brush, fill mode and world
 * matrix, and AddGraphicsObject wraps it in a Node2 carrying the device matrix before appending it
 * to the root. While inPath is set, line and Bezier calls collect into pathWriter, EndPath moves
 * each finished figure into currentPath, and FillPath, FillPathWithClip, StrokeAndFillPath or
 * ApplyClipRegion then use up currentPath. Text is split into one TextRun per code point, placed
 * by summed advance widths, and hasCurrentPoint picks the path builders that start from the device
 * context's current position.
 */
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

internal class PdfMetafilePlayer : MetafilePlayerBase
{
    /// <summary>
    /// Target page size in output units; GetTransform divides it by the viewport size to get the
    /// scale factors.
    /// </summary>
    private SizeF pageSize;
    private DocumentContext2 source;
    /// <summary>
    /// Set by OpenPath and cleared by CloseFigure; while set, line and Bezier calls go into
    /// pathWriter instead of being drawn.
    /// </summary>
    private bool inPath;
    /// <summary>
    /// Root node of all recorded output. Init replaces it, so ResetState drops everything recorded
    /// so far.
    /// </summary>
    private Node2 transform;
    /// <summary>
    /// The figure being built. It is null between figures, created lazily by EnsurePathWriter and
    /// handed to currentPath by EndPath.
    /// </summary>
    private ClipNode pathWriter;
    /// <summary>
    /// Collects finished figures until a fill, stroke or clip call uses it. WritePath and
    /// ApplyClipRegion set it back to null.
    /// </summary>
    private BitmapData2 currentPath;
    /// <summary>
    /// Fixed at construction. It selects the Append and FromCurrent builders, which start from the
    /// device context's current position.
    /// </summary>
    private bool hasCurrentPoint;

    internal PdfMetafilePlayer(DocumentContext2 source, SizeF pageSize, bool clientDCDriven, GraphicsContext initializer) : base(source, clientDCDriven)
    {
        this.source = source;
        this.pageSize = pageSize;
        this.hasCurrentPoint = initializer.UseCurrentPoint();
        // Init reads the viewport from source, so source must be assigned first.
        this.Init();
    }

    internal PointF GetCurrentPoint()
    {
        return this.GetDeviceContext().GetCurrentPosition();
    }

    internal void SetCurrentPoint(PointF value)
    {
        this.GetDeviceContext().SetCurrentPosition(value);
    }

    /// <summary>
    /// Builds a scale from viewport to page, with the viewport origin translated away first.
    /// Example: page 600x800 and viewport (100,50,300,400) give scales 2 and 2 with a prepended
    /// translation of (-100,-50), so (100,50) maps to (0,0) and (400,450) maps to (600,800). Each
    /// call sets a new matrix, so repeated calls do not accumulate. A zero viewport width or height
    /// gives an infinite float scale rather than an exception.
    /// </summary>
    internal Node2 GetTransform()
    {
        float xScalingFactor;
        float yScalingFactor;
        SizeF ef = this.pageSize;
        xScalingFactor = ef.Width / this.source.GetViewport().Width;
        yScalingFactor = this.pageSize.Height / this.source.GetViewport().Height;
        this.transform.SetTarget(new TransformMatrix(xScalingFactor, 0f, 0f, yScalingFactor, 0f, 0f));
        this.transform.GetTarget().Translate(-this.source.GetViewport().X, -this.source.GetViewport().Y, MatrixOrder.Prepend);
        return this.transform;
    }

    /// <summary>
    /// Clears the root's matrix but keeps the recorded children.
    /// </summary>
    internal Node2 ResetTransform()
    {
        this.transform.SetTarget(null);
        return this.transform;
    }

    public void ResetState()
    {
        this.Init();
    }

    /// <summary>
    /// The new root starts with the viewport rectangle as its data and no matrix until GetTransform
    /// is called.
    /// </summary>
    private void Init()
    {
        this.transform = new Node2();
        this.transform.SetData(BitmapData2.CreateRectangle(this.source.GetViewport()));
    }

    internal override void DrawString(PointF location, string text, SizeF[] charWidths, GdiGraphicsMode gMode, float margin, float phi)
    {
        GraphicsState2 graphicsObj = this.GetDeviceContext().GetState();
        // With UpdateCP set, the text is drawn at the current position instead of location, and
        // the position is moved past the text.
        bool updateCurrentPosition = (graphicsObj.GetTextAlign() & GdiTextAlign.UpdateCP) != 0;
        // Control characters are replaced one for one, so the code point count stays equal to the
        // number of width entries.
        text = this.TrimNoPrintChars(text);
        if (charWidths == null)
        {
            charWidths = this.GetCharWidths(text);
        }
        // ef is the total advance of the text. extent adds the font ascent to its height, giving
        // the box that is used for the text matrix and the background.
        SizeF ef = this.Add(charWidths);
        SizeF extent = this.Add(ef);
        if (updateCurrentPosition)
        {
            location = this.GetDeviceContext().GetCurrentPosition();
            // Moves the current position by the full advance, so the next UpdateCP string follows
            // on.
            this.GetDeviceContext().SetCurrentPosition(DataUtils.OffsetPoint(location, ef));
        }
        TransformMatrix matrix = graphicsObj.GetTextTransform(location, extent, gMode, margin, phi);
        // The background rectangle is appended before the glyphs, so it comes before them in the
        // tree.
        this.AddFontScalingFactorMatrix(extent, matrix);
        this.ApplyRasterization(text, charWidths, matrix, gMode, margin, phi);
    }

    /// <summary>
    /// Each code point from CharEnumerable becomes one output character. Example: "A\tB" becomes "A
    /// B".
    /// </summary>
    private string TrimNoPrintChars(string s)
    {
        StringBuilder builder = new StringBuilder();
        foreach (int num in new CharEnumerable(s))
        {
            builder.Append(this.IsNoPrint(num) ? " " : CharConverter.FromCodePoint(num));
        }
        return builder.ToString();
    }

    /// <summary>
    /// True for the C0 range 0x00–0x1F and the C1 range 0x80–0x9F. DEL (0x7F) and negative values
    /// return false.
    /// </summary>
    private bool IsNoPrint(int c)
    {
        if ((c >= 0) && (c <= 0x1f))
        {
            return true;
        }
        if (c < 0x80)
        {
            return false;
        }
        return c <= 0x9f;
    }

    /// <summary>
    /// Measures each code point on its own and keeps only the width, so summing the entries moves
    /// text horizontally only.
    /// </summary>
    private SizeF[] GetCharWidths(string s)
    {
        ArrayList list = new ArrayList();
        foreach (int num in new CharEnumerable(s))
        {
            SizeF ef = this.GetDeviceContext().GetState().MeasureText(CharConverter.FromCodePoint(num));
            list.Add(new SizeF(ef.Width, 0f));
        }
        return (SizeF[]) list.ToArray(typeof(SizeF));
    }

    /// <summary>
    /// Sums the advance vectors. An empty array yields (0,0).
    /// </summary>
    private SizeF Add(SizeF[] charWidths)
    {
        SizeF empty = new SizeF(0f, 0f);
        for (int i = 0; i < charWidths.Length; i++)
        {
            empty += charWidths[i];
        }
        return empty;
    }

    private SizeF Add(SizeF measurement)
    {
        return new SizeF(measurement.Width, measurement.Height + this.GetDeviceContext().GetState().GetFont().GetAscent());
    }

    /// <summary>
    /// Each glyph's TextRun sits at the origin. Its placement comes from the rasterizing matrix for
    /// the running offset, which grows by that glyph's width entry. charWidths must have at least
    /// as many entries as s has code points, or the index goes out of range.
    /// </summary>
    private void ApplyRasterization(string s, SizeF[] charWidths, TransformMatrix m, GdiGraphicsMode gMode, float margin, float phi)
    {
        GraphicsState2 graphicsObj = this.GetDeviceContext().GetState();
        Node2 r2 = new Node2();
        r2.SetTarget(m);
        PointF ptLocation = new PointF();
        int index = 0;
        foreach (int num2 in new CharEnumerable(s))
        {
            TextRun item = new TextRun(graphicsObj.GetFont(), graphicsObj.GetTextColor(), Brush2.Default, new PointF(0f, 0f), CharConverter.FromCodePoint(num2), 0f);
            item.SetRasterizingMatrix(graphicsObj.GetRasterizingMatrix(ptLocation, gMode, margin, phi));
            r2.AddObject(item);
            // The offset is advanced after the matrix is taken, so the first glyph sits at (0,0)
            // and glyph n sits at the sum of widths 0 to n-1.
            ptLocation = DataUtils.OffsetPoint(ptLocation, charWidths[index++]);
        }
        this.AddGraphicsObject(r2);
    }

    /// <summary>
    /// Adds a rectangle of size sz filled with the brush colour, using a clone of the text matrix,
    /// behind the text run.
    /// </summary>
    private void AddFontScalingFactorMatrix(SizeF sz, TransformMatrix m)
    {
        // An ARGB value of 0 (fully transparent black) is treated as no background, and nothing is
        // added.
        if (this.GetDeviceContext().GetState().GetBrushColor().ToArgb() == 0)
        {
            return;
        }
        BitmapData2 o = this.GetPointsSizeRectPath(new PointF(0f, 0f), sz);
        o.AddAttribute(new DefaultBrush(this.GetDeviceContext().GetState().GetBrushColor()));
        o.AddAttribute(m.Clone());
        this.AddGraphicsObject(o);
    }

    private BitmapData2 GetPointsSizeRectPath(PointF pos, SizeF sz)
    {
        // The rectangle's top-left is moved down in Y by the font descent, so that with sz.Height
        // being ascent plus measured height it covers the glyph box.
        return BitmapData2.CreateRectangle(new RectangleF(new PointF(pos.X, pos.Y - this.GetDeviceContext().GetState().GetFont().GetDescent()), sz));
    }

    internal override void RecordPointWithBrush(PointF location, Brush2 brush)
    {
        BitmapData2 o = BitmapData2.CreateLine(location, location);
        o.AddAttribute(new ClipRegion2(brush));
        this.ApplyRasterization(o, false, false);
    }

    /// <summary>
    /// Inside a path, this adds a segment from the current position to location to the open figure.
    /// Outside a path, it records the same segment as a stroked line. The current position itself
    /// is not changed here.
    /// </summary>
    internal override void RecordPointPath(PointF location)
    {
        if (inPath)
        {
            this.EnsurePathWriter();
            PointF[] points = new PointF[2];
            points[0] = this.GetDeviceContext().GetCurrentPosition();
            points[1] = location;
            if (hasCurrentPoint)
            {
                // AppendLines takes the writer by ref, so it may replace pathWriter.
                ClipNode.AppendLines(ref pathWriter, points);
            }
            else
            {
                pathWriter.AddLines(points);
            }
            return;
        }
        BitmapData2 matrix = BitmapData2.CreateLine(this.GetDeviceContext().GetCurrentPosition(), location);
        ApplyRasterization(matrix, true, false);
    }

    /// <summary>
    /// Framed means both pen and brush apply. DrawRectangle below uses the brush only.
    /// </summary>
    internal override void DrawFramedRectangle(RectangleF rect)
    {
        BitmapData2 o = BitmapData2.CreateRectangle(rect);
        this.ApplyRasterization(o, true, true);
    }

    internal override void DrawRectangle(RectangleF rect)
    {
        BitmapData2 o = BitmapData2.CreateRectangle(rect);
        this.ApplyRasterization(o, false, true);
    }

    internal override void RecordRectangleFill(RectangleF rect)
    {
        BitmapData2 o = BitmapData2.CreateRectangle(rect);
        // The extra flag makes ApplyRasterization swap the current brush for a solid brush of the
        // brush colour.
        this.ApplyRasterization(o, false, true, true);
    }

    /// <summary>
    /// Each region item must be a RectangleF, or the cast throws. All rectangles go into one object
    /// that takes the given pen and brush rather than the state's.
    /// </summary>
    internal override void ReplayRegions(ItemList2 regions, ClipRegion2 pen, BrushBase brush)
    {
        BitmapData2 o = new BitmapData2();
        for (int i = 0; i < regions.GetItems().Count; i++)
        {
            o.AddObject(ClipNode.FromRectangle((RectangleF)regions.GetItems()[i]));
        }
        this.ApplyRasterization(o, pen, brush);
    }

    /// <summary>
    /// Polylines are stroked only. Inside a path they join the open figure, which stays open.
    /// </summary>
    internal override void DrawPolyline(PointF[] points)
    {
        if (points.Length <= 0)
        {
            return;
        }
        if (inPath)
        {
            this.EnsurePathWriter();
            if (hasCurrentPoint)
            {
                ClipNode.AppendLines(ref pathWriter, points);
            }
            else
            {
                pathWriter.AddLines(points);
            }
            return;
        }
        BitmapData2 o = hasCurrentPoint ? PathFactory.CreateLinesFromCurrent(points, false) : PathFactory.CreateLines(points, false);
        this.ApplyRasterization(o, true, false);
    }

    /// <summary>
    /// The points are treated as Bezier control points. Inside a path with a current point, the
    /// current point is moved to points[0] before EnsurePathWriter, so a newly created writer
    /// starts there.
    /// </summary>
    internal override void RecordPolygon(PointF[] points)
    {
        if (points.Length <= 0)
        {
            return;
        }
        if (inPath)
        {
            if (hasCurrentPoint)
            {
                this.SetCurrentPoint(points[0]);
                this.EnsurePathWriter();
                ClipNode.AppendBeziers(ref pathWriter, points);
            }
            else
            {
                this.EnsurePathWriter();
                pathWriter.AddBeziers(points);
            }
            return;
        }
        BitmapData2 o = hasCurrentPoint ? PathFactory.CreateBeziersFromCurrent(points) : PathFactory.CreateBeziers(points);
        this.ApplyRasterization(o, true, false);
    }

    /// <summary>
    /// There is no empty check here. Without a current point, each point set becomes its own open
    /// figure through EndPath(false). With one, all sets are appended to the same writer and no
    /// figure is ended.
    /// </summary>
    internal override void RecordPolygonSet(PointF[][] points)
    {
        if (inPath)
        {
            if (hasCurrentPoint)
            {
                this.EnsurePathWriter();
                for (int i = 0; i < points.GetLength(0); i++)
                {
                    ClipNode.AppendLines(ref pathWriter, points[i]);
                }
            }
            else
            {
                foreach (PointF[] pts in points)
                {
                    this.EnsurePathWriter();
                    pathWriter.AddLines(pts);
                    this.EndPath(false);
                }
            }
            return;
        }
        BitmapData2 o = hasCurrentPoint ? PathFactory.CreateLineSetsFromCurrent(points, false) : PathFactory.CreateLineSets(points, false);
        this.ApplyRasterization(o, true, false);
    }

    /// <summary>
    /// Curves are closed and both stroked and filled. Inside a path without a current point, the
    /// points form one figure that is closed at once.
    /// </summary>
    internal override void DrawCurve(PointF[] points)
    {
        if (points.Length <= 0)
        {
            return;
        }
        if (inPath && !hasCurrentPoint)
        {
            this.EnsurePathWriter();
            pathWriter.AddLines(points);
            this.EndPath(true);
            return;
        }
        BitmapData2 o = hasCurrentPoint ? PathFactory.CreateLinesFromCurrent(points, true) : PathFactory.CreateLines(points, true);
        // The first figure of the new path becomes pathWriter, so later path calls append to that
        // figure.
        if (hasCurrentPoint)
        {
            pathWriter = (ClipNode)o.GetObject(0);
        }
        this.ApplyRasterization(o, true, true);
    }

    /// <summary>
    /// Like DrawCurve, but each point set becomes its own closed figure.
    /// </summary>
    internal override void DrawPolyCurves(PointF[][] points)
    {
        if (points.Length <= 0)
        {
            return;
        }
        if (inPath && !hasCurrentPoint)
        {
            foreach (PointF[] pts in points)
            {
                this.EnsurePathWriter();
                pathWriter.AddLines(pts);
                this.EndPath(true);
            }
            return;
        }
        BitmapData2 o = hasCurrentPoint ? PathFactory.CreateLineSetsFromCurrent(points, true) : PathFactory.CreateLineSets(points, true);
        this.ApplyRasterization(o, true, true);
    }

    /// <summary>
    /// An empty rectangle draws nothing. An open arc is stroked only, while the closed arc,
    /// ellipse, pie and rounded rectangle below are stroked and filled.
    /// </summary>
    internal override void DrawOpenArc(RectangleF rc, PointF offset1, PointF offset2)
    {
        if (rc.IsEmpty)
        {
            return;
        }
        BitmapData2 o = hasCurrentPoint ? PathFactory.CreateArcFromCurrent(rc, offset1, offset2) : PathFactory.CreateArc(rc, offset1, offset2);
        this.ApplyRasterization(o, true, false);
    }

    internal override void DrawEllipse(RectangleF rc)
    {
        if (rc.IsEmpty)
        {
            return;
        }
        BitmapData2 o = hasCurrentPoint ? PathFactory.CreateEllipseFromCurrent(rc) : PathFactory.CreateEllipse(rc);
        this.ApplyRasterization(o, true, true);
    }

    internal override void DrawArc(RectangleF rc, PointF offset1, PointF offset2)
    {
        if (rc.IsEmpty)
        {
            return;
        }
        BitmapData2 o = hasCurrentPoint ? PathFactory.CreateClosedArcFromCurrent(rc, offset1, offset2) : PathFactory.CreateClosedArc(rc, offset1, offset2);
        this.ApplyRasterization(o, true, true);
    }

    /// <summary>
    /// Unlike the arc and ellipse methods, DrawPie and DrawEllipseIn do not skip an empty
    /// rectangle.
    /// </summary>
    internal override void DrawPie(RectangleF rc, PointF offset1, PointF offset2)
    {
        BitmapData2 o = hasCurrentPoint ? PathFactory.CreatePieFromCurrent(rc, offset1, offset2) : PathFactory.CreatePie(rc, offset1, offset2);
        this.ApplyRasterization(o, true, true);
    }

    internal override void DrawEllipseIn(RectangleF rc, SizeF roundOffset)
    {
        BitmapData2 o = hasCurrentPoint ? PathFactory.CreateRoundRectFromCurrent(rc, roundOffset) : PathFactory.CreateRoundRect(rc, roundOffset);
        this.ApplyRasterization(o, true, true);
    }

    internal override void DrawImageBytes(RectangleF source, RectangleF destination, byte[] data)
    {
        Node2 graphicsObj = new Node2();
        PointF location = new PointF(destination.Left, destination.Top);
        SizeF size = new SizeF(destination.Width, destination.Height);
        // Only the destination rectangle places the image.
        ImageElement item = new ImageElement(location, size, data);
        graphicsObj.AddObject(item);
        // A Clone of the world matrix is stored on the image node, so the node keeps its own
        // matrix object.
        graphicsObj.SetTarget(this.GetDeviceContext().GetState().GetTransformState().GetMatrix().Clone());
        this.AddGraphicsObject(graphicsObj);
    }

    internal override void DrawImageBytesTransformed(RectangleF source, RectangleF destination, TransformMatrix matrix, byte[] data)
    {
        Node2 graphicsObj = new Node2();
        PointF location = new PointF(destination.Left, destination.Top);
        SizeF size = new SizeF(destination.Width, destination.Height);
        ImageElement item = new ImageElement(location, size, data);
        graphicsObj.AddObject(item);
        graphicsObj.SetTarget(this.GetDeviceContext().GetState().GetTransformState().GetMatrix().Clone());
        // The extra matrix is prepended, so it acts on image coordinates before the world matrix.
        graphicsObj.GetTarget().Multiply(matrix, MatrixOrder.Prepend);
        this.AddGraphicsObject(graphicsObj);
    }

    private void ApplyRasterization(BitmapData2 g, bool applyPen, bool applyBrush)
    {
        this.ApplyRasterization(g, applyPen, applyBrush, false);
    }

    /// <summary>
    /// The pen is cloned from the state. When adjust is set and a brush exists, the brush is
    /// replaced by a solid DefaultBrush of the brush colour.
    /// </summary>
    private void ApplyRasterization(BitmapData2 g, bool applyPen, bool applyBrush, bool adjust)
    {
        ClipRegion2 item = null;
        BrushBase o = null;
        GraphicsState2 graphicsObj = this.GetDeviceContext().GetState();
        if (applyPen)
        {
            item = CloneRegion(graphicsObj.GetPen());
        }
        if (applyBrush)
        {
            o = graphicsObj.GetBrush();
        }
        if (adjust && (o != null))
        {
            o = new DefaultBrush(graphicsObj.GetBrushColor());
        }
        this.ApplyRasterization(g, item, o);
    }

    /// <summary>
    /// Copies a pen field by field. PenType 0 builds the copy from colour and width, and other
    /// types build it from the brush. The dash pattern is copied only for a non-zero dash style,
    /// and it is set before the style. Any exception is swallowed and the partly filled copy is
    /// returned, which is null if the constructor threw.
    /// </summary>
    public static ClipRegion2 CloneRegion(ClipRegion2 stdPen)
    {
        ClipRegion2 pen = null;
        if (stdPen == null)
        {
            return null;
        }
        try
        {
            if (stdPen.PenType == 0)
            {
                pen = new ClipRegion2(stdPen.Color, stdPen.GetWidth());
            }
            else
            {
                pen = new ClipRegion2(stdPen.GetBrush(), stdPen.GetWidth());
            }
            if (stdPen.GetBrush() != null)
            {
                pen.SetBrush(stdPen.GetBrush());
            }
            pen.SetStartCap(stdPen.GetStartCap());
            pen.SetEndCap(stdPen.GetEndCap());
            pen.SetDashCap(stdPen.GetDashCap());
            pen.SetLineJoin(stdPen.GetLineJoin());
            if (stdPen.GetDashStyle() != 0)
            {
                pen.SetDashPattern(stdPen.GetDashPattern());
            }
            pen.SetDashStyle(stdPen.GetDashStyle());
            pen.SetMiterLimit(stdPen.GetMiterLimit());
            pen.SetAlignment(stdPen.GetAlignment());
            pen.PenType = stdPen.PenType;
        }
        catch
        {
            return pen;
        }
        return pen;
    }

    /// <summary>
    /// With neither pen nor brush nothing is recorded. Otherwise both are attached even if one is
    /// null, followed by the state's poly fill mode and a clone of the world matrix.
    /// </summary>
    private void ApplyRasterization(BitmapData2 g, ClipRegion2 pen, BrushBase brush)
    {
        if ((pen == null) && (brush == null))
        {
            return;
        }
        g.AddAttribute(pen);
        g.AddAttribute(brush);
        GraphicsState2 graphicsObj = this.GetDeviceContext().GetState();
        g.AddAttribute(StyleFactory.FromFillMode(graphicsObj.GetPolyFillMode()));
        g.AddAttribute(graphicsObj.GetTransformState().GetMatrix().Clone());
        this.AddGraphicsObject(g);
    }

    /// <summary>
    /// Only acts inside a path. It attaches the state's current poly fill mode to currentPath, not
    /// the gfm argument.
    /// </summary>
    internal override void SetFillMode(GdiFillMode gfm)
    {
        if (this.inPath)
        {
            this.currentPath.AddAttribute(StyleFactory.FromFillMode(this.GetDeviceContext().GetState().GetPolyFillMode()));
        }
    }

    private void EnsurePathWriter()
    {
        if (pathWriter == null)
        {
            // With a current point, the new figure starts at the device context's current
            // position.
            pathWriter = hasCurrentPoint ? new ClipNode(this.GetCurrentPoint()) : new ClipNode();
        }
    }

    internal override void FlushPath()
    {
        this.EndPath(true);
    }

    /// <summary>
    /// Starts an empty path and drops any figure still being built.
    /// </summary>
    internal override void OpenPath()
    {
        this.inPath = true;
        currentPath = new BitmapData2();
        pathWriter = null;
    }

    /// <summary>
    /// Finishes the open figure without closing it and stamps the matrix. currentPath is kept so
    /// that a later fill, stroke or clip call can use it.
    /// </summary>
    internal override void CloseFigure()
    {
        this.EndPath(false);
        this.ApplyPathTransform();
        this.inPath = false;
    }

    internal override void BeginPath()
    {
        this.ApplyPathTransform();
    }

    /// <summary>
    /// Adds the world matrix only while in a path and only if currentPath has no matrix yet, so the
    /// first matrix stamped wins.
    /// </summary>
    private void ApplyPathTransform()
    {
        if (this.inPath && TransformMatrix.AreEqual(this.currentPath.GetTarget(), null))
        {
            this.currentPath.AddAttribute(this.GetDeviceContext().GetState().GetTransformState().GetMatrix().Clone());
        }
    }

    /// <summary>
    /// Does nothing without an open figure. The close flag decides whether the figure's segment is
    /// closed. Clearing pathWriter makes the next segment start a new figure.
    /// </summary>
    public override void EndPath(bool close)
    {
        if (pathWriter == null)
        {
            return;
        }
        pathWriter.CloseSegment(close);
        // currentPath is created here only in current-point mode, where DrawCurve can leave a
        // writer outside OpenPath.
        if ((currentPath == null) && hasCurrentPoint)
        {
            currentPath = new BitmapData2();
        }
        currentPath.AddObject(pathWriter);
        pathWriter = null;
    }

    /// <summary>
    /// Requires both a path and a brush. The last figure is closed before filling.
    /// </summary>
    internal override void FillPath()
    {
        BrushBase currentImageFillBrush = this.GetDeviceContext().GetState().GetBrush();
        if ((currentPath == null) || (currentImageFillBrush == null))
        {
            return;
        }
        this.EndPath(true);
        currentPath.AddAttribute(currentImageFillBrush);
        WritePath();
    }

    /// <summary>
    /// Requires a pen. The last figure is left open and the pen is attached to the path.
    /// </summary>
    internal override void FillPathWithClip()
    {
        ClipRegion2 currentImageFillPen = this.GetDeviceContext().GetState().GetPen();
        if ((currentPath == null) || (currentImageFillPen == null))
        {
            return;
        }
        this.EndPath(false);
        currentPath.AddAttribute(currentImageFillPen);
        WritePath();
    }

    /// <summary>
    /// Needs a path and at least one of brush or pen. Both are attached, so one may be null.
    /// </summary>
    internal override void StrokeAndFillPath()
    {
        BrushBase currentImageFillBrush = this.GetDeviceContext().GetState().GetBrush();
        ClipRegion2 currentImageFillPen = this.GetDeviceContext().GetState().GetPen();
        if (currentPath == null)
        {
            return;
        }
        if ((currentImageFillBrush == null) && (currentImageFillPen == null))
        {
            return;
        }
        this.EndPath(false);
        currentPath.AddAttribute(currentImageFillBrush);
        currentPath.AddAttribute(currentImageFillPen);
        WritePath();
    }

    /// <summary>
    /// The path is recorded once and then forgotten, so a second fill call without a new path does
    /// nothing.
    /// </summary>
    private void WritePath()
    {
        this.AddGraphicsObject(this.currentPath);
        this.currentPath = null;
    }

    /// <summary>
    /// The path is intersected into the clip using regionMode and then discarded without being
    /// drawn.
    /// </summary>
    internal override void ApplyClipRegion(GdiRegionMode regionMode)
    {
        if (this.currentPath == null)
        {
            return;
        }
        this.EndPath(true);
        this.GetDeviceContext().GetState().IntersectClip(this.currentPath, regionMode);
        this.currentPath = null;
    }

    /// <summary>
    /// Every recorded object is wrapped with the device matrix at the time of the call and appended
    /// to the root in call order.
    /// </summary>
    private void AddGraphicsObject(PathSegment graphicsObj)
    {
        Node2 graphicsObj2 = new Node2();
        graphicsObj2.SetTarget(this.GetDeviceContext().GetState().GetDeviceMatrix());
        graphicsObj2.AddObject(graphicsObj);
        this.transform.AddObject(graphicsObj2);
    }
}
