/*
 * Builds a page's drawing tree: most drawing calls turn a path, image, rectangle or text entity
 * into an appearance item and add it to whichever layer is current. Layers nest through a stack
 * that BeginLayer/BeginGroup push and EndLayer/EndGroup pop. A separate clip-layer stack is saved
 * and restored in step with layers and graphics states, and it lets FillPath open a clipped
 * sub-layer that takes all later drawing. Stroke and fill alpha are lowered to the smallest alpha
 * found along the state chain before they are written into paints. Setting attachStrokeToImage
 * makes the DrawPath that follows a DrawImage hand its pen to that image instead of emitting a
 * stroke.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using LanvoDex.General.Render.ViewLayer;
using LanvoDex.General.Render.ViewLayer.Entities;

internal class LayerGraphics : GraphicsBase, IDisposable
{
    /// <summary>
    /// Holds the clip-layer stacks set aside by PushClipStack and CloneState; PopClipStack restores
    /// them last-in, first-out.
    /// </summary>
    private Stack savedClipLayers;
    /// <summary>
    /// Nesting of LayerEntity objects; the bottom entry is the root layer that the constructor
    /// attaches to the page canvas.
    /// </summary>
    private Stack layers;
    /// <summary>
    /// Clip layers pushed by FillPath; while this stack is non-empty, its top entry, not the top of
    /// layers, receives new drawing.
    /// </summary>
    private Stack clipLayers;
    private IPdfPage page;
    /// <summary>
    /// Image stream from the last DrawImage, kept only while attachStrokeToImage is set; DrawPath
    /// consumes it and clears it.
    /// </summary>
    private AppearanceStream pendingImage;
    private bool isVisible;
    private bool isEnabled;
    /// <summary>
    /// When true, a stroke that follows an image is merged into that image's stream and is not
    /// added as its own item.
    /// </summary>
    internal bool attachStrokeToImage;

    public bool IsVisible
    {
        // Only Paint checks this flag; a false value makes Paint return without rendering.
        get { return isVisible; }
        set { isVisible = value; }
    }

    public bool IsEnabled
    {
        // Gates only the glyph-position calculation in DecodeText; the text image is added either
        // way.
        get { return isEnabled; }
        set { isEnabled = value; }
    }

    /// <summary>
    /// Chains to the two-argument constructor, which attaches its root layer to the canvas. This
    /// constructor then pushes one more layer on top, so later drawing lands in that extra layer.
    /// </summary>
    public LayerGraphics(PageModel pageModel)
        : this(pageModel, MatrixFactory.CreateSettings(LayerType.GDIPlus))
    {
        layers.Push(new LayerEntity());
    }

    /// <summary>
    /// The base class is always given LayerType.PS, whatever settings are passed in. Stroke and
    /// fill both start as black.
    /// </summary>
    public LayerGraphics(PageModel pageModel, RenderSettings settings)
        : base(LayerType.PS, pageModel, settings)
    {
        savedClipLayers = new Stack();
        layers = new Stack();
        clipLayers = new Stack();
        page = (IPdfPage)pageModel;
        layers.Push(new LayerEntity());
        PageCanvas canvas = new PageCanvas((float)PageWidth(), (float)PageHeight());
        // Only the layer that is current at this point is linked into the canvas; every later
        // layer reaches the page by being added under it.
        canvas.Add((AppearanceReference)CurrentLayer());
        page.Items().Add(canvas);
        CurrentState().SetStrokePaint(new RgbColor((byte)0, (byte)0, (byte)0));
        CurrentState().SetFillPaint(new RgbColor((byte)0, (byte)0, (byte)0));
    }

    public override void BeginLayer(GroupInfo group)
    {
        layers.Push(new LayerEntity());
        PushClipStack();
    }

    public override void EndLayer(GroupInfo group)
    {
        // The clip stack is restored before the pop so that CurrentLayer, after the pop, resolves
        // to the parent, or to a clip layer that was active before BeginLayer, and the finished
        // layer is nested there.
        PopClipStack();
        LayerEntity layer = layers.Pop() as LayerEntity;
        ((IEntityList)CurrentLayer()).Add((AppearanceReference)layer);
    }

    public override void BeginGroup(GroupInfo group)
    {
        layers.Push(new LayerEntity());
        PushClipStack();
    }

    public override void EndGroup(GroupInfo group)
    {
        // Unlike EndLayer, the popped layer is discarded, and the group's settings are applied to
        // the current state instead.
        layers.Pop();
        CurrentState().ApplyGroup(group);
        PopClipStack();
    }

    public override void MultiplyTransform(float m11, float m12, float m21, float m22, float dx, float dy)
    {
        RenderSettings current = CurrentState().Transform();
        System.Drawing.Drawing2D.Matrix matrix = new System.Drawing.Drawing2D.Matrix(current.M11(), current.M12(), current.M21(), current.M22(), current.OffsetX(), current.OffsetY());
        // GDI+ Multiply prepends by default, so the new matrix acts on points before the existing
        // transform does.
        matrix.Multiply(new System.Drawing.Drawing2D.Matrix(m11, m12, m21, m22, dx, dy));
        float[] elements = matrix.Elements;
        CurrentState().Transform().SetElements(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
    }

    public override PageModel GetContent()
    {
        return page;
    }

    public override bool CanRender()
    {
        return true;
    }

    public LayerEntity CurrentLayer()
    {
        if (clipLayers.Count > 0)
        {
            return clipLayers.Peek() as LayerEntity;
        }
        return layers.Peek() as LayerEntity;
    }

    public override void Write(Stream stream, IWriteOptions options)
    {
    }

    /// <summary>
    /// Round and square caps map directly; butt maps to Flat, and any other value falls back to
    /// Square.
    /// </summary>
    internal static System.Drawing.Drawing2D.LineCap ToLineCap(LineCap cap)
    {
        switch (cap)
        {
            case LineCap.ButtCap:
                return System.Drawing.Drawing2D.LineCap.Flat;
            case LineCap.RoundCap:
                return System.Drawing.Drawing2D.LineCap.Round;
            case LineCap.SquareCap:
                return System.Drawing.Drawing2D.LineCap.Square;
            default:
                return System.Drawing.Drawing2D.LineCap.Square;
        }
    }

    /// <summary>
    /// GDI+ DashCap has no square style, so only RoundCap gives a round dash cap and everything
    /// else gives Flat.
    /// </summary>
    internal static System.Drawing.Drawing2D.DashCap ToDashCap(LineCap cap)
    {
        switch (cap)
        {
            case LineCap.ButtCap:
                return System.Drawing.Drawing2D.DashCap.Flat;
            case LineCap.RoundCap:
                return System.Drawing.Drawing2D.DashCap.Round;
            case LineCap.SquareCap:
                return System.Drawing.Drawing2D.DashCap.Flat;
            default:
                return System.Drawing.Drawing2D.DashCap.Flat;
        }
    }

    internal static System.Drawing.Drawing2D.LineJoin ToLineJoin(LineJoin join)
    {
        switch (join)
        {
            case LineJoin.MitterJoin:
                return System.Drawing.Drawing2D.LineJoin.Miter;
            case LineJoin.RoundJoin:
                return System.Drawing.Drawing2D.LineJoin.Round;
            case LineJoin.BevelJoin:
                return System.Drawing.Drawing2D.LineJoin.Bevel;
            default:
                return System.Drawing.Drawing2D.LineJoin.Miter;
        }
    }

    protected override void DrawPath(StrokeEntity stroke, IEntity entity)
    {
        // A stroke meant for the last image only receives the pen and its scaled width; nothing
        // new is added to the layer.
        if (attachStrokeToImage && pendingImage != null)
        {
            pendingImage.SetPen(stroke.Value() as PaintOperator);
            if (pendingImage.Pen() != null)
            {
                pendingImage.Pen().SetWidth((float)base.ScaleLength((double)CurrentState().LineWidth()));
            }
            pendingImage = null;
            return;
        }

        stroke.SetWidth((float)base.ScaleLength((double)CurrentState().LineWidth()));
        // A zero width is raised to 1 so the pen stays visible and the dash division below never
        // divides by zero.
        if (stroke.Width() == 0f)
        {
            stroke.SetWidth(1f);
        }

        PaintOperator pen = stroke.Value() as PaintOperator;
        System.Drawing.Drawing2D.LineCap cap = ToLineCap(CurrentState().LineCap());

        if (CurrentState().DashArray() != null)
        {
            int count = CurrentState().DashArray().Length;
            // Dashing applies only with at least two entries and a gap larger than 0.01; otherwise
            // the pen stays solid.
            if (count > 1 && Math.Abs(CurrentState().DashArray()[1]) > 0.01f)
            {
                pen.SetDashOffset(1f);
                float[] dashes = new float[count];
                Array.Copy(CurrentState().DashArray(), 0, dashes, 0, count);
                for (int i = 0; i < dashes.Length; i++)
                {
                    // GDI+ reads dash lengths in multiples of pen width. If ScaleLength leaves
                    // values unchanged, width 2 with pattern [6,3] gives [3,1.5].
                    dashes[i] = (float)base.ScaleLength((double)dashes[i]) / stroke.Width();
                }
                if (cap != System.Drawing.Drawing2D.LineCap.Flat)
                {
                    // With non-flat caps one unit moves from the gap to the dash: [3,1.5] becomes
                    // [4,0.5], and the clamp below lifts it to [4,1].
                    dashes[0] = dashes[0] + 1f;
                    if (dashes.Length > 1)
                    {
                        dashes[1] = dashes[1] - 1f;
                    }
                }
                for (int i = 0; i < dashes.Length; i++)
                {
                    if (dashes[i] < 1f)
                    {
                        dashes[i] = 1f;
                    }
                }
                pen.SetDashPattern(dashes);
                pen.SetDashCap(ToDashCap(CurrentState().LineCap()));
            }
        }

        pen.SetStartCap(cap);
        pen.SetLineJoin(ToLineJoin(CurrentState().LineJoin()));
        pen.SetMiterLimit(CurrentState().MiterLimit());
        pen.SetEndCap(cap);

        AppearanceStream stream = entity.Value() as AppearanceStream;
        stream.SetPen(stroke.Value() as PaintOperator);
        // Starts from the state's stroke alpha, which the helper can only lower.
        float alpha = CurrentState().StrokeAlpha();
        ApplyStrokeSoftMask(ref alpha);
        if (alpha != 1f)
        {
            TexturePaint texture = stream.Pen().Paint() as TexturePaint;
            if (texture != null)
            {
                texture.SetAlpha(alpha);
            }
            else
            {
                ColorSource colorSource = stream.Pen().Paint() as ColorSource;
                if (colorSource != null)
                {
                    ColorValue color = colorSource.Color();
                    // Alpha is written into the color's alpha channel, truncated: 0.5 gives
                    // (int)127.5, which is 127.
                    colorSource.SetColor(ColorValue.FromArgb((int)(alpha * 255f), color.R(), color.G(), color.B()));
                }
            }
        }
        ((IEntityList)CurrentLayer()).Add((AppearanceReference)stream);
    }

    public void AppendEntity(IEntity entity)
    {
        PushClipStack();
        // Each clip gets a fresh clip-layer stack, so RestoreState must be paired with this call
        // to bring back the earlier one.
        CurrentState().SetClip(entity);
    }

    public void RestoreState()
    {
        PopClipStack();
    }

    public override void CloneState()
    {
        base.PushState();
        savedClipLayers.Push(clipLayers);
        // Stack.Clone is shallow: clip layers pushed after this point do not appear in the saved
        // stack, but the entries already there are shared.
        clipLayers = clipLayers.Clone() as Stack;
    }

    private void PushClipStack()
    {
        savedClipLayers.Push(clipLayers);
        clipLayers = new Stack();
    }

    private void PopClipStack()
    {
        // With nothing saved, the current clip stack is kept, so unbalanced pops do nothing.
        if (savedClipLayers.Count > 0)
        {
            clipLayers = savedClipLayers.Pop() as Stack;
        }
    }

    public override void FlushStates()
    {
        base.PopState();
        // The clip stack is restored only while a state remains after the base pop.
        if (CurrentState() != null)
        {
            PopClipStack();
        }
    }

    protected override void DrawImage(ImageDrawing image, IEntity entity)
    {
        float alpha = CurrentState().FillAlpha();
        ApplyFillSoftMask(ref alpha);
        AppearanceStream stream = entity.Value() as AppearanceStream;
        stream.SetImage(image.Value() as ImageData);
        // A texture paint always takes the alpha, even when it is 1, while a plain color is
        // changed only when alpha is below or above 1.
        TexturePaint texture = stream.Paint() as TexturePaint;
        if (texture != null)
        {
            texture.SetAlpha(alpha);
        }
        else
        {
            ColorSource colorSource = stream.Paint() as ColorSource;
            if (colorSource != null && alpha != 1f)
            {
                ColorValue color = colorSource.Color();
                colorSource.SetColor(ColorValue.FromArgb((int)(alpha * 255f), color.R(), color.G(), color.B()));
            }
        }
        if (attachStrokeToImage)
        {
            pendingImage = stream;
        }
        ((IEntityList)CurrentLayer()).Add((AppearanceReference)stream);
    }

    private void ApplyFillSoftMask(ref float alpha)
    {
        // The loop advances before reading, so the first node's alpha is skipped. With current 0.8
        // and a chain of 0.3, 0.5, 0.9, the result is 0.5.
        StateNode node = (StateNode)((GraphicsHost)CurrentState()).FirstState();
        while (node.HasNext())
        {
            node = (StateNode)node.Next();
            alpha = Math.Min(alpha, ((GraphicsState)node).FillAlpha());
        }
    }

    private void ApplyStrokeSoftMask(ref float alpha)
    {
        StateNode node = (StateNode)((GraphicsHost)CurrentState()).FirstState();
        while (node.HasNext())
        {
            node = (StateNode)node.Next();
            alpha = Math.Min(alpha, ((GraphicsState)node).StrokeAlpha());
        }
    }

    protected override void Decode(IContentSource source, out IEntity entity)
    {
        TextContent content = source as TextContent;
        content.Value();
        DecodeText(source, out entity);
    }

    public override void WriteCoordinates(float x, float y)
    {
    }

    public override void DrawRectangle(IRectangleSource source)
    {
        // The shape is rebuilt at the origin with the source's size and style, so its placement
        // comes only from the wrapping layer's transform.
        RectangleShape shape = new RectangleShape(new PointF(0f, 0f), new SizeF((float)source.Width(), (float)source.Height()), ((RectangleShape)source.Value()).Style());
        LayerEntity layer = new LayerEntity();
        layer.SetTransform((TransformMatrix)CurrentState().Transform().Value());
        ((IEntityList)layer).Add((AppearanceReference)shape);
        ((IEntityList)CurrentLayer()).Add((AppearanceReference)layer);
    }

    public override void Paint(PaintCommand command)
    {
        if (!isVisible)
        {
            return;
        }
        float alpha = CurrentState().FillAlpha();
        ApplyFillSoftMask(ref alpha);
        // The render target, effective fill alpha and page height are handed to the command, which
        // does the drawing.
        command.Render((IEntityList)CurrentLayer(), alpha, PageHeight());
    }

    /// <summary>
    /// Nothing is painted here: the path becomes the clip of a new layer, and that layer takes all
    /// drawing until the clip stack is popped.
    /// </summary>
    protected override void FillPath(IEntity path, FillMode fillMode)
    {
        if (path == null)
        {
            return;
        }

        LayerEntity layer = new LayerEntity();
        ((IEntityList)CurrentLayer()).Add((AppearanceReference)layer);
        clipLayers.Push(layer);
        // The clone keeps the caller's path untransformed.
        path = path.Clone();
        path.Transform(CurrentState().Transform());
        // Flips y into page coordinates: with a page height of 792, y = 100 becomes 692.
        path.Transform(MatrixFactory.CreateMatrix(1f, 0f, 0f, -1f, 0f, (float)PageHeight(), Units()));
        AppearanceStream stream = path.Value() as AppearanceStream;
        layer.SetClipPath(stream.ClipPath());

        switch (fillMode)
        {
            case FillMode.Alternate:
                layer.ClipPath().SetFillMode(System.Drawing.Drawing2D.FillMode.Alternate);
                return;
            case FillMode.Winding:
                layer.ClipPath().SetFillMode(System.Drawing.Drawing2D.FillMode.Winding);
                return;
            default:
                // By the time of this throw, the new layer has already been added and pushed as
                // the current clip layer.
                throw new ArgumentOutOfRangeException("@no value");
        }
    }

    private void DecodeText(IContentSource source, out IEntity entity)
    {
        // The out value is always null; the image is added to the layer directly.
        entity = null;
        TextContent content = source as TextContent;
        ImageEntity image = content.Value() as ImageEntity;
        if (image == null)
        {
            return;
        }

        if (isEnabled)
        {
            TextMeasurer.LayoutState layout = new TextMeasurer.LayoutState();
            double offset = 0d;
            GlyphInfo previous = null;
            foreach (GlyphInfo glyph in source.GetText().Glyphs())
            {
                // An entry for the previous glyph is emitted only once the running offset is
                // positive, so a glyph with zero advance gets no entry.
                if (offset > 0d)
                {
                    if (previous.CharCode() == 32)
                    {
                        // For a space (code 32), word spacing and char spacing are both added. For
                        // "a " with advances 6 and 3, char spacing 1 and word spacing 2, 'a' gets
                        // 6 + 1 = 7.
                        offset += previous.WordSpacing() + previous.CharSpacing();
                    }
                    else
                    {
                        offset += previous.CharSpacing();
                    }
                    layout.Add((TextMeasurer.Glyph)null, (float)offset, (float)previous.Metrics().X, -(float)previous.Metrics().Y);
                    offset = 0d;
                }
                offset += glyph.Metrics().Advance;
                previous = glyph;
            }

            if (previous != null)
            {
                if (previous.CharCode() == 32)
                {
                    // The trailing glyph takes only word spacing when it is a space, so the
                    // trailing space in "a " gets 3 + 2 = 5.
                    offset += previous.WordSpacing();
                }
                else
                {
                    offset += previous.CharSpacing();
                }
                layout.Add((TextMeasurer.Glyph)null, (float)offset, (float)previous.Metrics().X, -(float)previous.Metrics().Y);
                offset = 0d;
            }
            image.SetGlyphPositions(layout.Build());
        }

        ((IEntityList)CurrentLayer()).Add((AppearanceReference)image);
    }

    internal void AddLayer(LayerEntity layer)
    {
        // The given layer's own transform is replaced by the current state transform before it is
        // nested.
        layer.SetTransform((TransformMatrix)CurrentState().Transform().Value());
        ((IEntityList)CurrentLayer()).Add((AppearanceReference)layer);
    }

    internal void AddShape(RectangleShape shape)
    {
        LayerEntity layer = new LayerEntity();
        layer.SetTransform((TransformMatrix)CurrentState().Transform().Value());
        ((IEntityList)layer).Add((AppearanceReference)shape);
        ((IEntityList)CurrentLayer()).Add((AppearanceReference)layer);
    }

    internal void AddImage(ImageEntity image)
    {
        LayerEntity layer = new LayerEntity();
        layer.SetTransform((TransformMatrix)CurrentState().Transform().Value());
        // The current brush becomes the layer's appearance, around the image.
        layer.SetAppearance((AppearanceStream)CurrentState().Brush().Value());
        ((IEntityList)layer).Add((AppearanceReference)image);
        ((IEntityList)CurrentLayer()).Add((AppearanceReference)layer);
    }

    internal void ApplyPen(PaintOperator pen, AppearanceStream stream)
    {
        stream.SetPen(pen);
        ((IEntityList)CurrentLayer()).Add((AppearanceReference)stream);
    }

    public override void Dispose()
    {
    }

    /// <summary>
    /// The call dispatches to the empty override above, so disposing through the interface releases
    /// nothing further.
    /// </summary>
    void IDisposable.Dispose()
    {
        ((GraphicsBase)this).Dispose();
    }
}
