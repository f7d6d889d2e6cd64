/*
 * Builds a retained tree of layer containers, paint elements, text items and annotations for one
 * page instead of drawing pixels. The root container is wrapped in a PageCanvas and added to the
 * page. Every drawing call adds its element to CurrentGroup. That is the top clip layer on the
 * resource stack if there is one, otherwise the top container on the save-layer stack. Groups and
 * saved graphics states park the current resource stack on the canvas stack and get it back when
 * they end. The last three classes are small colour filters that change HSL lightness or the red
 * channel.
 */
using System;
using System.Collections;
using System.IO;

internal partial class GraphicsCanvas : ViewLayerBase, IDisposable
{
    #region field
    internal bool HasPendingClip
    {
        get
        {
            return m_hasPendingClip;
        }
        set
        {
            m_hasPendingClip = value;
        }
    }

    /// <summary>
    /// When false, FillPath returns without rendering its shading.
    /// </summary>
    public bool HasPendingFill
    {
        get
        {
            return m_hasPendingFill;
        }
        set
        {
            m_hasPendingFill = value;
        }
    }

    /// <summary>
    /// When true, BuildTextItem gives the text item a glyph layout that includes character and word
    /// spacing.
    /// </summary>
    public bool HasPendingStroke
    {
        get
        {
            return m_hasPendingStroke;
        }
        set
        {
            m_hasPendingStroke = value;
        }
    }
    #endregion

    #region constructor
    /// <summary>
    /// Delegates with a matrix that RenderAdapter creates for the GDIPlus layer type, although the
    /// base class is given the PS layer type.
    /// </summary>
    public GraphicsCanvas(View view) : this(view, RenderAdapter.CreateMatrix(LanvoDex.General.Render.ViewLayer.LayerType.GDIPlus))
    {
        m_stackSaveLayer.Push(new LayerContainer());
    }

    public GraphicsCanvas(View view, RenderMatrix matrix) : base(LanvoDex.General.Render.ViewLayer.LayerType.PS, view, matrix)
    {
        m_stackCanvas = new Stack();
        m_stackSaveLayer = new Stack();
        m_stackResource = new Stack();
        // Throws InvalidCastException unless the view is a Page.
        m_page = (Page)view;
        m_stackSaveLayer.Push(new LayerContainer());

        // The page canvas wraps the root container, so content added to that container, directly
        // or through nested groups, becomes part of the page elements.
        PageCanvas pageCanvas = new PageCanvas((float)PageWidth(), (float)PageHeight());
        pageCanvas.Add(CurrentGroup);
        m_page.GetElements().Add(pageCanvas);

        // Fill and stroke default to opaque black until the drawing stream sets other colours.
        CurrentState().SetFillColor(new DeviceRGB(0, 0, 0));
        CurrentState().SetStrokeColor(new DeviceRGB(0, 0, 0));
    }
    #endregion

    #region overwrite base methods
    /// <summary>
    /// Pairs with EndGroup: a fresh container collects the group's content while the outer clip
    /// layers are set aside.
    /// </summary>
    public override void BeginGroup(LayerState state)
    {
        m_stackSaveLayer.Push(new LayerContainer());
        BeginCanvasState();
    }

    public override void EndGroup(LayerState state)
    {
        // The outer resource stack is restored before the pop, so the finished container is added
        // to whichever clip layer or group was current before BeginGroup.
        EndCanvasState();
        LayerContainer composeLayer = m_stackSaveLayer.Pop() as LayerContainer;
        CurrentGroup.Add(composeLayer);
    }

    public override void BeginSubLayer(LayerState state)
    {
        m_stackSaveLayer.Push(new LayerContainer());
        BeginCanvasState();
    }

    /// <summary>
    /// Unlike EndGroup, the popped container is not added to the enclosing group. The given state
    /// is applied to the current state before the resource stack is restored.
    /// </summary>
    public override void FinishLayer(LayerState state)
    {
        m_stackSaveLayer.Pop();
        CurrentState().Apply(state);
        EndCanvasState();
    }

