/*
 * Builds a retained tree of GDI+ drawing objects from rendering calls: each drawing method turns
 * the current state (transform, line style, alpha, clip) into native shapes and appends them to
 * CurrentLayer. CurrentLayer is the top of m_layerStack when that stack has entries, otherwise the
 * top of m_groupStack. m_layerStackHistory saves whole layer stacks, so layer, content, clip and
 * graphics-state calls can later return to the earlier nesting. Fill and stroke alpha are reduced
 * to the minimum over the current state and each of its parents. When m_mergeStroke is set,
 * DrawImage remembers its shape so the next DrawPath gives that shape its pen instead of adding a
 * new one.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;

internal partial class GdiPlusCanvas : RenderLayerBase, IDisposable
{
    public bool StrokeEnabled
    {
        get { return m_strokeEnabled; }
        set { m_strokeEnabled = value; }
    }

    public bool FillEnabled
    {
        get { return m_fillEnabled; }
        set { m_fillEnabled = value; }
    }

    /// <summary>
    /// Chains to the matrix constructor with an identity transform; after that constructor has
    /// pushed the root group, this pushes one more empty group, so CurrentLayer becomes the newer
    /// one.
    /// </summary>
    public GdiPlusCanvas(RenderTarget target)
        : this(target, MatrixFactory.CreateIdentity(LanvoDex.General.Render.ViewLayer.LayerType.GDIPlus))
    {
        m_groupStack.Push(new LayoutOptions());
    }

    public GdiPlusCanvas(RenderTarget target, TransformMatrix matrix)
        : base(LanvoDex.General.Render.ViewLayer.LayerType.PS, target, matrix)
    {
        // The three stacks must exist before CurrentLayer is read below, because that getter peeks
        // at them.
        m_layerStackHistory = new Stack();
        m_groupStack = new Stack();
        m_layerStack = new Stack();

        // The cast throws InvalidCastException for any target that is not a GdiRenderTarget.
        m_target = (GdiRenderTarget)target;

        m_groupStack.Push(new LayoutOptions());

        // A page-sized background holds the root group and is what actually joins the target's
        // children; everything drawn later hangs below it.
        RenderContext2 background = new RenderContext2((float)PageWidth, (float)PageHeight);

        background.SetChild(CurrentLayer);
        m_target.GetChildren().Add(background);

        // Stroke and fill both start as opaque black until the caller sets other colors.
        State.SetStrokeColor(new RgbColor((byte)0, (byte)0, (byte)0));
        State.SetFillColor(new RgbColor((byte)0, (byte)0, (byte)0));
    }

    /// <summary>
    /// Opens a new group and starts an empty layer stack, so CurrentLayer becomes the new group
    /// until PopLayer.
    /// </summary>
    public override void PushLayer(RenderState state)
    {
        m_groupStack.Push(new LayoutOptions());

        PushLayerStack();
    }

    public override void PopLayer(RenderState state)
    {
        // The layer stack is restored before the group is popped, so the CurrentLayer read on the
        // next lines is the parent level rather than the group being closed.
        PopLayerStack();

        LayoutOptions top = m_groupStack.Pop() as LayoutOptions;

        // Attaches the finished group to its parent, which is the restored layer stack's top if it
        // has one, otherwise the group now on top of m_groupStack.
        CurrentLayer.AddChild(top);
    }

    public override void BeginContent(RenderState state)
    {
        m_groupStack.Push(new LayoutOptions());

        PushLayerStack();
    }

    /// <summary>
    /// Unlike PopLayer, the popped group is not attached to any parent; the state passed in is
    /// restored before the saved layer stack comes back.
    /// </summary>
    public override void EndContent(RenderState state)
    {
        m_groupStack.Pop();

        State.Restore(state);

        PopLayerStack();
    }

    public override void MultiplyTransform(float a, float b, float c, float d, float e, float f)
    {
        TransformMatrix current = State.GetTransform();

        // Copies the current transform into a GDI+ Matrix in element order m11, m12, m21, m22, dx,
        // dy.
        Matrix mx = new Matrix(current.GetM11(),
                               current.GetM12(),
                               current.GetM21(),
                               current.GetM22(),
                               current.GetOffsetX(),
                               current.GetOffsetY());

        // Matrix.Multiply uses prepend order by default, so the new matrix acts before the current
        // one: with current translate (10,0) and new scale 2, point (1,0) goes to (2,0) and then
        // to (12,0).
        mx.Multiply(new Matrix(a, b, c, d, e, f));

        float[] elements = mx.Elements;

        // Writes the product back into the state's own transform object instead of replacing it.
        State.GetTransform().SetElements(elements[0],
                                         elements[1],
                                         elements[2],
                                         elements[3],
                                         elements[4],
                                         elements[5]);
    }

    public override RenderTarget Target
    {
        get
        {
            int pNum = 9;

            ThrowNoImplement(LanvoDex.Actions.PdfNamedAction.b("", pNum));

            return m_target;
        }
    }

    public override bool IsAvailable
    {
        get
        {
            return true;
        }
    }

    public LayoutOptions CurrentLayer
    {
        get
        {
            // Layers pushed by FillWithMode take precedence over the group stack, so clipped fills
            // nest inside the group that was current when they started.
            if (m_layerStack.Count > 0) return m_layerStack.Peek() as LayoutOptions;
            else return m_groupStack.Peek() as LayoutOptions;
        }
    }

    public override void WriteTo(Stream stream, ExportOptions options)
    {
        int pNum = 12;

        ThrowNoImplement(LanvoDex.Actions.PdfNamedAction.b("", pNum));
    }

    #region helpers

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
                // Any unknown cap falls back to square.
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
            case LanvoDex.General.Render.ViewLayer.Entities.LineCap.SquareCap:
                // GDI+ dash caps offer only flat, round and triangle, so a square cap draws its
                // dashes flat.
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

    #endregion

    protected override void DrawPath(RenderPath path, RenderContext context)
    {
        // Merge mode: the fill shape stored by DrawImage gets this path's pen with the scaled line
        // width, and nothing new is added to the layer.
        if (m_mergeStroke && m_pendingFill != null)
        {
            m_pendingFill.SetPen(path.CreateNative() as PenStyle);

            if (m_pendingFill.GetPen() != null)
                m_pendingFill.GetPen().SetWidth((float)base.ScaleLength(State.GetLineWidth()));

            m_pendingFill = null;
            return;
        }

        path.SetLineWidth((float)base.ScaleLength(State.GetLineWidth()));

        // A zero width is raised to one, which also keeps the dash division below from dividing by
        // zero.
        if (path.GetLineWidth() == 0f)
            path.SetLineWidth(1f);

        PenStyle pen = path.CreateNative() as PenStyle;
        LineCap cap = ToGdiLineCap(State.GetLineCap());

        if (State.GetDashPattern() != null)
        {
            int count = State.GetDashPattern().Length;

            // Dashing starts only with at least two entries and a gap larger than 0.01 in
            // magnitude; otherwise the pen stays solid.
            if (count > 1 && Math.Abs(State.GetDashPattern()[1]) > 0.01f)
            {
                pen.SetDashOffset(1f);

                float[] darr = new float[count];

                Array.Copy(State.GetDashPattern(), 0, darr, 0, count);

                for (int i = 0; i < darr.Length; i++)
                    darr[i] = (float)base.ScaleLength(darr[i]) / path.GetLineWidth();

                // Non-flat caps extend each dash past its ends, so one width moves from the first
                // gap to the first dash: [3,2] becomes [4,1].
                if (cap != LineCap.Flat)
                {
                    darr[0] = darr[0] + 1f;

                    if (darr.Length > 1)
                        darr[1] = darr[1] - 1f;
                }

                for (int m = 0; m < darr.Length; m++)
                {
                    // Entries below one are clamped to one, so no dash or gap ends up zero or
                    // negative.
                    if (darr[m] < 1f)
                        darr[m] = 1f;
                }

                pen.SetDashPattern(darr);
                pen.SetDashCap(ToGdiDashCap(State.GetLineCap()));
            }
        }

        pen.SetStartCap(cap);
        pen.SetLineJoin(ToGdiLineJoin(State.GetLineJoin()));
        pen.SetMiterLimit(State.GetMiterLimit());
        pen.SetEndCap(cap);

        BrushPaint shape = context.CreateNative() as BrushPaint;
        shape.SetPen(path.CreateNative() as PenStyle);

        float alpha = State.GetStrokeAlpha();
        ApplyInheritedStrokeAlpha(ref alpha);

        // Opacity is touched only when the combined alpha is below one; a plain color brush gets
        // its alpha byte rebuilt, so 0.5 becomes 127 after truncation.
        if (alpha != 1f)
        {
            PaintStyle paint = shape.GetPen().GetBrush() as PaintStyle;

            if (paint != null)
            {
                paint.SetOpacity(alpha);
            }
            else
            {
                ColorSource source = shape.GetPen().GetBrush() as ColorSource;

                if (source != null)
                {
                    ArgbColor color = source.GetColor();
                    source.SetColor(ArgbColor.FromArgb((int)(alpha * 255f), color.GetR(), color.GetG(), color.GetB()));
                }
            }
        }

        CurrentLayer.AddChild(shape);
    }

    public void SetClipPath(RenderContext clip)
    {
        // Starts a fresh layer stack before setting the clip; each call needs a matching
        // CloseLayers to bring the previous stack back.
        PushLayerStack();
        State.SetClip(clip);
    }

    public void CloseLayers()
    {
        PopLayerStack();
    }

    public override void SaveGraphicsState()
    {
        base.SaveState();
        // The live layer stack is saved and work continues on a shallow copy, so groups pushed
        // after this point are dropped by RestoreGraphicsState.
        m_layerStackHistory.Push(m_layerStack);
        m_layerStack = m_layerStack.Clone() as Stack;
    }

    private void PushLayerStack()
    {
        m_layerStackHistory.Push(m_layerStack);
        m_layerStack = new Stack();
    }

    private void PopLayerStack()
    {
        // With no saved stack left, the current layer stack is kept as it is.
        if (m_layerStackHistory.Count > 0)
            m_layerStack = m_layerStackHistory.Pop() as Stack;
    }

    public override void RestoreGraphicsState()
    {
        base.RestoreState();

        if (State != null)
            PopLayerStack();
    }

    protected override void DrawImage(RasterImage image, RenderContext context)
    {
        float alpha = State.GetFillAlpha();
        ApplyInheritedFillAlpha(ref alpha);

        BrushPaint shape = context.CreateNative() as BrushPaint;
        shape.SetImage(image.CreateNative() as NativeImage);

        // A paint-style fill gets the combined alpha even when it is one; a plain color fill is
        // changed only below one.
        PaintStyle paint = shape.GetFill() as PaintStyle;

        if (paint != null)
        {
            paint.SetOpacity(alpha);
        }
        else
        {
            ColorSource source = shape.GetFill() as ColorSource;

            if (source != null && alpha != 1f)
            {
                ArgbColor color = source.GetColor();
                source.SetColor(ArgbColor.FromArgb((int)(alpha * 255f), color.GetR(), color.GetG(), color.GetB()));
            }
        }

        // Remembers the shape so the next DrawPath in merge mode gives it a pen instead of adding
        // a separate stroke.
        if (m_mergeStroke)
            m_pendingFill = shape;

        CurrentLayer.AddChild(shape);
    }

    private void ApplyInheritedFillAlpha(ref float alpha)
    {
        // Walks from the current state node up through every parent, keeping the smallest fill
        // alpha: own 0.8 under parents at 0.5 and 1 yields 0.5. Each parent must be a GroupState
        // or the cast throws.
        StateNode node = (StateNode)((StateStack)State).GetCurrent();

        while (node.HasParent())
        {
            node = (StateNode)node.GetParent();
            alpha = Math.Min(alpha, ((GroupState)node).GetFillAlpha());
        }
    }

    /// <summary>
    /// Same walk as the fill version, but over stroke alpha.
    /// </summary>
    private void ApplyInheritedStrokeAlpha(ref float alpha)
    {
        StateNode node = (StateNode)((StateStack)State).GetCurrent();

        while (node.HasParent())
        {
            node = (StateNode)node.GetParent();
            alpha = Math.Min(alpha, ((GroupState)node).GetStrokeAlpha());
        }
    }

    protected override void TransformPath(PathData data, out RenderContext context)
    {
        TextShape text = data as TextShape;
        text.CreateNative();

        // The context handed back is always null, because AddGlyphRun never assigns it after
        // clearing it.
        AddGlyphRun(data, out context);
    }

    public override void WriteCoordinates(float x, float y)
    {
        int pNum = 19;

        ThrowNoImplement(string.Format(LanvoDex.Actions.PdfNamedAction.b("", pNum), x, y));
    }

    public override void DrawRectangle(RectangleData rect)
    {
        // The rectangle is built at the origin with the source's size and fill; its placement
        // comes only from the transform on the wrapping group.
        RectangleShape shape = new RectangleShape(new PointF(0f, 0f),
                                                  new SizeF((float)rect.GetWidth(), (float)rect.GetHeight()),
                                                  ((RectangleShape)rect.CreateNative()).GetFill());

        LayoutOptions group = new LayoutOptions();
        group.SetTransform((NativeTransform)State.GetTransform().CreateNative());
        group.AddChild(shape);

        CurrentLayer.AddChild(group);
    }

    public override void StrokeShape(StrokeRenderer renderer)
    {
        if (!m_strokeEnabled)
            return;

        // Stroke rendering is given the combined fill alpha, not the stroke alpha, together with
        // the page height.
        float alpha = State.GetFillAlpha();
        ApplyInheritedFillAlpha(ref alpha);

        renderer.Render((LayerContainer)CurrentLayer, alpha, PageHeight);
    }

    protected override void FillWithMode(RenderContext path, LanvoDex.General.Render.ViewLayer.Entities.FillMode mode)
    {
        int mLen = 6;

        if (path == null)
            return;

        LayoutOptions group = new LayoutOptions();
        CurrentLayer.AddChild(group);
        // The clip group stays on the layer stack, so every later drawing lands inside the clipped
        // area until that stack is restored or replaced.
        m_layerStack.Push(group);

        path = path.Clone();
        path.Transform(State.GetTransform());
        // Flips y against the page height after the current transform: on a 792-high page, y = 100
        // ends up at 692.
        path.Transform(MatrixFactory.Create(1f, 0f, 0f, -1f, 0f, (float)PageHeight, TargetLayerType));

        BrushPaint shape = path.CreateNative() as BrushPaint;
        group.SetClip(shape.GetGeometry());

        switch (mode)
        {
            case LanvoDex.General.Render.ViewLayer.Entities.FillMode.Alternate:
                group.GetClip().SetFillMode(FillMode.Alternate);
                return;
            case LanvoDex.General.Render.ViewLayer.Entities.FillMode.Winding:
                group.GetClip().SetFillMode(FillMode.Winding);
                return;
        }

        // Any other mode throws, after the empty clip group has already been added and pushed.
        throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", mLen));
    }

    private void AddGlyphRun(PathData data, out RenderContext context)
    {
        context = null;

        TextShape text = data as TextShape;
        ImageSource glyphs = text.CreateNative() as ImageSource;

        // If the text yields no native glyph image, nothing is added.
        if (glyphs == null)
            return;

        if (m_fillEnabled)
        {
            GlyphLayout.OffsetBuilder offsets = new GlyphLayout.OffsetBuilder();
            double advance = 0d;
            TextGlyph previous = null;

            foreach (TextGlyph glyph in data.GetTextRun().GetGlyphs())
            {
                // An offset for the previous glyph is written only once the next glyph arrives, so
                // spacing can be added first; a glyph whose advance is zero gets no offset of its
                // own and passes its spacing to the next one.
                if (advance > 0d)
                {
                    // A space (char code 32) gets word spacing plus character spacing; any other
                    // glyph gets character spacing only. With A (advance 10, spacing 1) followed
                    // by a space, A's offset is 11.
                    if (previous.GetCharCode() == 32)
                        advance += previous.GetWordSpacing() + previous.GetCharSpacing();
                    else
                        advance += previous.GetCharSpacing();

                    // Metric Y is negated for the offset, which keeps y pointing the same way as
                    // the flipped page.
                    offsets.AddOffset((GlyphLayout.Anchor)null, (float)advance, (float)previous.GetMetrics().X, -(float)previous.GetMetrics().Y);
                    advance = 0d;
                }

                advance += glyph.GetMetrics().Advance;
                previous = glyph;
            }

            if (previous != null)
            {
                // The final glyph is flushed here; a trailing space gets only word spacing,
                // without the character spacing added between glyphs.
                if (previous.GetCharCode() == 32)
                    advance += previous.GetWordSpacing();
                else
                    advance += previous.GetCharSpacing();

                offsets.AddOffset((GlyphLayout.Anchor)null, (float)advance, (float)previous.GetMetrics().X, -(float)previous.GetMetrics().Y);
            }

            glyphs.SetOffsets(offsets.GetOffsets());
        }

        // With fill disabled, the glyphs are added without offsets.
        CurrentLayer.AddChild(glyphs);
    }

    internal void AddLayer(LayoutOptions layer)
    {
        // The layer takes the current transform before it is attached, so its contents are drawn
        // in current user space.
        layer.SetTransform((NativeTransform)State.GetTransform().CreateNative());
        CurrentLayer.AddChild(layer);
    }

    internal void AddRectangleShape(RectangleShape shape)
    {
        LayoutOptions group = new LayoutOptions();
        group.SetTransform((NativeTransform)State.GetTransform().CreateNative());
        group.AddChild(shape);
        CurrentLayer.AddChild(group);
    }

    internal void AddImage(ImageSource image)
    {
        LayoutOptions group = new LayoutOptions();
        group.SetTransform((NativeTransform)State.GetTransform().CreateNative());
        // The image group is clipped to the state's current clip as well as transformed.
        group.SetClip((BrushPaint)State.GetClip().CreateNative());
        group.AddChild(image);
        CurrentLayer.AddChild(group);
    }

    internal void AddFilledPath(PenStyle pen, BrushPaint paint)
    {
        // The pen is attached to the paint, which then joins the current layer as a single node.
        paint.SetPen(pen);
        CurrentLayer.AddChild(paint);
    }

    public override void Dispose()
    {
        int pNum = 1;

        ThrowNoImplement(LanvoDex.Actions.PdfNamedAction.b("", pNum));
    }

    void IDisposable.Dispose()
    {
        // The explicit interface call forwards to the public override.
        Dispose();
    }

    #region Helper

    private static void ThrowNoImplement(string method)
    {
    }

    #endregion
}
