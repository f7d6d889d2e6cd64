/*
 * Builds a retained tree of drawing nodes from page drawing calls, wrapping or adding fills,
 * strokes, images, text and shadings under the current node. The current node is the top of the
 * clip-group stack when a clip is active, and otherwise the top of the graphics-path stack. Saving
 * state pushes a fresh node and sets the clip stack aside; restoring puts the clip stack back and
 * attaches the popped node to its parent. When fill and stroke happen together, fillPath keeps its
 * entry so the next strokePath puts its pen on that entry instead of adding a second one. Opacity
 * is the smallest alpha found on the current state and all of its ancestors.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;

using LanvoDex.Actions;
using LayerType = LanvoDex.General.Render.ViewLayer.LayerType;
using LineCap = LanvoDex.General.Render.ViewLayer.Entities.LineCap;
using LineJoin = LanvoDex.General.Render.ViewLayer.Entities.LineJoin;
using FillMode = LanvoDex.General.Render.ViewLayer.Entities.FillMode;

internal class GdiPlusLayerRenderer : LayerRendererBase, IDisposable
{
    #region Members

    /// <summary>
    /// Stack of groups, one per saved state or layer; its top receives drawing unless a clip group
    /// is active.
    /// </summary>
    protected Stack m_StateGraphicPathStack;
    /// <summary>
    /// Holds the clip-group stacks set aside by SaveLayer and PushLayer, so RestoreLayer can put
    /// the previous one back.
    /// </summary>
    protected Stack m_StateStack;
    /// <summary>
    /// Clip groups opened by clip since the last save; when it is not empty, its top is where new
    /// elements go.
    /// </summary>
    protected Stack m_StateGraphicPathStack_InternalClip;

    protected bool m_bAntiAlias;

    protected bool m_bTextAntiAlias;

    private PageRenderContext m_ContextImpl;

    /// <summary>
    /// Fill entry waiting for its stroke pen during fill-and-stroke; strokePath clears it once the
    /// pen is attached.
    /// </summary>
    private ExtensionData m_PendingFill;

    public bool AntiAlias
    {
        get { return m_bAntiAlias; }
        set { m_bAntiAlias = value; }
    }

    public bool TextAntiAlias
    {
        get { return m_bTextAntiAlias; }
        set { m_bTextAntiAlias = value; }
    }

    #endregion

    #region CreateInstance

    /// <summary>
    /// After the chained constructor, one more empty node is pushed, so CurrentNode becomes that
    /// node rather than the root registered with the layout.
    /// </summary>
    public GdiPlusLayerRenderer(RenderContext context) : this(context, ResourceFactory.CreateImpl(LayerType.GDIPlus))
    {
        m_StateGraphicPathStack.Push(new ElementNode3());
    }

    public GdiPlusLayerRenderer(RenderContext context, ClipPathData impl)
        : base(LayerType.PS, context, impl)
    {
        m_StateStack = new Stack();
        m_StateGraphicPathStack = new Stack();
        m_StateGraphicPathStack_InternalClip = new Stack();

        // The cast requires context to be a PageRenderContext; any other type throws
        // InvalidCastException here.
        m_ContextImpl = (PageRenderContext)context;

        // The root node is added to a layout sized to the page and registered with the context, so
        // everything later attached under it can be reached from the context.
        m_StateGraphicPathStack.Push(new ElementNode3());

        LayoutContext port = new LayoutContext((float)PageWidth, (float)PageHeight);
        port.Add(CurrentNode);

        m_ContextImpl.Layouts.Add(port);

        State.SetStrokeColor(new RgbColorResource(0, 0, 0));
        State.SetFillColor(new RgbColorResource(0, 0, 0));
    }
    #endregion

    #region public state functions

    /// <summary>
    /// Opens a new group and a fresh, empty clip stack; a matching restoreState pops the group and
    /// attaches it.
    /// </summary>
    public override void saveState(SmaskData data)
    {
        m_StateGraphicPathStack.Push(new ElementNode3());
        SaveLayer();
    }

    /// <summary>
    /// The clip stack is restored first, so CurrentNode then resolves to the outer clip group or
    /// the group below, and the popped node is added there.
    /// </summary>
    public override void restoreState(SmaskData data)
    {
        RestoreLayer();
        ElementNode3 p = m_StateGraphicPathStack.Pop() as ElementNode3;
        CurrentNode.Add(p);
    }

    public override void pushLayer(SmaskData data)
    {
        m_StateGraphicPathStack.Push(new ElementNode3());
        SaveLayer();
    }

    /// <summary>
    /// The popped node is not attached to any parent, and the soft mask is set on the state before
    /// the clip stack is restored.
    /// </summary>
    public override void popLayer(SmaskData data)
    {
        m_StateGraphicPathStack.Pop();
        State.SetSoftMask(data);
        RestoreLayer();
    }

    /// <summary>
    /// Composes the six values with the current matrix through a GDI+ Matrix, whose default prepend
    /// order applies the new matrix first, then writes the product back in place. Example: current
    /// translate (10,0) and new scale 2 give elements 2,0,0,2,10,0.
    /// </summary>
    public override void transform(float A_0, float A_1, float A_2, float A_3, float A_4, float A_5)
    {
        ClipPathData a = State.Matrix;
        System.Drawing.Drawing2D.Matrix b = new System.Drawing.Drawing2D.Matrix(a.M11, a.M12, a.M21, a.M22, a.Dx, a.Dy);
        b.Multiply(new System.Drawing.Drawing2D.Matrix(A_0, A_1, A_2, A_3, A_4, A_5));
        float[] d = b.Elements;
        State.Matrix.SetElements(d[0], d[1], d[2], d[3], d[4], d[5]);
    }
    #endregion

    #region graphics object generation functions

    public override RenderContext Context
    {
        get
        {
            int a = 15;

            trace(PdfNamedAction.DecodeString("NudYEQ7lXbDVTMUsvTYJ", a));

            return m_ContextImpl;
        }
    }

    public override bool HasFlatness
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// Clip groups take precedence, so drawing after a clip nests inside the newest clip node until
    /// the clip stack is restored.
    /// </summary>
    public ElementNode3 CurrentNode
    {
        get
        {
            if (m_StateGraphicPathStack_InternalClip.Count > 0)
            {
                return m_StateGraphicPathStack_InternalClip.Peek() as ElementNode3;
            }
            return m_StateGraphicPathStack.Peek() as ElementNode3;
        }
    }

    public override void save(Stream stream, RenderSaveOptions options)
    {
        trace(PdfNamedAction.DecodeString("", 0));
    }
    #endregion

    #region helper functions

    /// <summary>
    /// Any cap value not listed falls back to Square.
    /// </summary>
    internal static System.Drawing.Drawing2D.LineCap convertCap(LineCap cap)
    {
        switch (cap)
        {
            case LineCap.ButtCap:
                return System.Drawing.Drawing2D.LineCap.Flat;
            case LineCap.RoundCap:
                return System.Drawing.Drawing2D.LineCap.Round;
            case LineCap.SquareCap:
                return System.Drawing.Drawing2D.LineCap.Square;
        }
        return System.Drawing.Drawing2D.LineCap.Square;
    }

    /// <summary>
    /// Only flat or round dash caps are produced, so square caps map to Flat.
    /// </summary>
    internal static System.Drawing.Drawing2D.DashCap convertDashCap(LineCap cap)
    {
        switch (cap)
        {
            case LineCap.ButtCap:
                return System.Drawing.Drawing2D.DashCap.Flat;
            case LineCap.RoundCap:
                return System.Drawing.Drawing2D.DashCap.Round;
            case LineCap.SquareCap:
                return System.Drawing.Drawing2D.DashCap.Flat;
        }
        return System.Drawing.Drawing2D.DashCap.Flat;
    }

    /// <summary>
    /// Any join value not listed falls back to Miter.
    /// </summary>
    internal static System.Drawing.Drawing2D.LineJoin convertLineJoin(LineJoin join)
    {
        switch (join)
        {
            case LineJoin.MitterJoin:
                return System.Drawing.Drawing2D.LineJoin.Miter;
            case LineJoin.RoundJoin:
                return System.Drawing.Drawing2D.LineJoin.Round;
            case LineJoin.BevelJoin:
                return System.Drawing.Drawing2D.LineJoin.Bevel;
        }
        return System.Drawing.Drawing2D.LineJoin.Miter;
    }
    #endregion

    #region public drawing functions

    protected override void strokePath(PenResource A_0, SoftMaskResource A_1)
    {
        // During fill-and-stroke, the pen, sized to the line width, goes onto the fill entry that
        // was already added, and nothing new is added.
        if (fillAndStroke && m_PendingFill != null)
        {
            m_PendingFill.Pen = A_0.Native as PdfPen2;
            if (m_PendingFill.Pen != null)
            {
                m_PendingFill.Pen.Width = (float)ConvertUnits((double)State.LineWidth);
            }
            m_PendingFill = null;
            return;
        }

        A_0.Width = (float)ConvertUnits((double)State.LineWidth);
        // A width of zero becomes 1 so the line still shows.
        if (A_0.Width == 0f)
        {
            A_0.Width = 1f;
        }

        PdfPen2 a = A_0.Native as PdfPen2;
        System.Drawing.Drawing2D.LineCap cap = convertCap(State.LineCap);

        if (State.DashPattern != null)
        {
            int count = State.DashPattern.Length;

            // The dash pattern is used only with at least two entries and a gap above 0.01;
            // otherwise the pen stays solid.
            if (count > 1 && Math.Abs(State.DashPattern[1]) > 0.01f)
            {
                a.DashOffset = 1f;

                float[] dasha = new float[count];
                Array.Copy(State.DashPattern, 0, dasha, 0, count);

                for (int e = 0; e < dasha.Length; e++)
                {
                    // GDI+ dash lengths are multiples of the pen width, so each converted length
                    // is divided by it. Example: width 2 and pattern [6,4] give [3,2].
                    dasha[e] = (float)ConvertUnits((double)dasha[e]) / A_0.Width;
                }

                // With round or square caps, one width unit is moved from the gap to the dash:
                // [3,2] becomes [4,1].
                if (cap != System.Drawing.Drawing2D.LineCap.Flat)
                {
                    dasha[0] = dasha[0] + 1f;
                    if (dasha.Length > 1)
                    {
                        dasha[1] = dasha[1] - 1f;
                    }
                }

                // Any entry below 1 is then raised to 1, so a gap of 0.5 becomes 1.
                for (int f = 0; f < dasha.Length; f++)
                {
                    if (dasha[f] < 1f)
                    {
                        dasha[f] = 1f;
                    }
                }

                a.DashPattern = dasha;
                a.DashCap = convertDashCap(State.LineCap);
            }
        }

        a.StartCap = cap;
        a.LineJoin = convertLineJoin(State.LineJoin);
        a.MiterLimit = State.MiterLimit;
        a.EndCap = cap;

        // The path's native object must be ExtensionData; the pen is attached to it and that entry
        // is what gets added to the current node.
        ExtensionData data = A_1.Native as ExtensionData;
        data.Pen = A_0.Native as PdfPen2;

        // Effective alpha is the minimum over ancestors: 0.8 under a parent at 0.5 gives 0.5,
        // which a solid brush stores as alpha (int)(0.5*255) = 127.
        float alpha = State.StrokeAlpha;
        applyParentStrokeAlpha(ref alpha);

        if (alpha != 1f)
        {
            GradientBrush2 brush = data.Pen.Brush as GradientBrush2;
            if (brush != null)
            {
                brush.SetOpacity(alpha);
            }
            else
            {
                SolidBrush2 solid = data.Pen.Brush as SolidBrush2;
                if (solid != null)
                {
                    ColorValue color = solid.Color;
                    solid.Color = ColorValue.FromArgb((int)(alpha * 255f), color.R, color.G, color.B);
                }
            }
        }

        CurrentNode.Add(data);
    }

    /// <summary>
    /// beginClip and endClip must be paired: the clip is set on a fresh clip stack that endClip
    /// discards.
    /// </summary>
    public void beginClip(SoftMaskResource A_0)
    {
        SaveLayer();
        State.SetClip(A_0);
    }

    public void endClip()
    {
        RestoreLayer();
    }

    protected override void fillPath(BrushResource A_0, SoftMaskResource A_1)
    {
        float alpha = State.FillAlpha;
        applyParentFillAlpha(ref alpha);

        ExtensionData data = A_1.Native as ExtensionData;
        data.SetBrush(A_0.Native as IRenderAttribute);

        // Gradient brushes always get the opacity, even at 1; solid colors are rewritten only when
        // alpha differs from 1.
        GradientBrush2 brush = data.Brush as GradientBrush2;
        if (brush != null)
        {
            brush.SetOpacity(alpha);
        }
        else
        {
            SolidBrush2 solid = data.Brush as SolidBrush2;
            if (solid != null && alpha != 1f)
            {
                ColorValue color = solid.Color;
                solid.Color = ColorValue.FromArgb((int)(alpha * 255f), color.R, color.G, color.B);
            }
        }

        // Kept so the next strokePath attaches its pen to this same entry.
        if (fillAndStroke)
        {
            m_PendingFill = data;
        }

        CurrentNode.Add(data);
    }

    protected override void showText(TextRun A_0, out SoftMaskResource A_1)
    {
        drawText(A_0, out A_1);
    }

    public override void moveText(float A_0, float A_1)
    {
        int a = 15;

        trace(string.Format(PdfNamedAction.DecodeString("", a), A_0, A_1));
    }

    public override void drawImage(ImageResource A_0)
    {
        // The image is placed at the origin at its own size inside a node that carries the current
        // matrix, so its position comes from the matrix.
        ImageItem a = new ImageItem(new PointF(0f, 0f), new SizeF((float)A_0.Width, (float)A_0.Height), ((ImageItem)A_0.Native).Image);
        ElementNode3 b = new ElementNode3();
        b.Style = (ChartTransform)State.Matrix.Native;
        b.Add(a);
        CurrentNode.Add(b);
    }

    public override void drawShading(ShadingResource A_0)
    {
        // Shadings are skipped when anti-aliasing is off; otherwise the shading renders into the
        // current node with the effective fill alpha.
        if (!m_bAntiAlias)
        {
            return;
        }

        float a = State.FillAlpha;
        applyParentFillAlpha(ref a);
        A_0.Render(CurrentNode, a, PageHeight);
    }

    protected override void clip(SoftMaskResource A_0, FillMode A_1)
    {
        if (A_0 == null)
        {
            return;
        }

        // The clip node is added under the current node and then becomes current, so later drawing
        // nests inside it.
        ElementNode3 a = new ElementNode3();
        CurrentNode.Add(a);
        m_StateGraphicPathStack_InternalClip.Push(a);

        // Works on a copy so the caller's path keeps its coordinates. It applies the current
        // matrix, then flips about the page height, y' = PageHeight - y; with height 800, y = 100
        // becomes 700.
        A_0 = A_0.Clone();
        A_0.Transform(State.Matrix);
        A_0.Transform(ResourceFactory.CreateMatrix(1f, 0f, 0f, -1f, 0f, (float)PageHeight, Resources));

        ExtensionData b = A_0.Native as ExtensionData;
        a.Extension = b.ClipExtension;

        // Any other fill mode throws, after the clip node has already been pushed.
        switch (A_1)
        {
            case FillMode.Alternate:
                a.Extension.SetFillMode(System.Drawing.Drawing2D.FillMode.Alternate);
                return;
            case FillMode.Winding:
                a.Extension.SetFillMode(System.Drawing.Drawing2D.FillMode.Winding);
                return;
            default:
                throw new ArgumentOutOfRangeException(PdfNamedAction.DecodeString("", 15));
        }
    }

    /// <summary>
    /// The external helpers below stamp the current matrix on the node they add under CurrentNode.
    /// </summary>
    internal void addNode(ElementNode3 A_0)
    {
        A_0.Style = (ChartTransform)State.Matrix.Native;
        CurrentNode.Add(A_0);
    }

    internal void addImage(ImageItem A_0)
    {
        ElementNode3 a = new ElementNode3();
        a.Style = (ChartTransform)State.Matrix.Native;
        a.Add(A_0);
        CurrentNode.Add(a);
    }

    internal void addText(TextElement A_0)
    {
        ElementNode3 a = new ElementNode3();
        a.Style = (ChartTransform)State.Matrix.Native;
        // The text fill's native object must be ExtensionData; it becomes the group's extension.
        a.Extension = (ExtensionData)State.TextFill.Native;
        a.Add(A_0);
        CurrentNode.Add(a);
    }

    /// <summary>
    /// Unlike the other helpers, this one applies no matrix.
    /// </summary>
    internal void addStroke(PdfPen2 A_0, ExtensionData A_1)
    {
        A_1.Pen = A_0;
        CurrentNode.Add(A_1);
    }

    public override void finish()
    {
        int a = 18;

        trace(PdfNamedAction.DecodeString("", a));
    }
    #endregion

    #region private drawing functions

    /// <summary>
    /// Walks from the current state entry through every parent, keeping the smallest fill alpha.
    /// </summary>
    private void applyParentFillAlpha(ref float A_0)
    {
        GraphicsStateBase a = ((GraphicsStateOwner)State).StateEntry;

        while (a.HasParent)
        {
            a = (GraphicsStateBase)a.Parent;
            A_0 = Math.Min(A_0, ((IGraphicsState)a).FillAlpha);
        }
    }

    private void applyParentStrokeAlpha(ref float A_0)
    {
        GraphicsStateBase a = ((GraphicsStateOwner)State).StateEntry;

        while (a.HasParent)
        {
            a = (GraphicsStateBase)a.Parent;
            A_0 = Math.Min(A_0, ((IGraphicsState)a).StrokeAlpha);
        }
    }

    private void drawText(TextRun A_0, out SoftMaskResource A_1)
    {
        A_1 = null;

        // A run whose native object is not a TextElement is dropped and nothing is added.
        TextResource a = A_0 as TextResource;
        TextElement b = a.Native as TextElement;

        if (b == null)
        {
            return;
        }

        // With text anti-aliasing, per-glyph advances are stored as metadata on the element.
        if (m_bTextAntiAlias)
        {
            ElementMetadata.Builder c = new ElementMetadata.Builder();
            double d = 0d;
            GlyphInfo e = null;

            // A glyph's advance is written when the next glyph arrives: its width plus character
            // spacing, plus word spacing if it is a space (code 32). Width 5 with spacing 1 gives
            // 6. Because of the d > 0 test, a zero-width glyph adds no entry and its spacing is
            // skipped.
            foreach (GlyphInfo f in A_0.Glyphs)
            {
                if (d > 0d)
                {
                    if (e.CharCode == 32)
                    {
                        d += e.WordSpacing + e.CharSpacing;
                    }
                    else
                    {
                        d += e.CharSpacing;
                    }

                    c.Add((ElementMetadata.Entry)null, (float)d, (float)e.Metrics.X, -(float)e.Metrics.Y);
                    d = 0d;
                }

                d += f.Metrics.Width;
                e = f;
            }

            // The last glyph gets only word spacing if it is a space, and only character spacing
            // otherwise.
            if (e != null)
            {
                if (e.CharCode == 32)
                {
                    d += e.WordSpacing;
                }
                else
                {
                    d += e.CharSpacing;
                }

                c.Add((ElementMetadata.Entry)null, (float)d, (float)e.Metrics.X, -(float)e.Metrics.Y);
            }

            b.Metadata = c.Build();
        }

        CurrentNode.Add(b);
    }

    #endregion

    #region composition related functionality

    /// <summary>
    /// If the base restore leaves no state, the clip stack is not restored.
    /// </summary>
    public override void PopLayer()
    {
        base.restoreGraphicsState();

        if (State == null)
        {
            return;
        }

        RestoreLayer();
    }

    /// <summary>
    /// Unlike SaveLayer, which starts an empty clip stack, this keeps a shallow copy, so clips
    /// opened before remain in effect inside the layer.
    /// </summary>
    public override void PushLayer()
    {
        base.saveGraphicsState();

        m_StateStack.Push(m_StateGraphicPathStack_InternalClip);
        m_StateGraphicPathStack_InternalClip = m_StateGraphicPathStack_InternalClip.Clone() as Stack;
    }

    private void SaveLayer()
    {
        m_StateStack.Push(m_StateGraphicPathStack_InternalClip);
        m_StateGraphicPathStack_InternalClip = new Stack();
    }

    /// <summary>
    /// With nothing saved, the current clip stack is left unchanged.
    /// </summary>
    private void RestoreLayer()
    {
        if (m_StateStack.Count > 0)
        {
            m_StateGraphicPathStack_InternalClip = m_StateStack.Pop() as Stack;
        }
    }

    #endregion

    private static void trace(string message)
    {
    }
}
