/*
 * Builds a tree of AxisLabel group nodes for a PdfPageDocument page and appends paths, images,
 * rectangles and text runs to whichever group is current. Two stacks pick the current group:
 * layerStack holds groups opened by OpenGroup and BeginContent, and superscriptRuns holds clip
 * groups pushed by FillPath; the top of superscriptRuns wins while it is non-empty. Each group
 * open, content block and graphics-state save parks the current clip stack in savedClipStacks, and
 * the matching close or restore brings it back, so clip groups end with the scope that created
 * them. Opens and closes must be paired, and so must saves and restores.
 */
using LanvoDex;
using LanvoDex.Actions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
internal class GdiPlusLayerRenderer : sprᝲ, IDisposable
{
    /// <summary>
    /// Earlier superscriptRuns stacks, pushed by PushClipStack and SaveGraphicsState and popped by
    /// PopClipStack.
    /// </summary>
    private Stack savedClipStacks;
    private Stack layerStack;
    /// <summary>
    /// Clip groups created by FillPath. While this stack is non-empty, its top receives new content
    /// instead of the top of layerStack.
    /// </summary>
    private Stack superscriptRuns;
    private PdfPageDocument page;
    private bool clipPending;
    /// <summary>
    /// Starts false, so DrawText adds nothing until this is set.
    /// </summary>
    private bool textVisible;
    /// <summary>
    /// When true, AddTextRun also builds a glyph offset path for each text run.
    /// </summary>
    private bool pathOpen;
    /// <summary>
    /// When true, DrawImage keeps its brush in deferredBrush, and the next DrawPath gives that
    /// brush its pen and returns without adding a new brush.
    /// </summary>
    private bool deferBrush;
    private Brush deferredBrush;

    internal bool ClipPending
    {
        get
        {
            return this.clipPending;
        }
        set
        {
            this.clipPending = value;
        }
    }

    public bool TextVisible
    {
        get
        {
            return this.textVisible;
        }
        set
        {
            this.textVisible = value;
        }
    }

    public bool PathOpen
    {
        get
        {
            return this.pathOpen;
        }
        set
        {
            this.pathOpen = value;
        }
    }

    /// <summary>
    /// The chained constructor has already pushed the group that is attached to the page root. This
    /// second push leaves two groups on layerStack, and content goes to the upper one.
    /// </summary>
    public GdiPlusLayerRenderer(sprử document) : this(document, LayerFactory.ᜂ(LanvoDex.General.Render.ViewLayer.LayerType.GDIPlus))
    {
        this.layerStack.Push(new AxisLabel());
    }

    /// <summary>
    /// The stacks must exist before the pushes below. The cast of document to PdfPageDocument
    /// throws InvalidCastException for any other sprử type.
    /// </summary>
    public GdiPlusLayerRenderer(sprử document, sprᴀ state) : base(LanvoDex.General.Render.ViewLayer.LayerType.PS, document, state)
    {
        this.savedClipStacks = new Stack();
        this.layerStack = new Stack();
        this.superscriptRuns = new Stack();
        this.page = (PdfPageDocument) document;
        this.layerStack.Push(new AxisLabel());
        // The root takes the float results of ᜥ() and ᜤ(), is given the first group, and is added
        // to the page's ᜀ() collection.
        sprὦ root = new sprὦ((float) this.ᜥ(), (float) this.ᜤ());
        root.ᜁ(this.CurrentLayer());
        this.page.ᜀ().Add(root);
        this.ᜩ().ᜀ(new sprᮥ(0, 0, 0));
        this.ᜩ().ᜁ(new sprᮥ(0, 0, 0));
    }

    /// <summary>
    /// A fresh clip stack means clip groups from outside the group cannot capture its content.
    /// </summary>
    public override void OpenGroup(LayerOptions options)
    {
        this.layerStack.Push(new AxisLabel());
        this.PushClipStack();
    }

