/*
 * Builds a tree of element objects on a GdiPlusPage from drawing calls instead of painting pixels.
 * The constructor adds a page-sized ContentNode showing the root group, and fills, strokes, text
 * and images are then added as children of CurrentState. Two stacks shape that tree: stateStack
 * holds one GroupElement per open saved state or layer, and layerStack holds clip groups pushed by
 * FillPath, which take precedence in CurrentState. Each SaveState or BeginLayer pushes onto both
 * stateStack and layerStackHistory, so it must be paired with RestoreState or EndLayer, which pop
 * them. Stroke styling turns the state's caps, joins and dash pattern into pen settings scaled to
 * device units.
 */
using System;
using System.Collections;
using System.Drawing.Drawing2D;
using Entities = LanvoDex.General.Render.ViewLayer.Entities;

internal class GdiPlusPageRenderer : RenderBase, IDisposable
{
    /// <summary>
    /// When set, ApplyFillStyle remembers the filled element, and the next ApplyStrokeStyle gives
    /// that same element a pen instead of adding a second element.
    /// </summary>
    private bool hasDash;
    /// <summary>
    /// Earlier layerStack instances; SaveLayerStack and PushLayer each push one, and
    /// RestoreLayerStack pops one back.
    /// </summary>
    private Stack layerStackHistory;
    /// <summary>
    /// One GroupElement per open saved state or layer; the bottom entry is the root group shown by
    /// the page's content node.
    /// </summary>
    private Stack stateStack;
    private bool fillEnabled;
    private bool strokeEnabled;
    /// <summary>
    /// Clip groups created by FillPath within the current state; when it is not empty, its top is
    /// where new elements go.
    /// </summary>
    private Stack layerStack;
    private GdiPlusPage page;
    /// <summary>
    /// Filled element waiting for its pen while hasDash is set; ApplyStrokeStyle clears it after
    /// assigning the pen.
    /// </summary>
    private PathElement currentPath;

    // Methods
    public GdiPlusPageRenderer(RenderTarget bitmap)
        : this(bitmap, LayerFactory.Create(LanvoDex.General.Render.ViewLayer.LayerType.GDIPlus))
    {
        this.stateStack.Push(new GroupElement());
    }

    public GdiPlusPageRenderer(RenderTarget bitmap, ILayer layerInfo)
        : base(LanvoDex.General.Render.ViewLayer.LayerType.PS, bitmap, layerInfo)
    {
        this.layerStackHistory = new Stack();
        this.stateStack = new Stack();
        this.layerStack = new Stack();
        // The target must be a GdiPlusPage, because this cast throws InvalidCastException for any
        // other RenderTarget.
        this.page = (GdiPlusPage)bitmap;
        this.stateStack.Push(new GroupElement());
        // The root content node spans the page size and shows the current group, so everything
        // added under CurrentState ends up on the page.
        ContentNode node = new ContentNode((float)this.Width, (float)this.Height);
        node.Content = this.CurrentState;
        this.page.Nodes.Add(node);
        this.State.StrokeColor = new Color(0, 0, 0);
        this.State.FillColor = new Color(0, 0, 0);
    }

    // Properties
    public bool HasStroke
    {
        get { return this.strokeEnabled; }
        set { this.strokeEnabled = value; }
    }

    public bool HasFill
    {
        get { return this.fillEnabled; }
        set { this.fillEnabled = value; }
    }

    public override RenderTarget Page
    {
        get
        {
            DebugWrite(LanvoDex.Actions.PdfNamedAction.DecodeString("㡡䥣s졥堣筥䩣െ찥䡣坥䩣渥㥣㉗唀", 11));
            return this.page;
        }
    }

    public override bool CanRender
    {
        get { return true; }
    }

    /// <summary>
    /// Elements go to the innermost clip group if there is one, otherwise to the group of the
    /// innermost saved state.
    /// </summary>
    public GroupElement CurrentState
    {
        get
        {
            if (this.layerStack.Count > 0)
            {
                return this.layerStack.Peek() as GroupElement;
            }
            return this.stateStack.Peek() as GroupElement;
        }
    }

    // Methods
    public override void SaveState(IRenderContext context)
    {
        // The new group collects what is drawn until RestoreState; the fresh layer stack means
        // clip groups from the outer state stop receiving elements.
        this.stateStack.Push(new GroupElement());
        this.SaveLayerStack();
    }

    public override void RestoreState(IRenderContext context)
    {
        // The outer clip stack is restored before popping, so the finished group is attached to
        // the outer CurrentState and nests in the tree.
        this.RestoreLayerStack();
        GroupElement group = this.stateStack.Pop() as GroupElement;
        this.CurrentState.AddChild(group);
    }

    public override void BeginLayer(IRenderContext context)
    {
        this.stateStack.Push(new GroupElement());
        this.SaveLayerStack();
    }