    public override void ConcatenateMatrix(float a, float b, float c, float d, float e, float f)
    {
        RenderMatrix stateTop = CurrentState().GetMatrix();
        System.Drawing.Drawing2D.Matrix matrixConcat = new System.Drawing.Drawing2D.Matrix(
            stateTop.GetM11(),
            stateTop.GetM12(),
            stateTop.GetM21(),
            stateTop.GetM22(),
            stateTop.GetOffsetX(),
            stateTop.GetOffsetY());

        // Matrix.Multiply defaults to MatrixOrder.Prepend, so the new matrix acts before the
        // existing one. For example, a current translation of (10,0) with a new scale of 2 gives
        // elements [2,0,0,2,10,0], and the point (1,0) maps to (12,0).
        matrixConcat.Multiply(new System.Drawing.Drawing2D.Matrix(a, b, c, d, e, f));
        float[] arrMatrix = matrixConcat.Elements;
        // Elements are ordered M11, M12, M21, M22, OffsetX, OffsetY, matching SetElements.
        CurrentState().GetMatrix().SetElements(arrMatrix[0], arrMatrix[1], arrMatrix[2], arrMatrix[3], arrMatrix[4], arrMatrix[5]);
    }

    public override View GetOwner
    {
        get
        {
            WriteDiagnostic("");
            return m_page;
        }
    }

    public override bool CanRender
    {
        get
        {
            return true;
        }
    }

    public LayerContainer CurrentGroup
    {
        get
        {
            // Clip layers pushed by SetFillRule take precedence, so drawing lands inside the
            // innermost active clip. The constructor leaves at least one container on the
            // save-layer stack, so the fallback Peek has a value while calls stay balanced.
            if (m_stackResource.Count > 0)
            {
                return m_stackResource.Peek() as LayerContainer;
            }
            return m_stackSaveLayer.Peek() as LayerContainer;
        }
    }

    public override void ExportTo(Stream stream, ExportSettings settings)
    {
        WriteDiagnostic("");
    }
    #endregion

    #region inner method
    internal static System.Drawing.Drawing2D.LineCap ToGdiLineCap(LanvoDex.General.Render.ViewLayer.Entities.LineCap cap)
    {
        switch (cap)
        {
            case LanvoDex.General.Render.ViewLayer.Entities.LineCap.ButtCap: return System.Drawing.Drawing2D.LineCap.Flat;
            case LanvoDex.General.Render.ViewLayer.Entities.LineCap.RoundCap: return System.Drawing.Drawing2D.LineCap.Round;
            case LanvoDex.General.Render.ViewLayer.Entities.LineCap.SquareCap: return System.Drawing.Drawing2D.LineCap.Square;
            // Any unlisted cap value is treated as a square cap.
            default: return System.Drawing.Drawing2D.LineCap.Square;
        }
    }

    internal static System.Drawing.Drawing2D.DashCap ToGdiDashCap(LanvoDex.General.Render.ViewLayer.Entities.LineCap cap)
    {
        switch (cap)
        {
            case LanvoDex.General.Render.ViewLayer.Entities.LineCap.ButtCap: return System.Drawing.Drawing2D.DashCap.Flat;
            case LanvoDex.General.Render.ViewLayer.Entities.LineCap.RoundCap: return System.Drawing.Drawing2D.DashCap.Round;
            // GDI+ DashCap has no square member, so square caps use flat dash ends.
            case LanvoDex.General.Render.ViewLayer.Entities.LineCap.SquareCap: return System.Drawing.Drawing2D.DashCap.Flat;
        }
        return System.Drawing.Drawing2D.DashCap.Flat;
    }

    internal static System.Drawing.Drawing2D.LineJoin ToGdiLineJoin(LanvoDex.General.Render.ViewLayer.Entities.LineJoin join)
    {
        switch (join)
        {
            case LanvoDex.General.Render.ViewLayer.Entities.LineJoin.MitterJoin: return System.Drawing.Drawing2D.LineJoin.Miter;
            case LanvoDex.General.Render.ViewLayer.Entities.LineJoin.RoundJoin: return System.Drawing.Drawing2D.LineJoin.Round;
            case LanvoDex.General.Render.ViewLayer.Entities.LineJoin.BevelJoin: return System.Drawing.Drawing2D.LineJoin.Bevel;
        }
        return System.Drawing.Drawing2D.LineJoin.Miter;
    }