    public override void CloseGroup(LayerOptions options)
    {
        // The clip stack is restored before the pop, so CurrentLayer below resolves to the outer
        // clip or layer group and not to a clip group created inside the closed group.
        this.PopClipStack();
        AxisLabel group = this.layerStack.Pop() as AxisLabel;
        this.CurrentLayer().ᜁ(group);
    }

    public override void BeginContent(LayerOptions options)
    {
        this.layerStack.Push(new AxisLabel());
        this.PushClipStack();
    }

    public override void EndContent(LayerOptions options)
    {
        // The content group is popped and not attached anywhere. Options go to ᜩ().ᜀ before the
        // clip stack is restored.
        this.layerStack.Pop();
        this.ᜩ().ᜀ(options);
        this.PopClipStack();
    }
    /// <summary>
    /// Matrix.Multiply defaults to MatrixOrder.Prepend, so the result is new × current and the new
    /// transform applies first. For example, with current translation (10, 0) and a new scale of 2,
    /// a point x maps to 2x + 10. The six elements are written back in m11, m12, m21, m22, dx, dy
    /// order.
    /// </summary>
    public override void ConcatTransform(float m11, float m12, float m21, float m22, float dx, float dy)
    {
        sprᴀ current = this.ᜩ().ᜀ();
        Matrix matrix = new Matrix(current.ᜍ(), current.ᜎ(), current.ᜏ(), current.ᜐ(), current.ᜑ(), current.__n01485efd6a05ab365aec7ee8());
        matrix.Multiply(new Matrix(m11, m12, m21, m22, dx, dy));
        this.ᜩ().ᜀ().ᜀ(matrix.Elements[0], matrix.Elements[1], matrix.Elements[2], matrix.Elements[3], matrix.Elements[4], matrix.Elements[5]);
    }

    public override sprử GetPage()
    {
        Trace(LanvoDex.Actions.PdfNamedAction.b("", 8));
        return this.page;
    }

    public override bool IsSupported()
    {
        return true;
    }

    /// <summary>
    /// Stack.Peek throws InvalidOperationException once more groups have been closed than opened.
    /// The as cast yields null for an entry that is not an AxisLabel.
    /// </summary>
    public AxisLabel CurrentLayer()
    {
        if (this.superscriptRuns.Count > 0)
        {
            return this.superscriptRuns.Peek() as AxisLabel;
        }
        return this.layerStack.Peek() as AxisLabel;
    }

    /// <summary>
    /// Nothing is written to the stream.
    /// </summary>
    public override void Save(Stream stream, sprậ options)
    {
        Trace(LanvoDex.Actions.PdfNamedAction.b("", 19));
    }

    /// <summary>
    /// Any unlisted value falls back to Square.
    /// </summary>
    internal static System.Drawing.Drawing2D.LineCap ToGdiLineCap(LanvoDex.General.Render.ViewLayer.Entities.LineCap cap)
    {
        switch (cap)
        {
            case LanvoDex.General.Render.ViewLayer.Entities.LineCap.ButtCap:
                return System.Drawing.Drawing2D.LineCap.Flat;

            case LanvoDex.General.Render.ViewLayer.Entities.LineCap.RoundCap:
                return System.Drawing.Drawing2D.LineCap.Round;

            case LanvoDex.General.Render.ViewLayer.Entities.LineCap.SquareCap:
                return System.Drawing.Drawing2D.LineCap.Square;
        }
        return System.Drawing.Drawing2D.LineCap.Square;
    }

    /// <summary>
    /// GDI+ DashCap has no square member, so SquareCap and any unlisted value map to Flat.
    /// </summary>
    internal static System.Drawing.Drawing2D.DashCap ToGdiDashCap(LanvoDex.General.Render.ViewLayer.Entities.LineCap cap)
    {
        switch (cap)
        {
            case LanvoDex.General.Render.ViewLayer.Entities.LineCap.ButtCap:
                return System.Drawing.Drawing2D.DashCap.Flat;

            case LanvoDex.General.Render.ViewLayer.Entities.LineCap.RoundCap:
                return System.Drawing.Drawing2D.DashCap.Round;

            case LanvoDex.General.Render.ViewLayer.Entities.LineCap.SquareCap:
                return System.Drawing.Drawing2D.DashCap.Flat;
        }
        return System.Drawing.Drawing2D.DashCap.Flat;
    }

