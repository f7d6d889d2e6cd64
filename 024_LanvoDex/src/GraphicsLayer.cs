/*
 * Builds page content as a tree of render elements instead of drawing to a device: the constructor
 * adds a page whose content is a root group, and every path, image or text command is appended to
 * CurrentState, the innermost open group. Two kinds of nesting feed that lookup: stateStack holds
 * one group per open layer or group, and clipStack holds the clip groups opened inside the current
 * scope. Begin/End calls and SaveState/RestoreState must be paired, because each Begin or Save
 * parks the current clip stack in clipStackHistory and the matching End or Restore brings it back.
 * FillPath and StrokePath can share one path element when isFillStroke is set, with fill called
 * first.
 */
using System;
using System.Collections;
using System.Drawing.Drawing2D;
using System.IO;
using PdfFillMode = LanvoDex.General.Render.ViewLayer.Entities.FillMode;
using PdfLineCap = LanvoDex.General.Render.ViewLayer.Entities.LineCap;
using PdfLineJoin = LanvoDex.General.Render.ViewLayer.Entities.LineJoin;

/// <summary>
/// Renderer that collects the drawn page content as a tree of elements.
/// </summary>
internal class GraphicsLayer : RendererBase, IDisposable
{
    #region Constructors

    /// <summary>
    /// Uses the default GDI+ transformation as the initial matrix, then adds a further empty group
    /// above the one the chained constructor pushed.
    /// </summary>
    public GraphicsLayer(Graph A_0)
        : this(A_0, MatrixFactory.CreateDefault(LanvoDex.General.Render.ViewLayer.LayerType.GDIPlus))
    {
        stateStack.Push(new GroupElement());
    }

    /// <summary>
    /// Default constructor.
    /// </summary>
    /// <param name="A_0">graph</param>
    /// <param name="A_1">initial transformation</param>
    public GraphicsLayer(Graph A_0, TransformMatrix A_1)
        : base(LanvoDex.General.Render.ViewLayer.LayerType.PS, A_0, A_1)
    {
        // The three stacks must exist before CurrentState is read below, since the fields start
        // out null.
        clipStackHistory = new Stack();
        stateStack = new Stack();
        clipStack = new Stack();
        // The graph must be a PageContainer, or this cast throws.
        pageContainer = (PageContainer)A_0;
        stateStack.Push(new GroupElement());

        // CurrentState is the root group here because clipStack is still empty, so everything
        // later added to that group ends up on this page.
        PageElement page = new PageElement((float)Width, (float)Height);
        page.SetContent((RenderElement)CurrentState);
        pageContainer.Elements.Add(page);
        // Starts fill and stroke at opaque black until a command sets other colours.
        State.SetFillColor(new RgbColor(0, 0, 0));
        State.SetStrokeColor(new RgbColor(0, 0, 0));
    }
    #endregion

    #region Properties

    public bool Visible
    {
        get { return visible; }
        set { visible = value; }
    }

    public bool Stroked
    {
        get { return stroked; }
        set { stroked = value; }
    }

    /// <summary>
    /// Returns the page container that received the page element in the constructor.
    /// </summary>
    public override Graph Container
    {
        get
        {
            Write("");
            return pageContainer;
        }
    }

    public override bool IsContainer
    {
        get { return true; }
    }

    /// <summary>
    /// The group that receives new elements: the top clip group if any, else the top state group.
    /// </summary>
    public GroupElement CurrentState
    {
        // Clip groups nest inside the current state group, so a pending clip takes precedence:
        // with one clip open, new elements land inside the clip group rather than beside it.
        get
        {
            if (clipStack.Count > 0)
            {
                return clipStack.Peek() as GroupElement;
            }
            return stateStack.Peek() as GroupElement;
        }
    }
    #endregion

    #region public methods

    public override void BeginLayer(GroupInfo A_0)
    {
        // A fresh clip stack gives the layer its own clip scope, so clips set inside it never leak
        // into the enclosing scope.
        stateStack.Push(new GroupElement());
        PushClipStack();
    }

    public override void EndLayer(GroupInfo A_0)
    {
        // The clip stack is restored before the group is attached, so CurrentState resolves to the
        // parent's clip group or state group, and the finished layer is nested there.
        PopClipStack();
        GroupElement group = stateStack.Pop() as GroupElement;
        CurrentState.Add((RenderElement)group);
    }

