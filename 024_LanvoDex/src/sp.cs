/*
 * Records drawing operations as a tree of RenderLayer objects and adds four color filters.
 * ViewLayerCanvas keeps two stacks: layerStack holds layers opened by BeginLayer and
 * BeginOverlayLayer, and currentLayerStack holds clip layers pushed by FillPath. CurrentLayer
 * prefers the top of currentLayerStack, so strokes, text, glyph paths and rectangles nest inside
 * the most recent clip until a restore swaps that stack back out of savedLayerStacks. The
 * constructor wraps the first layer in a RenderContext and adds it to the surface, which makes
 * that layer the root of what is recorded. Each filter maps one sprẀ to a new one and has a
 * factory override that returns a fresh instance of its own type.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;

internal class ViewLayerCanvas : LayerRendererBase, IDisposable
{
    /// <summary>
    /// Holds each replaced currentLayerStack; SaveGraphicsState, BeginLayer and BeginOverlayLayer
    /// push onto it, and PopLayerStack brings the saved stack back.
    /// </summary>
    internal Stack savedLayerStacks;

    private Stack layerStack;

    /// <summary>
    /// Clip layers pushed by FillPath; while it is non-empty its top layer receives new items
    /// instead of the top of layerStack.
    /// </summary>
    private Stack currentLayerStack;

    private DrawingCanvas surface;

    internal bool hasPattern;

    private bool strokeEnabled;

    private bool clipEnabled;

    /// <summary>
    /// Text layer kept by DrawText when hasPattern is set, so the next StrokePath gives its pen to
    /// that layer instead of adding a new item.
    /// </summary>
    private sprᫌ pendingShading;

    public bool ClipEnabled
    {
        get { return clipEnabled; }
        set { clipEnabled = value; }
    }

    public bool StrokeEnabled
    {
        get { return strokeEnabled; }
        set { strokeEnabled = value; }
    }

    public ViewLayerCanvas(sprᰩ printDocument) : this(printDocument, sprᴦ.ᜂ(LanvoDex.General.Render.ViewLayer.LayerType.GDIPlus))
    {
        layerStack.Push(new RenderLayer());
    }

    public ViewLayerCanvas(sprᰩ printDocument, AffineMatrix viewImpl) : base(LanvoDex.General.Render.ViewLayer.LayerType.PS, printDocument, viewImpl)
    {
        savedLayerStacks = new Stack();
        layerStack = new Stack();
        currentLayerStack = new Stack();
        surface = (DrawingCanvas)printDocument;
        layerStack.Push(new RenderLayer());
        RenderContext page = new RenderContext((float)π(), (float)ᜰ());
        page.ᜁ((IRenderItem)CurrentLayer());
        surface.ᜀ().Add(page);
        ((ᶏ)base.ActualViewImp).ᜀ((IBrush)new RgbColor(0, 0, 0));
        ((ᶏ)base.ActualViewImp).ᜁ((IBrush)new RgbColor(0, 0, 0));
    }

    #region ViewImpl_Initialize
    public override void BeginLayer(sprᶩ parameter)
    {
        layerStack.Push(new RenderLayer());
        PushLayerStack();
    }

    /// <summary>
    /// The layer stack is restored first, then the finished layer is popped and added as a child of
    /// whatever layer is current after the restore.
    /// </summary>
    public override void EndLayer(sprᶩ parameter)
    {
        PopLayerStack();
        RenderLayer layer0 = layerStack.Pop() as RenderLayer;
        CurrentLayer().ᜁ((IRenderItem)layer0);
    }

    public override void BeginOverlayLayer(sprᶩ parameter)
    {
        layerStack.Push(new RenderLayer());
        PushLayerStack();
    }

    /// <summary>
    /// Restore graphic state
    /// </summary>
    /// <param name="parameter">parameters</param>
    public override void RestoreState(sprᶩ parameter)
    {
        // Pops a layer, hands the parameter to the view state, then restores the clip stack, which
        // undoes BeginOverlayLayer's two pushes.
        layerStack.Pop();
        ((ᶏ)base.ActualViewImp).ᜀ(parameter);
        PopLayerStack();
    }

    /// <summary>
    /// Concat matrix to grapic state
    /// </summary>
    /// <param name="M11">M11 of matrix</param>
    /// <param name="M12">M12 of matrix</param>
    /// <param name="M21">M21 of matrix</param>
    /// <param name="M22">M22 of matrix</param>
    /// <param name="Dx">Dx of matrix</param>
    /// <param name="Dy">Dy of matrix</param>
    public override void MultiplyTransform(float M11, float M12, float M21, float M22, float Dx, float Dy)
    {
        AffineMatrix gs = ((ᶏ)base.ActualViewImp).ᜀ();
        // The six current elements go into a GDI+ Matrix in M11, M12, M21, M22, Dx, Dy order,
        // which is also the order Elements returns them.
        System.Drawing.Drawing2D.Matrix m = new System.Drawing.Drawing2D.Matrix(gs.ᜌ(), gs.ᜍ(), gs.ᜎ(), gs.ᜏ(), gs.ᜐ(), gs.ᜑ());
        // Multiply uses the default Prepend order, so the incoming matrix acts before the current
        // one; a translation of Dx=10 multiplied by a scale of 2 gives Elements [2,0,0,2,10,0].
        m.Multiply(new System.Drawing.Drawing2D.Matrix(M11, M12, M21, M22, Dx, Dy));
        float[] es = m.Elements;
        ((ᶏ)base.ActualViewImp).ᜀ().ᜀ(es[0], es[1], es[2], es[3], es[4], es[5]);
    }
    #endregion

    #region 重写复合元素的一些操作

    public override sprᰩ GetTarget()
    {
        LogOperation("SoftMaskContentEntity.SoftMask");
        return surface;
    }

    public override bool CanRender()
    {
        return true;
    }

    public RenderLayer CurrentLayer()
    {
        // With both stacks empty, Peek throws InvalidOperationException.
        if (currentLayerStack.Count > 0)
            return currentLayerStack.Peek() as RenderLayer;

        return layerStack.Peek() as RenderLayer;
    }

    public override void WriteContent(Stream resourceContainer, IStreamWriter resourceName)
    {
        LogOperation("SoftMaskContentEntity.SoftMask");
    }
    #endregion

    #region PS2Engine 转换方法

    internal static System.Drawing.Drawing2D.LineCap ToGdiLineCap(LanvoDex.General.Render.ViewLayer.Entities.LineCap lineCap)
    {
        switch (lineCap)
        {
            case LanvoDex.General.Render.ViewLayer.Entities.LineCap.ButtCap:
                return System.Drawing.Drawing2D.LineCap.Flat;
            case LanvoDex.General.Render.ViewLayer.Entities.LineCap.RoundCap:
                return System.Drawing.Drawing2D.LineCap.Round;
            case LanvoDex.General.Render.ViewLayer.Entities.LineCap.SquareCap:
                return System.Drawing.Drawing2D.LineCap.Square;
            default:
                return System.Drawing.Drawing2D.LineCap.Square;
        }
    }

    /// <summary>
    /// GDI+ DashCap has no square value, so SquareCap and unknown caps become Flat.
    /// </summary>
    internal static System.Drawing.Drawing2D.DashCap ToGdiDashCap(LanvoDex.General.Render.ViewLayer.Entities.LineCap lineCap)
    {
        switch (lineCap)
        {
            case LanvoDex.General.Render.ViewLayer.Entities.LineCap.ButtCap:
                return System.Drawing.Drawing2D.DashCap.Flat;
            case LanvoDex.General.Render.ViewLayer.Entities.LineCap.RoundCap:
                return System.Drawing.Drawing2D.DashCap.Round;
            case LanvoDex.General.Render.ViewLayer.Entities.LineCap.SquareCap:
                return System.Drawing.Drawing2D.DashCap.Flat;
            default:
                return System.Drawing.Drawing2D.DashCap.Flat;
        }
    }

    internal static System.Drawing.Drawing2D.LineJoin ToGdiLineJoin(LanvoDex.General.Render.ViewLayer.Entities.LineJoin lineJoin)
    {
        switch (lineJoin)
        {
            case LanvoDex.General.Render.ViewLayer.Entities.LineJoin.MitterJoin:
                return System.Drawing.Drawing2D.LineJoin.Miter;
            case LanvoDex.General.Render.ViewLayer.Entities.LineJoin.RoundJoin:
                return System.Drawing.Drawing2D.LineJoin.Round;
            case LanvoDex.General.Render.ViewLayer.Entities.LineJoin.BevelJoin:
                return System.Drawing.Drawing2D.LineJoin.Bevel;
            default:
                return System.Drawing.Drawing2D.LineJoin.Miter;
        }
    }

    #endregion

    #region PathEntity merge
    protected override void StrokePath(IPathOperation pathOperation, IGraphicsContext context)
    {
        // A pending text layer takes this pen and the converted width, and then the method returns
        // without adding any item to the current layer.
        if (hasPattern && pendingShading != null)
        {
            pendingShading.ᜀ(pathOperation.ᜊ() as PenObject);
            if (pendingShading.ᜀ() != null)
                pendingShading.ᜀ().ᜂ((float)base.ᜀ((double)((ᶏ)base.ActualViewImp).ᜈ()));
            pendingShading = null;
            return;
        }

        pathOperation.ᜀ((float)base.ᜀ((double)((ᶏ)base.ActualViewImp).ᜈ()));
        // When the value read back is zero, 1 is written instead.
        if (pathOperation.ᜁ() == 0f)
            pathOperation.ᜀ(1f);

        PenObject lineinfo = pathOperation.ᜊ() as PenObject;
        System.Drawing.Drawing2D.LineCap startCap = ToGdiLineCap(((ᶏ)base.ActualViewImp).ᜄ());

        // Dashing is applied only when the dash array has at least two entries and the second one
        // is larger than 0.01 in magnitude.
        if (((ᶏ)base.ActualViewImp).ᜆ() != null
            && ((ᶏ)base.ActualViewImp).ᜆ().Length > 1
            && Math.Abs(((ᶏ)base.ActualViewImp).ᜆ()[1]) > 0.01f)
        {
            int arrayLength = ((ᶏ)base.ActualViewImp).ᜆ().Length;
            lineinfo.ᜁ(1f);
            float[] dashPattern = new float[arrayLength];
            Array.Copy(((ᶏ)base.ActualViewImp).ᜆ(), 0, dashPattern, 0, arrayLength);

            for (int i = 0; i < dashPattern.Length; i++)
                dashPattern[i] = (float)base.ᜀ((double)dashPattern[i]) / pathOperation.ᜁ();

            // For a non-flat cap, one unit moves from the first gap to the first dash; after
            // conversion and division, [3,1.5] becomes [4,0.5], and the clamp below turns it into
            // [4,1].
            if (startCap != System.Drawing.Drawing2D.LineCap.Flat)
            {
                dashPattern[0] = dashPattern[0] + 1f;
                if (dashPattern.Length > 1)
                    dashPattern[1] = dashPattern[1] - 1f;
            }

            for (int index = 0; index < dashPattern.Length; index++)
            {
                // Entries are raised to at least 1 because a GDI+ dash pattern needs positive
                // elements.
                if (dashPattern[index] < 1f)
                    dashPattern[index] = 1f;
            }

            lineinfo.ᜁ(dashPattern);
            lineinfo.ᜀ(ToGdiDashCap(((ᶏ)base.ActualViewImp).ᜄ()));
        }

        lineinfo.ᜁ(startCap);
        lineinfo.ᜀ(ToGdiLineJoin(((ᶏ)base.ActualViewImp).ᜅ()));
        lineinfo.ᜀ(((ᶏ)base.ActualViewImp).ᜇ());
        lineinfo.ᜀ(startCap);

        sprᫌ status = context.ᜊ() as sprᫌ;
        status.ᜀ(pathOperation.ᜊ() as PenObject);
        float opaction = ((ᶏ)base.ActualViewImp).ᜊ();
        // The alpha is lowered to the smallest value found along the view state's chain, so a
        // nested state can only make the stroke more transparent.
        ClampStrokeAlpha(ref opaction);

        if (opaction != 1f)
        {
            ShadingObject solidBrush = (object)status.ᜀ().ᜌ() as ShadingObject;
            if (solidBrush != null)
            {
                solidBrush.ᜀ(opaction);
            }
            else
            {
                sprᩮ originalBrush = (object)status.ᜀ().ᜌ() as sprᩮ;
                if (originalBrush != null)
                {
                    sprẀ strColor = originalBrush.ᜀ();
                    // Only the first color component is replaced, with (int)(alpha*255); for
                    // example 0.5 gives 127, and the other three components are kept.
                    originalBrush.ᜀ(sprẀ.ᜀ((int)(opaction * 255f), strColor.ᜃ(), strColor.ᜆ(), strColor.ᜄ()));
                }
            }
        }

        CurrentLayer().ᜁ((IRenderItem)status);
    }
    #endregion

    #region GraphicsState
    public override void SaveGraphicsState()
    {
        base.ᜠ();
        // The current clip stack is saved and work continues on a copy, so clip layers pushed
        // after this point are dropped when RestoreGraphicsState pops the saved stack back.
        savedLayerStacks.Push(currentLayerStack);
        currentLayerStack = currentLayerStack.Clone() as Stack;
    }

    private void PushLayerStack()
    {
        savedLayerStacks.Push(currentLayerStack);
        // A new empty stack makes CurrentLayer fall back to the layer that was just pushed onto
        // layerStack.
        currentLayerStack = new Stack();
    }

    private void PopLayerStack()
    {
        // This does nothing when no stack was saved, so an unmatched restore keeps the current
        // clip stack.
        if (savedLayerStacks.Count > 0)
            currentLayerStack = savedLayerStacks.Pop() as Stack;
    }

    public override void RestoreGraphicsState()
    {
        base.ᜡ();
        // When the view state is null after the base restore, the clip stack is left as it is.
        if (base.ActualViewImp == null)
            return;
        PopLayerStack();
    }

    #endregion

    #region TextContentEntity
    protected override void DrawText(ITextRun textRun, IGraphicsContext context)
    {
        float opaction = ((ᶏ)base.ActualViewImp).ᜋ();
        ClampFillAlpha(ref opaction);
        sprᫌ layer = context.ᜊ() as sprᫌ;
        layer.ᜀ(textRun.ᜊ() as IFontSource);
        ShadingObject textSolidBrush = (object)layer.ᜈ() as ShadingObject;
        // A ShadingObject always gets the alpha, while an sprᩮ is rebuilt only when the alpha is
        // below 1.
        if (textSolidBrush != null)
        {
            textSolidBrush.ᜀ(opaction);
        }
        else
        {
            sprᩮ textPen = (object)layer.ᜈ() as sprᩮ;
            if (textPen != null && opaction != 1f)
            {
                sprẀ strColor = textPen.ᜀ();
                textPen.ᜀ(sprẀ.ᜀ((int)(opaction * 255f), strColor.ᜃ(), strColor.ᜆ(), strColor.ᜄ()));
            }
        }

        // The layer is remembered only when hasPattern is set; the next StrokePath takes it and
        // clears it.
        if (hasPattern)
            pendingShading = layer;

        CurrentLayer().ᜁ((IRenderItem)layer);
    }

    private void ClampFillAlpha(ref float alpha)
    {
        PathGeometry node = (PathGeometry)(object)((sprᴃ)base.ActualViewImp).foh();
        // The starting node is not read; each step moves to node.dou() and keeps the smaller value
        // from that node's ᜋ().
        while (node.ᜏ())
        {
            node = (PathGeometry)(object)node.dou();
            alpha = Math.Min(alpha, ((GeometryBounds)(object)node).ᜋ());
        }
    }

    private void ClampStrokeAlpha(ref float alpha)
    {
        PathGeometry node = (PathGeometry)(object)((sprᴃ)base.ActualViewImp).foh();
        while (node.ᜏ())
        {
            node = (PathGeometry)(object)node.dou();
            // Works like ClampFillAlpha but reads ᜊ() from each node.
            alpha = Math.Min(alpha, ((GeometryBounds)(object)node).ᜊ());
        }
    }

    protected override void ConvertPath(sprḯ parameter, out IGraphicsContext textEntity)
    {
        PathWalker content = (object)parameter as PathWalker;
        content.ᜊ();
        BuildGlyphPath(parameter, out textEntity);
    }

    private void BuildGlyphPath(sprḯ parameter, out IGraphicsContext textEntity)
    {
        // textEntity is always null on return; the recorded result goes into the current layer
        // instead.
        textEntity = null;
        PathWalker walker = (object)parameter as PathWalker;
        sprḇ path = walker.ᜊ() as sprḇ;
        // If the walker yields no sprḇ, nothing is added.
        if (path == null)
            return;

        if (strokeEnabled)
        {
            sprᶏ.PathCallbackContext callback = new sprᶏ.PathCallbackContext();
            double advance = 0d;
            sprῄ previous = null;
            foreach (sprῄ glyph in parameter.ᜀ().ᜐ())
            {
                // An offset is emitted only after a glyph whose advance made the running total
                // positive, so zero advances carry forward to the next glyph.
                if (advance > 0d)
                {
                    // When previous.ᜅ() equals 32, both ᜄ() and ᜃ() are added; otherwise only ᜃ()
                    // is added.
                    if (previous.ᜅ() == 32)
                        advance += previous.ᜄ() + previous.ᜃ();
                    else
                        advance += previous.ᜃ();
                    // The vertical component is negated before it is passed on.
                    callback.ᜀ((sprᶏ.ᜀ)null, (float)advance, (float)previous.ᜂ().ᜃ, -(float)previous.ᜂ().ᜄ);
                    advance = 0d;
                }
                advance += glyph.ᜂ().ᜁ;
                previous = glyph;
            }

            if (previous != null)
            {
                // For the final glyph the 32 case adds only ᜄ(), and this offset is emitted even
                // when the running total is zero.
                if (previous.ᜅ() == 32)
                    advance += previous.ᜄ();
                else
                    advance += previous.ᜃ();
                callback.ᜀ((sprᶏ.ᜀ)null, (float)advance, (float)previous.ᜂ().ᜃ, -(float)previous.ᜂ().ᜄ);
            }

            path.ᜀ(callback.ᜃ());
        }

        CurrentLayer().ᜁ((IRenderItem)path);
    }
    #endregion

    public override void WriteCoordinates(float x, float y)
    {
        LogOperation(string.Format("State:[{0} {1}]", x, y));
    }

    public override void DrawRectangle(IRectangleSource rectangle)
    {
        // The rectangle starts at (0,0) and keeps only the width and height of the source; it goes
        // into its own RenderLayer together with a value taken from the view state.
        RectangleShape action = new RectangleShape(new PointF(0f, 0f), new SizeF((float)rectangle.ᜆ(), (float)rectangle.ᜅ()), ((RectangleShape)rectangle.ᜊ()).ᜉ());
        RenderLayer layerDef = new RenderLayer();
        layerDef.ᜀ((sprΊ)((ᶏ)base.ActualViewImp).ᜀ().ᜊ());
        layerDef.ᜁ((IRenderItem)action);
        CurrentLayer().ᜁ((IRenderItem)layerDef);
    }

    #region 绘制Shading

    public override void ApplyClipAndDraw(sprῠ shading)
    {
        // Shading is drawn only after ClipEnabled has been turned on.
        if (!clipEnabled)
            return;
        float alpha = ((ᶏ)base.ActualViewImp).ᜋ();
        ClampFillAlpha(ref alpha);
        // The current layer is passed in as the image source, together with the clamped fill alpha
        // and ᜰ().
        shading.ᜀ((IImageSource)CurrentLayer(), alpha, ᜰ());
    }
    #endregion

    #region EndPathSubEntity

    protected override void FillPath(IGraphicsContext pe, LanvoDex.General.Render.ViewLayer.Entities.FillMode fillMode)
    {
        if (pe == null)
            return;

        // The clip layer becomes a child of the current layer and then the new current layer, so
        // everything drawn afterwards nests inside it until the clip stack is swapped.
        RenderLayer clipLayer = new RenderLayer();
        CurrentLayer().ᜁ((IRenderItem)clipLayer);
        currentLayerStack.Push(clipLayer);
        pe = pe.π();
        pe.ᜂ(((ᶏ)base.ActualViewImp).ᜀ());
        // The matrix (1,0,0,-1,0,h), with h from ᜰ(), maps a point (x, y) to (x, h − y), which
        // flips the vertical axis.
        pe.ᜂ(sprᴦ.ᜀ(1f, 0f, 0f, -1f, 0f, (float)ᜰ(), ᜟ()));
        sprᫌ myLayer = pe.ᜊ() as sprᫌ;
        clipLayer.ᜀ(myLayer.ᜆ());

        switch (fillMode)
        {
            case LanvoDex.General.Render.ViewLayer.Entities.FillMode.Alternate:
                clipLayer.ᜃ().ᜀ(System.Drawing.Drawing2D.FillMode.Alternate);
                return;
            case LanvoDex.General.Render.ViewLayer.Entities.FillMode.Winding:
                clipLayer.ᜃ().ᜀ(System.Drawing.Drawing2D.FillMode.Winding);
                return;
            default:
                // At this point the clip layer has already been added and pushed.
                throw new ArgumentOutOfRangeException("fillMode");
        }
    }
    #endregion

    #region PS Operation
    public override void Dispose()
    {
        LogOperation("SoftMaskContentEntity.SoftMask");
    }

    /// <summary>
    /// The cast still dispatches to the override above, which only calls LogOperation.
    /// </summary>
    void IDisposable.Dispose()
    {
        ((LayerRendererBase)this).Dispose();
    }
    #endregion

    /// <summary>
    /// The body is empty, so every LogOperation call has no effect.
    /// </summary>
    private static void LogOperation(string operation)
    {
    }
}

internal class ColorShiftFilter : sprṼ
{
    public override sprẀ ᜀ(sprẀ color)
    {
        HslColor hslcolor = new HslColor(color);
        // The value from ᜂ().ᜀ() is added to the HSL component read through ᜀ().
        hslcolor.ᜁ(hslcolor.ᜀ() + ᜂ().ᜀ());
        return new sprẀ(color.ᜁ(), hslcolor.ᜁ());
    }

    protected override sprṼ ᜀ()
    {
        return new ColorShiftFilter();
    }
}

internal class ColorSetFilter : sprṼ
{
    public override sprẀ ᜀ(sprẀ color)
    {
        HslColor hslcolor = new HslColor(color);
        // This sets the HSL component to the value from ᜂ().ᜀ() instead of adding it, as
        // ColorShiftFilter does.
        hslcolor.ᜁ(ᜂ().ᜀ());
        return new sprẀ(color.ᜁ(), hslcolor.ᜁ());
    }

    protected override sprṼ ᜀ()
    {
        return new ColorSetFilter();
    }
}

internal class RedChannelFilter : sprṼ
{
    public override sprẀ ᜀ(sprẀ color)
    {
        // Only the second component is replaced, with sprᴀ.ᜂ(255 × value); a value of 0.5 passes
        // 127.5 to that method.
        return new sprẀ(color.ᜁ(), sprᴀ.ᜂ(255d * ᜂ().ᜀ()), color.ᜆ(), color.ᜄ());
    }

    protected override sprṼ ᜀ()
    {
        return new RedChannelFilter();
    }
}

internal class BlueChannelFilter : sprṼ
{
    public override sprẀ ᜀ(sprẀ color)
    {
        // Only the fourth component is replaced, with sprᴀ.ᜂ(255 × value); the first three
        // components come from the input color.
        return new sprẀ(color.ᜁ(), color.ᜃ(), color.ᜆ(), sprᴀ.ᜂ(255d * ᜂ().ᜀ()));
    }

    protected override sprṼ ᜀ()
    {
        return new BlueChannelFilter();
    }
}