    /// <summary>
    /// Any unlisted value falls back to Miter.
    /// </summary>
    internal static System.Drawing.Drawing2D.LineJoin ToGdiLineJoin(LanvoDex.General.Render.ViewLayer.Entities.LineJoin join)
    {
        switch (join)
        {
            case LanvoDex.General.Render.ViewLayer.Entities.LineJoin.MitterJoin:
                return System.Drawing.Drawing2D.LineJoin.Miter;

            case LanvoDex.General.Render.ViewLayer.Entities.LineJoin.RoundJoin:
                return System.Drawing.Drawing2D.LineJoin.Round;

            case LanvoDex.General.Render.ViewLayer.Entities.LineJoin.BevelJoin:
                return System.Drawing.Drawing2D.LineJoin.Bevel;
        }
        return System.Drawing.Drawing2D.LineJoin.Miter;
    }

    protected override void DrawPath(PathSegment path, sprῆ state)
    {
        // This branch uses the brush from the last DrawImage. That brush is already in the tree,
        // so it only receives this path's pen and scaled value. Clearing it means only one
        // following path is consumed.
        if (this.deferBrush && this.deferredBrush != null)
        {
            this.deferredBrush.ᜀ(path.__n9ba8e90e2376b82eff7294a5() as spr᜕);
            if (this.deferredBrush.ᜀ() != null)
            {
                this.deferredBrush.ᜀ().ᜂ((float) base.ᜀ((double) this.ᜩ().ᜈ()));
            }
            this.deferredBrush = null;
            return;
        }
        path.ᜀ((float) base.ᜀ((double) this.ᜩ().ᜈ()));
        // Replacing a zero width with 1 keeps the dash division below from dividing by zero.
        if (path.ᜁ() == 0f)
        {
            path.ᜀ(1f);
        }
        spr᜕ pen = path.__n9ba8e90e2376b82eff7294a5() as spr᜕;
        System.Drawing.Drawing2D.LineCap lineCap = ToGdiLineCap(this.ᜩ().ᜄ());
        if (this.ᜩ().ᜆ() != null)
        {
            int count = this.ᜩ().ᜆ().Length;
            // Dashing applies only with at least two entries and a second entry above 0.01 in
            // magnitude. Arrays such as [3] or [3, 0] leave the pen solid.
            if (count > 1 && Math.Abs(this.ᜩ().ᜆ()[1]) > 0.01f)
            {
                pen.ᜁ(1f);
                float[] dashes = new float[count];
                Array.Copy(this.ᜩ().ᜆ(), 0, dashes, 0, count);
                for (int index = 0; index < dashes.Length; index++)
                {
                    // GDI+ dash lengths are multiples of the pen width, so each converted length
                    // is divided by the width. For example, a 6-unit dash at width 2 becomes 3.
                    dashes[index] = (float) base.ᜀ((double) dashes[index]) / path.ᜁ();
                }
                // For round or square caps, one width unit moves from the first gap to the first
                // dash, so [3, 2] becomes [4, 1]. The loop below then raises any entry under 1 to
                // 1, so [1.5, -0.5] ends as [1.5, 1].
                if (lineCap != System.Drawing.Drawing2D.LineCap.Flat)
                {
                    dashes[0] += 1f;
                    if (dashes.Length > 1)
                    {
                        dashes[1] -= 1f;
                    }
                }
                for (int index = 0; index < dashes.Length; index++)
                {
                    if (dashes[index] < 1f)
                    {
                        dashes[index] = 1f;
                    }
                }
                pen.ᜁ(dashes);
                pen.ᜀ(ToGdiDashCap(this.ᜩ().ᜄ()));
            }
        }
        pen.ᜁ(lineCap);
        pen.ᜀ(ToGdiLineJoin(this.ᜩ().ᜅ()));
        pen.ᜀ(this.ᜩ().ᜇ());
        pen.ᜀ(lineCap);
        // The as cast gives null when the state does not hold a Brush, and the call on the next
        // line then throws NullReferenceException.
        Brush brush = state.__n9ba8e90e2376b82eff7294a5() as Brush;
        brush.ᜀ(path.__n9ba8e90e2376b82eff7294a5() as spr᜕);
        float opacity = this.ᜩ().ᜊ();
        this.MinStrokeOpacity(ref opacity);
        // Opacity is applied only below 1. A PathEffect takes the value directly, while a
        // FillBrush color is rebuilt with alpha (int)(opacity × 255), so 0.5 gives 127.
        if (opacity != 1f)
        {
            PathEffect effect = brush.ᜀ().ᜌ() as PathEffect;
            if (effect != null)
            {
                effect.ᜀ(opacity);
            }
            else
            {
                FillBrush fillBrush = brush.ᜀ().ᜌ() as FillBrush;
                if (fillBrush != null)
                {
                    ColorValue color = fillBrush.ᜀ();
                    fillBrush.ᜀ(ColorValue.ᜀ((int) (opacity * 255f), color.ᜃ(), color.ᜇ(), color.ᜄ()));
                }
            }
        }
        this.CurrentLayer().ᜁ(brush);
    }