    protected override void ApplyStrokeStyle(PenInfo pen, GraphicElement element)
    {
        // In merge mode, the stroke is attached to the fill paint that DrawPath just added, so one
        // element carries both fill and stroke. Clearing the pending paint means only the next
        // stroke merges. No separate stroke paint is added.
        if (m_mergeStrokeIntoFill && m_pendingFillPaint != null)
        {
            m_pendingFillPaint.SetPen(pen.GetPen() as PenData);
            if (m_pendingFillPaint.GetPen() != null)
            {
                m_pendingFillPaint.GetPen().SetWidth((float)ToDeviceUnits(CurrentState().GetLineWidth()));
            }
            m_pendingFillPaint = null;
            return;
        }

        pen.SetWidth((float)ToDeviceUnits(CurrentState().GetLineWidth()));
        // A zero line width becomes one device unit, so the stroke still shows.
        if (pen.GetWidth() == 0f)
        {
            pen.SetWidth(1f);
        }

        PenData penData = pen.GetPen() as PenData;
        System.Drawing.Drawing2D.LineCap lineCap = ToGdiLineCap(CurrentState().GetLineCap());

        float[] dashPattern = CurrentState().GetDashPattern();
        // Dashing applies only when the pattern has at least two entries and a gap whose magnitude
        // is above 0.01. Otherwise the pen stays solid.
        if (dashPattern != null && dashPattern.Length > 1 && Math.Abs(dashPattern[1]) > 0.01f)
        {
            int count = dashPattern.Length;
            penData.SetDashOffset(1f);
            float[] dash = new float[count];
            Array.Copy(dashPattern, 0, dash, 0, count);

            for (int i = 0; i < dash.Length; i++)
            {
                // GDI+ dash lengths are multiples of the pen width. For example, entries that
                // convert to 6 and 3 device units with width 2 become [3, 1.5].
                dash[i] = (float)ToDeviceUnits(dash[i]) / pen.GetWidth();
            }

            if (lineCap != System.Drawing.Drawing2D.LineCap.Flat)
            {
                // Round and square caps extend each dash end by half the pen width, one width in
                // total. So each dash is shortened and each gap is widened by one. With a round
                // cap, [3, 1.5] becomes [2, 2.5].
                dash[0] = dash[0] + 1f;
                if (dash.Length > 1)
                {
                    dash[1] = dash[1] - 1f;
                }
            }

            for (int i = 0; i < dash.Length; i++)
            {
                // Each entry is raised to at least one pen width, so no dash or gap disappears.
                if (dash[i] < 1f)
                {
                    dash[i] = 1f;
                }
            }

            penData.SetDashPattern(dash);
            penData.SetDashCap(ToGdiDashCap(CurrentState().GetLineCap()));
        }

        penData.SetStartCap(lineCap);
        penData.SetLineJoin(ToGdiLineJoin(CurrentState().GetLineJoin()));
        penData.SetMiterLimit(CurrentState().GetMiterLimit());
        penData.SetEndCap(lineCap);

        PaintElement paint = element.GetPaint() as PaintElement;
        paint.SetPen(pen.GetPen() as PenData);
        float alpha = CurrentState().GetStrokeAlpha();
        // The stroke alpha is reduced to the smallest stroke alpha among the ancestor transparency
        // groups.
        ClampStrokeAlpha(ref alpha);

        if (alpha != 1f)
        {
            OpacityBrush opacityBrush = paint.GetPen().GetBrush() as OpacityBrush;
            if (opacityBrush != null)
            {
                opacityBrush.SetOpacity(alpha);
            }
            else
            {
                ColorBrush colorBrush = paint.GetPen().GetBrush() as ColorBrush;
                if (colorBrush != null)
                {
                    ColorValue color = colorBrush.GetColor();
                    // A colour brush gets the clamped alpha in its colour. For example, alpha 0.5
                    // gives (int)127.5 = 127, and the RGB values are kept.
                    colorBrush.SetColor(ColorValue.FromArgb((int)(alpha * 255f), color.GetRed(), color.GetGreen(), color.GetBlue()));
                }
            }
        }

        CurrentGroup.Add(paint);
    }