    public override void BeginGroup(GroupInfo A_0)
    {
        stateStack.Push(new GroupElement());
        PushClipStack();
    }

    public override void EndGroup(GroupInfo A_0)
    {
        // Unlike EndLayer, the popped group is not added to its parent here; the group info is
        // applied to the graphics state instead.
        stateStack.Pop();
        State.ApplyGroup(A_0);
        PopClipStack();
    }

    /// <summary>
    /// Concatenates the current CTM.
    /// </summary>
    public override void ConcatTransform(
        float A_0, float A_1,
        float A_2, float A_3,
        float A_4, float A_5)
    {
        // System.Drawing's Matrix.Multiply prepends by default, so the result is the new matrix
        // times the current CTM, and the incoming transform is applied before the existing one.
        TransformMatrix current = State.Matrix;
        Matrix matrix = new Matrix(current.A, current.B, current.C, current.D, current.E, current.F);
        matrix.Multiply(new Matrix(A_0, A_1, A_2, A_3, A_4, A_5));
        float[] f = matrix.Elements;
        // Writes the product back into the existing state matrix object rather than replacing it.
        State.Matrix.SetElements(f[0], f[1], f[2], f[3], f[4], f[5]);
    }

    public override void Serialize(Stream A_0, SerializeOptions A_1)
    {
        Write("");
    }

    public override void SaveState()
    {
        // Alongside the base state push, the current clip stack is saved and replaced by a shallow
        // copy, so clips pushed after the save go only onto the copy and vanish on restore.
        base.PushState();
        clipStackHistory.Push(clipStack);
        clipStack = clipStack.Clone() as Stack;
    }

    public override void RestoreState()
    {
        base.PopState();
        // The clip stack is brought back only when a state remains after the pop.
        if (State != null)
        {
            PopClipStack();
        }
    }

    public override void WriteOffset(float A_0, float A_1)
    {
        // Formats the offset as a PostScript translate operator and passes it to Write.
        Write(string.Format("{0} {1} translate", A_0, A_1));
    }

    public override void DrawElement(ImageCommand A_0)
    {
        // The image is laid out at the origin with the command's size, and its placement on the
        // page comes entirely from the wrapping group's transform.
        ImageElement image = new ImageElement(new System.Drawing.PointF(0f, 0f),
            new System.Drawing.SizeF((float)A_0.Width, (float)A_0.Height),
            ((ImageElement)A_0.Content).Image);

        GroupElement group = new GroupElement();
        // Freezes the current CTM into the group so later matrix changes do not move the image.
        group.SetTransform((AffineTransform)State.Matrix.ToTransform());
        group.Add((RenderElement)image);

        CurrentState.Add((RenderElement)group);
    }

    public override void Render(PaintCommand A_0)
    {
        // The visible field defaults to false, so nothing is drawn through this method until
        // Visible is set.
        if (!visible)
        {
            return;
        }
        float alpha = State.FillAlpha;
        MinFillAlpha(ref alpha);
        A_0.Draw((ContainerElement)CurrentState, alpha, Height);
    }

    /// <summary>
    /// Dispose this class.
    /// </summary>
    public override void Dispose()
    {
        Write("NP");
    }

    #endregion

    #region implementation of IDispose
    void IDisposable.Dispose()
    {
        this.Dispose();
    }
    #endregion

    #region Protected Methods
    /// <summary>
    /// Translate line cap.
    /// </summary>
    /// <param name="A_0">pdf line cap</param>
    /// <returns>gdi line cap</returns>
    internal static LineCap ToGdiLineCap(PdfLineCap A_0)
    {
        // Values outside the three PDF caps fall back to a square cap.
        switch (A_0)
        {
            case PdfLineCap.ButtCap:
                return LineCap.Flat;
            case PdfLineCap.RoundCap:
                return LineCap.Round;
            case PdfLineCap.SquareCap:
                return LineCap.Square;
            default:
                return LineCap.Square;
        }
    }

    /// <summary>
    /// Translate line cap into a dash cap.
    /// </summary>
    /// <param name="A_0">pdf line cap</param>
    /// <returns>gdi dash cap</returns>
    internal static DashCap ToGdiDashCap(PdfLineCap A_0)
    {
        // GDI+ DashCap offers only Flat, Round and Triangle, so square caps and unknown values use
        // Flat dash ends.
        switch (A_0)
        {
            case PdfLineCap.ButtCap:
                return DashCap.Flat;
            case PdfLineCap.RoundCap:
                return DashCap.Round;
            case PdfLineCap.SquareCap:
                return DashCap.Flat;
            default:
                return DashCap.Flat;
        }
    }