    /// <summary>
    /// The clip stack is pushed before the state is handed on. RestoreState reverses only that
    /// push.
    /// </summary>
    public void ApplyState(sprῆ state)
    {
        this.PushClipStack();
        this.ᜩ().ᜀ(state);
    }

    public void RestoreState()
    {
        this.PopClipStack();
    }

    /// <summary>
    /// Unlike PushClipStack, this keeps a shallow clone, so clip groups from before the save stay
    /// current after it. Clip groups pushed after the save are dropped at restore.
    /// </summary>
    public override void SaveGraphicsState()
    {
        base.ᜬ();
        this.savedClipStacks.Push(this.superscriptRuns);
        this.superscriptRuns = this.superscriptRuns.Clone() as Stack;
    }

    private void PushClipStack()
    {
        this.savedClipStacks.Push(this.superscriptRuns);
        this.superscriptRuns = new Stack();
    }

    private void PopClipStack()
    {
        // An empty savedClipStacks leaves the current clip stack as it is.
        if (this.savedClipStacks.Count > 0)
        {
            this.superscriptRuns = this.savedClipStacks.Pop() as Stack;
        }
    }

    public override void RestoreGraphicsState()
    {
        base.ᜭ();
        // The clip stack is popped only if ᜩ() is still non-null after base.ᜭ().
        if (this.ᜩ() != null)
        {
            this.PopClipStack();
        }
    }

    protected override void DrawImage(ImageSource image, sprῆ state)
    {
        float opacity = this.ᜩ().ᜋ();
        this.MinFillOpacity(ref opacity);
        Brush brush = state.__n9ba8e90e2376b82eff7294a5() as Brush;
        brush.ᜀ(image.__n9ba8e90e2376b82eff7294a5() as BrushPattern);
        // A PathEffect receives the opacity even when it is 1, but a FillBrush alpha changes only
        // below 1.
        PathEffect effect = brush.ᜈ() as PathEffect;
        if (effect != null)
        {
            effect.ᜀ(opacity);
        }
        else
        {
            FillBrush fillBrush = brush.ᜈ() as FillBrush;
            if (fillBrush != null && opacity != 1f)
            {
                ColorValue color = fillBrush.ᜀ();
                fillBrush.ᜀ(ColorValue.ᜀ((int) (opacity * 255f), color.ᜃ(), color.ᜇ(), color.ᜄ()));
            }
        }
        if (this.deferBrush)
        {
            this.deferredBrush = brush;
        }
        this.CurrentLayer().ᜁ(brush);
    }