    public override void EndLayer(IRenderContext context)
    {
        // Unlike RestoreState, the popped group is not attached anywhere, so elements added to it
        // do not reach the tree.
        this.stateStack.Pop();
        this.State.Restore(context);
        this.RestoreLayerStack();
    }

    public override void ConcatenateMatrix(float a, float b, float c, float d, float e, float f)
    {
        ILayer current = this.State.Transform;
        // Matrix.Multiply prepends by default, so the new matrix is applied before the current
        // transform; the six resulting elements are written back into the state's transform.
        Matrix matrix = new Matrix(current.M11, current.M12, current.M21, current.M22, current.OffsetX, current.OffsetY);
        matrix.Multiply(new Matrix(a, b, c, d, e, f));
        float[] elements = matrix.Elements;
        this.State.Transform.SetElements(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
    }

    public override void WriteTo(System.IO.Stream stream, PageExportOptions options)
    {
        DebugWrite(LanvoDex.Actions.PdfNamedAction.DecodeString("", 15));
    }

    internal static LineCap ToGdiLineCap(Entities.LineCap lineCap)
    {
        // Any cap outside the three named values maps to Square.
        switch (lineCap)
        {
            case Entities.LineCap.ButtCap:
                return LineCap.Flat;

            case Entities.LineCap.RoundCap:
                return LineCap.Round;

            case Entities.LineCap.SquareCap:
                return LineCap.Square;
        }
        return LineCap.Square;
    }

    internal static DashCap ToGdiDashCap(Entities.LineCap lineCap)
    {
        // GDI+ dash caps have no square form, so SquareCap and unknown values both give Flat.
        switch (lineCap)
        {
            case Entities.LineCap.ButtCap:
                return DashCap.Flat;

            case Entities.LineCap.RoundCap:
                return DashCap.Round;

            case Entities.LineCap.SquareCap:
                return DashCap.Flat;
        }
        return DashCap.Flat;
    }

    internal static LineJoin ToGdiLineJoin(Entities.LineJoin lineJoin)
    {
        // Any join outside the three named values maps to Miter.
        switch (lineJoin)
        {
            case Entities.LineJoin.MitterJoin:
                return LineJoin.Miter;

            case Entities.LineJoin.RoundJoin:
                return LineJoin.Round;

            case Entities.LineJoin.BevelJoin:
                return LineJoin.Bevel;
        }
        return LineJoin.Miter;
    }

    protected override void ApplyStrokeStyle(StrokeStyle stroke, PagePath path)
    {
        // Deferred case: the element already added by ApplyFillStyle takes the pen and the
        // device-scaled width, and nothing new is added to the tree.
        if (this.hasDash && this.currentPath != null)
        {
            this.currentPath.Pen = stroke.Pen as PenElement;
            if (this.currentPath.Pen != null)
            {
                this.currentPath.Pen.Width = (float)this.ToDeviceLength((double)this.State.LineWidth);
            }
            this.currentPath = null;
            return;
        }

        // Line width is converted to device units; a zero width becomes 1 so the stroke is still
        // drawn as the thinnest line.
        stroke.Width = (float)this.ToDeviceLength((double)this.State.LineWidth);
        if (stroke.Width == 0f)
        {
            stroke.Width = 1f;
        }

        PenElement pen = stroke.Pen as PenElement;
        LineCap lineCap = ToGdiLineCap(this.State.LineCap);
        if (this.State.DashPattern != null)
        {
            int count = this.State.DashPattern.Length;
            // Dashing applies only when the pattern has at least two entries and the second is not
            // near zero; otherwise the pen stays solid.
            if (count > 1 && Math.Abs(this.State.DashPattern[1]) > 0.01f)
            {
                pen.DashOffset = 1f;
                float[] dashes = new float[count];
                Array.Copy(this.State.DashPattern, 0, dashes, 0, count);
                for (int i = 0; i < dashes.Length; i++)
                {
                    // GDI+ dash lengths are multiples of the pen width, so each device length is
                    // divided by the width; e.g. a 6-unit dash at width 2 becomes 3.
                    dashes[i] = (float)this.ToDeviceLength((double)dashes[i]) / stroke.Width;
                }
                // For round and square caps one pen width moves from the second entry to the
                // first; e.g. [3, 3] becomes [4, 2].
                if (lineCap != LineCap.Flat)
                {
                    dashes[0] = dashes[0] + 1f;
                    if (dashes.Length > 1)
                    {
                        dashes[1] = dashes[1] - 1f;
                    }
                }
                // Any entry below one pen width is raised to 1, so no dash or gap is shorter than
                // the pen is wide, including a second entry that the cap shift took to zero or
                // below.
                for (int i = 0; i < dashes.Length; i++)
                {
                    if (dashes[i] < 1f)
                    {
                        dashes[i] = 1f;
                    }
                }
                pen.DashPattern = dashes;
                pen.DashCap = ToGdiDashCap(this.State.LineCap);
            }
        }

        pen.StartCap = lineCap;
        pen.LineJoin = ToGdiLineJoin(this.State.LineJoin);
        pen.MiterLimit = this.State.MiterLimit;
        pen.EndCap = lineCap;

        // The path's geometry must be a PathElement; it receives the configured pen and is then
        // added to CurrentState.
        PathElement element = path.Geometry as PathElement;
        element.Pen = stroke.Pen as PenElement;
        // Stroke alpha is limited by every ancestor state; when it differs from 1 it sets a
        // gradient's Alpha or a solid colour's alpha byte, e.g. 0.5 gives 127.
        float alpha = this.State.StrokeAlpha;
        this.ClampStrokeAlpha(ref alpha);
        if (alpha != 1f)
        {
            GradientBrushElement gradient = element.Pen.Brush as GradientBrushElement;
            if (gradient != null)
            {
                gradient.Alpha = alpha;
            }
            else
            {
                SolidBrushElement solid = element.Pen.Brush as SolidBrushElement;
                if (solid != null)
                {
                    ColorValue color = solid.Color;
                    solid.Color = ColorValue.FromArgb((int)(alpha * 255f), color.Red, color.Green, color.Blue);
                }
            }
        }
        this.CurrentState.AddChild(element);
    }

    public override void PushLayer()
    {
        base.PushGraphicsState();
        // Unlike SaveLayerStack, the new layer stack is a copy of the current one, so the existing
        // clip groups stay in effect.
        this.layerStackHistory.Push(this.layerStack);
        this.layerStack = this.layerStack.Clone() as Stack;
    }

    private void SaveLayerStack()
    {
        this.layerStackHistory.Push(this.layerStack);
        this.layerStack = new Stack();
    }

    private void RestoreLayerStack()
    {
        // With an empty history the current layer stack is left as is, so an unmatched restore
        // does not throw.
        if (this.layerStackHistory.Count > 0)
        {
            this.layerStack = this.layerStackHistory.Pop() as Stack;
        }
    }

    public override void Finish()
    {
        base.CompleteRendering();
        if (this.State != null)
        {
            this.RestoreLayerStack();
        }
    }

    protected override void ApplyFillStyle(FillStyle fill, PagePath path)
    {
        // Fill alpha is clamped like stroke alpha; a gradient's Alpha is always set, while a solid
        // colour changes only when alpha differs from 1.
        float alpha = this.State.FillAlpha;
        this.ClampFillAlpha(ref alpha);
        PathElement element = path.Geometry as PathElement;
        element.Brush = fill.Brush as BrushElement;
        GradientBrushElement gradient = element.Brush as GradientBrushElement;
        if (gradient != null)
        {
            gradient.Alpha = alpha;
        }
        else
        {
            SolidBrushElement solid = element.Brush as SolidBrushElement;
            if (solid != null && alpha != 1f)
            {
                ColorValue color = solid.Color;
                solid.Color = ColorValue.FromArgb((int)(alpha * 255f), color.Red, color.Green, color.Blue);
            }
        }
        // With hasDash set, the element is kept so the following stroke call can reuse it rather
        // than adding a duplicate.
        if (this.hasDash)
        {
            this.currentPath = element;
        }
        this.CurrentState.AddChild(element);
    }

    private void ClampFillAlpha(ref float alpha)
    {
        // Walks up from the current state through each parent link, keeping the smallest fill
        // alpha; e.g. 0.8 under parents 0.5 and 0.9 gives 0.5.
        StateLink link = ((IStateNode)this.State).Link;
        while (link.HasParent())
        {
            link = link.Parent;
            alpha = Math.Min(alpha, ((GraphicsState)link).FillAlpha);
        }
    }

    private void ClampStrokeAlpha(ref float alpha)
    {
        // Same walk as ClampFillAlpha, but over the stroke alpha of each ancestor state.
        StateLink link = ((IStateNode)this.State).Link;
        while (link.HasParent())
        {
            link = link.Parent;
            alpha = Math.Min(alpha, ((GraphicsState)link).StrokeAlpha);
        }
    }

    protected override void Prepare(TextObject text, out PagePath path)
    {
        GdiTextObject gdiText = text as GdiTextObject;
        gdiText.GetElement();
        // Spacing is built onto the text element and the element is added to CurrentState; path
        // always comes back null.
        this.BuildTextSpacing(text, out path);
    }

    public override void WriteOperator(float x, float y)
    {
        DebugWrite(String.Format(LanvoDex.Actions.PdfNamedAction.DecodeString("紿뤻妶렸⾺笽堿⎻ݺ瞹倻Ḿ", 9), x, y));
    }

    /// <summary>
    /// Draw an image.
    /// </summary>
    /// <param name="imageToDraw">Image to draw.</param>
    public override void DrawImage(PageImage imageToDraw)
    {
        // The image is placed at the origin at its own size, inside a new group that carries the
        // rotation of the current transform.
        var imageRect = new ImageElement(new System.Drawing.PointF(0f, 0f), new System.Drawing.SizeF((float)imageToDraw.Width, (float)imageToDraw.Height), ((ImageElement)imageToDraw.Source).Image);
        var image = new GroupElement();
        image.Rotation = (TextRotation)this.State.Transform.Rotation;
        image.AddChild(imageRect);
        this.CurrentState.AddChild(image);
    }

    public override void DrawGlyphs(GlyphRun glyphs)
    {
        // Glyphs are drawn only when stroking is enabled, using the clamped fill alpha and the
        // page height.
        if (!this.strokeEnabled)
        {
            return;
        }
        float alpha = this.State.FillAlpha;
        this.ClampFillAlpha(ref alpha);
        glyphs.Draw((IElementContainer)this.CurrentState, alpha, this.Height);
    }

    protected override void FillPath(PagePath path, Entities.FillMode fillMode)
    {
        // A null path adds nothing to the tree.
        if (path == null)
        {
            return;
        }
        // The path is not painted here; it becomes a clip group pushed onto layerStack, so later
        // elements go inside it until the layer stack is restored.
        GroupElement clip = new GroupElement();
        this.CurrentState.AddChild(clip);
        this.layerStack.Push(clip);
        // The path is cloned so the caller's path stays unchanged, then moved by the current
        // transform and flipped so that y maps to Height minus y.
        path = path.Clone();
        path.Transform(this.State.Transform);
        path.Transform(LayerFactory.CreateMatrix(1f, 0f, 0f, -1f, 0f, (float)this.Height, this.Scale));
        PathElement element = path.Geometry as PathElement;
        clip.ClipPath = element.Path;
        // An unknown fill mode throws after the clip group has already been added and pushed.
        switch (fillMode)
        {
            case Entities.FillMode.Alternate:
                clip.ClipPath.FillMode = FillMode.Alternate;
                return;

            case Entities.FillMode.Winding:
                clip.ClipPath.FillMode = FillMode.Winding;
                return;

            default:
                throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.DecodeString("", 19));
        }
    }

