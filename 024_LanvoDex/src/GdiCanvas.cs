/*
 * Builds a tree of GDI+ layer objects (AxisLabel instances) from the drawing calls of a
 * BaseCanvas. Paths, fills, strokes, text and images go into whichever layer GetCurrentLayer
 * returns. That is the top of groupStack when it holds anything, and otherwise the top of
 * layerStack. Group and layer calls push new layers, and the saved group stacks let each scope
 * start with an empty groupStack and get the old one back on exit. So every Push/Save call must be
 * matched by its Pop/Restore, or later drawing lands in the wrong layer.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using LanvoDex.Actions;

internal partial class GdiCanvas : BaseCanvas, IDisposable
{
    internal bool IsHidden
    {
        get { return isHidden; }
        set { isHidden = value; }
    }

    public bool IsVisible
    {
        get { return isVisible; }
        set { isVisible = value; }
    }

    /// <summary>
    /// Read by BuildText: when true, glyph positions are rebuilt into a fresh buffer before the run
    /// is added.
    /// </summary>
    public bool IsStroking
    {
        get { return isStroking; }
        set { isStroking = value; }
    }

    public GdiCanvas(IRenderTarget target)
        : this(target, GraphicsFactory.CreateIdentity(LanvoDex.General.Render.ViewLayer.LayerType.GDIPlus))
    {
        layerStack.Push(new AxisLabel());
    }

    /// <summary>
    /// The target must be a PageSurface, or the cast throws InvalidCastException. The root layer is
    /// wrapped in a CanvasBlock the size of the page and registered with the surface, so content
    /// added to that layer reaches the output. Stroke and fill colours start as black.
    /// </summary>
    public GdiCanvas(IRenderTarget target, IMatrix matrix)
        : base(LanvoDex.General.Render.ViewLayer.LayerType.PS, target, matrix)
    {
        savedGroupStacks = new Stack();
        layerStack = new Stack();
        groupStack = new Stack();
        surface = (PageSurface)target;
        layerStack.Push(new AxisLabel());
        CanvasBlock block = new CanvasBlock((float)GetWidth(), (float)GetHeight());
        block.SetContent(GetCurrentLayer());
        surface.GetBlocks().Add(block);
        GetState().SetStrokeColor(new RgbColor(0, 0, 0));
        GetState().SetFillColor(new RgbColor(0, 0, 0));
    }

    public override void BeginGroup(IDrawState drawState)
    {
        // The new layer becomes current because PushGroupStack swaps in an empty groupStack, so
        // GetCurrentLayer falls back to the layerStack top.
        layerStack.Push(new AxisLabel());
        PushGroupStack();
    }

    public override void EndGroup(IDrawState drawState)
    {
        // The group stack is restored first, so GetCurrentLayer below returns the enclosing layer
        // and the finished group is attached to its parent rather than to itself.
        PopGroupStack();
        AxisLabel layer = layerStack.Pop() as AxisLabel;
        GetCurrentLayer().Add(layer);
    }

    public override void BeginLayer(IDrawState drawState)
    {
        layerStack.Push(new AxisLabel());
        PushGroupStack();
    }

    public override void EndLayer(IDrawState drawState)
    {
        // Unlike EndGroup, the popped layer is not attached to any parent. The state passed in is
        // then reapplied before the group stack is restored.
        layerStack.Pop();
        GetState().Apply(drawState);
        PopGroupStack();
    }

    public override void MultiplyTransform(float m11, float m12, float m21, float m22, float dx, float dy)
    {
        IMatrix current = GetState().GetTransform();
        Matrix matrix = new Matrix(current.M11(), current.M12(), current.M21(), current.M22(), current.Dx(), current.Dy());
        // Matrix.Multiply defaults to MatrixOrder.Prepend, so the new matrix acts before the
        // current one. For example, scale 2 multiplied onto a translation of (10,0) gives elements
        // [2,0,0,2,10,0], and point (1,0) maps to (12,0).
        matrix.Multiply(new Matrix(m11, m12, m21, m22, dx, dy));
        float[] elements = matrix.Elements;
        GetState().GetTransform().SetElements(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
    }

    public override IRenderTarget GetSurface()
    {
        Log(PdfNamedAction.Decrypt("ś࿎ؽښଽ̩᝽旿ῼ஥˾ԞҒ˄༚۸߱ٞۋ෻ߤᒼܡỌ⩺⭬▸", 8));
        return surface;
    }

    public override bool CanRender()
    {
        return true;
    }

    public AxisLabel GetCurrentLayer()
    {
        // Layers pushed by Fill sit on groupStack, so while one is open, all drawing nests inside
        // that path layer.
        return ((groupStack.Count > 0) ? groupStack.Peek() : layerStack.Peek()) as AxisLabel;
    }

    public override void Export(Stream stream, IExportOptions options)
    {
        Log(PdfNamedAction.Decrypt("ԷԶҼҀ؈԰ࢫަޣޟ਼࢚࠹ζ˨Φཅ߽ᒪڥ஌ᐿ", 5));
    }

    /// <summary>
    /// Kinds not listed here fall back to a square cap.
    /// </summary>
    internal static LineCap ToGdiLineCap(LanvoDex.General.Render.ViewLayer.Entities.LineCap lineCap)
    {
        switch (lineCap)
        {
            case LanvoDex.General.Render.ViewLayer.Entities.LineCap.RoundCap:
                return LineCap.Round;
            case LanvoDex.General.Render.ViewLayer.Entities.LineCap.ButtCap:
                return LineCap.Flat;
            case LanvoDex.General.Render.ViewLayer.Entities.LineCap.SquareCap:
                return LineCap.Square;
            default:
                return LineCap.Square;
        }
    }

    /// <summary>
    /// GDI+ DashCap has no square form, so SquareCap and unknown kinds map to Flat.
    /// </summary>
    internal static DashCap ToGdiDashCap(LanvoDex.General.Render.ViewLayer.Entities.LineCap lineCap)
    {
        switch (lineCap)
        {
            case LanvoDex.General.Render.ViewLayer.Entities.LineCap.RoundCap:
                return DashCap.Round;
            case LanvoDex.General.Render.ViewLayer.Entities.LineCap.ButtCap:
                return DashCap.Flat;
            case LanvoDex.General.Render.ViewLayer.Entities.LineCap.SquareCap:
                return DashCap.Flat;
        }
        return DashCap.Flat;
    }

    internal static LineJoin ToGdiLineJoin(LanvoDex.General.Render.ViewLayer.Entities.LineJoin lineJoin)
    {
        switch (lineJoin)
        {
            case LanvoDex.General.Render.ViewLayer.Entities.LineJoin.BevelJoin:
                return LineJoin.Bevel;
            case LanvoDex.General.Render.ViewLayer.Entities.LineJoin.RoundJoin:
                return LineJoin.Round;
            case LanvoDex.General.Render.ViewLayer.Entities.LineJoin.MitterJoin:
                return LineJoin.Miter;
        }
        return LineJoin.Miter;
    }

    protected override void DrawImage(IDrawContext context, IRenderState renderState)
    {
        // DrawPattern sets pendingFill when mergeNextStroke is on. The stroke pen is then attached
        // to that fill and nothing new is added, so fill and outline form one item.
        if (mergeNextStroke && pendingFill != null)
        {
            pendingFill.SetPen(context.GetPen() as IImageObject);
            if (pendingFill.GetPen() != null)
            {
                pendingFill.GetPen().SetWidth((float)ToPoints(GetState().GetLineWidth()));
            }
            pendingFill = null;
            return;
        }
        context.SetLineWidth((float)ToPoints(GetState().GetLineWidth()));
        // A zero width would give no visible line, so it is raised to 1.
        if (context.GetLineWidth() == 0f)
        {
            context.SetLineWidth(1f);
        }
        IImageObject pen = context.GetPen() as IImageObject;
        LineCap lineCap = ToGdiLineCap(GetState().GetLineCap());
        if (GetState().GetDashPattern() != null)
        {
            int count = GetState().GetDashPattern().Length;
            // Dashing is set only when there are at least two entries and the gap exceeds 0.01 in
            // magnitude. Otherwise the pen stays solid.
            if (count > 1 && Math.Abs(GetState().GetDashPattern()[1]) > 0.01f)
            {
                pen.SetDashOffset(1f);
                float[] dashes = new float[count];
                Array.Copy(GetState().GetDashPattern(), 0, dashes, 0, count);
                for (int i = 0; i < dashes.Length; i++)
                {
                    // GDI+ measures dash lengths in multiples of the pen width, hence the
                    // division. With width 2 and point lengths 6 and 3, this gives 3 and 1.5.
                    dashes[i] = (float)ToPoints(dashes[i]) / context.GetLineWidth();
                }
                // For a non-flat cap, the first dash grows by 1 and the gap shrinks by 1, so 3 and
                // 1.5 become 4 and 0.5. The loop below then raises the gap to 1.
                if (lineCap != LineCap.Flat)
                {
                    dashes[0] += 1f;
                    if (dashes.Length > 1)
                    {
                        dashes[1] -= 1f;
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
                pen.SetDashCap(ToGdiDashCap(GetState().GetLineCap()));
            }
        }
        pen.SetStartCap(lineCap);
        pen.SetLineJoin(ToGdiLineJoin(GetState().GetLineJoin()));
        pen.SetMiterLimit(GetState().GetMiterLimit());
        pen.SetEndCap(lineCap);
        FillSpec fill = renderState.GetNative() as FillSpec;
        fill.SetPen(context.GetPen() as IImageObject);
        // The effective alpha is the smallest stroke alpha along the state's ancestor chain.
        float alpha = GetState().GetStrokeAlpha();
        ApplyStrokeAlpha(ref alpha);
        if (alpha != 1f)
        {
            IShading shading = fill.GetPen().GetBrush() as IShading;
            if (shading != null)
            {
                shading.SetAlpha(alpha);
            }
            else
            {
                IColorHolder holder = fill.GetPen().GetBrush() as IColorHolder;
                if (holder != null)
                {
                    Bounds color = holder.GetColor();
                    // Alpha goes into the colour's alpha channel with truncation, so 0.5 becomes
                    // 127.
                    holder.SetColor(Bounds.FromArgb((int)(alpha * 255f), color.GetR(), color.GetG(), color.GetB()));
                }
            }
        }
        GetCurrentLayer().Add(fill);
    }

    public void Draw(IRenderState renderState)
    {
        // Draw and Flush must be called as a pair. Draw gives the render state an empty
        // groupStack, and Flush brings back the previous one.
        PushGroupStack();
        GetState().Apply(renderState);
    }

    public void Flush()
    {
        PopGroupStack();
    }

    public override void SaveGraphicsState()
    {
        base.PushState();
        savedGroupStacks.Push(groupStack);
        // The saved stack is kept and drawing continues on a shallow copy. Layers that Fill pushes
        // after the save are dropped by RestoreGraphicsState, while layers pushed earlier stay.
        groupStack = groupStack.Clone() as Stack;
    }

    private void PushGroupStack()
    {
        savedGroupStacks.Push(groupStack);
        groupStack = new Stack();
    }

    private void PopGroupStack()
    {
        // With nothing saved, the call does nothing, so an extra pop leaves the current groupStack
        // in place.
        if (savedGroupStacks.Count > 0)
        {
            groupStack = savedGroupStacks.Pop() as Stack;
        }
    }

    public override void RestoreGraphicsState()
    {
        base.PopState();
        // The group stack is restored only when popping leaves a state in place.
        if (GetState() != null)
        {
            PopGroupStack();
        }
    }

    protected override void DrawPattern(IPatternSource pattern, IRenderState renderState)
    {
        float alpha = GetState().GetFillAlpha();
        ApplyFillAlpha(ref alpha);
        FillSpec fill = renderState.GetNative() as FillSpec;
        fill.SetBrush(pattern.GetNative() as FillOptions);
        // A shading always receives the alpha, even when it is 1. A solid colour is rewritten only
        // when the alpha differs from 1.
        IShading shading = fill.GetBrush() as IShading;
        if (shading != null)
        {
            shading.SetAlpha(alpha);
        }
        else
        {
            IColorHolder holder = fill.GetBrush() as IColorHolder;
            if (holder != null && alpha != 1f)
            {
                Bounds color = holder.GetColor();
                holder.SetColor(Bounds.FromArgb((int)(alpha * 255f), color.GetR(), color.GetG(), color.GetB()));
            }
        }
        if (mergeNextStroke)
        {
            // Kept so the next DrawImage can attach its pen to this fill instead of adding a
            // separate item.
            pendingFill = fill;
        }
        GetCurrentLayer().Add(fill);
    }

    private void ApplyFillAlpha(ref float alpha)
    {
        // The state must act as an IStateNode whose node chain is made of IPathNode and
        // IMeasurable objects, or the casts throw. For example, alphas of 1, 0.8 and 0.5 up the
        // chain yield 0.5.
        IPathNode node = (IPathNode)((IStateNode)GetState()).AsNode();
        while (node.HasParent())
        {
            node = (IPathNode)node.GetParent();
            alpha = Math.Min(alpha, ((IMeasurable)node).GetFillAlpha());
        }
    }

    private void ApplyStrokeAlpha(ref float alpha)
    {
        IPathNode node = (IPathNode)((IStateNode)GetState()).AsNode();
        while (node.HasParent())
        {
            node = (IPathNode)node.GetParent();
            alpha = Math.Min(alpha, ((IMeasurable)node).GetStrokeAlpha());
        }
    }

    protected override void Begin(IContentSource source, out IRenderState renderState)
    {
        TextContent content = source as TextContent;
        content.GetRun();
        BuildText(source, out renderState);
    }

    public override void AppendPoint(float x, float y)
    {
        Log(string.Format(PdfNamedAction.Decrypt("ŗེमԕࢇބ֞౴Ǆ", 14), x, y));
    }

    public override void DrawBounds(ImageRegion region)
    {
        // The region content must be an EmbeddedImage. Its data is copied into a new image at the
        // origin with the region's size, inside a layer that carries the current transform.
        EmbeddedImage image = new EmbeddedImage(new PointF(0f, 0f), new SizeF((float)region.GetWidth(), (float)region.GetHeight()), ((EmbeddedImage)region.GetContent()).GetData());
        AxisLabel layer = new AxisLabel();
        layer.SetTransform((IPaint)GetState().GetTransform().GetNative());
        layer.Add(image);
        GetCurrentLayer().Add(layer);
    }

    public override void DrawText(ITextDrawable text)
    {
        // Text is dropped entirely while IsVisible is false.
        if (!isVisible)
        {
            return;
        }
        float alpha = GetState().GetFillAlpha();
        ApplyFillAlpha(ref alpha);
        text.Render(GetCurrentLayer(), alpha, GetHeight());
    }

    protected override void Fill(IRenderState renderState, LanvoDex.General.Render.ViewLayer.Entities.FillMode fillMode)
    {
        // A null render state adds nothing and pushes no layer.
        if (renderState != null)
        {
            AxisLabel layer = new AxisLabel();
            GetCurrentLayer().Add(layer);
            // The new layer stays on groupStack until the group stack is restored, so all drawing
            // that follows is nested under this path.
            groupStack.Push(layer);
            // Cloning keeps the caller's geometry untouched by the two transforms below.
            renderState = renderState.Clone();
            renderState.Transform(GetState().GetTransform());
            // This matrix maps y to height minus y. With a page height of 792, y=100 becomes 692.
            renderState.Transform(GraphicsFactory.CreateMatrix(1f, 0f, 0f, -1f, 0f, (float)GetHeight(), GetResolution()));
            FillSpec fill = renderState.GetNative() as FillSpec;
            layer.SetPath(fill.GetPath());
            switch (fillMode)
            {
                case LanvoDex.General.Render.ViewLayer.Entities.FillMode.Alternate:
                    layer.GetPath().SetFillMode(System.Drawing.Drawing2D.FillMode.Alternate);
                    break;
                case LanvoDex.General.Render.ViewLayer.Entities.FillMode.Winding:
                    layer.GetPath().SetFillMode(System.Drawing.Drawing2D.FillMode.Winding);
                    break;
                default:
                    // Only Alternate and Winding map to GDI+ fill modes. Any other value throws.
                    throw new ArgumentOutOfRangeException(PdfNamedAction.Decrypt("ŗЕ͇໅̟Ȱٶޫ៚䠠捬ᩬ", 8));
            }
        }
    }

    private void BuildText(IContentSource source, out IRenderState renderState)
    {
        // The render state is null on every path through this method.
        renderState = null;
        TextContent content = source as TextContent;
        ITextRun run = content.GetRun() as ITextRun;
        if (run == null)
        {
            return;
        }
        if (isStroking)
        {
            TextLayout.TextGlyphBuffer buffer = new TextLayout.TextGlyphBuffer();
            double offset = 0.0;
            IGlyphInfo previous = null;
            IEnumerator enumerator = source.GetGlyphs().GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    IGlyphInfo glyph = (IGlyphInfo)enumerator.Current;
                    // The offset collects the current glyph's position offset. When the next glyph
                    // arrives and the offset is non-zero, the previous glyph is written with that
                    // offset plus its advance, and with word spacing added for a space (char code
                    // 32).
                    if (offset != 0.0)
                    {
                        if (previous.GetCharCode() == 32)
                        {
                            offset += previous.GetWordSpacing() + previous.GetAdvance();
                        }
                        else
                        {
                            offset += previous.GetAdvance();
                        }
                        // The y coordinate is negated when stored.
                        buffer.AddGlyph((TextLayout.ITextSink)null, (float)offset, (float)previous.GetPosition().X, -(float)previous.GetPosition().Y);
                        offset = 0.0;
                    }
                    offset += glyph.GetPosition().Offset;
                    previous = glyph;
                }
            }
            finally
            {
                // The enumerator is disposed in finally, as foreach would do, so it is released
                // even if a glyph call throws.
                IDisposable disposable = enumerator as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
            if (previous != null)
            {
                // For the last glyph, a space adds only its word spacing, while any other
                // character adds its advance.
                if (previous.GetCharCode() == 32)
                {
                    offset += previous.GetWordSpacing();
                }
                else
                {
                    offset += previous.GetAdvance();
                }
                buffer.AddGlyph((TextLayout.ITextSink)null, (float)offset, (float)previous.GetPosition().X, -(float)previous.GetPosition().Y);
                offset = 0.0;
            }
            run.SetGlyphs(buffer.GetGlyphs());
        }
        GetCurrentLayer().Add(run);
    }

    internal void AddLayer(AxisLabel layer)
    {
        // This changes the transform of the layer passed in before attaching it.
        layer.SetTransform((IPaint)GetState().GetTransform().GetNative());
        GetCurrentLayer().Add(layer);
    }

    internal void AddShape(EmbeddedImage image)
    {
        AxisLabel layer = new AxisLabel();
        layer.SetTransform((IPaint)GetState().GetTransform().GetNative());
        layer.Add(image);
        GetCurrentLayer().Add(layer);
    }

    internal void AddText(ITextRun run)
    {
        AxisLabel layer = new AxisLabel();
        layer.SetTransform((IPaint)GetState().GetTransform().GetNative());
        // The layer takes the current fill paint, so the run is painted with the fill that is
        // active when AddText is called.
        layer.SetFill((FillSpec)GetState().GetFillPaint().GetNative());
        layer.Add(run);
        GetCurrentLayer().Add(layer);
    }

    internal void AddImage(IImageObject pen, FillSpec fill)
    {
        // The fill object itself is changed to carry the pen, then added to the current layer.
        fill.SetPen(pen);
        GetCurrentLayer().Add(fill);
    }

    public override void Dispose()
    {
        Log(PdfNamedAction.Decrypt("ԧϷϵ࠾ॸʷȾ८൫๎", 15));
    }

    /// <summary>
    /// Casting to BaseCanvas still dispatches virtually, so the interface call runs the override
    /// above.
    /// </summary>
    void IDisposable.Dispose()
    {
        ((BaseCanvas)this).Dispose();
    }

    private static void Log(string message)
    {
    }
}
