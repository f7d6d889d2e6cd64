/*
 * Builds a tree of grouped drawing nodes for one page from a stream of render commands, attaching
 * each node to CurrentGroup. Groups live on two stacks: layerStack holds groups opened by
 * BeginGroup and BeginClipGroup, and currentStack holds groups opened by BeginFilledPath.
 * savedStacks keeps earlier currentStack instances across SaveState/RestoreState and across group
 * boundaries, so each Begin or Save call must be matched by its End or Restore. Fill and stroke
 * turn the values ᜧ() returns into brush nodes, folding inherited opacity into them; when kew is
 * set, a stroke reuses the brush from the preceding fill. A small transform class at the end
 * rebuilds a color with one component replaced.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.General.Render;
using LanvoDex.General.Render.ViewLayer.Entities;

internal partial class ViewLayerRenderer : sprὗ, IDisposable
{
    public bool ImageVisible
    {
        get { return imageVisible; }
        set { imageVisible = value; }
    }
    public bool TextVisible
    {
        get { return textVisible; }
        set { textVisible = value; }
    }
    /// <summary>
    /// Chains to the main constructor, then pushes one more empty group onto layerStack, so
    /// CurrentGroup starts at that new group.
    /// </summary>
    public ViewLayerRenderer(spr᷈ richTextPage) : this(richTextPage, MatrixFactory.ᜂ(ViewLayer.LayerType.GDIPlus))
    {
        layerStack.Push(new sprᯭ());
    }
    public ViewLayerRenderer(spr᷈ richTextPage, sprᰱ parentLayer) : base(ViewLayer.LayerType.PS, richTextPage, parentLayer)
    {
        // The constructor must fill layerStack before CurrentGroup is read a few lines below,
        // because Stack.Peek throws InvalidOperationException on an empty stack.
        savedStacks = new Stack();
        layerStack = new Stack();
        currentStack = new Stack();
        pageLayer = (PageContainer)(object)richTextPage;
        layerStack.Push(new sprᯭ());
        // The page node is sized from ᜤ() and ᜣ(), given the first group through ᜁ, and added to
        // the page container's ᜀ() collection; everything drawn later hangs below it.
        sprṀ page = new sprṀ((float)ᜤ(), (float)ᜣ());
        page.ᜁ(CurrentGroup);
        pageLayer.ᜀ().Add(page);
        ᜧ().ᜀ(new RgbColor(0, 0, 0));
        ᜧ().ᜁ(new RgbColor(0, 0, 0));
    }
    public override void BeginGroup(RenderCommand template)
    {
        // Starting a fresh currentStack lets nodes drawn inside the group attach to the new group
        // rather than to any filled-path group that is still open outside it.
        layerStack.Push(new sprᯭ());
        PushCurrentStack();
    }
    public override void EndGroup(RenderCommand command)
    {
        // Restores the outer currentStack first, so CurrentGroup below resolves to the enclosing
        // parent and the finished group is attached to that parent.
        PopCurrentStack();
        sprᯭ group = layerStack.Pop() as sprᯭ;
        CurrentGroup.ᜁ(group);
    }
    public override void BeginClipGroup(RenderCommand template)
    {
        layerStack.Push(new sprᯭ());
        PushCurrentStack();
    }
    public override void EndLayer(RenderCommand command)
    {
        // Unlike EndGroup, the popped group is discarded rather than attached to a parent; the
        // command goes to ᜧ().ᜀ instead.
        layerStack.Pop();
        ᜧ().ᜀ(command);
        PopCurrentStack();
    }
    public override void ConcatenateMatrix(float m11, float m12, float m21, float m22, float dx, float dy)
    {
        sprᰱ r = ᜧ().ᜏ();
        System.Drawing.Drawing2D.Matrix gdiMatrix = new System.Drawing.Drawing2D.Matrix(r.ᜋ(), r.ᜌ(), r.ᜍ(), r.ᜎ(), r.ᜏ(), r.ᜐ());
        // GDI+ Matrix.Multiply defaults to MatrixOrder.Prepend, so the result is the new matrix
        // times the current one, which then overwrites the current values in place.
        gdiMatrix.Multiply(new System.Drawing.Drawing2D.Matrix(m11, m12, m21, m22, dx, dy));
        float[] elements = gdiMatrix.Elements;
        ᜧ().ᜏ().ᜀ(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
    }
    public override spr᷈ Surface
    {
        get
        {
            LogMessage(PdfNamedAction.b("", 5));
            return pageLayer;
        }
    }
    public override bool SupportsTransparency
    {
        get { return true; }
    }
    public sprᯭ CurrentGroup
    {
        get
        {
            // Filled-path groups on currentStack take priority over layer groups. layerStack is
            // never left empty by the constructors.
            if (currentStack.Count > 0)
            {
                return currentStack.Peek() as sprᯭ;
            }
            return layerStack.Peek() as sprᯭ;
        }
    }
    public override void WriteTo(Stream output, sprᶇ options)
    {
        LogMessage(PdfNamedAction.b("", 13));
    }
    internal static System.Drawing.Drawing2D.LineCap ToGdiLineCap(LineCap cap)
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
    internal static System.Drawing.Drawing2D.DashCap ToGdiDashCap(LineCap cap)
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
    internal static System.Drawing.Drawing2D.LineJoin ToGdiLineJoin(LineJoin join)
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
    protected override void ApplyStroke(IStrokeParameters stroke, IGraphicsContext context)
    {
        // With kew set, a stroke that follows a fill attaches its style and width to the fill's
        // brush, so one brush node carries both. pendingBrush is cleared so later strokes take the
        // normal path.
        if (kew && pendingBrush != null)
        {
            pendingBrush.ᜀ(stroke.ᜄ() as StrokeStyle);
            if (pendingBrush.ᜀ() != null)
            {
                pendingBrush.ᜀ().ᜂ((float)base.ᜀ((double)ᜧ().__ne22aa5195d3e052c35b9387e()));
            }
            pendingBrush = null;
            return;
        }
        stroke.ᜀ((float)base.ᜀ((double)ᜧ().__ne22aa5195d3e052c35b9387e()));
        // A width of zero becomes 1.
        if (stroke.ᜁ() == 0f)
        {
            stroke.ᜀ(1f);
        }
        StrokeStyle style = stroke.ᜄ() as StrokeStyle;
        System.Drawing.Drawing2D.LineCap lineCap = ToGdiLineCap(ᜧ().__ndaa8f60f065c43639695d66b());
        if (ᜧ().__n6235e2d6b703075f237d6e78() != null)
        {
            int count = ᜧ().__n6235e2d6b703075f237d6e78().Length;
            // Dashing applies only when the pattern has at least two entries and the second one is
            // not near zero; otherwise the stroke stays solid.
            if (count > 1 && Math.Abs(ᜧ().__n6235e2d6b703075f237d6e78()[1]) > 0.01f)
            {
                style.ᜁ(1f);
                float[] dashes = new float[count];
                Array.Copy(ᜧ().__n6235e2d6b703075f237d6e78(), 0, dashes, 0, count);
                for (int i = 0; i < dashes.Length; i++)
                {
                    // GDI+ measures dash patterns in multiples of the pen width, so each length is
                    // scaled and then divided by the width. Example: width 2 and pattern [6, 3]
                    // give [3, 1.5].
                    dashes[i] = (float)base.ᜀ((double)dashes[i]) / stroke.ᜁ();
                }
                if (lineCap != System.Drawing.Drawing2D.LineCap.Flat)
                {
                    // With a round or square cap, one unit moves from the first gap to the first
                    // dash, so [3, 1.5] becomes [4, 0.5].
                    dashes[0] = dashes[0] + 1f;
                    if (dashes.Length > 1)
                    {
                        dashes[1] -= 1f;
                    }
                }
                for (int i = 0; i < dashes.Length; i++)
                {
                    // Entries below 1 are raised to 1, so [4, 0.5] ends as [4, 1].
                    if (dashes[i] < 1f)
                    {
                        dashes[i] = 1f;
                    }
                }
                style.ᜁ(dashes);
                style.ᜀ(ToGdiDashCap(ᜧ().__ndaa8f60f065c43639695d66b()));
            }
        }
        style.ᜁ(lineCap);
        style.ᜀ(ToGdiLineJoin(ᜧ().__n9ba8e90e2376b82eff7294a5()));
        style.ᜀ(ᜧ().__n8e460346e8391531988bbcb9());
        // The cap is set through both the ᜁ and ᜀ overloads.
        style.ᜀ(lineCap);
        BrushNode brush = context.ᜄ() as BrushNode;
        brush.ᜀ(stroke.ᜄ() as StrokeStyle);
        float opacity = ᜧ().__n72e339a6c48df2d7f70e5ceb();
        this.ApplyInheritedStrokeOpacity(ref opacity);
        // An OpacityNode takes the opacity directly; a ColorNode instead gets it folded into
        // alpha, e.g. 0.5 gives (int)127.5 = 127.
        if (opacity != 1f)
        {
            OpacityNode opacityNode = brush.ᜀ().ᜌ() as OpacityNode;
            if (opacityNode != null)
            {
                opacityNode.ᜀ(opacity);
            }
            else
            {
                ColorNode colorNode = brush.ᜀ().ᜌ() as ColorNode;
                if (colorNode != null)
                {
                    ArgbColor color = colorNode.ᜀ();
                    colorNode.ᜀ(ArgbColor.ᜀ((int)(opacity * 255f), color.ᜃ(), color.ᜆ(), color.ᜄ()));
                }
            }
        }
        CurrentGroup.ᜁ(brush);
    }
    public override void SaveState()
    {
        ᜪ();
        // Saves the current stack and continues on a copy, so groups pushed after this call
        // disappear again when RestoreState pops back.
        savedStacks.Push(currentStack);
        currentStack = currentStack.Clone() as Stack;
    }
    private void PushCurrentStack()
    {
        savedStacks.Push(currentStack);
        currentStack = new Stack();
    }
    private void PopCurrentStack()
    {
        // An unmatched pop is ignored rather than throwing.
        if (savedStacks.Count > 0)
        {
            currentStack = savedStacks.Pop() as Stack;
        }
    }
    public override void RestoreState()
    {
        ᜫ();
        // The stack is restored only when ᜧ() is still non-null after ᜫ().
        if (ᜧ() != null)
        {
            PopCurrentStack();
        }
    }
    protected override void ApplyFill(spr‿ fill, IGraphicsContext context)
    {
        float opacity = ᜧ().__nf49f21b85715087a7275ff65();
        this.ApplyInheritedFillOpacity(ref opacity);
        BrushNode brush = context.ᜄ() as BrushNode;
        brush.ᜀ(fill.ᜄ() as PaintStyle);
        OpacityNode opacityNode = brush.ᜈ() as OpacityNode;
        // An OpacityNode always gets the opacity, even when it is 1. A ColorNode is changed only
        // when opacity is below 1.
        if (opacityNode != null)
        {
            opacityNode.ᜀ(opacity);
        }
        else
        {
            ColorNode colorNode = brush.ᜈ() as ColorNode;
            if (colorNode != null && opacity != 1f)
            {
                ArgbColor color = colorNode.ᜀ();
                colorNode.ᜀ(ArgbColor.ᜀ((int)(opacity * 255f), color.ᜃ(), color.ᜆ(), color.ᜄ()));
            }
        }
        if (kew)
        {
            // Remembered so that the next ApplyStroke, when kew is set, adds its stroke to this
            // same brush.
            pendingBrush = brush;
        }
        CurrentGroup.ᜁ(brush);
    }
    private void ApplyInheritedFillOpacity(ref float opacity)
    {
        sprᬹ state = ((sprữ)ᜧ()).fyk() as sprᬹ;
        // Walks up through dyt while ᜌ() is true, keeping the smallest value found. Example: own
        // 0.8 with ancestors at 0.5 and 1 gives 0.5.
        while (state.ᜌ())
        {
            state = state.dyt() as sprᬹ;
            opacity = Math.Min(opacity, ((spr᳐)state).__nf49f21b85715087a7275ff65());
        }
    }
    private void ApplyInheritedStrokeOpacity(ref float opacity)
    {
        // Same walk as the fill version, but it reads the stroke opacity from each ancestor.
        sprᬹ state = ((sprữ)ᜧ()).fyk() as sprᬹ;
        while (state.ᜌ())
        {
            state = state.dyt() as sprᬹ;
            opacity = Math.Min(opacity, ((spr᳐)state).__n72e339a6c48df2d7f70e5ceb());
        }
    }
    protected override void ResolveShape(IPathSource path, out IGraphicsContext context)
    {
        IPathBuilder builder = path as IPathBuilder;
        builder.ᜄ();
        this.BuildTextShape(path, out context);
    }
    public override void SetTextPosition(float x, float y)
    {
        LogMessage(string.Format(PdfNamedAction.b("", 11), x, y));
    }
    public override void ClipToRectangle(IBoundsInfo bounds)
    {
        // The rectangle starts at the origin, takes its size from the bounds, and takes its last
        // argument from the bounds' RectangleShape. It is wrapped in a new group that uses the
        // fill style from ᜧ().ᜏ().
        RectangleShape shape = new RectangleShape(new PointF(0f, 0f), new SizeF((float)bounds.ᜇ(), (float)bounds.ᜆ()), ((RectangleShape)bounds.ᜄ()).ᜉ());
        sprᯭ value = new sprᯭ();
        value.ᜀ((IFillStyle)ᜧ().ᜏ().ᜄ());
        value.ᜁ(shape);
        CurrentGroup.ᜁ(value);
    }
    public override void DrawShading(IShader shader)
    {
        // When images are hidden, nothing is drawn at all.
        if (!imageVisible)
        {
            return;
        }
        float opacity = ᜧ().__nf49f21b85715087a7275ff65();
        this.ApplyInheritedFillOpacity(ref opacity);
        shader.ᜀ((ShadingBrush)CurrentGroup, opacity, ᜣ());
    }
    protected override void BeginFilledPath(IGraphicsContext context, FillMode fillMode)
    {
        // A null context leaves the group tree unchanged.
        if (context == null)
        {
            return;
        }
        sprᯭ value = new sprᯭ();
        CurrentGroup.ᜁ(value);
        // Pushed onto currentStack, so later nodes nest inside this group until RestoreState or
        // EndGroup brings back an earlier stack.
        currentStack.Push(value);
        context = context.__n72e339a6c48df2d7f70e5ceb();
        context.ᜂ(ᜧ().ᜏ());
        // Flips the y axis and shifts it by ᜣ(), mapping y to ᜣ()−y. Example: with ᜣ() at 792, y =
        // 100 becomes 692.
        context.ᜂ(MatrixFactory.ᜀ(1f, 0f, 0f, -1f, 0f, (float)ᜣ(), ᜩ()));
        BrushNode brush = context.ᜄ() as BrushNode;
        value.ᜀ(brush.ᜆ());
        switch (fillMode)
        {
            case FillMode.Alternate:
                value.ᜃ().ᜀ(System.Drawing.Drawing2D.FillMode.Alternate);
                return;
            case FillMode.Winding:
                value.ᜃ().ᜀ(System.Drawing.Drawing2D.FillMode.Winding);
                return;
        }
        // Any fill mode other than Alternate or Winding throws.
        throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 0));
    }
    private void BuildTextShape(IPathSource path, out IGraphicsContext context)
    {
        // The out context is always null. When ᜄ() does not yield a sprỤ, nothing is added.
        context = null;
        IPathBuilder builder = path as IPathBuilder;
        sprỤ shape = builder.ᜄ() as sprỤ;
        if (shape == null)
        {
            return;
        }
        if (textVisible)
        {
            sprᥠ.GlyphWriter writer = new sprᥠ.GlyphWriter();
            double advance = 0d;
            Glyph previous = null;
            IEnumerator enumerator = path.ᜀ().ᜐ().GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    Glyph glyph = (Glyph)enumerator.Current;
                    // A glyph's entry is written only when the next glyph arrives, because its
                    // spacing comes from the glyph after it. If a glyph's ᜂ().ᜁ is zero, advance
                    // stays at zero, no entry is written for it, and the next glyph carries on.
                    if (advance > 0d)
                    {
                        if (previous.ᜅ() == 32)
                        {
                            // When ᜅ() is 32, previous.ᜄ() is added on top of ᜃ().
                            advance += previous.ᜄ() + previous.ᜃ();
                        }
                        else
                        {
                            advance += previous.ᜃ();
                        }
                        writer.ᜀ((sprᥠ.GlyphSource)null, (float)advance, (float)previous.ᜂ().ᜃ, -(float)previous.ᜂ().ᜄ);
                        advance = 0d;
                    }
                    advance += glyph.ᜂ().ᜁ;
                    previous = glyph;
                }
            }
            finally
            {
                // Disposes the enumerator when it supports IDisposable, just as a foreach loop
                // would.
                IDisposable disposable = enumerator as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
            if (previous != null)
            {
                // The final glyph gets its own entry after the loop; with ᜅ() at 32 it adds only
                // ᜄ() here, not ᜄ() plus ᜃ().
                if (previous.ᜅ() == 32)
                {
                    advance += previous.ᜄ();
                }
                else
                {
                    advance += previous.ᜃ();
                }
                writer.ᜀ((sprᥠ.GlyphSource)null, (float)advance, (float)previous.ᜂ().ᜃ, -(float)previous.ᜂ().ᜄ);
                advance = 0d;
            }
            shape.ᜀ(writer.ᜃ());
        }
        CurrentGroup.ᜁ(shape);
    }
    public override void Dispose()
    {
        // Only logs. The explicit IDisposable.Dispose below reaches this override through virtual
        // dispatch on the base cast.
        LogMessage(PdfNamedAction.b("", 2));
    }
    void IDisposable.Dispose()
    {
        ((sprὗ)this).Dispose();
    }
    /// <summary>
    /// Discards its argument, so every logging call above has no visible effect.
    /// </summary>
    private static void LogMessage(string message)
    {
    }
}
internal class OpacityColorTransform : spr⃗
{
    public override ArgbColor ApplyOpacity(ArgbColor color)
    {
        // Keeps the first, third and fourth components and replaces the second with 255 times
        // ᜂ().ᜀ() passed through sprừ.ᜂ; 0.5 gives 127.5 before that call.
        return new ArgbColor(color.ᜁ(), sprừ.ᜂ(255d * ᜂ().ᜀ()), color.ᜆ(), color.ᜄ());
    }
    protected override spr⃗ Clone()
    {
        // The clone is a new, blank instance and copies no state from this one.
        return new OpacityColorTransform();
    }
}