    protected override void DrawPath(BrushInfo brush, GraphicElement element)
    {
        float alpha = CurrentState().GetFillAlpha();
        ClampFillAlpha(ref alpha);

        PaintElement paint = element.GetPaint() as PaintElement;
        paint.SetBrush(brush.GetBrush() as BrushData);

        // An opacity brush always receives the alpha, even 1. A colour brush is changed only when
        // the alpha is below 1.
        OpacityBrush opacityBrush = paint.GetBrush() as OpacityBrush;
        if (opacityBrush != null)
        {
            opacityBrush.SetOpacity(alpha);
        }
        else
        {
            ColorBrush colorBrush = paint.GetBrush() as ColorBrush;
            if (colorBrush != null && alpha != 1f)
            {
                ColorValue color = colorBrush.GetColor();
                colorBrush.SetColor(ColorValue.FromArgb((int)(alpha * 255f), color.GetRed(), color.GetGreen(), color.GetBlue()));
            }
        }

        if (m_mergeStrokeIntoFill)
        {
            // Remembers this paint so that the following ApplyStrokeStyle adds its pen here
            // instead of adding a separate stroke element.
            m_pendingFillPaint = paint;
        }
        CurrentGroup.Add(paint);
    }

    /// <summary>
    /// Walks from the current state's node up to the root and keeps the minimum fill alpha. For
    /// example, 0.8 with a parent at 0.5 and a grandparent at 1 gives 0.5. Alphas are not
    /// multiplied. Every ancestor must be a TransparencyGroup, or the cast throws.
    /// </summary>
    private void ClampFillAlpha(ref float alpha)
    {
        StateNode node = (StateNode)((StateOwner)CurrentState()).GetStateNode();
        while (node.HasParent())
        {
            node = (StateNode)node.GetParent();
            alpha = Math.Min(alpha, ((TransparencyGroup)node).GetFillAlpha());
        }
    }

    /// <summary>
    /// Same walk as ClampFillAlpha, using each ancestor's stroke alpha.
    /// </summary>
    private void ClampStrokeAlpha(ref float alpha)
    {
        StateNode node = (StateNode)((StateOwner)CurrentState()).GetStateNode();
        while (node.HasParent())
        {
            node = (StateNode)node.GetParent();
            alpha = Math.Min(alpha, ((TransparencyGroup)node).GetStrokeAlpha());
        }
    }

    protected override void ReadStateFrom(TextSource source, out GraphicElement element)
    {
        TextRun run = source as TextRun;
        run.GetContent();
        BuildTextItem(source, out element);
    }

    private void BuildTextItem(TextSource source, out GraphicElement element)
    {
        // The out element is always null. Content that is not a TextItem is skipped, and nothing
        // is added.
        element = null;
        TextRun run = source as TextRun;
        TextItem textItem = run.GetContent() as TextItem;
        if (textItem == null)
        {
            return;
        }

        if (m_hasPendingStroke)
        {
            GlyphLayout.Builder builder = new GlyphLayout.Builder();
            double advance = 0d;
            GlyphInfo previous = null;

            foreach (GlyphInfo glyph in source.GetGlyphs())
            {
                // Each glyph's layout entry is written when the next glyph arrives, so the spacing
                // that follows it can be added. A glyph with zero advance writes no entry; its
                // advance merges into the next glyph's entry.
                if (advance > 0d)
                {
                    // Character code 32 is a space, which also gets word spacing. For example, a
                    // space with advance 3, word spacing 2 and character spacing 1 gives an entry
                    // of 6.
                    if (previous.GetCharCode() == 32)
                    {
                        advance += previous.GetWordSpacing() + previous.GetCharSpacing();
                    }
                    else
                    {
                        advance += previous.GetCharSpacing();
                    }
                    // The Y metric is negated because the layout's y axis runs opposite to the
                    // glyph metrics.
                    builder.Add((GlyphLayout.Entry)null, (float)advance, (float)previous.GetMetrics().X, -(float)previous.GetMetrics().Y);
                    advance = 0d;
                }
                advance += glyph.GetMetrics().Advance;
                previous = glyph;
            }

            if (previous != null)
            {
                // The last glyph gets word spacing alone if it is a space, and character spacing
                // alone otherwise.
                if (previous.GetCharCode() == 32)
                {
                    advance += previous.GetWordSpacing();
                }
                else
                {
                    advance += previous.GetCharSpacing();
                }
                builder.Add((GlyphLayout.Entry)null, (float)advance, (float)previous.GetMetrics().X, -(float)previous.GetMetrics().Y);
            }

            textItem.SetLayout(builder.Build());
        }

        CurrentGroup.Add(textItem);
    }