    /// <summary>
    /// The walk starts at jay() and steps through gro() while the node's flag is true. It keeps the
    /// minimum ᜋ() of each node it steps to, excluding the starting node. For example, 0.8 with
    /// nodes 0.5 and 0.9 gives 0.5. A node that is not a spr៌ makes the as cast null and the call
    /// throw.
    /// </summary>
    private void MinFillOpacity(ref float opacity)
    {
        ShapeBounds node = (ShapeBounds) ((Transformable) this.ᜩ()).jay();
        while (node.__n6235e2d6b703075f237d6e78())
        {
            node = (ShapeBounds) node.gro();
            opacity = Math.Min(opacity, (node as spr៌).ᜋ());
        }
    }
    /// <summary>
    /// Same walk as MinFillOpacity, but it takes the minimum of ᜊ() for strokes.
    /// </summary>
    private void MinStrokeOpacity(ref float opacity)
    {
        ShapeBounds node = (ShapeBounds) ((Transformable) this.ᜩ()).jay();
        while (node.__n6235e2d6b703075f237d6e78())
        {
            node = (ShapeBounds) node.gro();
            opacity = Math.Min(opacity, (node as spr៌).ᜊ());
        }
    }

    /// <summary>
    /// The call's result is discarded. A parent that is not a sprṊ makes run null and this throw
    /// NullReferenceException.
    /// </summary>
    protected override void CreateChildState(LayerParent parent, out sprῆ state)
    {
        sprṊ run = parent as sprṊ;
        run.__n9ba8e90e2376b82eff7294a5();
        this.AddTextRun(parent, out state);
    }

    public override void WriteCoordinates(float x, float y)
    {
        Trace(string.Format(LanvoDex.Actions.PdfNamedAction.b("", 9), x, y));
    }

    public override void DrawRectangle(RectangleShape rectangle)
    {
        // The bounds sit at the origin with only the rectangle's ᜈ() and ᜇ() sizes, so its
        // placement comes from the wrapping group's current transform.
        BoundsShape bounds = new BoundsShape(new PointF(0f, 0f), new SizeF((float) rectangle.ᜈ(), (float) rectangle.ᜇ()), ((BoundsShape) rectangle.__n9ba8e90e2376b82eff7294a5()).ᜊ());
        AxisLabel layer = new AxisLabel();
        layer.ᜀ(this.ᜩ().ᜀ().__n9ba8e90e2376b82eff7294a5() as TransformMatrix);
        layer.ᜁ(bounds);
        this.CurrentLayer().ᜁ(layer);
    }

    public override void DrawText(sprᴉ text)
    {
        if (!this.textVisible)
        {
            return;
        }
        float opacity = this.ᜩ().ᜋ();
        this.MinFillOpacity(ref opacity);
        text.ᜀ(this.CurrentLayer() as sprᬻ, opacity, this.ᜤ());
    }

    /// <summary>
    /// A null state does nothing. Otherwise the clip group is attached to the current layer and
    /// then pushed, so later content nests inside it until the clip stack is popped.
    /// </summary>
    protected override void FillPath(sprῆ state, LanvoDex.General.Render.ViewLayer.Entities.FillMode fillMode)
    {
        if (state != null)
        {
            AxisLabel clip = new AxisLabel();
            this.CurrentLayer().ᜁ(clip);
            this.superscriptRuns.Push(clip);
            state = state.__n844e20388dd97f9e974f1348();
            state.ᜂ(this.ᜩ().ᜀ());
            // This matrix maps (x, y) to (x, ᜤ() − y), flipping the vertical axis.
            state.ᜂ(LayerFactory.ᜀ(1f, 0f, 0f, -1f, 0f, (float) this.ᜤ(), this.ᜫ()));
            clip.ᜀ((state.__n9ba8e90e2376b82eff7294a5() as Brush).ᜅ());
            switch (fillMode)
            {
                case LanvoDex.General.Render.ViewLayer.Entities.FillMode.Alternate:
                    clip.ᜃ().ᜀ(System.Drawing.Drawing2D.FillMode.Alternate);
                    return;

                case LanvoDex.General.Render.ViewLayer.Entities.FillMode.Winding:
                    clip.ᜃ().ᜀ(System.Drawing.Drawing2D.FillMode.Winding);
                    return;

                default:
                    // An unknown mode throws, but only after the clip group has already been
                    // attached and pushed.
                    throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", 9));
            }
        }
    }

