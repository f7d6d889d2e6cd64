/*
 * Builds a retained tree of vector shapes from PDF drawing calls, rooted in one canvas that the
 * constructor adds to the page. The layers stack holds the nesting of layer and group nodes, and
 * activeLayers holds the clip groups pushed by ClipPath; CurrentLayer picks the innermost clip
 * group if there is one, else the top layer. BeginLayer/BeginGroup and SaveState park the clip
 * stack in savedLayerStacks, and EndLayer/EndGroup and RestoreState bring it back, so clips stay
 * inside their scope. DrawPath, ApplyStrokeColor, BuildTextPath, DrawBounds and ClipPath all
 * append to CurrentLayer, with alpha capped by every enclosing group.
 */
using System;
using System.Collections;
using System.IO;
using LanvoDex.Actions;
using GdiDashCap = System.Drawing.Drawing2D.DashCap;
using GdiFillMode = System.Drawing.Drawing2D.FillMode;
using GdiLineCap = System.Drawing.Drawing2D.LineCap;
using GdiLineJoin = System.Drawing.Drawing2D.LineJoin;
using GdiMatrix = System.Drawing.Drawing2D.Matrix;
using LayerType = LanvoDex.General.Render.ViewLayer.LayerType;
using ViewFillMode = LanvoDex.General.Render.ViewLayer.Entities.FillMode;
using ViewLineCap = LanvoDex.General.Render.ViewLayer.Entities.LineCap;
using ViewLineJoin = LanvoDex.General.Render.ViewLayer.Entities.LineJoin;

/// <summary>
/// Renders the content of a PDF page into a tree of vector shapes.
/// </summary>
internal class PdfCanvasRenderer : CanvasRendererBase, IDisposable
{
    #region Attributes

    /// <summary>
    /// The stack to store the saved clipping layer stacks.
    /// </summary>
    private Stack savedLayerStacks;

    /// <summary>
    /// The stack of layer groups.
    /// </summary>
    private Stack layers;

    /// <summary>
    /// The stack of the clipping layers in use.
    /// </summary>
    private Stack activeLayers;

    /// <summary>
    /// The constructor's page argument, cast; the canvas is added to its elements and Page returns
    /// this same object.
    /// </summary>
    private PageBody pageBody;

    /// <summary>
    /// Text style saved by ApplyStrokeColor when combineTextStroke is set; the next DrawPath gives
    /// it that path's paint style and clears it instead of adding the path as its own shape.
    /// </summary>
    private StyleState currentPen;

    /// <summary>
    /// Read only by BuildTextPath: when false, text shapes are still added but get no geometry
    /// built from glyph runs.
    /// </summary>
    private bool fillEnabled;

    /// <summary>
    /// Gates DrawStroke; when false the visitor is never called.
    /// </summary>
    private bool strokeEnabled;

    #endregion

    #region Attributes and properties

    /// <summary>
    /// Gets/Sets a value indicating whether to show strokes.
    /// </summary>
    public bool ShowStroke
    {
        get { return strokeEnabled; }
        set { strokeEnabled = value; }
    }

    /// <summary>
    /// Gets/Sets a value indicating whether to show fills.
    /// </summary>
    public bool ShowFill
    {
        get { return fillEnabled; }
        set { fillEnabled = value; }
    }

    /// <summary>
    /// Gets the page.
    /// </summary>
    public override CanvasPage Page
    {
        get
        {
            Log(PdfNamedAction.b("", 18));
            return pageBody;
        }
    }

    /// <summary>
    /// Determines whether the renderer can render.
    /// </summary>
    public override bool CanRender
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// Gets the layer that receives the drawn shapes.
    /// </summary>
    public GroupNode CurrentLayer
    {
        get
        {
            // While any clip group is active in this scope, shapes go into the innermost one,
            // which was itself added to the layer that was current when it was pushed, so the clip
            // wraps all later drawing.
            if (activeLayers.Count > 0)
            {
                return activeLayers.Peek() as GroupNode;
            }
            // Stack.Peek throws InvalidOperationException on an empty stack, so this relies on the
            // root group pushed by the constructor staying at the bottom.
            return layers.Peek() as GroupNode;
        }
    }

    #endregion

    #region Constructors

    /// <summary>
    /// The constructor.
    /// </summary>
    /// <param name="page">The context page.</param>
    public PdfCanvasRenderer(CanvasPage page)
        : this(page, MatrixFactory.CreateIdentity(LayerType.GDIPlus))
    {
        layers.Push(new GroupNode());
    }