    public override void SetTextPosition(float x, float y)
    {
        WriteDiagnostic(string.Format("", x, y));
    }

    public override void DrawShape(ShapeSource shape)
    {
        // The annotation sits at the origin with the shape's size. Its position comes from the
        // wrapping container's transform, as in AddAnnotation.
        AnnotationElement annotation = new AnnotationElement(
            new System.Drawing.PointF(0f, 0f),
            new System.Drawing.SizeF((float)shape.GetWidth(), (float)shape.GetHeight()),
            ((AnnotationElement)shape.GetContent()).GetSource());
        LayerContainer layer = new LayerContainer();
        layer.SetTransform((AffineTransform)CurrentState().GetMatrix().GetTransform());
        layer.Add(annotation);
        CurrentGroup.Add(layer);
    }

    public override void FillPath(ShadingFill fill)
    {
        if (!m_hasPendingFill)
        {
            return;
        }
        float alpha = CurrentState().GetFillAlpha();
        ClampFillAlpha(ref alpha);
        // Shading renders straight into the current group with the ancestor-clamped fill alpha and
        // the page height.
        fill.Render((RenderTarget)CurrentGroup, alpha, PageHeight());
    }

    protected override void SetFillRule(GraphicElement element, LanvoDex.General.Render.ViewLayer.Entities.FillMode fillMode)
    {
        if (element == null)
        {
            return;
        }

        // The clip layer is added to the current group before it is pushed. Pushing first would
        // make it its own parent. After the push, later drawing goes inside it until the resource
        // stack is restored.
        LayerContainer clipLayer = new LayerContainer();
        CurrentGroup.Add(clipLayer);
        m_stackResource.Push(clipLayer);

        // The caller's element is cloned so the transforms below don't change it.
        element = element.Clone();
        element.Transform(CurrentState().GetMatrix());
        // Flips y into top-left page coordinates: y' = PageHeight - y. For example, with a height
        // of 792, y = 100 becomes 692.
        element.Transform(RenderAdapter.CreateMatrix(1f, 0f, 0f, -1f, 0f, (float)PageHeight(), DeviceLayerType()));
        PaintElement paint = element.GetPaint() as PaintElement;
        clipLayer.SetClip(paint.GetGeometry());

        switch (fillMode)
        {
            case LanvoDex.General.Render.ViewLayer.Entities.FillMode.Alternate:
                clipLayer.GetClip().SetFillMode(System.Drawing.Drawing2D.FillMode.Alternate);
                return;
            case LanvoDex.General.Render.ViewLayer.Entities.FillMode.Winding:
                clipLayer.GetClip().SetFillMode(System.Drawing.Drawing2D.FillMode.Winding);
                return;
        }
        // When this throws, the clip layer has already been added and pushed.
        throw new ArgumentOutOfRangeException("");
    }
    #endregion

    #region inherit operationg method
    /// <summary>
    /// Pairs with PopState. The resource stack is set aside before the element is applied to the
    /// current state.
    /// </summary>
    public void ApplyState(GraphicElement element)
    {
        BeginCanvasState();
        CurrentState().Apply(element);
    }

    public void PopState()
    {
        EndCanvasState();
    }

