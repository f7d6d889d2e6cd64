/*
 * Turns drawing calls (fill, stroke, clip, text, image, shading) into a tree of element objects
 * hung under a page that the constructor adds to the target's page collection. Finished groups
 * live on groupStack, and clip groups opened by SetClip live on clipStack. Each new element is
 * appended to CurrentGroup, which is the top clip group when one exists, else the top group.
 * SaveState/RestoreState and the group and soft-mask Begin/End pairs each save the clip stack on
 * savedClipStacks and later restore it, so calls must be properly nested. OpacityColorFilter is a
 * small color filter built from the base filter's opacity.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.General.Render.ViewLayer;
using LanvoDex.General.Render.ViewLayer.Entities;

internal class PsPageLayer : RenderLayer, IDisposable
{
    private bool combineFillAndStroke;
    private Stack savedClipStacks;
    private Stack groupStack;
    private bool positionGlyphs;
    private bool drawShadings;
    private Stack clipStack;
    private PageCollectionTarget pageTarget;
    private ShapeElement pendingFill;

    public bool DrawShadings
    {
        get { return drawShadings; }
        set { drawShadings = value; }
    }

    public bool PositionGlyphs
    {
        get { return positionGlyphs; }
        set { positionGlyphs = value; }
    }

    /// <summary>
    /// After the chained constructor has run, pushes one more empty group on top of groupStack, so
    /// that group becomes CurrentGroup while no clip is active.
    /// </summary>
    public PsPageLayer(RenderTarget target)
        : this(target, LayerMatrixFactory.CreateIdentity(LayerType.GDIPlus))
    {
        groupStack.Push(new GroupElement());
    }

    /// <summary>
    /// Throws InvalidCastException unless the target is a PageCollectionTarget. The root group is
    /// pushed before the page is built, so the page's content is that root group, since clipStack
    /// is still empty at that point. Stroke and fill then start out black.
    /// </summary>
    public PsPageLayer(RenderTarget target, LayerMatrix matrix)
        : base(LayerType.PS, target, matrix)
    {
        savedClipStacks = new Stack();
        groupStack = new Stack();
        clipStack = new Stack();
        pageTarget = (PageCollectionTarget)target;
        groupStack.Push(new GroupElement());
        PageElement page = new PageElement((float)PageWidth(), (float)PageHeight());
        page.SetContent(CurrentGroup);
        pageTarget.Pages().Add(page);
        CurrentState().SetStrokeColor(new RgbColor(0, 0, 0));
        CurrentState().SetFillColor(new RgbColor(0, 0, 0));
    }

    public override void BeginGroup(GroupParameters parameters)
    {
        // Starts an empty clip scope, so clips set earlier do not hold the new group's children;
        // those children go straight into the new group.
        groupStack.Push(new GroupElement());
        BeginClipScope();
    }

    public override void EndGroup(GroupParameters parameters)
    {
        // The clip scope is restored before the pop, so that after the pop CurrentGroup resolves
        // to the parent level's clip group or group, which receives the finished group.
        EndClipScope();
        GroupElement group = groupStack.Pop() as GroupElement;
        CurrentGroup.AddChild(group);
    }

    public override void BeginSoftMask(GroupParameters parameters)
    {
        groupStack.Push(new GroupElement());
        BeginClipScope();
    }

    public override void EndSoftMask(GroupParameters parameters)
    {
        // The popped group is dropped and never attached, so anything drawn between BeginSoftMask
        // and EndSoftMask does not reach the page tree; only the parameters are copied into the
        // current state.
        groupStack.Pop();
        CurrentState().CopyFrom(parameters);
        EndClipScope();
    }

    /// <summary>
    /// GDI+ Matrix.Multiply prepends by default, so the result is new × current and the new
    /// transform acts first. Example: with current translate(10,0) and new scale 2, point (1,0)
    /// goes to (2,0), then to (12,0). The product is written back into the current state's matrix
    /// in place.
    /// </summary>
    public override void ConcatMatrix(float m11, float m12, float m21, float m22, float dx, float dy)
    {
        LayerMatrix current = CurrentState().Matrix();
        System.Drawing.Drawing2D.Matrix result = new System.Drawing.Drawing2D.Matrix(current.M11(), current.M12(), current.M21(), current.M22(), current.OffsetX(), current.OffsetY());
        result.Multiply(new System.Drawing.Drawing2D.Matrix(m11, m12, m21, m22, dx, dy));
        float[] elements = result.Elements;
        CurrentState().Matrix().SetElements(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
    }

    public override RenderTarget Target
    {
        get
        {
            Trace(PdfNamedAction.b("", 7));
            return pageTarget;
        }
    }

    public override bool SupportsGroups
    {
        get { return true; }
    }

    /// <summary>
    /// Peek throws if groupStack is empty; the constructor's push keeps at least one entry there.
    /// </summary>
    public GroupElement CurrentGroup
    {
        get
        {
            if (clipStack.Count > 0)
            {
                return clipStack.Peek() as GroupElement;
            }
            return groupStack.Peek() as GroupElement;
        }
    }

    /// <summary>
    /// Writes nothing to the stream; it only passes a message to Trace.
    /// </summary>
    public override void Save(System.IO.Stream stream, SaveOptions options)
    {
        Trace(PdfNamedAction.b("", 17));
    }

    /// <summary>
    /// Values that are not listed fall back to a square cap.
    /// </summary>
    internal static System.Drawing.Drawing2D.LineCap ToGdiLineCap(LineCap lineCap)
    {
        switch (lineCap)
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
    /// GDI+ DashCap has no square member, so SquareCap maps to Flat along with unknown values.
    /// </summary>
    internal static System.Drawing.Drawing2D.DashCap ToGdiDashCap(LineCap lineCap)
    {
        switch (lineCap)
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

    internal static System.Drawing.Drawing2D.LineJoin ToGdiLineJoin(LineJoin lineJoin)
    {
        switch (lineJoin)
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

    protected override void StrokePath(PathPen pen, PathData path)
    {
        // In combined mode the shape made by the last FillPath takes this pen, and no separate
        // stroke shape is added. pendingFill is cleared so the next stroke draws normally.
        if (combineFillAndStroke && pendingFill != null)
        {
            pendingFill.SetPen(pen.NativePen() as PenElement);
            if (pendingFill.Pen() != null)
            {
                pendingFill.Pen().SetWidth((float)base.ConvertLength((double)CurrentState().LineWidth()));
            }
            pendingFill = null;
            return;
        }

        pen.SetWidth((float)base.ConvertLength((double)CurrentState().LineWidth()));
        // A zero width is raised to 1, which keeps the division of the dash lengths below defined.
        if (pen.Width() == 0f)
        {
            pen.SetWidth(1f);
        }

        PenElement nativePen = pen.NativePen() as PenElement;
        System.Drawing.Drawing2D.LineCap lineCap = ToGdiLineCap(CurrentState().LineCap());
        if (CurrentState().DashPattern() != null)
        {
            int count = CurrentState().DashPattern().Length;
            // Dashing is applied only when the pattern has at least two entries and its second
            // entry is larger than 0.01 in magnitude. Otherwise the pen stays solid.
            if (count > 1 && Math.Abs(CurrentState().DashPattern()[1]) > 0.01f)
            {
                nativePen.SetDashOffset(1f);
                float[] dashes = new float[count];
                Array.Copy(CurrentState().DashPattern(), 0, dashes, 0, count);
                for (int i = 0; i < dashes.Length; i++)
                {
                    // GDI+ measures dash lengths in multiples of the pen width. Example: width 2
                    // with converted lengths [6,4] gives [3,2].
                    dashes[i] = (float)base.ConvertLength((double)dashes[i]) / pen.Width();
                }
                // For round or square caps the dash grows by one unit and the gap shrinks by one,
                // so [3,2] becomes [4,1]. The loop below then raises any entry under 1 to 1.
                if (lineCap != System.Drawing.Drawing2D.LineCap.Flat)
                {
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
                nativePen.SetDashPattern(dashes);
                nativePen.SetDashCap(ToGdiDashCap(CurrentState().LineCap()));
            }
        }

        // Start and end caps use the same GDI+ cap derived from the current state.
        nativePen.SetStartCap(lineCap);
        nativePen.SetLineJoin(ToGdiLineJoin(CurrentState().LineJoin()));
        nativePen.SetMiterLimit(CurrentState().MiterLimit());
        nativePen.SetEndCap(lineCap);

        ShapeElement shape = path.ToElement() as ShapeElement;
        shape.SetPen(pen.NativePen() as PenElement);
        float alpha = CurrentState().StrokeAlpha();
        // The effective alpha is the smallest along the state chain (see
        // ApplyInheritedStrokeAlpha).
        ApplyInheritedStrokeAlpha(ref alpha);
        if (alpha != 1f)
        {
            TranslucentBrush brush = shape.Pen().Brush() as TranslucentBrush;
            if (brush != null)
            {
                brush.SetOpacity(alpha);
            }
            else
            {
                SolidBrushElement solid = shape.Pen().Brush() as SolidBrushElement;
                if (solid != null)
                {
                    ArgbColor color = solid.Color();
                    // The alpha byte is truncated. Example: alpha 0.5 gives (int)127.5 = 127.
                    solid.SetColor(ArgbColor.FromArgb((int)(alpha * 255f), color.R(), color.G(), color.B()));
                }
            }
        }
        CurrentGroup.AddChild(shape);
    }

    public override void SaveState()
    {
        base.SaveGraphicsState();
        // The saved clip stack is pushed, and work continues on a shallow clone of it. Clip groups
        // pushed after the save go only to the clone, and RestoreState drops them.
        savedClipStacks.Push(clipStack);
        clipStack = clipStack.Clone() as Stack;
    }

    private void BeginClipScope()
    {
        savedClipStacks.Push(clipStack);
        // A new empty stack makes CurrentGroup fall back to the top of groupStack.
        clipStack = new Stack();
    }

    private void EndClipScope()
    {
        // With nothing saved, the current clip stack is left unchanged.
        if (savedClipStacks.Count > 0)
        {
            clipStack = savedClipStacks.Pop() as Stack;
        }
    }

    public override void RestoreState()
    {
        base.RestoreGraphicsState();
        // The clip stack is restored only when a state remains after the base restore.
        if (CurrentState() != null)
        {
            EndClipScope();
        }
    }

    protected override void FillPath(FillBrush brush, PathData path)
    {
        float alpha = CurrentState().FillAlpha();
        ApplyInheritedFillAlpha(ref alpha);
        ShapeElement shape = path.ToElement() as ShapeElement;
        shape.SetBrush(brush.NativeBrush() as BrushElement);
        // A translucent brush gets its opacity set even when alpha is 1, while a solid brush is
        // changed only when alpha differs from 1.
        TranslucentBrush translucent = shape.Brush() as TranslucentBrush;
        if (translucent != null)
        {
            translucent.SetOpacity(alpha);
        }
        else
        {
            SolidBrushElement solid = shape.Brush() as SolidBrushElement;
            if (solid != null && alpha != 1f)
            {
                ArgbColor color = solid.Color();
                solid.SetColor(ArgbColor.FromArgb((int)(alpha * 255f), color.R(), color.G(), color.B()));
            }
        }
        // Remembers the shape so that the next StrokePath gives it a pen instead of adding a
        // second shape.
        if (combineFillAndStroke)
        {
            pendingFill = shape;
        }
        CurrentGroup.AddChild(shape);
    }

    /// <summary>
    /// Walks the state chain through Parent() and keeps the minimum fill alpha. Example: own alpha
    /// 0.8 with ancestors 0.5 and 1 gives 0.5.
    /// </summary>
    private void ApplyInheritedFillAlpha(ref float alpha)
    {
        StateStackLink link = (StateStackLink)((StateStackNode)CurrentState()).ParentLink();
        while (link.HasParent())
        {
            link = (StateStackLink)link.Parent();
            alpha = Math.Min(alpha, ((GraphicsState)link).FillAlpha());
        }
    }

    /// <summary>
    /// Same walk as ApplyInheritedFillAlpha, but it takes the minimum of stroke alpha.
    /// </summary>
    private void ApplyInheritedStrokeAlpha(ref float alpha)
    {
        StateStackLink link = (StateStackLink)((StateStackNode)CurrentState()).ParentLink();
        while (link.HasParent())
        {
            link = (StateStackLink)link.Parent();
            alpha = Math.Min(alpha, ((GraphicsState)link).StrokeAlpha());
        }
    }

    protected override void DrawText(TextObject text, out PathData path)
    {
        TextRun run = text as TextRun;
        // The returned element is discarded; BuildTextElement fetches it again.
        run.Element();
        BuildTextElement(text, out path);
    }

    public override void MoveTo(float x, float y)
    {
        // Records nothing in any path or state; the coordinates only go into a trace message.
        Trace(string.Format(PdfNamedAction.b("", 3), x, y));
    }

    public override void DrawImage(ImageObject image)
    {
        // The new element sits at the origin with the image's width and height and reuses the
        // source of the image's existing ImageElement. The wrapper group's transform, set to the
        // current matrix, places it on the page.
        ImageElement imageElement = new ImageElement(new PointF(0f, 0f), new SizeF((float)image.Width(), (float)image.Height()), ((ImageElement)image.Element()).Source());
        GroupElement group = new GroupElement();
        group.SetTransform((ElementTransform)CurrentState().Matrix().ToTransform());
        group.AddChild(imageElement);
        CurrentGroup.AddChild(group);
    }

    public override void DrawShading(Shading shading)
    {
        // Shadings are skipped unless DrawShadings has been set.
        if (!drawShadings)
        {
            return;
        }
        float alpha = CurrentState().FillAlpha();
        ApplyInheritedFillAlpha(ref alpha);
        shading.Draw(CurrentGroup, alpha, PageHeight());
    }

    protected override void SetClip(PathData path, FillMode fillMode)
    {
        if (path == null)
        {
            return;
        }
        // The clip group is first added to the current group and then pushed, so later drawing
        // nests inside it until its clip scope ends.
        GroupElement clipGroup = new GroupElement();
        CurrentGroup.AddChild(clipGroup);
        clipStack.Push(clipGroup);
        // The path is cloned so the caller's path is not transformed.
        path = path.Clone();
        path.Transform(CurrentState().Matrix());
        // Flips y against the page height: y' = H − y. Example: H 792 and y 100 give 692.
        path.Transform(LayerMatrixFactory.Create(1f, 0f, 0f, -1f, 0f, (float)PageHeight(), LayerKind()));
        ShapeElement shape = path.ToElement() as ShapeElement;
        clipGroup.SetClip(shape.Geometry());
        switch (fillMode)
        {
            case FillMode.Alternate:
                clipGroup.ClipPath().SetFillMode(System.Drawing.Drawing2D.FillMode.Alternate);
                return;
            case FillMode.Winding:
                clipGroup.ClipPath().SetFillMode(System.Drawing.Drawing2D.FillMode.Winding);
                return;
            default:
                // The clip group has already been pushed by the time this throws.
                throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 19));
        }
    }

    private void BuildTextElement(TextObject text, out PathData path)
    {
        // The path output is always null.
        path = null;
        TextRun run = text as TextRun;
        GlyphGroupElement glyphGroup = run.Element() as GlyphGroupElement;
        if (glyphGroup == null)
        {
            return;
        }
        // With positioning on, each glyph gets one builder entry. That entry is added once the
        // next glyph is reached, or after the loop for the last glyph. Its advance is the glyph's
        // width plus char spacing, or for a space (code 32) word spacing plus char spacing. The
        // entry uses the glyph's X and negated Y. A zero-width glyph adds no entry of its own,
        // because its width merges with the next glyph's.
        if (positionGlyphs)
        {
            GlyphOutline.Builder builder = new GlyphOutline.Builder();
            double advance = 0d;
            TextGlyph previous = null;
            foreach (TextGlyph glyph in text.Text().Glyphs())
            {
                if (advance > 0d)
                {
                    if (previous.CharCode() == 32)
                    {
                        advance += previous.WordSpacing() + previous.CharSpacing();
                    }
                    else
                    {
                        advance += previous.CharSpacing();
                    }
                    builder.Add((GlyphOutline.Glyph)null, (float)advance, (float)previous.Placement().X, -(float)previous.Placement().Y);
                    advance = 0d;
                }
                advance += glyph.Placement().Width;
                previous = glyph;
            }
            if (previous != null)
            {
                // For a final space only word spacing is added, without char spacing.
                if (previous.CharCode() == 32)
                {
                    advance += previous.WordSpacing();
                }
                else
                {
                    advance += previous.CharSpacing();
                }
                builder.Add((GlyphOutline.Glyph)null, (float)advance, (float)previous.Placement().X, -(float)previous.Placement().Y);
                advance = 0d;
            }
            glyphGroup.SetGlyphs(builder.Build());
        }
        CurrentGroup.AddChild(glyphGroup);
    }

    public override void Dispose()
    {
        // Only traces; there is nothing for it to release.
        Trace(PdfNamedAction.b("", 9));
    }

    /// <summary>
    /// The cast does not bypass virtual dispatch, so this call runs the override above.
    /// </summary>
    void IDisposable.Dispose()
    {
        ((RenderLayer)this).Dispose();
    }

    /// <summary>
    /// The body is empty, so the messages that callers build are discarded.
    /// </summary>
    private static void Trace(string message)
    {
    }
}

/// <summary>
/// Color filter whose output color takes its last channel from the base filter's opacity.
/// </summary>
internal class OpacityColorFilter : ColorFilter
{
    public override ArgbColor ApplyOpacity(ArgbColor color)
    {
        return new ArgbColor(color.ColorSpace(), color.R(), color.G(), ColorMath2.ToByte(255d * Opacity().Value()));
    }

    /// <summary>
    /// Returns a new filter built with the parameterless constructor; this instance passes none of
    /// its state to it.
    /// </summary>
    protected override ColorFilter Clone()
    {
        return new OpacityColorFilter();
    }

    public OpacityColorFilter()
    {
    }
}