    /// <summary>
    /// The constructor.
    /// </summary>
    /// <param name="page">The context page.</param>
    /// <param name="matrix">The initial matrix.</param>
    public PdfCanvasRenderer(CanvasPage page, TransformMatrix matrix)
        : base(LayerType.PS, page, matrix)
    {
        // The stacks must exist before CurrentLayer is read a few lines below.
        savedLayerStacks = new Stack();
        layers = new Stack();
        activeLayers = new Stack();
        pageBody = (PageBody)(object)page;
        // This root group becomes the canvas's only child, so everything drawn ends up under it.
        layers.Push(new GroupNode());
        Canvas canvas = new Canvas((float)PageWidth(), (float)PageHeight());
        canvas.AddChild((ChartShape)CurrentLayer);
        pageBody.Elements().Add(canvas);
        // Stroke and fill paints default to black until the content sets others.
        CurrentState().SetStrokePaint(new RgbColor((byte)0, (byte)0, (byte)0));
        CurrentState().SetFillPaint(new RgbColor((byte)0, (byte)0, (byte)0));
    }

    #endregion

    #region Methods implementation

    /// <summary>
    /// Begins a new layer.
    /// </summary>
    /// <param name="state">The graphics state.</param>
    public override void BeginLayer(GraphicsStateEntry state)
    {
        // A fresh group plus an empty clip stack, so clips from outside do not capture shapes
        // drawn into the new layer.
        layers.Push(new GroupNode());
        PushLayers();
    }

    /// <summary>
    /// Ends the current layer.
    /// </summary>
    /// <param name="state">The graphics state.</param>
    public override void EndLayer(GraphicsStateEntry state)
    {
        // The clip stack is restored before the pop, so the finished group is attached to whatever
        // was current before BeginLayer, the enclosing clip group or layer.
        PopLayers();
        GroupNode group = layers.Pop() as GroupNode;
        CurrentLayer.AddChild((ChartShape)group);
    }

    /// <summary>
    /// Begins a new group.
    /// </summary>
    /// <param name="state">The graphics state.</param>
    public override void BeginGroup(GraphicsStateEntry state)
    {
        // Same setup as BeginLayer: a new group and an empty clip stack.
        layers.Push(new GroupNode());
        PushLayers();
    }

    /// <summary>
    /// Ends the current group.
    /// </summary>
    /// <param name="state">The graphics state.</param>
    public override void EndGroup(GraphicsStateEntry state)
    {
        // The popped group is not attached here; the given state is merged into the current one
        // and then the clip stack saved by BeginGroup is restored.
        layers.Pop();
        CurrentState().Concatenate(state);
        PopLayers();
    }

