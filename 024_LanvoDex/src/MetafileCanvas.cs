/*
 * Records metafile drawing calls as a tree of page objects rather than painting pixels. Each
 * drawing override builds a path, text or image element and attaches the pen, brush, fill rule and
 * a clone of the world transform taken from the device state. AddElement then wraps the element in
 * a group carrying the current clip and appends it to the shared root object in transform. Between
 * BeginPath and EndPath, line and curve calls collect figures in currentClip, and FlushClip moves
 * them into pendingGroup. FillPath, StrokePath, StrokeAndFillPath or CombineRegion then consume
 * that group. The useGdiPlus flag picks between the two path-building styles throughout.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

internal partial class MetafileCanvas : GraphicsCanvas
{
    /// <summary>
    /// Fields are assigned before InitializeTransform runs, because that method reads the frame
    /// bounds to seed the root object.
    /// </summary>
    internal MetafileCanvas(RenderContext3 context, SizeF size, bool flag, RenderOptions options)
        : base(context, flag)
    {
        this.frame = context;
        this.targetSize = size;
        this.useGdiPlus = options.IsGdiPlusEnabled();
        this.InitializeTransform();
    }

    /// <summary>
    /// Reads and writes the device position; DrawBeziers sets it so that EnsurePath can start a new
    /// GDI+ figure at the first control point.
    /// </summary>
    internal PointF CurrentPoint
    {
        get
        {
            return this.GetDevice().GetPosition();
        }
        set
        {
            this.GetDevice().SetPosition(value);
        }
    }

    /// <summary>
    /// Maps the frame bounds onto targetSize, overwriting the root matrix on every read. Example:
    /// bounds (100,50) 200x100 with target 400x300 give scaleX 2 and scaleY 3; the prepended
    /// translate runs first, so (100,50) goes to (0,0) and (300,150) goes to (400,300).
    /// </summary>
    internal PageObject ScaledTransform
    {
        get
        {
            float scaleX = 0f;
            float scaleY = 0f;
            scaleX = this.targetSize.Width / this.frame.GetBounds().Width;
            scaleY = this.targetSize.Height / this.frame.GetBounds().Height;
            this.transform.SetTarget(new TransformMatrix(scaleX, 0f, 0f, scaleY, 0f, 0f));
            this.transform.GetTarget().Translate(-this.frame.GetBounds().X, -this.frame.GetBounds().Y, MatrixOrder.Prepend);
            return this.transform;
        }
    }

    /// <summary>
    /// Clears the matrix on the same shared object, so any reference earlier returned by
    /// ScaledTransform loses its scaling too.
    /// </summary>
    internal PageObject IdentityTransform
    {
        get
        {
            this.transform.SetTarget((TransformMatrix)null);
            return this.transform;
        }
    }

    /// <summary>
    /// Discards everything recorded so far by building a fresh root object.
    /// </summary>
    public void Reset()
    {
        this.InitializeTransform();
    }

    private void InitializeTransform()
    {
        // The frame rectangle goes into the sibling slot, the same slot AddElement fills with the
        // device clip for each group.
        this.transform = new PageObject();
        this.transform.SetSibling(TextElement.FromRectangle(this.frame.GetBounds()));
    }

    /// <summary>
    /// When the UpdateCP align flag is set, the passed origin is ignored: text starts at the device
    /// position, and that position moves by the summed text size. The background is added before
    /// the text so the text lies on top of it.
    /// </summary>
    internal override void DrawText(PointF origin, string text, SizeF[] widths, GdiGraphicsMode graphicsMode, float scaleX, float scaleY)
    {
        GraphicsState3 state = this.GetDevice().GetState();
        bool updateCurrentPoint = (state.GetTextAlign() & GdiTextAlign.UpdateCP) != 0;
        text = this.SanitizeText(text);
        if (widths == null)
        {
            // Measured widths have height 0. For example, widths 5 and 7 sum to 12x0, so the box
            // becomes 12 wide and exactly one font descent high.
            widths = this.MeasureCharacters(text);
        }
        SizeF textSize = this.SumSizes(widths);
        SizeF boxSize = this.AddDescent(textSize);
        if (updateCurrentPoint)
        {
            origin = this.GetDevice().GetPosition();
            this.GetDevice().SetPosition(StringUtil.OffsetPoint(origin, textSize));
        }
        TransformMatrix textTransform = state.GetTextTransform(origin, boxSize, graphicsMode, scaleX, scaleY);
        this.DrawTextBackground(boxSize, textTransform);
        this.DrawTextCore(text, widths, textTransform, graphicsMode, scaleX, scaleY);
    }

    /// <summary>
    /// Control codes are replaced with a fixed substitute string; every other code is mapped
    /// through CharCodeMapper.ToUnicode.
    /// </summary>
    private string SanitizeText(string text)
    {
        StringBuilder stringBuilder = new StringBuilder();
        foreach (int code in new CharEnumerator(text))
        {
            stringBuilder.Append(this.IsControlCharacter(code) ? PdfNamedAction.b("", 7) : CharCodeMapper.ToUnicode(code));
        }
        return stringBuilder.ToString();
    }

    /// <summary>
    /// Returns true only for 0–31 and 128–159. Negative codes fail the first test and return false
    /// at the code &lt; 128 check, as do 32–127 and anything above 159.
    /// </summary>
    private bool IsControlCharacter(int code)
    {
        if (code >= 0 && code <= 31)
        {
            return true;
        }
        if (code < 128)
        {
            return false;
        }
        if (code <= 159)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Produces one entry per code yielded by CharEnumerator, holding only the measured width so
    /// that SumSizes accumulates width alone.
    /// </summary>
    private SizeF[] MeasureCharacters(string text)
    {
        ArrayList arrayList = new ArrayList();
        foreach (int code in new CharEnumerator(text))
        {
            arrayList.Add(new SizeF(this.GetDevice().GetState().MeasureText(CharCodeMapper.ToUnicode(code)).Width, 0f));
        }
        return (SizeF[])arrayList.ToArray(typeof(SizeF));
    }

    /// <summary>
    /// Adds both components; an empty array yields 0x0.
    /// </summary>
    private SizeF SumSizes(SizeF[] sizes)
    {
        SizeF result = new SizeF(0f, 0f);
        for (int i = 0; i < sizes.Length; i++)
        {
            result += sizes[i];
        }
        return result;
    }

    private SizeF AddDescent(SizeF size)
    {
        return new SizeF(size.Width, size.Height + this.GetDevice().GetState().GetFont().GetDescent());
    }

    /// <summary>
    /// The text sits at the local origin of its own object, so its position, rotation and scale
    /// come entirely from textTransform. The background passed here is transparent because
    /// DrawTextBackground paints the box separately.
    /// </summary>
    private void DrawTextCore(string text, SizeF[] widths, TransformMatrix textTransform, GdiGraphicsMode graphicsMode, float scaleX, float scaleY)
    {
        GraphicsState3 state = this.GetDevice().GetState();
        PageObject textObject = new PageObject();
        textObject.SetTarget(textTransform);
        FormFieldInfo textInfo = new FormFieldInfo(state.GetFont(), state.GetTextColor(), ColorValue.Transparent, default(PointF), text, 0f);
        textObject.Add(textInfo);
        this.AddElement(textObject);
    }

    private void DrawTextBackground(SizeF size, TransformMatrix textTransform)
    {
        // A zero-alpha background colour means no box is recorded at all.
        if (this.GetDevice().GetState().GetBackgroundColor().GetAlpha() == 0)
        {
            return;
        }
        TextElement background = this.CreateTextBox(default(PointF), size);
        background.Apply((BrushRecord)new Brush2(this.GetDevice().GetState().GetBackgroundColor()));
        background.Apply(textTransform.Clone());
        this.AddElement(background);
    }

    /// <summary>
    /// Moves the box up by the font ascent so that its top edge sits one ascent above the baseline
    /// origin; for example, origin (0,0) with ascent 10 gives a top at y = -10.
    /// </summary>
    private TextElement CreateTextBox(PointF origin, SizeF size)
    {
        return TextElement.FromRectangle(new RectangleF(new PointF(origin.X, origin.Y - this.GetDevice().GetState().GetFont().GetAscent()), size));
    }

    /// <summary>
    /// A zero-length line stroked with a pen of the given colour, with no brush.
    /// </summary>
    internal override void SetPixel(PointF point, ColorValue color)
    {
        TextElement element = TextElement.FromLine(point, point);
        this.Draw(element, new DrawingPen(color), null);
    }

    /// <summary>
    /// While a path is being recorded, the segment from the current position is added to the open
    /// figure; otherwise it is stroked at once. This method never moves the current position.
    /// </summary>
    internal override void LineTo(PointF point)
    {
        if (this.isRecording)
        {
            this.EnsurePath();
            PointF[] points = new PointF[2];
            points[0] = this.GetDevice().GetPosition();
            points[1] = point;
            if (!this.useGdiPlus)
            {
                this.currentClip.AddCurves(points);
            }
            else
            {
                FigurePath.AppendPoints(ref this.currentClip, points);
            }
        }
        else
        {
            TextElement element = TextElement.FromLine(this.GetDevice().GetPosition(), point);
            this.Draw(element, true, false);
        }
    }

    internal override void DrawRectangle(RectangleF rectangle)
    {
        TextElement element = TextElement.FromRectangle(rectangle);
        this.Draw(element, true, true);
    }

    internal override void FillRectangle(RectangleF rectangle)
    {
        TextElement element = TextElement.FromRectangle(rectangle);
        this.Draw(element, false, true);
    }

    /// <summary>
    /// useBackground only swaps an existing brush for one in the background colour, so when the
    /// state has no brush nothing is erased.
    /// </summary>
    internal override void EraseRectangle(RectangleF rectangle)
    {
        TextElement element = TextElement.FromRectangle(rectangle);
        this.Draw(element, false, true, true);
    }

    /// <summary>
    /// Each region rectangle becomes its own subpath. The supplied pen and brush are used directly
    /// instead of those in the device state.
    /// </summary>
    internal override void DrawRegion(RegionObject region, DrawingPen pen, BrushRecord brush)
    {
        TextElement element = new TextElement();
        for (int i = 0; i < region.Rectangles.Count; i++)
        {
            element.Add(FigurePath.CreateRectangle((RectangleF)region.Rectangles[i]));
        }
        this.Draw(element, pen, brush);
    }

    internal override void DrawPolyline(PointF[] points)
    {
        // Empty arrays record nothing, either in a path or on the page.
        if (points.Length > 0)
        {
            if (this.isRecording)
            {
                this.EnsurePath();
                if (!this.useGdiPlus)
                {
                    this.currentClip.AddCurves(points);
                }
                else
                {
                    FigurePath.AppendPoints(ref this.currentClip, points);
                }
            }
            else
            {
                TextElement element = this.useGdiPlus ? ElementFactory.CreateGdiPlusPath(points, false) : ElementFactory.CreateGdiPath(points, false);
                this.Draw(element, true, false);
            }
        }
    }

    internal override void DrawBeziers(PointF[] points)
    {
        if (points.Length > 0)
        {
            if (this.isRecording)
            {
                // In GDI mode the Bezier points are appended as a polyline to the open figure.
                if (!this.useGdiPlus)
                {
                    this.EnsurePath();
                    this.currentClip.AddPolyline(points);
                }
                else
                {
                    // Must come before EnsurePath, which seeds a new GDI+ figure with
                    // CurrentPoint; it only matters when no figure is open yet.
                    this.CurrentPoint = points[0];
                    this.EnsurePath();
                    FigurePath.AppendBezierCurves(ref this.currentClip, points);
                }
            }
            else
            {
                TextElement element = this.useGdiPlus ? ElementFactory.CreateGdiPlusPath(points) : ElementFactory.CreateGdiPath(points);
                this.Draw(element, true, false);
            }
        }
    }

    internal override void DrawPolyPolyline(PointF[][] lines)
    {
        if (lines.Length > 0)
        {
            if (this.isRecording)
            {
                if (!this.useGdiPlus)
                {
                    // In GDI mode each line is flushed as a separate open figure. The GDI+ branch
                    // below appends every line to a single figure instead.
                    foreach (PointF[] line in lines)
                    {
                        this.EnsurePath();
                        this.currentClip.AddCurves(line);
                        this.FlushClip(false);
                    }
                }
                else
                {
                    this.EnsurePath();
                    for (int i = 0; i < lines.Length; i++)
                    {
                        FigurePath.AppendPoints(ref this.currentClip, lines[i]);
                    }
                }
            }
            else
            {
                TextElement element = this.useGdiPlus ? ElementFactory.CreateGdiPlusPath(lines, false) : ElementFactory.CreateGdiPath(lines, false);
                this.Draw(element, true, false);
            }
        }
    }

    internal override void DrawPolygon(PointF[] points)
    {
        if (points.Length > 0)
        {
            // In GDI+ mode polygons are never added to a recording path. They are drawn
            // immediately, and the first figure is left in currentClip.
            if (this.isRecording && !this.useGdiPlus)
            {
                this.EnsurePath();
                this.currentClip.AddCurves(points);
                this.FlushClip(true);
            }
            else
            {
                TextElement element = this.useGdiPlus ? ElementFactory.CreateGdiPlusPath(points, true) : ElementFactory.CreateGdiPath(points, true);
                if (this.useGdiPlus)
                {
                    this.currentClip = (FigurePath)element.GetItem(0);
                }
                this.Draw(element, true, true);
            }
        }
    }

    internal override void DrawPolyPolygon(PointF[][] polygons)
    {
        if (polygons.Length > 0)
        {
            // In GDI mode each polygon is closed and flushed as its own figure into pendingGroup.
            if (this.isRecording && !this.useGdiPlus)
            {
                foreach (PointF[] polygon in polygons)
                {
                    this.EnsurePath();
                    this.currentClip.AddCurves(polygon);
                    this.FlushClip(true);
                }
            }
            else
            {
                TextElement element = this.useGdiPlus ? ElementFactory.CreateGdiPlusPath(polygons, true) : ElementFactory.CreateGdiPath(polygons, true);
                this.Draw(element, true, true);
            }
        }
    }

    internal override void DrawArc(RectangleF bounds, PointF start, PointF end)
    {
        // Empty bounds skip the arc, the ellipse and the chord.
        if (!bounds.IsEmpty)
        {
            TextElement element = this.useGdiPlus ? ElementFactory.CreateGdiPlusArc(bounds, start, end) : ElementFactory.CreateGdiArc(bounds, start, end);
            this.Draw(element, true, false);
        }
    }

    internal override void DrawEllipse(RectangleF bounds)
    {
        if (!bounds.IsEmpty)
        {
            TextElement element = this.useGdiPlus ? ElementFactory.CreateGdiPlusPath(bounds) : ElementFactory.CreateGdiPath(bounds);
            this.Draw(element, true, true);
        }
    }

    internal override void DrawChord(RectangleF bounds, PointF start, PointF end)
    {
        if (!bounds.IsEmpty)
        {
            TextElement element = this.useGdiPlus ? ElementFactory.CreateGdiPlusChord(bounds, start, end) : ElementFactory.CreateGdiChord(bounds, start, end);
            this.Draw(element, true, true);
        }
    }

    internal override void DrawPie(RectangleF bounds, PointF start, PointF end)
    {
        TextElement element = this.useGdiPlus ? ElementFactory.CreateGdiPlusPath(bounds, start, end) : ElementFactory.CreateGdiPath(bounds, start, end);
        this.Draw(element, true, true);
    }

    internal override void DrawRoundRectangle(RectangleF bounds, SizeF corner)
    {
        TextElement element = this.useGdiPlus ? ElementFactory.CreateGdiPlusPath(bounds, corner) : ElementFactory.CreateGdiPath(bounds, corner);
        this.Draw(element, true, true);
    }

    /// <summary>
    /// The image fills the destination rectangle in world coordinates, under a clone of the current
    /// world transform.
    /// </summary>
    internal override void DrawImage(RectangleF source, RectangleF destination, byte[] imageData)
    {
        PageObject imageObject = new PageObject();
        PointF location = new PointF(destination.Left, destination.Top);
        SizeF size = new SizeF(destination.Width, destination.Height);
        PaperImage image = new PaperImage(location, size, imageData);
        imageObject.Add(image);
        imageObject.SetTarget(this.GetDevice().GetState().GetWorldTransform().GetMatrix().Clone());
        this.AddElement(imageObject);
    }

    internal override void DrawImage(RectangleF source, RectangleF destination, TransformMatrix imageTransform, byte[] imageData)
    {
        PageObject imageObject = new PageObject();
        PointF location = new PointF(destination.Left, destination.Top);
        SizeF size = new SizeF(destination.Width, destination.Height);
        PaperImage image = new PaperImage(location, size, imageData);
        imageObject.Add(image);
        imageObject.SetTarget(this.GetDevice().GetState().GetWorldTransform().GetMatrix().Clone());
        // Prepending applies imageTransform to image coordinates before the world transform.
        imageObject.GetTarget().Multiply(imageTransform, MatrixOrder.Prepend);
        this.AddElement(imageObject);
    }

    private void Draw(TextElement element, bool stroke, bool fill)
    {
        this.Draw(element, stroke, fill, false);
    }

    /// <summary>
    /// The pen is copied through ClonePenStyle while the brush is used as is. Erasing replaces the
    /// brush only when filling produced one.
    /// </summary>
    private void Draw(TextElement element, bool stroke, bool fill, bool useBackground)
    {
        DrawingPen pen = null;
        BrushRecord brush = null;
        GraphicsState3 state = this.GetDevice().GetState();
        if (stroke)
        {
            pen = ClonePenStyle(state.GetPen());
        }
        if (fill)
        {
            brush = state.GetBrush();
        }
        if (useBackground && brush != null)
        {
            brush = new Brush2(state.GetBackgroundColor());
        }
        this.Draw(element, pen, brush);
    }

    /// <summary>
    /// PenType other than zero builds the clone from the brush, otherwise from the colour.
    /// DashPattern is copied only for a non-zero DashStyle, and before DashStyle is assigned. Any
    /// exception ends the copying silently: the result is then whatever was built so far, or null
    /// if construction itself threw.
    /// </summary>
    public static DrawingPen ClonePenStyle(DrawingPen pen)
    {
        DrawingPen clone = null;
        if (pen == null)
        {
            return null;
        }
        try
        {
            if (pen.PenType != 0)
            {
                clone = new DrawingPen(pen.Brush, pen.Width);
            }
            else
            {
                clone = new DrawingPen(pen.Color, pen.Width);
            }
            if (pen.Brush != null)
            {
                clone.Brush = pen.Brush;
            }
            clone.StartCap = pen.StartCap;
            clone.EndCap = pen.EndCap;
            clone.LineJoin = pen.LineJoin;
            clone.MiterLimit = pen.MiterLimit;
            if (pen.DashStyle != 0)
            {
                clone.DashPattern = pen.DashPattern;
            }
            clone.DashStyle = pen.DashStyle;
            clone.DashCap = pen.DashCap;
            clone.DashOffset = pen.DashOffset;
            clone.PenType = pen.PenType;
        }
        catch
        {
        }
        return clone;
    }

    private void Draw(TextElement element, DrawingPen pen, BrushRecord brush)
    {
        // When both pen and brush are null, nothing is recorded. Otherwise the fill rule comes
        // from the current fill mode and a clone of the world transform is attached.
        if (pen != null || brush != null)
        {
            element.Apply(pen);
            element.Apply(brush);
            GraphicsState3 state = this.GetDevice().GetState();
            element.Apply(ElementHelper.CreateFillRule(state.GetFillMode()));
            element.Apply(state.GetWorldTransform().GetMatrix().Clone());
            this.AddElement(element);
        }
    }

    /// <summary>
    /// Has an effect only while recording, and applies the fill mode read from the device state to
    /// the pending group.
    /// </summary>
    internal override void SetFillMode(GdiFillMode fillMode)
    {
        if (this.isRecording)
        {
            this.pendingGroup.Apply(ElementHelper.CreateFillRule(this.GetDevice().GetState().GetFillMode()));
        }
    }

    private void EnsurePath()
    {
        // A GDI+ figure starts at the current position; a GDI figure starts empty.
        if (this.currentClip == null)
        {
            this.currentClip = (this.useGdiPlus ? new FigurePath(this.CurrentPoint) : new FigurePath());
        }
    }

    internal override void CloseFigure()
    {
        this.FlushClip(true);
    }

    /// <summary>
    /// Starting a new path drops any unconsumed pending group and open figure.
    /// </summary>
    internal override void BeginPath()
    {
        this.isRecording = true;
        this.pendingGroup = new TextElement();
        this.currentClip = null;
    }

    /// <summary>
    /// The group stays pending after this call, so a later fill, stroke or CombineRegion can still
    /// consume it.
    /// </summary>
    internal override void EndPath()
    {
        this.FlushClip(false);
        this.ApplyPathTransform();
        this.isRecording = false;
    }

    /// <summary>
    /// Only attaches the world transform; curves themselves are not flattened here.
    /// </summary>
    internal override void FlattenPath()
    {
        this.ApplyPathTransform();
    }

    private void ApplyPathTransform()
    {
        if (this.isRecording)
        {
            // Only the first call assigns a transform, so later world-transform changes do not
            // replace the one captured for the path.
            if (TransformMatrix.AreEqual(this.pendingGroup.GetTransform(), null))
            {
                this.pendingGroup.Apply(this.GetDevice().GetState().GetWorldTransform().GetMatrix().Clone());
            }
        }
    }

    /// <summary>
    /// Does nothing when no figure is open. In GDI+ mode it creates a pending group when none
    /// exists, for example after a fill has already consumed one.
    /// </summary>
    public override void FlushClip(bool closed)
    {
        if (this.currentClip == null)
        {
            return;
        }
        if (this.useGdiPlus && this.pendingGroup == null)
        {
            this.pendingGroup = new TextElement();
        }
        this.currentClip.IsClosed = closed;
        this.pendingGroup.Add(this.currentClip);
        this.currentClip = null;
    }

    internal override void FillPath()
    {
        // The last figure is closed before filling. With no group or no brush, nothing is drawn
        // and the group stays pending.
        BrushRecord brush = this.GetDevice().GetState().GetBrush();
        if (this.pendingGroup != null && brush != null)
        {
            this.FlushClip(true);
            this.pendingGroup.Apply(brush);
            this.CommitPendingGroup();
        }
    }

    internal override void StrokePath()
    {
        // The last figure stays open for stroking. With no group or no pen, the group remains
        // pending.
        DrawingPen pen = this.GetDevice().GetState().GetPen();
        if (this.pendingGroup != null && pen != null)
        {
            this.FlushClip(false);
            this.pendingGroup.Apply(pen);
            this.CommitPendingGroup();
        }
    }

    internal override void StrokeAndFillPath()
    {
        BrushRecord brush = this.GetDevice().GetState().GetBrush();
        DrawingPen pen = this.GetDevice().GetState().GetPen();
        // Either tool may be null here; both are applied as they are, and the last figure is left
        // open.
        if (this.pendingGroup != null && (brush != null || pen != null))
        {
            this.FlushClip(false);
            this.pendingGroup.Apply(brush);
            this.pendingGroup.Apply(pen);
            this.CommitPendingGroup();
        }
    }

    /// <summary>
    /// Clearing pendingGroup makes later path operations no-ops until BeginPath starts a new group,
    /// or a GDI+ FlushClip creates one.
    /// </summary>
    private void CommitPendingGroup()
    {
        this.AddElement(this.pendingGroup);
        this.pendingGroup = null;
    }

    /// <summary>
    /// The recorded path is merged into the device clip using mode and is not drawn; the group is
    /// then discarded.
    /// </summary>
    internal override void CombineRegion(GdiRegionMode mode)
    {
        if (this.pendingGroup == null)
        {
            return;
        }
        this.FlushClip(true);
        this.GetDevice().GetState().CombineClip(this.pendingGroup, mode);
        this.pendingGroup = null;
    }

    /// <summary>
    /// Each element gets its own group holding the clip in force at this moment, so later clip
    /// changes do not affect elements already recorded.
    /// </summary>
    private void AddElement(IElement element)
    {
        PageObject group = new PageObject();
        group.SetSibling(this.GetDevice().GetState().GetClip());
        group.Add(element);
        this.transform.Add(group);
    }
}