    /// <summary>
    /// Translate line join
    /// </summary>
    /// <param name="A_0">lineJoin</param>
    /// <returns>line join</returns>
    internal static LineJoin ToGdiLineJoin(PdfLineJoin A_0)
    {
        // Any unrecognised join falls back to a miter join.
        switch (A_0)
        {
            case PdfLineJoin.MitterJoin:
                return LineJoin.Miter;
            case PdfLineJoin.RoundJoin:
                return LineJoin.Round;
            case PdfLineJoin.BevelJoin:
                return LineJoin.Bevel;
            default:
                return LineJoin.Miter;
        }
    }

    /// <summary>
    /// Stroke a path with the pen of the current graphics state.
    /// </summary>
    /// <param name="A_0">stroke command</param>
    /// <param name="A_1">render state holding the path</param>
    protected override void StrokePath(StrokeCommand A_0, RenderState A_1)
    {
        // In a fill-and-stroke sequence FillPath has already added the path element, so the pen is
        // attached to that same element and currentPath cleared, yielding one element with both
        // brush and pen instead of two.
        if (isFillStroke && currentPath != null)
        {
            currentPath.Pen = A_0.Content as Pen;
            if (currentPath.Pen != null)
            {
                currentPath.Pen.SetWidth((float)ScaleLength(State.LineWidth));
            }
            currentPath = null;
            return;
        }

        // A width that scales to zero is drawn as a one-unit line, which also keeps the division
        // by LineWidth below away from zero.
        A_0.LineWidth = (float)ScaleLength(State.LineWidth);
        if (A_0.LineWidth == 0f)
        {
            A_0.LineWidth = 1f;
        }

        Pen ctr = A_0.Content as Pen;
        LineCap lineCap = ToGdiLineCap(State.LineCap);

        if (State.DashArray != null)
        {
            int arrayLen = State.DashArray.Length;
            // Dashing applies only with at least two entries and a gap larger than 0.01, so a
            // one-entry array or a near-zero gap gives a solid line.
            if (arrayLen > 1 && Math.Abs(State.DashArray[1]) > 0.01f)
            {
                ctr.SetDashOffset(1f);
                float[] dashArray = new float[arrayLen];
                Array.Copy(State.DashArray, 0, dashArray, 0, arrayLen);

                for (int i = 0; i < dashArray.Length; i++)
                {
                    // GDI+ measures dash lengths in multiples of the pen width, hence the
                    // division: dash [6, 3] scaling to 6 and 3 with width 2 becomes [3, 1.5].
                    dashArray[i] = (float)ScaleLength(dashArray[i]) / A_0.LineWidth;
                }

                // Round and square caps extend each dash past its ends, so one unit moves from the
                // first gap to the first dash: [3, 1.5] becomes [4, 0.5].
                if (lineCap != LineCap.Flat)
                {
                    dashArray[0] = dashArray[0] + 1f;
                    if (dashArray.Length > 1)
                    {
                        dashArray[1] = dashArray[1] - 1f;
                    }
                }

                for (int i = 0; i < dashArray.Length; i++)
                {
                    // Every entry is raised to at least one pen width, so [4, 0.5] ends as [4, 1].
                    if (dashArray[i] < 1f)
                    {
                        dashArray[i] = 1f;
                    }
                }

                ctr.SetDashPattern(dashArray);
                ctr.SetDashCap(ToGdiDashCap(State.LineCap));
            }
        }

        ctr.SetStartCap(lineCap);
        ctr.SetLineJoin(ToGdiLineJoin(State.LineJoin));
        ctr.SetMiterLimit(State.MiterLimit);
        ctr.SetEndCap(lineCap);

        PathElement path = A_1.Content as PathElement;
        path.Pen = A_0.Content as Pen;

        // The effective stroke alpha is the smallest of this state's and all enclosing states'
        // values.
        float alphaValue = State.StrokeAlpha;
        MinStrokeAlpha(ref alphaValue);

        if (alphaValue != 1f)
        {
            // Pattern paints take the alpha as an opacity, while solid paints get it written into
            // the colour's alpha channel.
            PatternPaint pattern = path.Pen.Paint as PatternPaint;
            if (pattern != null)
            {
                pattern.SetOpacity(alphaValue);
            }
            else
            {
                SolidPaint alpha = path.Pen.Paint as SolidPaint;
                if (alpha != null)
                {
                    Color strokeColor = alpha.Color;
                    // The byte value truncates: alpha 0.5 gives (int)127.5 = 127.
                    alpha.Color = Color.FromArgb((int)(alphaValue * 255f), strokeColor.R, strokeColor.G, strokeColor.B);
                }
            }
        }

        CurrentState.Add((RenderElement)path);
    }