    private void AddTextRun(LayerParent parent, out sprῆ state)
    {
        // state is always null on return. A run without a PageRun adds nothing.
        state = null;
        sprṊ run = parent as sprṊ;
        PageRun pageRun = run.__n9ba8e90e2376b82eff7294a5() as PageRun;
        if (pageRun == null)
        {
            return;
        }
        if (this.pathOpen)
        {
            PathBuilder builder = new PathBuilder();
            double offset = 0.0;
            GlyphInfo previous = null;
            // Each glyph's ᜂ().ᜁ is accumulated. When a later glyph arrives with a nonzero total,
            // the previous glyph's ᜃ() is added, plus ᜄ() if its code is 0x20, and an entry is
            // emitted. For example, A (5) then B (4) emits A at 5 + A.ᜃ() and leaves 4 for B. A
            // zero total skips the emit, and the next advance then accumulates onto it.
            foreach (GlyphInfo glyph in parent.ᜐ())
            {
                if (offset != 0.0)
                {
                    if (previous.ᜅ() == 0x20)
                    {
                        offset += previous.ᜄ() + previous.ᜃ();
                    }
                    else
                    {
                        offset += previous.ᜃ();
                    }
                    builder.ᜀ(null, (float) offset, (float) previous.ᜂ().ᜃ, -(float) previous.ᜂ().ᜄ);
                    offset = 0.0;
                }
                offset += glyph.ᜂ().ᜁ;
                previous = glyph;
            }
            if (previous != null)
            {
                // For the last glyph a space adds only ᜄ(), not ᜄ() + ᜃ().
                if (previous.ᜅ() == 0x20)
                {
                    offset += previous.ᜄ();
                }
                else
                {
                    offset += previous.ᜃ();
                }
                builder.ᜀ(null, (float) offset, (float) previous.ᜂ().ᜃ, -(float) previous.ᜂ().ᜄ);
                offset = 0.0;
            }
            pageRun.ᜀ(builder.ᜃ());
        }
        this.CurrentLayer().ᜁ(pageRun);
    }

    /// <summary>
    /// The caller's layer gets the current transform before it is attached.
    /// </summary>
    internal void AddLayer(AxisLabel layer)
    {
        layer.ᜀ(this.ᜩ().ᜀ().__n9ba8e90e2376b82eff7294a5() as TransformMatrix);
        this.CurrentLayer().ᜁ(layer);
    }

    internal void AddRectangleLayer(BoundsShape bounds)
    {
        AxisLabel layer = new AxisLabel();
        layer.ᜀ(this.ᜩ().ᜀ().__n9ba8e90e2376b82eff7294a5() as TransformMatrix);
        layer.ᜁ(bounds);
        this.CurrentLayer().ᜁ(layer);
    }

    internal void AddTextLayer(PageRun pageRun)
    {
        AxisLabel layer = new AxisLabel();
        layer.ᜀ(this.ᜩ().ᜀ().__n9ba8e90e2376b82eff7294a5() as TransformMatrix);
        // The text layer also carries the brush from ᜩ().ᜍ().
        layer.ᜀ(this.ᜩ().ᜍ().__n9ba8e90e2376b82eff7294a5() as Brush);
        layer.ᜁ(pageRun);
        this.CurrentLayer().ᜁ(layer);
    }
    internal void AddImageLayer(spr᜕ pen, Brush brush)
    {
        // The brush is attached directly and is not wrapped in a group or given the current
        // transform.
        brush.ᜀ(pen);
        this.CurrentLayer().ᜁ(brush);
    }
    /// <summary>
    /// Nothing is released here.
    /// </summary>
    public override void Dispose()
    {
        Trace(LanvoDex.Actions.PdfNamedAction.b("", 11));
    }

    /// <summary>
    /// The explicit interface call forwards to the override so both paths run the same code.
    /// </summary>
    void IDisposable.Dispose()
    {
        this.Dispose();
    }
    private static void Trace(string message)
    {
    }
}