    public override void SaveGraphicsState()
    {
        base.SaveStateCore();
        m_stackCanvas.Push(m_stackResource);
        // Stack.Clone makes a shallow copy in the same order. Clip layers active before the save
        // stay in effect, and clip layers pushed afterwards are dropped by the matching restore.
        m_stackResource = m_stackResource.Clone() as Stack;
    }

    private void BeginCanvasState()
    {
        m_stackCanvas.Push(m_stackResource);
        // Inside a group, outer clip layers are hidden, so CurrentGroup falls back to the group's
        // own container.
        m_stackResource = new Stack();
    }

    private void EndCanvasState()
    {
        // An empty canvas stack is tolerated, and the current resource stack is kept.
        if (m_stackCanvas.Count > 0)
        {
            m_stackResource = m_stackCanvas.Pop() as Stack;
        }
    }

    public override void RestoreGraphicsState()
    {
        base.RestoreStateCore();
        // The resource stack is restored only while a state remains after the base restore.
        if (CurrentState() != null)
        {
            EndCanvasState();
        }
    }

    internal void AddLayer(LayerContainer layer)
    {
        // The container keeps the current matrix, so its content is placed by that transform.
        layer.SetTransform((AffineTransform)CurrentState().GetMatrix().GetTransform());
        CurrentGroup.Add(layer);
    }

    internal void AddAnnotation(AnnotationElement annotation)
    {
        LayerContainer layer = new LayerContainer();
        layer.SetTransform((AffineTransform)CurrentState().GetMatrix().GetTransform());
        layer.Add(annotation);
        CurrentGroup.Add(layer);
    }

    internal void AddTextItem(TextItem textItem)
    {
        LayerContainer layer = new LayerContainer();
        layer.SetTransform((AffineTransform)CurrentState().GetMatrix().GetTransform());
        // The container also takes the paint of the current state's element, so the text uses the
        // current fill and stroke.
        layer.SetPaint((PaintElement)CurrentState().GetElement().GetPaint());
        layer.Add(textItem);
        CurrentGroup.Add(layer);
    }

    internal void ApplyPaint(PenData pen, PaintElement paint)
    {
        // The pen is attached without the width, dash or cap settings that ApplyStrokeStyle
        // applies.
        paint.SetPen(pen);
        CurrentGroup.Add(paint);
    }
    #endregion

    #region plus dispose framework
    public override void Dispose()
    {
        WriteDiagnostic("");
    }

    void IDisposable.Dispose()
    {
        Dispose();
    }
    #endregion

    /// <summary>
    /// The body is empty, so every diagnostic call in this class has no effect, though its
    /// arguments are still evaluated.
    /// </summary>
    private static void WriteDiagnostic(string message)
    {
    }
}

internal class LineWidthIncrease : ColorFilter
{
    /// <summary>
    /// Adds the parameter value to the HSL lightness and keeps the original alpha.
    /// </summary>
    public override ColorValue ApplyFilter(ColorValue color)
    {
        HslColor hsl = new HslColor(color);
        hsl.SetLightness(hsl.GetLightness() + GetParameter().GetValue());
        return new ColorValue(color.GetAlpha(), hsl.ToRgb());
    }

    protected override ColorFilter Clone()
    {
        return new LineWidthIncrease();
    }
}

internal class LineWidthSet : ColorFilter
{
    /// <summary>
    /// Replaces the HSL lightness with the parameter value and keeps alpha, hue and saturation.
    /// </summary>
    public override ColorValue ApplyFilter(ColorValue color)
    {
        HslColor hsl = new HslColor(color);
        hsl.SetLightness(GetParameter().GetValue());
        return new ColorValue(color.GetAlpha(), hsl.ToRgb());
    }

    protected override ColorFilter Clone()
    {
        return new LineWidthSet();
    }
}

internal class RedChannelSet : ColorFilter
{
    public override ColorValue ApplyFilter(ColorValue color)
    {
        // The parameter is a fraction of full red. For example, 0.2 gives 51. Alpha, green and
        // blue are unchanged.
        return new ColorValue(color.GetAlpha(), MathHelper.RoundToInt(255d * GetParameter().GetValue()), color.GetGreen(), color.GetBlue());
    }

    protected override ColorFilter Clone()
    {
        return new RedChannelSet();
    }
}
