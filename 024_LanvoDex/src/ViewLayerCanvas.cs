/*
 * Builds a tree of shape groups from drawing calls made through ViewLayerBase, and registers its
 * root with the page's layer list as a render context. Two stacks decide where new elements go:
 * layerStack holds the open layer and group containers, and clipStack holds groups that FillPath
 * pushes. CurrentLayer returns the top of clipStack when it is non-empty, otherwise the top of
 * layerStack. savedStates keeps whole clip stacks, so BeginLayer, BeginGroup, Draw and PushClip
 * can start from an empty or copied clip stack, and their matching end calls can put the earlier
 * one back; these calls must therefore nest. Stroke and text rendering turn the graphics state
 * (width, caps, joins, dashes, alpha) into pen and brush settings before the element is added.
 */
using System;
using System.Collections;
using System.Drawing.Drawing2D;
using System.IO;
using LanvoDex.General.Render.ViewLayer;

internal class ViewLayerCanvas : ViewLayerBase, IDisposable
{
    // Methods
    public ViewLayerCanvas(LayerTarget page)
        : this(page, TransformFactory.CreateDefault(LayerType.GDIPlus))
    {
        // Runs after the chained constructor has registered its root group, so this second group
        // sits above that root and receives elements until it is popped.
        this.layerStack.Push(new ShapeGroup());
    }

    public ViewLayerCanvas(LayerTarget page, TransformMatrix transform)
        : base(LayerType.PS, page, transform)
    {
        // The stacks must exist before CurrentLayer is first called below, because it reads
        // clipStack.
        this.savedStates = new Stack();
        this.layerStack = new Stack();
        this.clipStack = new Stack();
        this.target = (LayerPage)page;
        this.layerStack.Push(new ShapeGroup());
        // clipStack is still empty here, so CurrentLayer returns the group just pushed, and that
        // group becomes the root of the page-sized context.
        RenderContext context = new RenderContext((float)this.PageWidth(), (float)this.PageHeight());
        context.SetRoot(this.CurrentLayer());
        this.target.Layers().Add(context);
        this.State().SetStrokeColor(new RgbColor((byte)0, (byte)0, (byte)0));
        this.State().SetFillColor(new RgbColor((byte)0, (byte)0, (byte)0));
    }

    public override void BeginLayer(LayerEventArgs args)
    {
        // The new group becomes the target for drawing, and the saved, emptied clip stack keeps
        // clip groups from outside the layer from capturing its content.
        this.layerStack.Push(new ShapeGroup());
        this.SaveClipStack();
    }

    public override void EndLayer(LayerEventArgs args)
    {
        // The clip stack is restored before the pop and Add. Otherwise CurrentLayer could return a
        // clip group created inside this layer, and the layer would be added into its own
        // descendant.
        this.RestoreClipStack();
        ShapeGroup group = this.layerStack.Pop() as ShapeGroup;
        this.CurrentLayer().Add(group);
    }

    public override void BeginGroup(LayerEventArgs args)
    {
        this.layerStack.Push(new ShapeGroup());
        this.SaveClipStack();
    }

    public override void EndGroup(LayerEventArgs args)
    {
        this.layerStack.Pop();
        this.State().Apply(args);
        // Puts back the clip stack that BeginGroup saved.
        this.RestoreClipStack();
    }