    /// <summary>
    /// Fill a path with the brush of the fill command.
    /// </summary>
    /// <param name="A_0">fill command</param>
    /// <param name="A_1">render state holding the path</param>
    protected override void FillPath(FillCommand A_0, RenderState A_1)
    {
        // As for strokes, the fill alpha is capped by every enclosing state's fill alpha.
        float alphaValue = State.FillAlpha;
        MinFillAlpha(ref alphaValue);

        PathElement path = A_1.Content as PathElement;
        path.Brush = A_0.Content as Paint;

        PatternPaint pattern = path.Brush as PatternPaint;
        if (pattern != null)
        {
            // Pattern opacity is set even when the alpha is 1, whereas a solid colour is only
            // rewritten when the alpha differs from 1.
            pattern.SetOpacity(alphaValue);
        }
        else
        {
            SolidPaint alpha = path.Brush as SolidPaint;
            if (alpha != null && alphaValue != 1f)
            {
                Color fillColor = alpha.Color;
                alpha.Color = Color.FromArgb((int)(alphaValue * 255f), fillColor.R, fillColor.G, fillColor.B);
            }
        }

        // Remembers the path so the StrokePath call that follows attaches its pen to this element
        // instead of adding a second one.
        if (isFillStroke)
        {
            currentPath = path;
        }
        CurrentState.Add((RenderElement)path);
    }

    ///<summary>
    /// Draw formatted text.
    /// </summary>
    /// <param name="A_0">text</param>
    /// <param name="A_1">render state</param>
    protected override void Prepare(RenderCommand A_0, out RenderState A_1)
    {
        TextCommand text = A_0 as TextCommand;
        text.GetContent();

        // AddText sets the out state to null, so callers receive no render state for text.
        AddText(A_0, out A_1);
    }

    /// <summary>
    /// Pushes a clip group built from the given path.
    /// </summary>
    /// <param name="A_0">render state holding the clip path</param>
    /// <param name="A_1">fillMode for path</param>
    protected override void SetFillMode(RenderState A_0, PdfFillMode A_1)
    {
        // A null state adds no clip at all.
        if (A_0 == null)
        {
            return;
        }

        // The clip group is added where elements currently go and then made the innermost target,
        // so later elements are drawn inside it and clipped by it.
        GroupElement group = new GroupElement();
        CurrentState.Add((RenderElement)group);
        clipStack.Push(group);

        // The transforms are applied to the clone, not to the state object passed in.
        A_0 = A_0.Clone();
        A_0.Transform(State.Matrix);
        // This matrix maps y to Height - y: on a page of height 792, y = 100 becomes 692,
        // converting bottom-up page coordinates to top-down device coordinates.
        A_0.Transform(MatrixFactory.Create(1f, 0f, 0f, -1f, 0f, (float)Height, LayerKind));

        PathElement path = A_0.Content as PathElement;
        group.SetClip(path.Geometry);

        switch (A_1)
        {
            case PdfFillMode.Alternate:
                {
                    group.Clip.SetFillMode(FillMode.Alternate);
                    return;
                }
            case PdfFillMode.Winding:
                {
                    group.Clip.SetFillMode(FillMode.Winding);
                    return;
                }
            default:
                {
                    // The clip group has already been added and pushed when this exception is
                    // thrown.
                    throw new ArgumentOutOfRangeException("pdfFillMode");
                }
        }
    }
    #endregion

    #region Private Methods

    private void PushClipStack()
    {
        // Parks the current clip stack so the matching PopClipStack can return to it.
        clipStackHistory.Push(clipStack);
        clipStack = new Stack();
    }