    /// <summary>
    /// Concatenates the given matrix with the current transformation.
    /// </summary>
    public override void ApplyTransform(float m11, float m12, float m21, float m22, float dx, float dy)
    {
        // The current matrix is copied into a GDI+ Matrix only to use its multiplication; Multiply
        // prepends by default, so the result is new × current, and the six elements (m11, m12,
        // m21, m22, dx, dy) are written back into the existing transformation object.
        TransformMatrix current = CurrentState().Transformation();
        GdiMatrix matrix = new GdiMatrix(current.M11(), current.M12(), current.M21(), current.M22(), current.OffsetX(), current.OffsetY());
        matrix.Multiply(new GdiMatrix(m11, m12, m21, m22, dx, dy));
        float[] elements = matrix.Elements;
        CurrentState().Transformation().SetElements(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
    }

    /// <summary>
    /// Initializes the image stream.
    /// </summary>
    public override void InitializeStream(Stream stream, ImageData image)
    {
        Log(PdfNamedAction.b("", 2));
    }

    #endregion

    #region Help Methods

    /// <summary>
    /// Any value outside the three known caps falls back to Square.
    /// </summary>
    internal static GdiLineCap ToGdiLineCap(ViewLineCap lineCap)
    {
        switch (lineCap)
        {
            case ViewLineCap.ButtCap:
                return GdiLineCap.Flat;
            case ViewLineCap.RoundCap:
                return GdiLineCap.Round;
            case ViewLineCap.SquareCap:
                return GdiLineCap.Square;
        }
        return GdiLineCap.Square;
    }

    /// <summary>
    /// GDI+ DashCap has no square form, so SquareCap and any unknown value map to Flat.
    /// </summary>
    internal static GdiDashCap ToGdiDashCap(ViewLineCap lineCap)
    {
        switch (lineCap)
        {
            case ViewLineCap.ButtCap:
                return GdiDashCap.Flat;
            case ViewLineCap.RoundCap:
                return GdiDashCap.Round;
            case ViewLineCap.SquareCap:
                return GdiDashCap.Flat;
        }
        return GdiDashCap.Flat;
    }

    /// <summary>
    /// Unknown joins fall back to Miter.
    /// </summary>
    internal static GdiLineJoin ToGdiLineJoin(ViewLineJoin lineJoin)
    {
        switch (lineJoin)
        {
            case ViewLineJoin.MitterJoin:
                return GdiLineJoin.Miter;
            case ViewLineJoin.RoundJoin:
                return GdiLineJoin.Round;
            case ViewLineJoin.BevelJoin:
                return GdiLineJoin.Bevel;
        }
        return GdiLineJoin.Miter;
    }

    /// <summary>
    /// Saves the current clip stack object and starts an empty one; PopLayers undoes it.
    /// </summary>
    private void PushLayers()
    {
        savedLayerStacks.Push(activeLayers);
        activeLayers = new Stack();
    }

    /// <summary>
    /// With nothing saved, the current clip stack is kept as it is.
    /// </summary>
    private void PopLayers()
    {
        if (savedLayerStacks.Count > 0)
        {
            activeLayers = savedLayerStacks.Pop() as Stack;
        }
    }

    /// <summary>
    /// Starts from the owner of the current state and moves up first, so only ancestors are
    /// compared: a fill alpha of 0.8 under parents with 0.5 and 0.9 becomes 0.5.
    /// </summary>
    private void LimitFillAlpha(ref float alpha)
    {
        StateOwner owner = (StateOwner)(object)((StateNode)(object)CurrentState()).Owner();
        while (owner.HasParentGroup())
        {
            owner = (StateOwner)(object)owner.ParentGroup();
            alpha = Math.Min(alpha, ((FloatMetric)(object)owner).FillAlpha());
        }
    }

    /// <summary>
    /// Same walk as LimitFillAlpha, but over each ancestor's stroke alpha.
    /// </summary>
    private void LimitStrokeAlpha(ref float alpha)
    {
        StateOwner owner = (StateOwner)(object)((StateNode)(object)CurrentState()).Owner();
        while (owner.HasParentGroup())
        {
            owner = (StateOwner)(object)owner.ParentGroup();
            alpha = Math.Min(alpha, ((FloatMetric)(object)owner).StrokeAlpha());
        }
    }

    private static void Log(string message)
    {
    }

    #endregion

    #region Other Methods

    protected override void DrawPath(PathContext context, RenderState state)
    {
        // Combined text stroke: the path only styles the text shape saved by ApplyStrokeColor,
        // with its outline width scaled like a normal stroke.
        if (combineTextStroke && currentPen != null)
        {
            currentPen.SetPaintStyle(context.Style() as PaintStyle);
            if (currentPen.Outline() != null)
            {
                currentPen.Outline().SetWidth((float)base.ScaleLength((double)CurrentState().LineWidth()));
            }
            currentPen = null;
            return;
        }

        // A width that scales to zero is raised to 1, so hairlines stay visible and the dash
        // division below never divides by zero.
        context.SetWidth((float)base.ScaleLength((double)CurrentState().LineWidth()));
        if (context.GetWidth() == 0f)
        {
            context.SetWidth(1f);
        }

        PaintStyle style = context.Style() as PaintStyle;
        GdiLineCap cap = ToGdiLineCap(CurrentState().LineCap());
        if (CurrentState().DashPattern() != null)
        {
            int count = CurrentState().DashPattern().Length;
            // Dashes apply only with at least two entries and a first gap larger than 0.01;
            // otherwise the stroke stays solid.
            if (count > 1 && Math.Abs(CurrentState().DashPattern()[1]) > 0.01f)
            {
                style.SetDashWidth(1f);
                float[] dashes = new float[count];
                Array.Copy(CurrentState().DashPattern(), 0, dashes, 0, count);
                for (int i = 0; i < dashes.Length; i++)
                {
                    // GDI+ measures dash lengths in pen widths, so each scaled length is divided
                    // by the width: a dash of 6 with width 2 becomes 3.
                    dashes[i] = (float)base.ScaleLength((double)dashes[i]) / context.GetWidth();
                }
                // Non-flat caps move one pen width from the first gap to the first dash, keeping
                // their sum: [3, 2] becomes [4, 1].
                if (cap != GdiLineCap.Flat)
                {
                    dashes[0] = dashes[0] + 1f;
                    if (dashes.Length > 1)
                    {
                        dashes[1] = dashes[1] - 1f;
                    }
                }
                for (int i = 0; i < dashes.Length; i++)
                {
                    // Every entry is raised to at least one pen width, so [4, 0.5] becomes [4, 1]
                    // and the period can grow.
                    if (dashes[i] < 1f)
                    {
                        dashes[i] = 1f;
                    }
                }
                style.SetDashPattern(dashes);
                style.SetDashCap(ToGdiDashCap(CurrentState().LineCap()));
            }
        }
        // Start and end caps come from the same mapped cap.
        style.SetStartCap(cap);
        style.SetLineJoin(ToGdiLineJoin(CurrentState().LineJoin()));
        style.SetMiterLimit(CurrentState().MiterLimit());
        style.SetEndCap(cap);

        StyleState pathStyle = state.Style() as StyleState;
        pathStyle.SetPaintStyle(context.Style() as PaintStyle);
        // Stroke alpha is capped by the ancestor groups and only applied when it is not exactly 1.
        float alpha = CurrentState().StrokeAlpha();
        this.LimitStrokeAlpha(ref alpha);
        if (alpha != 1f)
        {
            // A pen gets the opacity directly; a brush instead gets alpha in its color, truncated
            // to an int, so 0.5 gives 127.
            Pen pen = (object)pathStyle.Outline().Paint() as Pen;
            if (pen != null)
            {
                pen.SetOpacity(alpha);
            }
            else
            {
                Brush brush = (object)pathStyle.Outline().Paint() as Brush;
                if (brush != null)
                {
                    Color color = brush.GetColor();
                    brush.SetColor(Color.FromArgb((int)(alpha * 255f), color.Red(), color.Green(), color.Blue()));
                }
            }
        }
        CurrentLayer.AddChild((ChartShape)pathStyle);
    }

    public override void SaveState()
    {
        // The old clip stack is saved and drawing continues on a shallow clone: clips pushed after
        // the save are dropped on restore, while those already active remain.
        base.SaveGraphicsState();
        savedLayerStacks.Push(activeLayers);
        activeLayers = activeLayers.Clone() as Stack;
    }

    public override void RestoreState()
    {
        // The saved clip stack is popped only if a graphics state is still current after the
        // restore.
        base.RestoreGraphicsState();
        if (CurrentState() != null)
        {
            PopLayers();
        }
    }

    protected override void ApplyStrokeColor(StrokeContext context, RenderState state)
    {
        // Text uses fill alpha, capped by ancestors; a pen always gets it as opacity, even at 1,
        // while a brush color changes only when it differs from 1.
        float alpha = CurrentState().FillAlpha();
        this.LimitFillAlpha(ref alpha);
        StyleState textStyle = state.Style() as StyleState;
        textStyle.SetFont(context.Style() as Font);
        Pen pen = (object)textStyle.Fill() as Pen;
        if (pen != null)
        {
            pen.SetOpacity(alpha);
        }
        else
        {
            Brush brush = (object)textStyle.Fill() as Brush;
            if (brush != null && alpha != 1f)
            {
                Color color = brush.GetColor();
                brush.SetColor(Color.FromArgb((int)(alpha * 255f), color.Red(), color.Green(), color.Blue()));
            }
        }
        // Remembered so the next DrawPath styles this text shape instead of adding a separate
        // path.
        if (combineTextStroke)
        {
            currentPen = textStyle;
        }
        CurrentLayer.AddChild((ChartShape)textStyle);
    }

    protected override void PrepareSource(DrawSource source, out RenderState state)
    {
        // A non-text source makes this cast null and the call below throw NullReferenceException;
        // the shape is fetched again in BuildTextPath.
        TextContent text = (object)source as TextContent;
        text.Shape();
        this.BuildTextPath(source, out state);
    }

    private void BuildTextPath(DrawSource source, out RenderState state)
    {
        // Never assigned anything else here, so callers always receive a null state and ClipPath
        // does nothing with it.
        state = null;
        TextContent text = (object)source as TextContent;
        TextShape shape = text.Shape() as TextShape;
        // A shape that is not a TextShape adds nothing.
        if (shape == null)
        {
            return;
        }
        if (fillEnabled)
        {
            PathBuilder.Path path = new PathBuilder.Path();
            double advance = 0d;
            Glyph previous = null;
            foreach (Glyph glyph in source.Text().Glyphs())
            {
                // A glyph's run is emitted only when the next glyph arrives, with spacing added
                // (word plus character spacing for char code 32, character spacing otherwise) at
                // the previous glyph's X and negated Y. Advance 5 with spacing 1 gives a run of 6;
                // a glyph with zero advance emits no run of its own.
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
                    path.AddRun((PathBuilder.Anchor)null, (float)advance, (float)previous.Placement().X, -(float)previous.Placement().Y);
                    advance = 0d;
                }
                advance += glyph.Placement().Advance;
                previous = glyph;
            }
            // The last run gets only word spacing if it is a space, character spacing otherwise.
            if (previous != null)
            {
                if (previous.CharCode() == 32)
                {
                    advance += previous.WordSpacing();
                }
                else
                {
                    advance += previous.CharSpacing();
                }
                path.AddRun((PathBuilder.Anchor)null, (float)advance, (float)previous.Placement().X, -(float)previous.Placement().Y);
                advance = 0d;
            }
            // Geometry is set only when fill is enabled; the shape is added either way.
            shape.SetGeometry(path.ToGeometry());
        }
        CurrentLayer.AddChild((ChartShape)shape);
    }