    public override void ApplyTransform(float m11, float m12, float m21, float m22, float dx, float dy)
    {
        // GDI+ Multiply prepends by default (result = new × current), so the new matrix acts
        // before the existing one. Example: current translate (10,0) and new scale 2 give x' = 2x
        // + 10.
        TransformMatrix current = this.State().Transform();
        Matrix matrix = new Matrix(current.M11(), current.M12(), current.M21(), current.M22(), current.OffsetX(), current.OffsetY());
        matrix.Multiply(new Matrix(m11, m12, m21, m22, dx, dy));
        float[] elements = matrix.Elements;
        // The result is written into the state's existing transform object instead of replacing
        // it.
        this.State().Transform().SetElements(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
    }

    public override void SaveTo(Stream stream, SaveOptions options)
    {
        ReportUnsupported(LanvoDex.Actions.PdfNamedAction.b("", 0));
    }

    /// <summary>
    /// Any value not listed falls back to a square cap.
    /// </summary>
    internal static LineCap ToGdiLineCap(LanvoDex.General.Render.ViewLayer.Entities.LineCap lineCap)
    {
        switch (lineCap)
        {
            case LanvoDex.General.Render.ViewLayer.Entities.LineCap.ButtCap:
                return LineCap.Flat;
            case LanvoDex.General.Render.ViewLayer.Entities.LineCap.RoundCap:
                return LineCap.Round;
            case LanvoDex.General.Render.ViewLayer.Entities.LineCap.SquareCap:
                return LineCap.Square;
            default:
                return LineCap.Square;
        }
    }

    /// <summary>
    /// GDI+ DashCap has only Flat, Round and Triangle, so square caps and unknown values map to
    /// Flat.
    /// </summary>
    internal static DashCap ToGdiDashCap(LanvoDex.General.Render.ViewLayer.Entities.LineCap lineCap)
    {
        switch (lineCap)
        {
            case LanvoDex.General.Render.ViewLayer.Entities.LineCap.ButtCap:
                return DashCap.Flat;
            case LanvoDex.General.Render.ViewLayer.Entities.LineCap.RoundCap:
                return DashCap.Round;
            case LanvoDex.General.Render.ViewLayer.Entities.LineCap.SquareCap:
                return DashCap.Flat;
            default:
                return DashCap.Flat;
        }
    }

    /// <summary>
    /// Any value other than round or bevel, including unknown ones, yields a miter join.
    /// </summary>
    internal static LineJoin ToGdiLineJoin(LanvoDex.General.Render.ViewLayer.Entities.LineJoin lineJoin)
    {
        if (lineJoin == LanvoDex.General.Render.ViewLayer.Entities.LineJoin.MitterJoin)
        {
            return LineJoin.Miter;
        }
        else if (lineJoin == LanvoDex.General.Render.ViewLayer.Entities.LineJoin.RoundJoin)
        {
            return LineJoin.Round;
        }
        else
        {
            return (lineJoin != LanvoDex.General.Render.ViewLayer.Entities.LineJoin.BevelJoin ? LineJoin.Miter : LineJoin.Bevel);
        }
    }

    protected override void RenderStroke(StrokeInfo stroke, IRenderContext context)
    {
        // When RenderText recorded a text element while the path was dirty, this stroke only
        // becomes that text's outline and nothing else is drawn. Clearing pendingText limits this
        // to one stroke.
        if (this.pathDirty && this.pendingText != null)
        {
            this.pendingText.SetOutline(stroke.Pen() as ColorBrush);
            if (this.pendingText.Outline() != null)
            {
                this.pendingText.Outline().SetWidth((float)base.Snap((double)this.State().LineWidth()));
            }

            this.pendingText = null;
            return;
        }

        // A snapped width of zero is raised to 1, so a hairline still draws and the dash division
        // below never divides by zero.
        stroke.SetWidth((float)base.Snap((double)this.State().LineWidth()));
        if (stroke.Width() == 0f)
        {
            stroke.SetWidth(1f);
        }

        ColorBrush pen = stroke.Pen() as ColorBrush;
        LineCap lineCap = ToGdiLineCap(this.State().LineCap());

        float[] dashPattern = this.State().DashPattern();
        // Dashes are applied only with at least two entries and a second entry above 0.01 in
        // magnitude; otherwise the pen stays solid.
        if (dashPattern != null && dashPattern.Length > 1 && Math.Abs(dashPattern[1]) > 0.01f)
        {
            pen.SetDashScale(1f);

            float[] dashes = new float[dashPattern.Length];
            Array.Copy(dashPattern, 0, dashes, 0, dashPattern.Length);

            // GDI+ dash lengths are in multiples of the pen width, so each snapped length is
            // divided by the width. Example: width 2 and pattern [6,2] give [3,1].
            for (int index = 0; index < dashes.Length; index++)
            {
                dashes[index] = (float)base.Snap((double)dashes[index]) / stroke.Width();
            }

            // With round or square caps, one width unit moves from the gap to the dash. Continuing
            // the example, [3,1] becomes [4,0].
            if (lineCap != LineCap.Flat)
            {
                dashes[0] = dashes[0] + 1f;

                if (dashes.Length > 1)
                {
                    dashes[1] = dashes[1] - 1f;
                }
            }

            // Every entry is raised to at least one pen width, so the example [4,0] ends as [4,1].
            for (int index = 0; index < dashes.Length; index++)
            {
                if (dashes[index] < 1f)
                {
                    dashes[index] = 1f;
                }
            }

            pen.SetDashPattern(dashes);
            pen.SetDashCap(ToGdiDashCap(this.State().LineCap()));
        }

        pen.SetStartCap(lineCap);
        pen.SetLineJoin(ToGdiLineJoin(this.State().LineJoin()));
        pen.SetMiterLimit(this.State().MiterLimit());
        pen.SetEndCap(lineCap);

        TextElement element = context.Element() as TextElement;
        element.SetOutline(stroke.Pen() as ColorBrush);

        // Stroke opacity may not exceed the opacity of the state beneath the current one.
        float alpha = this.State().StrokeAlpha();
        this.LimitStrokeAlpha(ref alpha);

        // An AlphaBrush takes the opacity directly. A solid brush gets it baked into its colour
        // instead, truncated: 0.5 gives alpha (int)127.5 = 127.
        if (alpha != 1f)
        {
            AlphaBrush alphaBrush = element.Outline().Brush() as AlphaBrush;
            if (alphaBrush != null)
            {
                alphaBrush.SetOpacity(alpha);
            }
            else
            {
                SolidColorBrush solidBrush = element.Outline().Brush() as SolidColorBrush;
                if (solidBrush != null)
                {
                    ArgbColor color = solidBrush.Color();
                    solidBrush.SetColor(ArgbColor.FromArgb((int)(alpha * 255f), color.R(), color.G(), color.B()));
                }
            }
        }

        this.CurrentLayer().Add(element);
    }

    /// <summary>
    /// Starts with an empty clip stack and applies the current state to the context; it must be
    /// followed by Flush, which puts the saved clip stack back.
    /// </summary>
    public void Draw(IRenderContext context)
    {
        this.SaveClipStack();
        this.State().Apply(context);
    }

    public void Flush()
    {
        this.RestoreClipStack();
    }

    /// <summary>
    /// Saves the graphics state and the current clip stack, then continues on a shallow copy. Clip
    /// groups pushed from now on are dropped by PopClip, while groups already present stay.
    /// </summary>
    public override void PushClip()
    {
        base.SaveGraphicsState();
        this.savedStates.Push(this.clipStack);
        this.clipStack = this.clipStack.Clone() as Stack;
    }

    /// <summary>
    /// The clip stack becomes empty, so CurrentLayer falls back to the top of layerStack until
    /// FillPath pushes a group.
    /// </summary>
    private void SaveClipStack()
    {
        this.savedStates.Push(this.clipStack);
        this.clipStack = new Stack();
    }

    private void RestoreClipStack()
    {
        // With nothing saved, the current clip stack is left unchanged.
        if (this.savedStates.Count > 0)
        {
            this.clipStack = this.savedStates.Pop() as Stack;
        }
    }

    /// <summary>
    /// Every save shares savedStates, so clip pops must pair with their own PushClip and not with
    /// an open layer, group or Draw.
    /// </summary>
    public override void PopClip()
    {
        base.RestoreGraphicsState();

        if (this.State() != null)
        {
            this.RestoreClipStack();
        }
    }

    /// <summary>
    /// Fill opacity is limited as in RenderStroke. An AlphaBrush always receives it, even at 1, but
    /// a solid brush's colour changes only when the opacity is below full.
    /// </summary>
    protected override void RenderText(TextInfo text, IRenderContext context)
    {
        float alpha = this.State().FillAlpha();
        this.LimitFillAlpha(ref alpha);

        TextElement element = context.Element() as TextElement;
        element.SetFont(text.Font() as TextFont);

        AlphaBrush alphaBrush = element.TextBrush() as AlphaBrush;
        if (alphaBrush != null)
        {
            alphaBrush.SetOpacity(alpha);
        }
        else
        {
            SolidColorBrush solidBrush = element.TextBrush() as SolidColorBrush;
            if (solidBrush != null && alpha != 1f)
            {
                ArgbColor color = solidBrush.Color();
                solidBrush.SetColor(ArgbColor.FromArgb((int)(alpha * 255f), color.R(), color.G(), color.B()));
            }
        }

        // Remembers the element so the next RenderStroke sets it as this text's outline instead of
        // drawing a separate stroke. The element is added either way.
        if (this.pathDirty)
        {
            this.pendingText = element;
        }

        this.CurrentLayer().Add(element);
    }

    /// <summary>
    /// Only the state directly beneath the current one is consulted. Example: current 0.8 and
    /// previous 0.5 give 0.5. With no previous entry the value is unchanged.
    /// </summary>
    private void LimitFillAlpha(ref float alpha)
    {
        StateEntry entry = ((GraphicsStateStack)this.State()).Previous();

        if (entry.HasValue())
        {
            GraphicsState previous = (GraphicsState)entry.Value();
            alpha = Math.Min(alpha, previous.FillAlpha());
        }
    }

    private void LimitStrokeAlpha(ref float alpha)
    {
        StateEntry entry = ((GraphicsStateStack)this.State()).Previous();

        if (entry.HasValue())
        {
            GraphicsState previous = (GraphicsState)entry.Value();
            alpha = Math.Min(alpha, previous.StrokeAlpha());
        }
    }

    protected override void OpenContext(GlyphRun run, out IRenderContext context)
    {
        TextRun textRun = run as TextRun;
        textRun.Box();

        // BuildTextBox sets context to null before anything else and does not assign it again.
        this.BuildTextBox(run, out context);
    }

    public override void Translate(float x, float y)
    {
        ReportUnsupported(string.Format(LanvoDex.Actions.PdfNamedAction.b("", 1), x, y));
    }

    public override void DrawShape(ShapeInfo shape)
    {
        // The image is placed at the origin with the shape's width and height; placement comes
        // from the transform on the wrapping group.
        ImageShape image = new ImageShape(new System.Drawing.PointF(0f, 0f), new System.Drawing.SizeF((float)shape.Width(), (float)shape.Height()), ((ImageShape)shape.Shape()).Image());
        ShapeGroup group = new ShapeGroup();
        // The group takes the result of Clone on the state transform rather than the object that
        // ApplyTransform edits in place.
        group.SetTransform((Matrix2)this.State().Transform().Clone());
        group.Add(image);
        this.CurrentLayer().Add(group);
    }

    public override void DrawImage(ImageElement image)
    {
        // Drawing is gated by strokeEnabled, while the opacity comes from the fill alpha limited
        // by the previous state.
        if (this.strokeEnabled)
        {
            float alpha = this.State().FillAlpha();
            this.LimitFillAlpha(ref alpha);
            image.Render((LayerContainer)this.CurrentLayer(), alpha, this.PageHeight());
        }
    }

    protected override void FillPath(IRenderContext path, LanvoDex.General.Render.ViewLayer.Entities.FillMode fillMode)
    {
        // A null path is ignored. Otherwise the clone is transformed, so the caller's path is not
        // changed.
        if (path != null)
        {
            path = path.Clone();
            path.Transform(this.State().Transform());
            // Flips the y axis after the state transform: y' = pageHeight − y, so with a page
            // height of 800, y = 100 becomes 700.
            path.Transform(TransformFactory.Create(1f, 0f, 0f, -1f, 0f, (float)this.PageHeight(), this.PageUnit()));
            TextElement element = path.Element() as TextElement;
            ShapeGroup group = new ShapeGroup();
            this.CurrentLayer().Add(group);
            // Pushing the group onto clipStack makes it the CurrentLayer, so later drawing nests
            // inside it until the clip stack is restored.
            this.clipStack.Push(group);
            group.SetGeometry(element.Geometry());
            switch (fillMode)
            {
                case LanvoDex.General.Render.ViewLayer.Entities.FillMode.Alternate:
                    group.Path().SetFillMode(FillMode.Alternate);
                    return;
                case LanvoDex.General.Render.ViewLayer.Entities.FillMode.Winding:
                    group.Path().SetFillMode(FillMode.Winding);
                    return;
                default:
                    // A fill mode that is neither Alternate nor Winding throws. The group has
                    // already been added and pushed by then.
                    throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", 6));
            }
        }
    }

    private void BuildTextBox(GlyphRun run, out IRenderContext context)
    {
        context = null;
        TextRun textRun = run as TextRun;
        ElementBox box = textRun.Box() as ElementBox;
        // A run whose box is not an ElementBox adds nothing and leaves context null.
        if (box == null)
        {
            return;
        }

        if (this.fillEnabled)
        {
            TextLine.Builder builder = new TextLine.Builder();
            double offset = 0d;
            GlyphInfo previous = null;

            // Each glyph's span is deferred until the next glyph, which adds the right spacing to
            // it: word plus character spacing after a space (code 32), otherwise character spacing
            // only. Example: 'a' (width 5, char spacing 1), then a space (width 3, word 4, char
            // 1), then 'b' (width 5, char 1) give spans 6, 8 and 6.
            foreach (GlyphInfo glyph in run.Glyphs())
            {
                if (offset != 0d)
                {
                    if (previous.CharCode() == 32)
                    {
                        offset += previous.WordSpacing() + previous.CharSpacing();
                    }
                    else
                    {
                        offset += previous.CharSpacing();
                    }

                    builder.AddSpan((TextLine.Style)null, (float)offset, (float)previous.Metrics().Y, -(float)previous.Metrics().Height);
                    offset = 0d;
                }

                offset += glyph.Metrics().Width;
                previous = glyph;
            }

            // The final glyph gets only word spacing if it is a space, otherwise only character
            // spacing.
            if (previous != null)
            {
                if (previous.CharCode() == 32)
                {
                    offset += previous.WordSpacing();
                }
                else
                {
                    offset += previous.CharSpacing();
                }

                builder.AddSpan((TextLine.Style)null, (float)offset, (float)previous.Metrics().Y, -(float)previous.Metrics().Height);
                offset = 0d;
            }

            box.SetContent(builder.Build());
        }

        // The box is added even when fill is disabled, in which case it has no span content.
        this.CurrentLayer().Add(box);
    }

    internal void AddLayer(ShapeGroup group)
    {
        group.SetTransform((Matrix2)this.State().Transform().Clone());
        this.CurrentLayer().Add(group);
    }

    internal void AddShape(ImageShape shape)
    {
        ShapeGroup group = new ShapeGroup();
        group.SetTransform((Matrix2)this.State().Transform().Clone());
        group.Add(shape);
        this.CurrentLayer().Add(group);
    }

    internal void AddTextRun(ElementBox box)
    {
        ShapeGroup group = new ShapeGroup();
        group.SetTransform((Matrix2)this.State().Transform().Clone());
        // Besides the transform, the group is clipped by the element of the state's current clip
        // path.
        group.SetClip((TextElement)this.State().ClipPath().Element());
        group.Add(box);
        this.CurrentLayer().Add(group);
    }

    internal void AddImageLayer(ColorBrush brush, TextElement element)
    {
        element.SetOutline(brush);
        this.CurrentLayer().Add(element);
    }

    internal bool ClipEnabled()
    {
        return this.clipEnabled;
    }

    internal void SetClipEnabled(bool value)
    {
        this.clipEnabled = value;
    }

    public bool StrokeEnabled()
    {
        return this.strokeEnabled;
    }

    public void SetStrokeEnabled(bool value)
    {
        this.strokeEnabled = value;
    }

    public bool FillEnabled()
    {
        return this.fillEnabled;
    }

    public void SetFillEnabled(bool value)
    {
        this.fillEnabled = value;
    }

    /// <summary>
    /// Peek on an empty layerStack throws InvalidOperationException; the constructors always leave
    /// at least one group there.
    /// </summary>
    public ShapeGroup CurrentLayer()
    {
        if (this.clipStack.Count > 0)
        {
            return this.clipStack.Peek() as ShapeGroup;
        }

        return this.layerStack.Peek() as ShapeGroup;
    }

    public override LayerTarget Target()
    {
        ReportUnsupported(LanvoDex.Actions.PdfNamedAction.b("", 10));
        return this.target;
    }

    public override bool IsSupported()
    {
        return true;
    }

    public override void Dispose()
    {
        ReportUnsupported(LanvoDex.Actions.PdfNamedAction.b("", 9));
    }

    void System.IDisposable.Dispose()
    {
        this.Dispose();
    }

    private static void ReportUnsupported(string message)
    {
    }

    // Fields
    protected Stack savedStates;
    /// <summary>
    /// Open layer and group containers; the bottom entry is the root registered with the page.
    /// </summary>
    protected Stack layerStack;
    private bool fillEnabled;
    private bool strokeEnabled;
    /// <summary>
    /// Groups pushed by FillPath since the last save; the top one receives new elements.
    /// </summary>
    private Stack clipStack;
    private LayerPage target;
    private bool clipEnabled;
    /// <summary>
    /// Text element waiting to receive its outline from the next RenderStroke.
    /// </summary>
    private TextElement pendingText;
}