    private void PopClipStack()
    {
        // With no saved stack the current clip stack is kept unchanged.
        if (clipStackHistory.Count > 0)
        {
            clipStack = clipStackHistory.Pop() as Stack;
        }
    }

    /// <summary>
    /// Limits the fill alpha by those of the enclosing states.
    /// </summary>
    private void MinFillAlpha(ref float A_0)
    {
        // Walks back through each previous state link and keeps the minimum: own alpha 1, parent
        // 0.5 and grandparent 0.8 give 0.5.
        StateLink link = (StateLink)(object)((StateNode)(object)State).Link;
        while (link.HasPrevious())
        {
            link = (StateLink)(object)link.Previous;
            A_0 = Math.Min(A_0, ((GraphicsState)(object)link).FillAlpha);
        }
    }

    /// <summary>
    /// Limits the stroke alpha by those of the enclosing states.
    /// </summary>
    private void MinStrokeAlpha(ref float A_0)
    {
        StateLink link = (StateLink)(object)((StateNode)(object)State).Link;
        while (link.HasPrevious())
        {
            link = (StateLink)(object)link.Previous;
            A_0 = Math.Min(A_0, ((GraphicsState)(object)link).StrokeAlpha);
        }
    }

    private void AddText(RenderCommand A_0, out RenderState A_1)
    {
        A_1 = null;
        TextCommand text = A_0 as TextCommand;
        TextElement element = text.GetContent() as TextElement;
        // A command without a text element adds nothing.
        if (element == null)
        {
            return;
        }

        // Stroked text gets explicit glyph positions so outlined glyphs keep the spacing of the
        // text run.
        if (stroked)
        {
            GlyphLayout.Builder picker = new GlyphLayout.Builder();
            double offset = 0d;
            GlyphInfo glyph = null;

            foreach (GlyphInfo current in A_0.TextRun.Glyphs)
            {
                // Each glyph's entry is emitted only once the next glyph arrives, using its
                // advance plus spacing; a glyph with zero advance leaves offset at zero and gets
                // no entry of its own.
                if (offset > 0d)
                {
                    // Code 32 (space) receives word spacing plus character spacing; other glyphs
                    // only character spacing. Advances 5 and 3 with character spacing 1 give
                    // entries 6 and then 4.
                    if (glyph.Code == 32)
                    {
                        offset += glyph.WordSpacing + glyph.CharSpacing;
                    }
                    else
                    {
                        offset += glyph.CharSpacing;
                    }
                    // Each entry uses the previous glyph's offsets, with y negated to match the
                    // flipped page coordinates.
                    picker.Add((GlyphLayout.Entry)null, (float)offset, (float)glyph.Metrics.OffsetX,
                        -(float)glyph.Metrics.OffsetY);
                    offset = 0d;
                }
                offset += current.Metrics.Advance;
                glyph = current;
            }

            if (glyph != null)
            {
                // The last glyph is flushed here, a trailing space adding only word spacing,
                // without character spacing.
                if (glyph.Code == 32)
                {
                    offset += glyph.WordSpacing;
                }
                else
                {
                    offset += glyph.CharSpacing;
                }
                picker.Add((GlyphLayout.Entry)null, (float)offset, (float)glyph.Metrics.OffsetX,
                    -(float)glyph.Metrics.OffsetY);
                offset = 0d;
            }

            element.SetGlyphPositions(picker.Build());
        }

        CurrentState.Add((RenderElement)element);
    }

    private static void Write(string A_0)
    {
    }
    #endregion

    #region Private Fields
    /// <summary>
    /// One saved clip stack per open layer, group or saved state, restored in reverse order.
    /// </summary>
    private Stack clipStackHistory = null;

    /// <summary>
    /// Holds the open groups; the bottom group is the page's root content.
    /// </summary>
    private Stack stateStack = null;

    /// <summary>
    /// When set, AddText computes glyph positions for the text element.
    /// </summary>
    private bool stroked;

    /// <summary>
    /// Gates Render only; paths, images and text added by other methods ignore it.
    /// </summary>
    private bool visible;

    /// <summary>
    /// Clip groups opened in the current scope, innermost on top.
    /// </summary>
    private Stack clipStack = null;

    private PageContainer pageContainer;

    /// <summary>
    /// The last filled path while a fill-and-stroke sequence is waiting for its stroke.
    /// </summary>
    private PathElement currentPath;
    #endregion
}