    public override void EmitPoint(float x, float y)
    {
        Log(string.Format(PdfNamedAction.b("", 0), (object)x, (object)y));
    }

    public override void DrawBounds(Bounds bounds)
    {
        // The rectangle sits at the origin with the bounds' size and its shape's style; the
        // wrapping group's transform, set from the current transformation, places it on the page.
        RectangleShape rectangle = new RectangleShape(new System.Drawing.PointF(0f, 0f), new System.Drawing.SizeF((float)bounds.Width(), (float)bounds.Height()), ((RectangleShape)bounds.Shape()).Style());
        GroupNode group = new GroupNode();
        group.SetTransform((AffineTransform)CurrentState().Transformation().ToAffine());
        group.AddChild((ChartShape)rectangle);
        CurrentLayer.AddChild((ChartShape)group);
    }

    public override void DrawStroke(ElementVisitor visitor)
    {
        if (!strokeEnabled)
        {
            return;
        }
        // Capped fill alpha and page height are passed to the visitor along with the current
        // layer.
        float alpha = CurrentState().FillAlpha();
        this.LimitFillAlpha(ref alpha);
        visitor.Visit((LayerNode)CurrentLayer, alpha, PageHeight());
    }

    protected override void ClipPath(RenderState state, ViewFillMode fillMode)
    {
        // A null state, as PrepareSource always produces, adds no clip.
        if (state == null)
        {
            return;
        }
        // The clip group is attached to the current layer before it is pushed, so successive clips
        // nest and intersect.
        GroupNode group = new GroupNode();
        CurrentLayer.AddChild((ChartShape)group);
        activeLayers.Push(group);
        // The clone keeps the caller's state unchanged; it is moved by the current transformation,
        // then flipped with y' = PageHeight − y, so y = 100 on a 792-high page becomes 692.
        state = state.Clone();
        state.Transform(CurrentState().Transformation());
        state.Transform(MatrixFactory.Create(1f, 0f, 0f, -1f, 0f, (float)PageHeight(), TransformOptions()));
        StyleState clipStyle = state.Style() as StyleState;
        group.SetClip(clipStyle.Geometry());
        // Other fill modes throw after the clip group has already been added and pushed.
        switch (fillMode)
        {
            case ViewFillMode.Alternate:
                group.Clip().SetFillMode(GdiFillMode.Alternate);
                return;
            case ViewFillMode.Winding:
                group.Clip().SetFillMode(GdiFillMode.Winding);
                return;
        }
        throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 4));
    }

    #endregion

    #region IDisposable Members

    public override void Dispose()
    {
        Log(PdfNamedAction.b("", 15));
    }

    void IDisposable.Dispose()
    {
        ((CanvasRendererBase)this).Dispose();
    }

    #endregion
}
