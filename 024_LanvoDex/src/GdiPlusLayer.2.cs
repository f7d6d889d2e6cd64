/*
 * Turns render calls into a tree of entity groups for one page, and every path, clip, text and
 * bounds entity goes into the group that CurrentLayer returns. BeginLayer and BeginGroup push
 * groups onto m_RelationStack, while SetFillRule pushes clip containers onto
 * m_NewLayerRelationStack, which takes precedence. m_layerStack saves that clip stack on
 * SaveState, BeginLayer and BeginGroup, and the matching RestoreState, EndLayer and EndGroup
 * restore it, so each clip ends with its scope. While m_fillAndStroke is set, FillPath leaves its
 * path in m_pendingFill and the next StrokePath puts its pen on that same entity. Fill and stroke
 * alpha are capped by every ancestor state's alpha.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using LanvoDex.Actions;
using ViewEntities = LanvoDex.General.Render.ViewLayer.Entities;

internal class GdiPlusLayer : RenderLayer, IDisposable
{
    /// <summary>
    /// Gates DrawGlyphs, which renders glyph runs only while this is true.
    /// </summary>
    bool m_bStroking;
    /// <summary>
    /// When true, BuildTextContext builds a glyph path for each text entity.
    /// </summary>
    bool m_bFilling;
    /// <summary>
    /// Saved copies of m_NewLayerRelationStack, one pushed per SaveState, BeginLayer or BeginGroup,
    /// popped by PopLayerStack.
    /// </summary>
    Stack m_layerStack;
    /// <summary>
    /// Groups opened by BeginLayer and BeginGroup. CurrentLayer falls back to its top when no clip
    /// container is active.
    /// </summary>
    Stack m_RelationStack;
    /// <summary>
    /// Clip containers pushed by SetFillRule. While it holds any, its top is the target of new
    /// entities.
    /// </summary>
    Stack m_NewLayerRelationStack;
    PageDocument m_root;
    /// <summary>
    /// Path filled last while m_fillAndStroke was set, kept for the following StrokePath to attach
    /// its pen to.
    /// </summary>
    PathEntity m_pendingFill;

    public bool IsStroking
    {
        get
        {
            return m_bStroking;
        }
        set
        {
            m_bStroking = value;
        }
    }
    public bool IsFilling
    {
        get
        {
            return m_bFilling;
        }
        set
        {
            m_bFilling = value;
        }
    }

    /// <summary>
    /// Chains with the GDI+ layer matrix, then pushes a second empty group above the one the
    /// chained constructor made the page root.
    /// </summary>
    public GdiPlusLayer(IPageCanvas canvas) : this(canvas, MatrixFactory.ForLayerType(LanvoDex.General.Render.ViewLayer.LayerType.GDIPlus))
    {
        m_RelationStack.Push(new EntityGroup());
    }
    /// <summary>
    /// The canvas must be a PageDocument or the cast throws. The page context is sized to the
    /// layer, rooted at the first group and appended to the document's pages, and fill and stroke
    /// paint start as RGB 0,0,0.
    /// </summary>
    public GdiPlusLayer(IPageCanvas canvas, TransformMatrix matrix)
        : base(LanvoDex.General.Render.ViewLayer.LayerType.PS, canvas, matrix)
    {
        m_layerStack = new Stack();
        m_RelationStack = new Stack();
        m_NewLayerRelationStack = new Stack();
        m_root = (PageDocument)canvas;
        m_RelationStack.Push(new EntityGroup());

        RenderContext context = new RenderContext((float)GetWidth(), (float)GetHeight());
        context.SetRoot(CurrentLayer());
        m_root.GetPages().Add(context);
        CurrentState().SetFillPaint(new RgbColor((byte)0, (byte)0, (byte)0));
        CurrentState().SetStrokePaint(new RgbColor((byte)0, (byte)0, (byte)0));
    }

    /// <summary>
    /// Saving the clip stack and starting an empty one makes CurrentLayer return the new group, not
    /// an outer clip container.
    /// </summary>
    public override void BeginLayer(IRenderOperation operation)
    {
        m_RelationStack.Push(new EntityGroup());
        PushLayerStack();
    }
    /// <summary>
    /// The clip stack is restored before the group is popped, so CurrentLayer is the enclosing clip
    /// container or parent group and the finished layer nests there.
    /// </summary>
    public override void EndLayer(IRenderOperation operation)
    {
        PopLayerStack();
        EntityGroup container = m_RelationStack.Pop() as EntityGroup;
        CurrentLayer().AddEntity(container);
    }
    public override void BeginGroup(IRenderOperation operation)
    {
        m_RelationStack.Push(new EntityGroup());
        PushLayerStack();
    }
    /// <summary>
    /// Unlike EndLayer, the popped group is not added to any parent here. EndOperation runs before
    /// the clip stack is restored.
    /// </summary>
    public override void EndGroup(IRenderOperation operation)
    {
        m_RelationStack.Pop();
        CurrentState().EndOperation(operation);
        PopLayerStack();
    }

    /// <summary>
    /// GDI+ Matrix.Multiply defaults to MatrixOrder.Prepend, so the new matrix applies before the
    /// current one. Current translate (10,0) times a scale of 2 gives elements 2,0,0,2,10,0.
    /// </summary>
    public override void ApplyTransform(float x, float y, float z, float w, float l, float t)
    {
        TransformMatrix current = CurrentState().GetMatrix();
        Matrix matrix = new Matrix(current.M11(), current.M12(), current.M21(), current.M22(), current.OffsetX(), current.OffsetY());
        matrix.Multiply(new Matrix(x, y, z, w, l, t));
        float[] elements = matrix.Elements;
        CurrentState().GetMatrix().SetElements(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
    }

    public override IPageCanvas GetCanvas()
    {
        Trace(PdfNamedAction.DecryptString("", 17));
        return m_root;
    }

    public override bool CanRender()
    {
        return true;
    }

    /// <summary>
    /// A clip container from SetFillRule wins over the open group, so entities drawn after a clip
    /// nest inside it until its save scope ends.
    /// </summary>
    public EntityGroup CurrentLayer()
    {
        if (m_NewLayerRelationStack.Count > 0)
            return m_NewLayerRelationStack.Peek() as EntityGroup;
        return m_RelationStack.Peek() as EntityGroup;
    }

    public override void WriteTo(Stream stream, IWriteContext context)
    {
        Trace(PdfNamedAction.DecryptString("", 8));
    }

    /// <summary>
    /// Values outside the three known caps fall back to Square.
    /// </summary>
    internal static LineCap ToGdiLineCap(ViewEntities.LineCap style)
    {
        switch (style)
        {
            case ViewEntities.LineCap.ButtCap:
                return LineCap.Flat;
            case ViewEntities.LineCap.RoundCap:
                return LineCap.Round;
            case ViewEntities.LineCap.SquareCap:
                return LineCap.Square;
        }
        return LineCap.Square;
    }
    /// <summary>
    /// GDI+ DashCap has no square style, so SquareCap and unknown values map to Flat.
    /// </summary>
    internal static DashCap ToGdiDashCap(ViewEntities.LineCap style)
    {
        switch (style)
        {
            case ViewEntities.LineCap.ButtCap:
                return DashCap.Flat;
            case ViewEntities.LineCap.RoundCap:
                return DashCap.Round;
            case ViewEntities.LineCap.SquareCap:
                return DashCap.Flat;
        }
        return DashCap.Flat;
    }
    /// <summary>
    /// Values outside the three known joins fall back to Miter.
    /// </summary>
    internal static LineJoin ToGdiLineJoin(ViewEntities.LineJoin style)
    {
        switch (style)
        {
            case ViewEntities.LineJoin.MitterJoin:
                return LineJoin.Miter;
            case ViewEntities.LineJoin.RoundJoin:
                return LineJoin.Round;
            case ViewEntities.LineJoin.BevelJoin:
                return LineJoin.Bevel;
        }
        return LineJoin.Miter;
    }

    /// <summary>
    /// In fill-and-stroke mode the pen goes onto the path FillPath already added, which is sized to
    /// the device line width. The method then returns without adding an entity, and the width, dash
    /// and cap handling below is skipped.
    /// </summary>
    protected override void StrokePath(IStrokeContext stroke, IGraphicsContext graphics)
    {
        if (m_fillAndStroke && m_pendingFill != null)
        {
            m_pendingFill.SetPen(stroke.GetPen() as IPen);
            if (m_pendingFill.GetStroke() != null)
            {
                m_pendingFill.GetStroke().SetThickness((float)base.ToDeviceUnits((double)CurrentState().GetLineWidth()));
            }
            m_pendingFill = null;
            return;
        }

        // A width of zero becomes one device unit so the line is still drawn.
        stroke.SetWidth((float)base.ToDeviceUnits((double)CurrentState().GetLineWidth()));
        if (stroke.GetWidth() == 0f)
        {
            stroke.SetWidth(1f);
        }

        IPen pen = stroke.GetPen() as IPen;
        LineCap line_cap_style = ToGdiLineCap(CurrentState().GetLineCap());

        // Dashing is applied only when the pattern has at least two entries and the second exceeds
        // 0.01 in magnitude. Otherwise the pen keeps its current dash settings.
        if (CurrentState().GetDashPattern() != null)
        {
            int dashpattern_length = CurrentState().GetDashPattern().Length;
            if (dashpattern_length > 1 && Math.Abs(CurrentState().GetDashPattern()[1]) > 0.01f)
            {
                pen.SetDashOffset(1f);
                // Scaling works on a copy, so the state's own pattern is left unchanged.
                float[] dashpattern = new float[dashpattern_length];
                Array.Copy(CurrentState().GetDashPattern(), 0, dashpattern, 0, dashpattern_length);
                for (int i = 0; i < dashpattern.Length; i++)
                {
                    // GDI+ dash lengths are multiples of the pen width, so each device length is
                    // divided by the width. A 6-unit dash at width 2 becomes 3.
                    dashpattern[i] = (float)base.ToDeviceUnits((double)dashpattern[i]) / stroke.GetWidth();
                }

                // With round or square caps the dash gains one pen width and the gap loses one,
                // keeping the period. A pattern of 3,3 becomes 4,2.
                if (line_cap_style != LineCap.Flat)
                {
                    dashpattern[0] = dashpattern[0] + 1f;
                    if (dashpattern.Length > 1)
                    {
                        dashpattern[1] = dashpattern[1] - 1f;
                    }
                }
                // Any entry below one pen width, including a gap pushed down by the cap step, is
                // raised to exactly 1.
                for (int i = 0; i < dashpattern.Length; i++)
                {
                    if (dashpattern[i] < 1.0f)
                    {
                        dashpattern[i] = 1.0f;
                    }
                }
                pen.SetDashPattern(dashpattern);
                pen.SetDashCap(ToGdiDashCap(CurrentState().GetLineCap()));
            }
        }

        // Caps, join and miter limit are set on every stroke that reaches here, dashed or solid.
        pen.SetStartCap(line_cap_style);
        pen.SetLineJoin(ToGdiLineJoin(CurrentState().GetLineJoin()));
        pen.SetMiterLimit(CurrentState().GetMiterLimit());
        pen.SetEndCap(line_cap_style);

        // The entity must be a PathEntity. Otherwise the cast yields null and SetPen throws.
        PathEntity path = graphics.GetEntity() as PathEntity;
        path.SetPen(stroke.GetPen() as IPen);

        // After ancestor capping, an opacity below 1 goes to a brush that has SetOpacity, or else
        // replaces a solid brush's alpha byte. 0.5 gives (int)127.5 = 127.
        float opacity = CurrentState().GetStrokeAlpha();
        LimitStrokeAlpha(ref opacity);
        if (opacity != 1f)
        {
            IStrokeWidth translucent = path.GetStroke().GetBrush() as IStrokeWidth;
            if (translucent != null)
            {
                translucent.SetOpacity(opacity);
            }
            else
            {
                SolidFill solidbrush = path.GetStroke().GetBrush() as SolidFill;
                if (solidbrush != null)
                {
                    ColorValue color = solidbrush.GetColor();
                    solidbrush.SetColor(ColorValue.FromArgb((int)(opacity * 255f),
                        color.GetRed(),
                        color.GetGreen(),
                        color.GetBlue()));
                }
            }
        }
        CurrentLayer().AddEntity(path);
    }

    /// <summary>
    /// The clip stack continues as a shallow clone, so clips active now stay in force and clips
    /// added inside this scope are dropped by RestoreState.
    /// </summary>
    public override void SaveState()
    {
        base.PushState();
        m_layerStack.Push(m_NewLayerRelationStack);
        m_NewLayerRelationStack = m_NewLayerRelationStack.Clone() as Stack;
    }

    private void PushLayerStack()
    {
        m_layerStack.Push(m_NewLayerRelationStack);
        m_NewLayerRelationStack = new Stack();
    }

    /// <summary>
    /// Without a saved stack the current clip stack is kept, so an unmatched restore leaves it
    /// alone.
    /// </summary>
    private void PopLayerStack()
    {
        if (m_layerStack.Count > 0)
        {
            m_NewLayerRelationStack = m_layerStack.Pop() as Stack;
        }
    }

    /// <summary>
    /// The clip stack is restored only when a state remains after the pop.
    /// </summary>
    public override void RestoreState()
    {
        base.PopState();
        if (CurrentState() != null)
        {
            PopLayerStack();
        }
    }

    /// <summary>
    /// A fill brush with SetOpacity always receives the capped opacity, even 1. A solid brush
    /// changes only when the opacity differs from 1. The path is added here, so the pending stroke
    /// alters this same entity.
    /// </summary>
    protected override void FillPath(IFillContext fill, IGraphicsContext graphics)
    {
        float opacity = CurrentState().GetFillAlpha();
        LimitFillAlpha(ref opacity);
        PathEntity path = graphics.GetEntity() as PathEntity;
        path.SetFill(fill.GetStyle() as IPathStyle);

        IStrokeWidth translucent = path.GetFill() as IStrokeWidth;
        if (translucent != null)
        {
            translucent.SetOpacity(opacity);
        }
        else
        {
            SolidFill solidbrush = path.GetFill() as SolidFill;
            if (solidbrush != null && opacity != 1f)
            {
                ColorValue color = solidbrush.GetColor();
                solidbrush.SetColor(ColorValue.FromArgb((int)(opacity * 255f),
                    color.GetRed(),
                    color.GetGreen(),
                    color.GetBlue()));
            }
        }

        if (m_fillAndStroke)
        {
            m_pendingFill = path;
        }
        CurrentLayer().AddEntity(path);
    }

    /// <summary>
    /// Walks up from the current state's node and takes the minimum with each ancestor's fill
    /// alpha, leaving the current node's own value unread. 0.8 with parent 0.5 and grandparent 1
    /// gives 0.5.
    /// </summary>
    private void LimitFillAlpha(ref float opacity)
    {
        PdfObjectRef state = (PdfObjectRef)((StateChain)CurrentState()).GetCurrent();
        while (state.HasParent())
        {
            state = (PdfObjectRef)state.GetParent();
            opacity = Math.Min(opacity, ((PdfNumericValue)state).GetFillAlpha());
        }
    }

    /// <summary>
    /// Same ancestor walk as LimitFillAlpha, reading stroke alpha instead.
    /// </summary>
    private void LimitStrokeAlpha(ref float opacity)
    {
        PdfObjectRef state = (PdfObjectRef)((StateChain)CurrentState()).GetCurrent();
        while (state.HasParent())
        {
            state = (PdfObjectRef)state.GetParent();
            opacity = Math.Min(opacity, ((PdfNumericValue)state).GetStrokeAlpha());
        }
    }

    /// <summary>
    /// The content fetched here is discarded, and BuildTextContext reads it again.
    /// </summary>
    protected override void PrepareContext(TextSegment segment, out IGraphicsContext graphics)
    {
        IContentSource source = segment as IContentSource;
        source.GetContent();
        BuildTextContext(segment, out graphics);
    }

    public override void WriteCoordinatePair(float x, float y)
    {
        Trace(string.Format(PdfNamedAction.DecryptString("", 16), x, y));
    }

    /// <summary>
    /// The box sits at the origin with the provider's size and its box's content. It is wrapped in
    /// a new group clipped to the current matrix's model.
    /// </summary>
    public override void DrawBounds(IBoundsProvider provider)
    {
        BoundingBox box = new BoundingBox(new PointF(0f, 0f), new SizeF((float)provider.GetWidth(), (float)provider.GetHeight()), ((BoundingBox)provider.GetBox()).GetContent());
        EntityGroup container = new EntityGroup();
        container.SetClip((ColorModel)CurrentState().GetMatrix().GetModel());
        container.AddEntity(box);
        CurrentLayer().AddEntity(container);
    }

    /// <summary>
    /// Nothing renders unless stroking is on. The run gets the ancestor-capped fill alpha, the
    /// current group cast to ITextFont, and the page height.
    /// </summary>
    public override void DrawGlyphs(GlyphRun run)
    {
        if (!m_bStroking)
        {
            return;
        }
        float opacity = CurrentState().GetFillAlpha();
        LimitFillAlpha(ref opacity);
        run.Render((ITextFont)CurrentLayer(), opacity, GetHeight());
    }

    /// <summary>
    /// A null context is a no-op. The clip container is added to the current group and then pushed,
    /// so later entities nest inside it until the clip stack is restored.
    /// </summary>
    protected override void SetFillRule(IGraphicsContext graphics, ViewEntities.FillMode fillMode)
    {
        if (graphics == null)
        {
            return;
        }

        EntityGroup container = new EntityGroup();
        CurrentLayer().AddEntity(container);
        m_NewLayerRelationStack.Push(container);

        // Cloning keeps the caller's context untransformed. The current matrix applies first, then
        // the flip y' = height − y, so y 100 on a height of 792 becomes 692.
        graphics = graphics.Clone();
        graphics.Transform(CurrentState().GetMatrix());
        graphics.Transform(MatrixFactory.Create(1f, 0f, 0f, -1f, 0f, (float)GetHeight(), GetResolution()));
        PathEntity path = graphics.GetEntity() as PathEntity;
        container.SetClip(path.GetGeometry());

        // An unknown mode throws only after the container has already been added and pushed.
        switch (fillMode)
        {
            case ViewEntities.FillMode.Alternate:
                container.GetClip().SetFillMode(FillMode.Alternate); break;
            case ViewEntities.FillMode.Winding:
                container.GetClip().SetFillMode(FillMode.Winding); break;
            default:
                throw new ArgumentOutOfRangeException("fillMode");
        }
    }

    /// <summary>
    /// graphics is always null on return. Content that is not a TextEntity adds nothing.
    /// </summary>
    private void BuildTextContext(TextSegment segment, out IGraphicsContext graphics)
    {
        graphics = null;
        IContentSource source = segment as IContentSource;
        TextEntity text = source.GetContent() as TextEntity;
        if (text == null)
        {
            return;
        }

        if (m_bFilling)
        {
            GlyphPath.PathBuilder builder = new GlyphPath.PathBuilder();
            double advance = 0d;
            GlyphMetrics previous = null;
            // Each glyph is emitted on the next pass with its width plus char spacing, and word
            // spacing too when its code is 32. A zero-width glyph leaves advance at 0 and is not
            // emitted. A(10, cs 1), space(5, ws 3, cs 1), B(10) gives 11, 9, 11.
            foreach (GlyphMetrics glyph in segment.GetTextState().GetGlyphs())
            {
                if (advance > 0d)
                {
                    if (previous.GetCharCode() == 32)
                    {
                        advance += previous.GetWordSpacing() + previous.GetCharSpacing();
                    }
                    else
                    {
                        advance += previous.GetCharSpacing();
                    }
                    builder.AddGlyph((GlyphPath.PathCommand)null, (float)advance, (float)previous.GetBounds().X, -(float)previous.GetBounds().Y);
                    advance = 0d;
                }
                advance += glyph.GetBounds().Width;
                previous = glyph;
            }

            // The last glyph gets only word spacing if it is a space, not the char spacing the
            // loop adds.
            if (previous != null)
            {
                if (previous.GetCharCode() == 32)
                {
                    advance += previous.GetWordSpacing();
                }
                else
                {
                    advance += previous.GetCharSpacing();
                }
                builder.AddGlyph((GlyphPath.PathCommand)null, (float)advance, (float)previous.GetBounds().X, -(float)previous.GetBounds().Y);
            }
            text.SetGlyphPath(builder.Build());
        }

        // The text is added whether or not a glyph path was built.
        CurrentLayer().AddEntity(text);
    }

    public override void Dispose()
    {
        Trace(PdfNamedAction.DecryptString("", 5));
    }

    /// <summary>
    /// The cast still dispatches virtually, so this runs the public Dispose override.
    /// </summary>
    void IDisposable.Dispose()
    {
        ((RenderLayer)this).Dispose();
    }

    private static void Trace(string message)
    {
    }
}
