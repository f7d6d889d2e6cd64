/*
 * Builds a tree of grouped visual elements on a fixed page from a stream of renderer calls,
 * instead of painting pixels. Groups opened by BeginLayer and BeginGroup sit on one stack, and
 * clip groups pushed by SetFillMode sit on a second. CurrentLayer takes the top of the clip stack
 * when it has entries and otherwise the top group, so added elements land in the innermost open
 * container. Saving state swaps the clip stack out to a backup stack and restoring swaps it back,
 * so Begin/End and Save/Reset calls must pair in order. Stroke and fill drawing copy the current
 * state's width, dash, cap, join and alpha onto the brush and fill of each path element.
 */
#region Using Directives

using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.General.Render.ViewLayer;

#endregion

internal class LayerCanvas
    : RenderBase, IDisposable
{
    #region Fields

    /// <summary>
    /// Each entry is a whole clip stack that was set aside by a save and is put back by
    /// RestoreLayerStack.
    /// </summary>
    private Stack xpsStatesBackupStack = new System.Collections.Stack();
    /// <summary>
    /// Holds the groups opened by BeginLayer and BeginGroup; the constructor pushes the bottom one.
    /// </summary>
    private Stack xpsStatesStack = new Stack();
    /// <summary>
    /// Holds the clip groups pushed by SetFillMode; while it is non-empty its top wins over
    /// xpsStatesStack in CurrentLayer.
    /// </summary>
    private Stack xpsLayerStack = new Stack();
    /// <summary>
    /// Set by a cast in the constructor, so a surface that is not an XpsFixedPage throws
    /// InvalidCastException there.
    /// </summary>
    private XpsFixedPage xsp;
    /// <summary>
    /// When set, DrawGlyphs remembers its layer so the next DrawDashedStroke attaches its pen to
    /// that same element.
    /// </summary>
    private bool mergeFillAndStroke;
    private ContentLayer pendingFillLayer;

    /// <summary>
    /// Read by BuildTextPath to decide whether glyph outlines are rebuilt from spacing metrics.
    /// </summary>
    bool isClipping = false;
    public bool IsClipping
    {
        get { return isClipping; }
        set { isClipping = value; }
    }

    /// <summary>
    /// DrawImage returns without drawing while this is false.
    /// </summary>
    bool isRecording = false;
    public bool IsRecording
    {
        get { return isRecording; }
        set { isRecording = value; }
    }

    bool isSuspended = false;
    internal bool IsSuspended
    {
        get { return isSuspended; }
        set { isSuspended = value; }
    }
    #endregion

    /// <summary>
    /// The chained constructor has already pushed one group, so this pushes a second on top, and
    /// CurrentLayer is then the new group.
    /// </summary>
    public LayerCanvas(DrawingSurface doc) : this(doc, LayerFactory.CreateState(LayerType.GDIPlus))
    {
        this.xpsStatesStack.Push(new AxisLabel());
    }

    public LayerCanvas(DrawingSurface doc, GraphicsState context)
            : base(LayerType.PS, doc, context)
    {
        xsp = (XpsFixedPage)doc;
        this.xpsStatesStack.Push(new AxisLabel());

        // A background context sized to the canvas gets the first group as its root and is added
        // to the page, which links that group into the page output.
        IRenderContext2 backgrouPath =
                            new IRenderContext2((float)this.Width(), (float)this.Height());
        backgrouPath.SetRoot(this.CurrentLayer);
        this.xsp.Paths.Add(backgrouPath);
        // The fill and stroke start black, RGB 0,0,0.
        this.CurrentState.FillColor = new RgbColor((byte)0, (byte)0, (byte)0);
        this.CurrentState.StrokeColor = new RgbColor((byte)0, (byte)0, (byte)0);
    }

    public override void BeginLayer(LayerArgs tag)
    {
        this.xpsStatesStack.Push(new AxisLabel());
        // This swaps in an empty clip stack, so clips opened before the layer do not capture what
        // is drawn inside it.
        this.SaveStateWithoutGraphicNest();
    }

    public override void EndLayer(LayerArgs tag)
    {
        // The clip stack is restored before the pop, so CurrentLayer afterwards resolves to the
        // enclosing container, which receives the finished group.
        this.RestoreLayerStack();
        AxisLabel element = xpsStatesStack.Pop() as AxisLabel;
        CurrentLayer.Add(element);
    }

    public override void BeginGroup(LayerArgs tag)
    {
        this.xpsStatesStack.Push(new AxisLabel());
        this.SaveStateWithoutGraphicNest();
    }

    public override void EndGroup(LayerArgs tag)
    {
        // The popped group is discarded rather than added to its parent, and here the pop comes
        // before the restore, the reverse of EndLayer.
        this.xpsStatesStack.Pop();
        this.CurrentState.Apply(tag);
        this.RestoreLayerStack();
    }

    /// <summary>
    /// Combines the new affine matrix with the current transform and writes the result back into
    /// the state. Matrix.Multiply defaults to prepend order, so the new matrix acts first. For
    /// example, with a current translation of (10,0) and a new scale of 2, point (1,0) becomes
    /// (2,0) and then (12,0).
    /// </summary>
    public override void ApplyTransform(float a, float b, float c, float d, float e, float f)
    {
        GraphicsState current = this.CurrentState.TransformMatrix;
        Matrix tempMatrix = new Matrix(current.M11, current.M12, current.M21,
            current.M22, current.OffsetX, current.OffsetY);
        Matrix addtionalMatrix =
            new Matrix(a, b, c, d, e, f);
        tempMatrix.Multiply(addtionalMatrix);

        // Elements come back in the order M11, M12, M21, M22, OffsetX, OffsetY, which matches the
        // SetMatrix arguments.
        float[] elements = tempMatrix.Elements;
        this.CurrentState.TransformMatrix.SetMatrix(
            elements[0], elements[1], elements[2],
            elements[3], elements[4], elements[5]);
    }

    public override DrawingSurface Surface
    {
        get
        {
            Trace(PdfNamedAction.b("", 8));
            return xsp;
        }
    }

    public override bool CanRender
    {
        get { return true; }
    }

    public AxisLabel CurrentLayer
    {
        get
        {
            if (xpsLayerStack.Count > 0) { return xpsLayerStack.Peek() as AxisLabel; }
            return this.xpsStatesStack.Peek() as AxisLabel;
        }
    }

    /// <summary>
    /// Writes nothing to the stream; the only call is to Trace.
    /// </summary>
    public override void WriteTo(Stream stream, ImageType type)
    {
        Trace(PdfNamedAction.b("", 3));
    }

    internal static LineCap ToGdiLineCap(LanvoDex.General.Render.ViewLayer.Entities.LineCap cap)
    {
        switch (cap)
        {
            case LanvoDex.General.Render.ViewLayer.Entities.LineCap.ButtCap:
                return LineCap.Flat;
            case LanvoDex.General.Render.ViewLayer.Entities.LineCap.RoundCap:
                return LineCap.Round;
            case LanvoDex.General.Render.ViewLayer.Entities.LineCap.SquareCap:
                return LineCap.Square;
            default:
                // A cap outside the three known values falls back to a square cap.
                return LineCap.Square;
        }
    }
    internal static DashCap ToGdiDashCap(LanvoDex.General.Render.ViewLayer.Entities.LineCap cap)
    {
        switch (cap)
        {
            case LanvoDex.General.Render.ViewLayer.Entities.LineCap.ButtCap:
                return DashCap.Flat;
            case LanvoDex.General.Render.ViewLayer.Entities.LineCap.RoundCap:
                return DashCap.Round;
            // GDI+ DashCap has only Flat, Round and Triangle, so a square cap maps to Flat.
            case LanvoDex.General.Render.ViewLayer.Entities.LineCap.SquareCap:
                return DashCap.Flat;
            default:
                return DashCap.Flat;
        }
    }
    internal static LineJoin ToGdiLineJoin(LanvoDex.General.Render.ViewLayer.Entities.LineJoin join)
    {
        switch (join)
        {
            case LanvoDex.General.Render.ViewLayer.Entities.LineJoin.MitterJoin:
                return LineJoin.Miter;
            case LanvoDex.General.Render.ViewLayer.Entities.LineJoin.RoundJoin:
                return LineJoin.Round;
            case LanvoDex.General.Render.ViewLayer.Entities.LineJoin.BevelJoin:
                return LineJoin.Bevel;
            default:
                return LineJoin.Miter;
        }
    }

    protected override void DrawDashedStroke(StrokeInfo stroke, RenderPath path)
    {
        // In merge mode the pen goes onto the fill element recorded by DrawGlyphs, with its width
        // in device units. No dash, cap, join or alpha is applied, and no new element is added.
        // Clearing the pending layer makes the merge happen once per fill.
        if (mergeFillAndStroke && pendingFillLayer != null)
        {
            pendingFillLayer.Stroke = stroke.GetContent() as FontBrush;
            if (pendingFillLayer.Stroke != null)
            {
                pendingFillLayer.Stroke.Width = (float)base.ToDeviceUnits(this.CurrentState.LineWidth);
            }
            pendingFillLayer = null;
            return;
        }

        stroke.Width = (float)base.ToDeviceUnits(this.CurrentState.LineWidth);
        // A zero width is raised to 1, so a hairline stays visible. It also keeps the dash
        // division below from dividing by zero.
        if (stroke.Width == 0f)
        {
            stroke.Width = 1f;
        }

        FontBrush brush = stroke.GetContent() as FontBrush;
        LineCap lineCap = ToGdiLineCap(this.CurrentState.LineCap);
        if (this.CurrentState.DashPattern != null)
        {
            int count = this.CurrentState.DashPattern.Length;
            // Dashes are applied only when the pattern has at least two entries and the gap is
            // wider than 0.01.
            if (count > 1 && Math.Abs(this.CurrentState.DashPattern[1]) > 0.01f)
            {
                brush.DashOffset = 1f;
                float[] dashes = new float[count];
                Array.Copy(this.CurrentState.DashPattern, 0, dashes, 0, count);
                for (int i = 0; i < dashes.Length; i++)
                {
                    // GDI+ measures dash lengths in multiples of the pen width. For example, a
                    // 6-unit dash with a pen 2 wide becomes 3.
                    dashes[i] = (float)base.ToDeviceUnits(dashes[i]) / stroke.Width;
                }
                // With round or square caps, each dash is lengthened by one pen width and the gap
                // is shortened by one. For example, [3,3] becomes [4,2].
                if (lineCap != LineCap.Flat)
                {
                    dashes[0] = dashes[0] + 1f;
                    if (dashes.Length > 1)
                    {
                        dashes[1] = dashes[1] - 1f;
                    }
                }
                for (int i = 0; i < dashes.Length; i++)
                {
                    // Entries are clamped to at least one pen width, so a gap that the cap step
                    // made zero or negative stays positive.
                    if (dashes[i] < 1f)
                    {
                        dashes[i] = 1f;
                    }
                }
                brush.DashPattern = dashes;
                brush.DashCap = ToGdiDashCap(this.CurrentState.LineCap);
            }
        }
        brush.StartCap = lineCap;
        brush.LineJoin = ToGdiLineJoin(this.CurrentState.LineJoin);
        brush.MiterLimit = this.CurrentState.MiterLimit;
        brush.EndCap = lineCap;

        ContentLayer layer = path.GetContent() as ContentLayer;
        layer.Stroke = stroke.GetContent() as FontBrush;
        float alpha = this.CurrentState.StrokeAlpha;
        this.ApplyStrokeAlpha(ref alpha);
        // A pattern brush receives the alpha as its opacity; a solid brush gets it as the alpha
        // channel, truncated. For example, 0.5 times 255 gives 127.
        if (alpha != 1f)
        {
            PatternFill pattern = layer.Stroke.Brush as PatternFill;
            if (pattern != null)
            {
                pattern.Opacity = alpha;
            }
            else
            {
                SolidFill solid = layer.Stroke.Brush as SolidFill;
                if (solid != null && alpha != 1f)
                {
                    ArgbColor color = solid.Color;
                    solid.Color = ArgbColor.FromArgb((int)(alpha * 255f), color.R, color.G, color.B);
                }
            }
        }
        CurrentLayer.Add(layer);
    }

    /// <summary>
    /// Sets aside the clip stack before applying the path's settings, and Flush puts it back, so
    /// the two calls must pair.
    /// </summary>
    public void SetGraphicsState(RenderPath path)
    {
        this.SaveStateWithoutGraphicNest();
        this.CurrentState.Apply(path);
    }

    public void Flush()
    {
        this.RestoreLayerStack();
    }

    /// <summary>
    /// Unlike SaveStateWithoutGraphicNest, this also saves the base state and keeps the current
    /// clips active through a shallow copy. Clip groups pushed after the save are dropped on
    /// restore, because the original stack comes back.
    /// </summary>
    public override void SaveLayerStack()
    {
        base.SaveState();
        this.xpsStatesBackupStack.Push(this.xpsLayerStack);
        this.xpsLayerStack = xpsLayerStack.Clone() as Stack;
    }

    private void SaveStateWithoutGraphicNest()
    {
        this.xpsStatesBackupStack.Push(this.xpsLayerStack);
        this.xpsLayerStack = new Stack();
    }

    private void RestoreLayerStack()
    {
        // An unmatched restore leaves the current clip stack in place instead of throwing.
        if (xpsStatesBackupStack.Count > 0)
        {
            this.xpsLayerStack = xpsStatesBackupStack.Pop() as Stack;
        }
    }

    public override void ResetState()
    {
        base.RestoreState();
        // The clip stack is restored only while a state remains after the base restore.
        if (this.CurrentState != null)
        {
            this.RestoreLayerStack();
        }
    }

    protected override void DrawGlyphs(FillInfo fill, RenderPath path)
    {
        float alpha = this.CurrentState.FillAlpha;
        this.ApplyFillAlpha(ref alpha);
        ContentLayer layer = path.GetContent() as ContentLayer;
        layer.Fill = fill.GetContent() as FillContent;
        // A pattern fill always takes the combined alpha as its opacity, even when that alpha is
        // 1.
        PatternFill pattern = layer.Fill as PatternFill;
        if (pattern != null)
        {
            pattern.Opacity = alpha;
        }
        else
        {
            SolidFill solid = layer.Fill as SolidFill;
            if (solid != null && alpha != 1f)
            {
                ArgbColor color = solid.Color;
                solid.Color = ArgbColor.FromArgb((int)(alpha * 255f), color.R, color.G, color.B);
            }
        }
        if (mergeFillAndStroke)
        {
            pendingFillLayer = layer;
        }
        CurrentLayer.Add(layer);
    }

    /// <summary>
    /// Combines the fill alpha with the fill alpha of every enclosing state.
    /// </summary>
    private void ApplyFillAlpha(ref float alpha)
    {
        StateNode node = (StateNode)((IStateOwner)this.CurrentState).GetNode();
        while (node.HasParent())
        {
            node = (StateNode)node.GetParent();
            alpha = Math.Min(alpha, ((AlphaState)(object)node).FillAlpha);
        }
    }

    /// <summary>
    /// Combines the stroke alpha with the stroke alpha of every enclosing state.
    /// </summary>
    private void ApplyStrokeAlpha(ref float alpha)
    {
        StateNode node = (StateNode)((IStateOwner)this.CurrentState).GetNode();
        while (node.HasParent())
        {
            node = (StateNode)node.GetParent();
            alpha = Math.Min(alpha, ((AlphaState)(object)node).StrokeAlpha);
        }
    }

    /// <summary>
    /// The output path is always null, because BuildTextPath adds the text shape to CurrentLayer
    /// itself.
    /// </summary>
    protected override void CreateCompatibleState(TextRun run, out RenderPath path)
    {
        GlyphRun glyphRun = run as GlyphRun;
        glyphRun.GetContent();
        this.BuildTextPath(run, out path);
    }

    public override void DrawPoint(float x, float y)
    {
        Trace(string.Format(PdfNamedAction.b("", 14), x, y));
    }

    /// <summary>
    /// The rectangle is rebuilt at the origin with the size and style of the given one, and the
    /// current transform goes on a wrapping group instead.
    /// </summary>
    public override void DrawRectangle(RectangleInfo info)
    {
        RectangleShape rectangle = new RectangleShape(new PointF(0f, 0f),
            new SizeF((float)info.Width, (float)info.Height),
            ((RectangleShape)info.GetContent()).Style);
        AxisLabel group = new AxisLabel();
        group.SetTransform((AxisTransform)this.CurrentState.TransformMatrix.GetContent());
        group.Add(rectangle);
        CurrentLayer.Add(group);
    }

    public override void DrawImage(ImageInfo image)
    {
        if (!isRecording)
        {
            return;
        }
        float alpha = this.CurrentState.FillAlpha;
        this.ApplyFillAlpha(ref alpha);
        // The canvas height is passed along with the combined fill alpha.
        image.Draw((IVisualContainer)CurrentLayer, alpha, this.Height());
    }

    /// <summary>
    /// Despite the name, this opens a clip group and pushes it onto the clip stack, so later
    /// drawing lands inside it until the clip stack is restored. A null path returns before
    /// anything is pushed.
    /// </summary>
    protected override void SetFillMode(RenderPath path, LanvoDex.General.Render.ViewLayer.Entities.FillMode mode)
    {
        if (path == null)
        {
            return;
        }
        AxisLabel group = new AxisLabel();
        CurrentLayer.Add(group);
        this.xpsLayerStack.Push(group);
        // The path is cloned, so the caller's copy is not transformed.
        path = path.Clone();
        path.Transform(this.CurrentState.TransformMatrix);
        // This flips the y axis so that y maps to Height minus y. For example, with a height of
        // 800, y = 100 becomes 700.
        path.Transform(LayerFactory.CreateMatrix(1f, 0f, 0f, -1f, 0f, (float)this.Height(), this.Scale()));
        ContentLayer layer = path.GetContent() as ContentLayer;
        group.SetClip(layer.GetGeometry());
        switch (mode)
        {
            case LanvoDex.General.Render.ViewLayer.Entities.FillMode.Alternate:
                group.GetClip().FillMode = System.Drawing.Drawing2D.FillMode.Alternate;
                return;
            case LanvoDex.General.Render.ViewLayer.Entities.FillMode.Winding:
                group.GetClip().FillMode = System.Drawing.Drawing2D.FillMode.Winding;
                return;
            default:
                // By the time this throws, the clip group has already been added and pushed.
                throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 11));
        }
    }

    private void BuildTextPath(TextRun run, out RenderPath path)
    {
        path = null;
        GlyphRun glyphRun = run as GlyphRun;
        ShapePath shape = glyphRun.GetContent() as ShapePath;
        if (shape == null)
        {
            return;
        }
        // In clip mode, one outline segment is added per glyph. Its offset is the glyph's advance
        // plus its character spacing, plus word spacing for a space (char code 32). A segment is
        // added only once the offset is non-zero, so a glyph whose advance is 0 adds no segment.
        if (isClipping)
        {
            GlyphOutline.Builder builder = new GlyphOutline.Builder();
            double offset = 0d;
            GlyphInfo previous = null;
            foreach (GlyphInfo glyph in run.Glyphs)
            {
                if (offset != 0d)
                {
                    if (previous.CharCode != 32)
                    {
                        offset += previous.CharSpacing;
                    }
                    else
                    {
                        offset += previous.WordSpacing + previous.CharSpacing;
                    }
                    builder.Add((GlyphOutline.Segment)null, (float)offset,
                        (float)previous.Metrics.X, -(float)previous.Metrics.Y);
                    offset = 0d;
                }
                offset += glyph.Metrics.Advance;
                previous = glyph;
            }
            // The last glyph adds its word spacing alone if it is a space, or its character
            // spacing otherwise.
            if (previous != null)
            {
                if (previous.CharCode != 32)
                {
                    offset += previous.CharSpacing;
                }
                else
                {
                    offset += previous.WordSpacing;
                }
                builder.Add((GlyphOutline.Segment)null, (float)offset,
                    (float)previous.Metrics.X, -(float)previous.Metrics.Y);
                offset = 0d;
            }
            shape.SetGeometry(builder.ToGeometry());
        }
        CurrentLayer.Add(shape);
    }

    internal void AddLayer(AxisLabel layer)
    {
        layer.SetTransform((AxisTransform)this.CurrentState.TransformMatrix.GetContent());
        CurrentLayer.Add(layer);
    }

    internal void AddRectangle(RectangleShape rectangle)
    {
        AxisLabel group = new AxisLabel();
        group.SetTransform((AxisTransform)this.CurrentState.TransformMatrix.GetContent());
        group.Add(rectangle);
        CurrentLayer.Add(group);
    }

    /// <summary>
    /// The wrapping group carries both the current transform and the state's clip path.
    /// </summary>
    internal void AddPath(ShapePath path)
    {
        AxisLabel group = new AxisLabel();
        group.SetTransform((AxisTransform)this.CurrentState.TransformMatrix.GetContent());
        group.SetClip((ContentLayer)this.CurrentState.ClipPath.GetContent());
        group.Add(path);
        CurrentLayer.Add(group);
    }

    /// <summary>
    /// The brush is set as the layer's stroke, with no width or cap conversion.
    /// </summary>
    internal void AddGlyph(FontBrush brush, ContentLayer layer)
    {
        layer.Stroke = brush;
        CurrentLayer.Add(layer);
    }

    public override void Dispose()
    {
        Trace(PdfNamedAction.b("", 12));
    }

    /// <summary>
    /// Forwards to the public override, so both routes behave alike.
    /// </summary>
    void IDisposable.Dispose()
    {
        this.Dispose();
    }

    /// <summary>
    /// The body is empty, so every Trace call in the class has no effect.
    /// </summary>
    private static void Trace(string message)
    {
    }
}