    private void BuildTextSpacing(TextObject text, out PagePath path)
    {
        path = null;
        GdiTextObject gdiText = text as GdiTextObject;
        TextElement element = gdiText.GetElement() as TextElement;
        if (element == null)
        {
            return;
        }
        // Spacing is computed only when fill is enabled; the element is added to CurrentState in
        // either case.
        if (this.fillEnabled)
        {
            GlyphPath.Builder builder = new GlyphPath.Builder();
            double gap = 0d;
            GlyphInfo previous = null;
            // Each glyph's gap is its advance plus the spacing after it, flushed to the builder
            // when the next glyph is reached; a space (code 32) adds both word and character
            // spacing.
            foreach (GlyphInfo glyph in text.Layout.Glyphs)
            {
                if (gap > 0d)
                {
                    if (previous.CharCode == 32)
                    {
                        gap += previous.WordSpacing + previous.CharSpacing;
                    }
                    else
                    {
                        gap += previous.CharSpacing;
                    }
                    // Each gap is placed at the preceding glyph's position, with y negated.
                    builder.AddGap((GlyphPath.Figure)null, (float)gap, (float)previous.Placement.X, -(float)previous.Placement.Y);
                    gap = 0d;
                }
                gap += glyph.Placement.Advance;
                previous = glyph;
            }
            // The last gap is flushed after the loop; here a space gets only word spacing, e.g.
            // advance 5, character spacing 1 and word spacing 2 give 7 rather than the 8 used
            // inside the loop.
            if (previous != null)
            {
                if (previous.CharCode == 32)
                {
                    gap += previous.WordSpacing;
                }
                else
                {
                    gap += previous.CharSpacing;
                }
                builder.AddGap((GlyphPath.Figure)null, (float)gap, (float)previous.Placement.X, -(float)previous.Placement.Y);
            }
            element.Spacing = builder.Build();
        }
        this.CurrentState.AddChild(element);
    }

    public override void Dispose()
    {
        DebugWrite(LanvoDex.Actions.PdfNamedAction.DecodeString("䕚橜䥞絠焢移䭤基坨㱪", 3));
    }

    void IDisposable.Dispose()
    {
        // The explicit interface implementation forwards to the public override.
        this.Dispose();
    }

    private static void DebugWrite(string message)
    {
    }
}
