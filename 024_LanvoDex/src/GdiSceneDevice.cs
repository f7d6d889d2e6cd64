/*
 * Builds a retained tree of render groups for a page instead of drawing pixels. The constructor
 * attaches a root group to a PageScene on the page, and drawing calls (clips, strokes, fills,
 * rectangles, images, text paths) add elements to CurrentLayer. CurrentLayer is the top clip group
 * on stateStack when there is one, otherwise the top of layerStack. BeginLayer and BeginScope push
 * a group and start an empty clip stack, and SaveState/RestoreState snapshot and return to the
 * clip stack, so clips set after a save stop collecting content after the restore. Fill and stroke
 * alpha are capped by the alpha of parent graphics-state resources.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using LanvoDex.Actions;
using Entities = LanvoDex.General.Render.ViewLayer.Entities;

internal partial class GdiSceneDevice : RenderDevice, IDisposable
{
    /// <summary>
    /// Checked by PaintImage, which skips images while this is false.
    /// </summary>
    public bool Visible
    {
        get
        {
            return visible;
        }
        set
        {
            visible = value;
        }
    }

    /// <summary>
    /// When true, CollectPath attaches per-glyph advances to text path builders.
    /// </summary>
    public bool Interactive
    {
        get
        {
            return interactive;
        }
        set
        {
            interactive = value;
        }
    }

    public GdiSceneDevice(PageTarget page)
        : this(page, TransformFactory.CreateIdentity(LanvoDex.General.Render.ViewLayer.LayerType.GDIPlus))
    {
        this.layerStack.Push(new RenderGroup());
    }

    public GdiSceneDevice(PageTarget page, TransformMatrix transform)
        : base(LanvoDex.General.Render.ViewLayer.LayerType.PS, page, transform)
    {
        // savedStates keeps earlier clip stacks, layerStack the open layer and scope groups, and
        // stateStack the clip groups that capture drawing inside the current frame.
        savedStates = new Stack();
        layerStack = new Stack();
        stateStack = new Stack();
        this.page = (PageContent)page;
        this.layerStack.Push(new RenderGroup());
        // The scene is sized to the page and shows the group that is current at this point, so
        // content added to that group appears on the page.
        PageScene pageScene = new PageScene((float)this.PageWidth(), (float)this.PageHeight());
        pageScene.SetContent(this.CurrentLayer);
        this.page.Elements().Add(pageScene);
        // Stroke and fill start out black.
        this.State().SetStrokeColor(new RgbColor(0, 0, 0));
        this.State().SetFillColor(new RgbColor(0, 0, 0));
    }

    public override void BeginLayer(MarkedContent scope)
    {
        this.layerStack.Push(new RenderGroup());
        BeginStateFrame();
    }

    public override void EndLayer(MarkedContent scope)
    {
        // The outer clip stack is restored before the pop, so the finished group is added to
        // whatever was current before BeginLayer.
        EndStateFrame();
        RenderGroup renderGroup = this.layerStack.Pop() as RenderGroup;
        CurrentLayer.Add(renderGroup);
    }

    public override void BeginScope(MarkedContent scope)
    {
        this.layerStack.Push(new RenderGroup());
        BeginStateFrame();
    }

    public override void EndScope(MarkedContent scope)
    {
        // The scope's group is popped without being attached to any parent, and the graphics state
        // is restored with the scope before the outer clip stack returns.
        this.layerStack.Pop();
        this.State().Restore(scope);
        EndStateFrame();
    }

    public override void ConcatTransform(float m11, float m12, float m21, float m22, float dx, float dy)
    {
        TransformMatrix transform = this.State().Transform();
        // The current transform is copied into a GDI+ Matrix to use its multiplication.
        Matrix matrix = new Matrix(transform.M11(), transform.M12(), transform.M21(), transform.M22(), transform.Dx(), transform.Dy());
        // Matrix.Multiply prepends by default, so the new matrix applies before the existing one:
        // current translate (1,0,0,1,10,0) times scale (2,0,0,2,0,0) gives (2,0,0,2,10,0), mapping
        // point (1,1) to (12,2).
        matrix.Multiply(new Matrix(m11, m12, m21, m22, dx, dy));
        float[] array = matrix.Elements;
        // Elements come back as M11, M12, M21, M22, dx, dy and are written into the existing
        // transform object instead of replacing it.
        this.State().Transform().SetElements(array[0], array[1], array[2], array[3], array[4], array[5]);
    }

    public override PageTarget Page
    {
        get
        {
            Trace(PdfNamedAction.DecodeString("m7fd0ffe0a84d4200a95965f7b5a1b2a8".Substring(0, 0), 18));
            return this.page;
        }
    }

    public override bool CanRender
    {
        get
        {
            return true;
        }
    }

    public RenderGroup CurrentLayer
    {
        get
        {
            // Clip groups pushed by ApplyFill take precedence, so drawing after a clip lands
            // inside that clip group.
            if (this.stateStack.Count > 0)
            {
                return this.stateStack.Peek() as RenderGroup;
            }
            return this.layerStack.Peek() as RenderGroup;
        }
    }

    public override void WriteContent(Stream stream, WriteOptions options)
    {
        Trace(PdfNamedAction.DecodeString("m324e4796b3f9405c81fea0b7ab0ab6b6".Substring(0, 0), 12));
    }

    /// <summary>
    /// Unknown caps fall back to Square.
    /// </summary>
    internal static System.Drawing.Drawing2D.LineCap ToGdiLineCap(Entities.LineCap lineCap)
    {
        switch (lineCap)
        {
            case Entities.LineCap.ButtCap:
                return System.Drawing.Drawing2D.LineCap.Flat;
            case Entities.LineCap.RoundCap:
                return System.Drawing.Drawing2D.LineCap.Round;
            case Entities.LineCap.SquareCap:
                return System.Drawing.Drawing2D.LineCap.Square;
            default:
                return System.Drawing.Drawing2D.LineCap.Square;
        }
    }

    /// <summary>
    /// GDI+ dash caps have no square style, so square caps and unknown values use Flat.
    /// </summary>
    internal static DashCap ToGdiDashCap(Entities.LineCap lineCap)
    {
        switch (lineCap)
        {
            case Entities.LineCap.ButtCap:
                return System.Drawing.Drawing2D.DashCap.Flat;
            case Entities.LineCap.RoundCap:
                return System.Drawing.Drawing2D.DashCap.Round;
            case Entities.LineCap.SquareCap:
                return System.Drawing.Drawing2D.DashCap.Flat;
            default:
                return System.Drawing.Drawing2D.DashCap.Flat;
        }
    }

    /// <summary>
    /// Unknown joins fall back to Miter.
    /// </summary>
    internal static System.Drawing.Drawing2D.LineJoin ToGdiLineJoin(Entities.LineJoin lineJoin)
    {
        switch (lineJoin)
        {
            case Entities.LineJoin.MitterJoin:
                return System.Drawing.Drawing2D.LineJoin.Miter;
            case Entities.LineJoin.BevelJoin:
                return System.Drawing.Drawing2D.LineJoin.Bevel;
            case Entities.LineJoin.RoundJoin:
                return System.Drawing.Drawing2D.LineJoin.Round;
            default:
                return System.Drawing.Drawing2D.LineJoin.Miter;
        }
    }

    protected override void ApplyPenSettings(GraphicsContext context, ShapeHandle shape)
    {
        // When ApplyBrush recorded a filled element while a restore is pending, the stroke pen is
        // put on that same element instead of adding a second one; clearing currentPath limits
        // this to one stroke.
        if (this.hasPendingRestore && this.currentPath != null)
        {
            this.currentPath.SetPen(context.Pen() as StrokePen);
            if (this.currentPath.Pen() != null)
            {
                this.currentPath.Pen().SetWidth((float)base.Scale(this.State().LineWidth()));
            }
            this.currentPath = null;
            return;
        }
        context.SetWidth((float)base.Scale(this.State().LineWidth()));
        // A computed width of zero becomes 1 so the line still draws.
        if (context.Width() == 0f)
        {
            context.SetWidth(1f);
        }
        StrokePen pen = context.Pen() as StrokePen;
        System.Drawing.Drawing2D.LineCap lineCap = ToGdiLineCap(this.State().LineCap());
        if (this.State().DashArray() != null)
        {
            int dashCount = this.State().DashArray().Length;
            // Dashing is applied only when there are at least two entries and the gap entry
            // exceeds 0.01; otherwise the pen keeps its existing pattern.
            if (dashCount > 1 && Math.Abs(this.State().DashArray()[1]) > 0.01f)
            {
                pen.SetDashOffset(1f);
                float[] array = new float[dashCount];
                Array.Copy(this.State().DashArray(), 0, array, 0, dashCount);
                for (int i = 0; i < array.Length; i++)
                {
                    // GDI+ dash lengths are multiples of the pen width, so each scaled entry is
                    // divided by it: dash [6,3] at scale 1 and width 2 becomes [3,1.5].
                    array[i] = (float)base.Scale(array[i]) / context.Width();
                }
                if (lineCap != System.Drawing.Drawing2D.LineCap.Flat)
                {
                    // With Round or Square caps one pen width moves from the gap to the dash, so
                    // [3,1.5] becomes [4,0.5].
                    array[0] = array[0] + 1f;
                    if (array.Length > 1)
                    {
                        array[1] = array[1] - 1f;
                    }
                }
                for (int j = 0; j < array.Length; j++)
                {
                    // No entry may be shorter than one pen width, so [4,0.5] ends as [4,1].
                    if (array[j] < 1f)
                    {
                        array[j] = 1f;
                    }
                }
                pen.SetDashPattern(array);
                pen.SetDashCap(ToGdiDashCap(this.State().LineCap()));
            }
        }
        pen.SetStartCap(lineCap);
        pen.SetLineJoin(ToGdiLineJoin(this.State().LineJoin()));
        pen.SetMiterLimit(this.State().MiterLimit());
        pen.SetEndCap(lineCap);
        ElementKey elementKey = shape.Native() as ElementKey;
        elementKey.SetPen(context.Pen() as StrokePen);
        float alpha = this.State().StrokeAlpha();
        // Parent graphics-state resources can only lower the alpha.
        this.ClampStrokeAlpha(ref alpha);
        if (alpha != 1f)
        {
            // Paints that expose an opacity take the alpha directly; color sources instead get
            // alpha*255 truncated into the alpha byte, so 0.5 gives 127.
            OpacityValue opacity = elementKey.Pen().Paint() as OpacityValue;
            if (opacity != null)
            {
                opacity.SetOpacity(alpha);
            }
            else
            {
                ColorSource colorSource = elementKey.Pen().Paint() as ColorSource;
                if (colorSource != null)
                {
                    ArgbColor color = colorSource.Color();
                    colorSource.SetColor(ArgbColor.FromArgb((int)(alpha * 255f), color.R(), color.G(), color.B()));
                }
            }
        }
        CurrentLayer.Add(elementKey);
    }

    public override void SaveState()
    {
        base.SaveGraphicsState();
        // The current clip stack is saved and work continues on a shallow copy, so clip groups
        // pushed after this call are dropped when RestoreState returns to the saved stack, while
        // earlier ones stay.
        this.savedStates.Push(this.stateStack);
        this.stateStack = (this.stateStack.Clone() as Stack);
    }

    private void BeginStateFrame()
    {
        this.savedStates.Push(this.stateStack);
        // An empty clip stack makes CurrentLayer fall back to the group just pushed on layerStack
        // instead of an outer clip group.
        this.stateStack = new Stack();
    }

    private void EndStateFrame()
    {
        // Without a saved stack the current one is kept, so an extra end call does not throw.
        if (this.savedStates.Count > 0)
        {
            this.stateStack = (this.savedStates.Pop() as Stack);
        }
    }

    public override void RestoreState()
    {
        base.RestoreGraphicsState();
        // The clip stack is restored only when a graphics state remains after the base restore.
        if (this.State() != null)
        {
            EndStateFrame();
        }
    }

    protected override void ApplyBrush(BrushStyle brush, ShapeHandle shape)
    {
        float alpha = this.State().FillAlpha();
        this.ClampFillAlpha(ref alpha);
        ElementKey elementKey = shape.Native() as ElementKey;
        elementKey.SetBrush(brush.Native() as PaintSource);
        // Opacity paints receive the alpha even when it is 1; color sources are changed only when
        // alpha differs from 1.
        OpacityValue opacity = elementKey.Brush() as OpacityValue;
        if (opacity != null)
        {
            opacity.SetOpacity(alpha);
        }
        else
        {
            ColorSource colorSource = elementKey.Brush() as ColorSource;
            if (colorSource != null && alpha != 1f)
            {
                ArgbColor color = colorSource.Color();
                colorSource.SetColor(ArgbColor.FromArgb((int)(alpha * 255f), color.R(), color.G(), color.B()));
            }
        }
        if (this.hasPendingRestore)
        {
            // Remembered so the next ApplyPenSettings puts its pen on this same element.
            this.currentPath = elementKey;
        }
        CurrentLayer.Add(elementKey);
    }

    private void ClampFillAlpha(ref float alpha)
    {
        PdfResource resource = (PdfResource)((GraphicsStateNode)this.State()).Resource();
        // Walks up every parent resource and keeps the smallest fill alpha: a state value of 0.8
        // under a parent with 0.5 yields 0.5.
        while (resource.HasParent())
        {
            resource = (PdfResource)resource.Parent();
            alpha = Math.Min(alpha, (resource as ExtendedGraphicsState).FillAlpha());
        }
    }

    private void ClampStrokeAlpha(ref float alpha)
    {
        PdfResource resource = (PdfResource)((GraphicsStateNode)this.State()).Resource();
        // Same walk as ClampFillAlpha, using stroke alpha.
        while (resource.HasParent())
        {
            resource = (PdfResource)resource.Parent();
            alpha = Math.Min(alpha, (resource as ExtendedGraphicsState).StrokeAlpha());
        }
    }

    protected override void ExtractPath(PathInput input, out ShapeHandle shape)
    {
        PathSource pathSource = input as PathSource;
        pathSource.Builder();
        // CollectPath never assigns a shape, so shape comes back null and the path builder is
        // added to the current layer directly.
        this.CollectPath(input, out shape);
    }

    public override void WritePosition(float x, float y)
    {
        Trace(string.Format(PdfNamedAction.DecodeString("mf98387ec9c384b8c88ddd7e78b3bf5e4".Substring(0, 0), 3), x, y));
    }

    public override void DrawRectangle(RectangleInfo rectangle)
    {
        // The rectangle is built at the origin from only its size and brush; the wrapping group's
        // transform from the current state places it.
        RectangleShape rectangleShape = new RectangleShape(new PointF(0f, 0f), new SizeF((float)rectangle.Width(), (float)rectangle.Height()), ((RectangleShape)rectangle.Native()).Brush());
        RenderGroup renderGroup = new RenderGroup();
        renderGroup.SetTransform((FillPaint)this.State().Transform().Native());
        renderGroup.Add(rectangleShape);
        this.CurrentLayer.Add(renderGroup);
    }

    public override void PaintImage(ImageRenderer image)
    {
        if (!this.visible)
        {
            return;
        }
        float alpha = this.State().FillAlpha();
        this.ClampFillAlpha(ref alpha);
        // The image draws into the current layer with the clamped fill alpha and the page height.
        image.Render(this.CurrentLayer, alpha, this.PageHeight());
    }

    protected override void ApplyFill(ShapeHandle shape, Entities.FillMode fillMode)
    {
        if (shape == null)
        {
            return;
        }
        // No fill is painted here: a new group clipped to the shape is added and pushed on
        // stateStack, so later drawing goes inside it until the clip stack is replaced.
        RenderGroup renderGroup = new RenderGroup();
        this.CurrentLayer.Add(renderGroup);
        this.stateStack.Push(renderGroup);
        // The clone keeps the caller's shape untransformed.
        shape = shape.Clone();
        shape.Transform(this.State().Transform());
        // After the current transform, (1,0,0,-1,0,H) maps y to H - y: with a page height of 792,
        // y = 100 becomes 692.
        shape.Transform(TransformFactory.Create(1f, 0f, 0f, -1f, 0f, (float)this.PageHeight(), this.LayerKind()));
        ElementKey elementKey = shape.Native() as ElementKey;
        renderGroup.SetClip(elementKey.Geometry());
        switch (fillMode)
        {
            case Entities.FillMode.Alternate:
                renderGroup.Clip().SetFillMode(System.Drawing.Drawing2D.FillMode.Alternate);
                return;
            case Entities.FillMode.Winding:
                renderGroup.Clip().SetFillMode(System.Drawing.Drawing2D.FillMode.Winding);
                return;
            default:
                // The clip group is already pushed when an unknown fill mode throws.
                throw new ArgumentOutOfRangeException(PdfNamedAction.DecodeString("m08f4b46d9fa64f16b0c0eab1fd12e500".Substring(0, 0), 4));
        }
    }

    private void CollectPath(PathInput input, out ShapeHandle shape)
    {
        shape = null;
        PathSource pathSource = input as PathSource;
        PathBuilder builder = pathSource.Builder() as PathBuilder;
        // Without a path builder nothing is added.
        if (builder == null)
        {
            return;
        }
        if (this.interactive)
        {
            GlyphLayout.AdvanceCollector collector = new GlyphLayout.AdvanceCollector();
            double advance = 0.0;
            PathElement previous = null;
            // Each element's advance is emitted when the next element arrives: its width plus
            // character spacing, plus word spacing when its char code is 32, placed at its X and
            // negated Y. Widths 5 and 3 with character spacing 1 and no spaces give advances 6 and
            // 4. A glyph whose width is zero produces no entry.
            foreach (PathElement element in input.Text().Elements())
            {
                if (advance > 0.0)
                {
                    if (previous.CharCode() == 32)
                    {
                        advance += previous.WordSpacing() + previous.CharSpacing();
                    }
                    else
                    {
                        advance += previous.CharSpacing();
                    }
                    collector.AddAdvance(null, (float)advance, (float)previous.Bounds().X, -(float)previous.Bounds().Y);
                    advance = 0.0;
                }
                advance += element.Bounds().Width;
                previous = element;
            }
            if (previous != null)
            {
                // The last element is emitted after the loop; a trailing space gets word spacing
                // but no character spacing.
                if (previous.CharCode() == 32)
                {
                    advance += previous.WordSpacing();
                }
                else
                {
                    advance += previous.CharSpacing();
                }
                collector.AddAdvance(null, (float)advance, (float)previous.Bounds().X, -(float)previous.Bounds().Y);
            }
            builder.SetAdvances(collector.Build());
        }
        this.CurrentLayer.Add(builder);
    }

    public override void Dispose()
    {
        Trace(PdfNamedAction.DecodeString("mdf9151b3c9444805944f60cd994ab32d".Substring(0, 0), 5));
    }

    void IDisposable.Dispose()
    {
        // The interface call forwards to the public override, so both paths run the same code.
        this.Dispose();
    }

    private static void Trace(string message)
    {
    }
}
