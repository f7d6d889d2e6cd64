/*
 * Builds an in-memory tree of grouped drawing elements from PostScript-style drawing calls and
 * attaches it to the layer buffer passed to the constructor. Every fill, stroke, text run, image
 * and clip lands in CurrentViewScaleState. That is the top clip group on _currentPageScaleStates,
 * or, when that stack is empty, the top group on savePageViewScaleStates. Graphic-state pushes,
 * clip pushes and transparency groups save the current clip stack on _savedPageScaleStates, and
 * the matching pops restore it. Each push therefore needs its pop in order, or later elements nest
 * in the wrong group. Opacity is the lowest tolerance found while walking up past disposed graphic
 * states.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.General.Render.ViewLayer.Entities;

class PostScriptLayer : BrushLayer, IDisposable
{
    /// <summary>
    /// When false, DrawPaths ignores every batch it is given.
    /// </summary>
    public bool SmoothText
    {
        get
        {
            return _smoothText;
        }
        set
        {
            _smoothText = value;
        }
    }

    /// <summary>
    /// When true, BuildText rebuilds each text element's glyph run from the node's glyph cells.
    /// </summary>
    public bool Antiliasing
    {
        get
        {
            return _antiliasing;
        }
        set
        {
            _antiliasing = value;
        }
    }

    public PostScriptLayer(LayerBase viewCanvas)
        : this(viewCanvas, LayerFactory.CreateGeometry(LanvoDex.General.Render.ViewLayer.LayerType.GDIPlus))
    {
        // Pushes a second empty group above the one the chained constructor attached to the
        // buffer, so CurrentViewScaleState returns this newer group.
        savePageViewScaleStates.Push(new ChartSeriesElement());
    }

    public PostScriptLayer(LayerBase viewCanvas, ITransformMatrix defaultPlatfrom)
        : base(LanvoDex.General.Render.ViewLayer.LayerType.PS, viewCanvas, defaultPlatfrom)
    {
        _savedPageScaleStates = new Stack();
        savePageViewScaleStates = new Stack();
        _currentPageScaleStates = new Stack();
        // The cast throws InvalidCastException unless the canvas is a PostScriptLayerBuffer.
        viewCanvasTmp = (PostScriptLayerBuffer)viewCanvas;
        savePageViewScaleStates.Push(new ChartSeriesElement());
        // The root group is wrapped in a shape sized to the layer and added to the buffer's items.
        // Everything drawn into this group therefore ends up in the buffer's tree.
        SizedShape visal = new SizedShape((float)Width, (float)Height);
        visal.Add((PathElement2)CurrentViewScaleState);
        viewCanvasTmp.Items().Add(visal);

        // Stroke and fill both start as opaque black.
        Graphics.SetStrokeColor((Canvas3)new ColorRgb((byte)0, (byte)0, (byte)0));
        Graphics.SetFillColor((Canvas3)new ColorRgb((byte)0, (byte)0, (byte)0));
    }

    public override void BeginGroupTransparent(IColorSpaceProvider state)
    {
        // Opens a new group and starts an empty clip stack. Drawing inside the transparency group
        // then goes to this group, not to any outer clip group.
        savePageViewScaleStates.Push(new ChartSeriesElement());
        PushGraphicStateVisual();
    }

    public override void EndGroupTransparent(IColorSpaceProvider state)
    {
        // The clip stack must be restored before the pop, so that the finished group is added to
        // whichever group was current when it began.
        SavePageViewScaleStatePop();
        ChartSeriesElement visualState = savePageViewScaleStates.Pop() as ChartSeriesElement;
        CurrentViewScaleState.Add((PathElement2)visualState);
    }

    public override void StrokeGroupTransparent(IColorSpaceProvider state)
    {
        savePageViewScaleStates.Push(new ChartSeriesElement());
        PushGraphicStateVisual();
    }

    public override void EndStrokeGroupTransparent(IColorSpaceProvider state)
    {
        // Unlike EndGroupTransparent, the popped group is discarded instead of being added to its
        // parent.
        savePageViewScaleStates.Pop();
        Graphics.Restore(state);
        SavePageViewScaleStatePop();
    }

    public override void Concatenate(float a, float b, float c, float d, float e, float f)
    {
        // Copies the current transform into a System.Drawing matrix, multiplies it by the new one
        // and writes the six elements back. Multiply's default order prepends the argument, so the
        // new matrix applies before the existing transform. Example: CTM translate (10,0)
        // concatenated with scale 2 gives elements 2,0,0,2,10,0.
        ITransformMatrix lastMatrix = Graphics.CtmMatrix();
        System.Drawing.Drawing2D.Matrix originalMatrix = new System.Drawing.Drawing2D.Matrix(lastMatrix.Scale(),
                                                                              lastMatrix.ShearX(), lastMatrix.ShearY(),
                                                                              lastMatrix.TranslateX(), lastMatrix.TranslateY(),
                                                                              lastMatrix.Rotation());
        originalMatrix.Multiply(new System.Drawing.Drawing2D.Matrix(a, b, c, d, e, f));
        float[] elements = originalMatrix.Elements;
        Graphics.CtmMatrix().SetElements(elements[0],
                                            elements[1], elements[2],
                                            elements[3], elements[4],
                                            elements[5]);
    }

    public override LayerBase Layer
    {
        get
        {
            // Trace has an empty body, so this only returns the buffer captured in the
            // constructor.
            Trace("CreateStrokeTransparencyGroupEntity");
            return viewCanvasTmp;
        }
    }

    public override bool IsWPFDocumentdRenderer
    {
        get
        {
            return true;
        }
    }

    public ChartSeriesElement CurrentViewScaleState
    {
        get
        {
            // The innermost active clip group takes precedence over the transparency group beneath
            // it.
            if (_currentPageScaleStates.Count > 0)
            {
                return _currentPageScaleStates.Peek() as ChartSeriesElement;
            }

            return savePageViewScaleStates.Peek() as ChartSeriesElement;
        }
    }

    public override void CreatePatterFill(System.IO.Stream patternStream, ExportOptions options)
    {
        Trace("CreatePatterFill");
    }

    /// <summary>
    /// Butt, round and square map to Flat, Round and Square. Any other value falls back to Square.
    /// </summary>
    internal static System.Drawing.Drawing2D.LineCap FromLineCap(LineCap cap)
    {
        switch (cap)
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
    /// DashCap has no square member, so only RoundCap gives Round and every other cap gives Flat.
    /// </summary>
    internal static System.Drawing.Drawing2D.DashCap FromLineDashCap(LineCap cap)
    {
        switch (cap)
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

    /// <summary>
    /// Unknown joins fall back to Miter.
    /// </summary>
    internal static System.Drawing.Drawing2D.LineJoin FromLineJoin(LineJoin join)
    {
        switch (join)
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

    protected override void StrokeLocal(PenBase state, Graphics2 path)
    {
        // For a fill-and-stroke, the pen is attached to the geometry FillLocal just added instead
        // of adding a second element. Clearing lastFillPath limits this reuse to one stroke.
        if (FillAndStroke && lastFillPath != null)
        {
            lastFillPath.Matrix(state.Pen() as PenSettings);
            if (lastFillPath.Matrix() != null)
            {
                lastFillPath.Matrix().Width((float)ScaledLength(Graphics.DashPhase()));
            }
            lastFillPath = null;
            return;
        }

        // The width comes from the scaled DashPhase value. A zero result becomes 1 so the stroke
        // still shows.
        state.LineWidth((float)ScaledLength(Graphics.DashPhase()));
        if (state.LineWidth() == 0f)
        {
            state.LineWidth(1f);
        }

        var pen = state.Pen() as PenSettings;
        System.Drawing.Drawing2D.LineCap cap = FromLineCap(Graphics.LineCap());

        if (Graphics.DashArray() != null)
        {
            int length = Graphics.DashArray().Length;
            // Dashing applies only with at least two entries and a gap larger than 0.01. A
            // near-zero gap is drawn as a solid line.
            if (length > 1 && Math.Abs(Graphics.DashArray()[1]) > 0.01f)
            {
                pen.DashOffset(1f);
                float[] dashes = new float[length];
                Array.Copy(Graphics.DashArray(), 0, dashes, 0, length);
                for (int i = 0; i < dashes.Length; i++)
                {
                    // System.Drawing dash entries are multiples of the pen width. Example: scaled
                    // lengths 6 and 3 at width 2 become 3 and 1.5.
                    dashes[i] = (float)ScaledLength(dashes[i]) / state.LineWidth();
                }
                if (cap != System.Drawing.Drawing2D.LineCap.Flat)
                {
                    // With non-flat caps the dash grows by 1 and the gap shrinks by 1, so 3 and
                    // 1.5 become 4 and 0.5 before clamping.
                    dashes[0] = dashes[0] + 1f;
                    if (dashes.Length > 1)
                    {
                        dashes[1] = dashes[1] - 1f;
                    }
                }
                for (int i = 0; i < dashes.Length; i++)
                {
                    // Every entry below 1 is raised to 1, so 4 and 0.5 end as 4 and 1. No entry is
                    // zero or negative.
                    if (dashes[i] < 1f)
                    {
                        dashes[i] = 1f;
                    }
                }
                pen.DashPattern(dashes);
                pen.DashCapStyle(FromLineDashCap(Graphics.LineCap()));
            }
        }

        pen.EndCap(cap);
        pen.LineJoin(FromLineJoin(Graphics.LineJoin()));
        pen.MiterLimit(Graphics.MiterLimit());
        pen.StartCap(cap);

        PathGeometry2 geometry = path.Geometry() as PathGeometry2;
        geometry.Matrix(state.Pen() as PenSettings);
        // Stroke opacity starts from the FlatnessTolerance value and is lowered by disposed
        // ancestor states.
        float alpha = Graphics.FlatnessTolerance();
        SetFillingAlphaToStroke(ref alpha);
        if (alpha != 1f)
        {
            PsTextureBrush texture = geometry.Matrix().Brush as PsTextureBrush;
            if (texture != null)
            {
                // Texture brushes take opacity as a threshold, and solid brushes take it in their
                // colour's alpha channel. Example: 0.5 gives alpha 127 after truncation.
                texture.SetThreshold(alpha);
            }
            else
            {
                SolidPaintBrush solid = geometry.Matrix().Brush as SolidPaintBrush;
                if (solid != null)
                {
                    ArgbColor color = solid.Pattern();
                    solid.Pattern(ArgbColor.FromArgb((int)(alpha * 255f), color.Red, color.Green, color.Blue));
                }
            }
        }
        CurrentViewScaleState.Add((PathElement2)geometry);
    }

    public void PushClip(Graphics2 path)
    {
        // The clip path is pushed on a fresh, empty clip stack. PopClip restores the previous
        // stack and so removes this clip.
        PushGraphicStateVisual();
        Graphics.Clip(path);
    }

    public void PopClip()
    {
        SavePageViewScaleStatePop();
    }

    public override void PushGraphicState()
    {
        // Saves the clip stack and continues with a shallow clone. Clip groups pushed after this
        // go only on the clone, and PopGraphicState brings back the saved stack unchanged.
        base.Initialize();
        _savedPageScaleStates.Push(_currentPageScaleStates);
        _currentPageScaleStates = _currentPageScaleStates.Clone() as Stack;
    }

    void PushGraphicStateVisual()
    {
        // Unlike PushGraphicState, this starts with an empty stack rather than a clone, so
        // CurrentViewScaleState falls back to savePageViewScaleStates.
        _savedPageScaleStates.Push(_currentPageScaleStates);
        _currentPageScaleStates = new Stack();
    }

    void SavePageViewScaleStatePop()
    {
        // An unmatched pop leaves the current clip stack as it is instead of throwing.
        if (_savedPageScaleStates.Count > 0)
        {
            _currentPageScaleStates = _savedPageScaleStates.Pop() as Stack;
        }
    }

    public override void PopGraphicState()
    {
        base.Update();
        // The clip stack is restored only while a graphic state exists after the base update.
        if (Graphics != null)
        {
            SavePageViewScaleStatePop();
        }
    }

    protected override void FillLocal(IDrawingSurface surface, Graphics2 path)
    {
        // Fill opacity comes from SmoothnessTolerance, lowered by disposed ancestor states.
        float alpha = Graphics.SmoothnessTolerance();
        SetFillingAlpha(ref alpha);
        PathGeometry2 geometry = path.Geometry() as PathGeometry2;
        geometry.Style(surface.Brush() as PsBrush);
        PsTextureBrush texture = geometry.Style() as PsTextureBrush;
        if (texture != null)
        {
            // A texture brush always receives the threshold, even at 1. A solid brush is changed
            // only when alpha differs from 1.
            texture.SetThreshold(alpha);
        }
        else
        {
            SolidPaintBrush solid = geometry.Style() as SolidPaintBrush;
            if (solid != null && alpha != 1f)
            {
                ArgbColor color = solid.Pattern();
                solid.Pattern(ArgbColor.FromArgb((int)(alpha * 255f), color.Red, color.Green, color.Blue));
            }
        }
        if (FillAndStroke)
        {
            // Remembered so the next StrokeLocal puts its pen on this same geometry.
            lastFillPath = geometry;
        }
        CurrentViewScaleState.Add((PathElement2)geometry);
    }

    private void SetFillingAlpha(ref float alpha)
    {
        // Walks up from the inner state while the current one is disposed, taking the minimum
        // tolerance of each parent it moves to. Example: a disposed inner state whose parent holds
        // 0.5 and is not disposed turns 0.8 into 0.5.
        LayerEntity state = (LayerEntity)((LayerRenderState)Graphics).Inner();
        while (state.IsDisposed)
        {
            state = (LayerEntity)state.Parent();
            alpha = Math.Min(alpha, ((IGraphicsState)state).SmoothnessTolerance());
        }
    }

    private void SetFillingAlphaToStroke(ref float alpha)
    {
        // Mirrors SetFillingAlpha but reads FlatnessTolerance, the value StrokeLocal starts from.
        LayerEntity state = (LayerEntity)((LayerRenderState)Graphics).Inner();
        while (state.IsDisposed)
        {
            state = (LayerEntity)state.Parent();
            alpha = Math.Min(alpha, ((IGraphicsState)state).FlatnessTolerance());
        }
    }

    protected override void DrawText(IDocumentNode node, out Graphics2 path)
    {
        TextElement4 element = node as TextElement4;
        element.Count();
        // path comes back null from BuildText, and the text is added directly to the current
        // group.
        BuildText(node, out path);
    }

    public override void Offset(float x, float y)
    {
        // Leaves the transform unchanged. The coordinates only reach Trace, whose body is empty.
        Trace(string.Format("", x, y));
    }

    public override void DrawImage(IBitmapSource2 source)
    {
        // The image is placed at the origin. Its group carries the current transform as Data,
        // which positions it.
        EmbeddedImage image = new EmbeddedImage(new PointF(0f, 0f), new SizeF((float)source.Height(), (float)source.Width()), ((EmbeddedImage)source.Source()).GetData());
        ChartSeriesElement imageGroup = new ChartSeriesElement();
        imageGroup.Data((TransformMatrix)Graphics.CtmMatrix().ToMatrix());
        imageGroup.Add((PathElement2)image);
        CurrentViewScaleState.Add((PathElement2)imageGroup);
    }

    public override void DrawPaths(FillPathBatch batch)
    {
        // Batches are only applied when SmoothText is set.
        if (!_smoothText)
        {
            return;
        }
        float alpha = Graphics.SmoothnessTolerance();
        SetFillingAlpha(ref alpha);
        batch.ApplyOpacity((ChartElement)CurrentViewScaleState, alpha, Height);
    }

    protected override void Clip(Graphics2 path, FillMode fillMode)
    {
        // A null path leaves the clip state unchanged.
        if (path == null)
        {
            return;
        }
        // The clip group is added to the current container and then pushed, so later drawing nests
        // inside it until the clip stack is restored by a pop.
        ChartSeriesElement clipGroup = new ChartSeriesElement();
        CurrentViewScaleState.Add((PathElement2)clipGroup);
        _currentPageScaleStates.Push(clipGroup);
        // Works on a clone so the caller's path is not transformed.
        path = path.Clone();
        path.AppendTransformed(Graphics.CtmMatrix());
        // After the transform, y is flipped to Height minus y. Example: y 100 on an 800-high layer
        // lands at 700.
        path.AppendTransformed(LayerFactory.CreateGeometryFromValues(1f, 0f, 0f, -1f, 0f, (float)Height, LayerType));
        PathGeometry2 geometry = path.Geometry() as PathGeometry2;
        clipGroup.Parent(geometry.Duplicate());
        switch (fillMode)
        {
            case FillMode.Alternate:
                clipGroup.Parent.FillRule(System.Drawing.Drawing2D.FillMode.Alternate);
                return;
            case FillMode.Winding:
                clipGroup.Parent.FillRule(System.Drawing.Drawing2D.FillMode.Winding);
                return;
            default:
                // By this point the clip group has already been added and pushed.
                throw new ArgumentOutOfRangeException("fillMode");
        }
    }

    private void BuildText(IDocumentNode node, out Graphics2 path)
    {
        path = null;
        TextElement4 element = node as TextElement4;
        // Nodes whose element yields no TextElement5 add nothing.
        TextElement5 text = element.Count() as TextElement5;
        if (text == null)
        {
            return;
        }

        if (_antiliasing)
        {
            ElementContainer2.TextRunBuilder builder = new ElementContainer2.TextRunBuilder();
            double advance = 0d;
            IGlyphCell previous = null;
            // Each glyph is emitted one step late. Its advance plus the previous glyph's Width
            // (and also Height for a space, code 32) goes out when the next glyph arrives.
            // Example: advance 5 and width 1 emit as 6.
            foreach (IGlyphCell glyph in node.Image())
            {
                // A glyph whose accumulated advance is not positive gets no entry. Its advance
                // carries over into the next glyph's.
                if (advance > 0d)
                {
                    if (previous.CharCode() == 32)
                    {
                        advance += previous.Height() + previous.Width();
                    }
                    else
                    {
                        advance += previous.Width();
                    }
                    builder.AddGlyph((ElementContainer2.MetricSet)null, (float)advance, (float)previous.Color().OffsetX, -(float)previous.Color().OffsetY);
                    advance = 0d;
                }
                advance += glyph.Color().Advance;
                previous = glyph;
            }

            if (previous != null)
            {
                // The last glyph adds only Height when it is a space, not Height plus Width as in
                // the loop.
                if (previous.CharCode() == 32)
                {
                    advance += previous.Height();
                }
                else
                {
                    advance += previous.Width();
                }
                builder.AddGlyph((ElementContainer2.MetricSet)null, (float)advance, (float)previous.Color().OffsetX, -(float)previous.Color().OffsetY);
            }
            text.Container(builder.Build());
        }
        CurrentViewScaleState.Add((PathElement2)text);
    }

    internal void AddGroup(ChartSeriesElement group)
    {
        // Stamps the group with the current transform before adding it.
        group.Data((TransformMatrix)Graphics.CtmMatrix().ToMatrix());
        CurrentViewScaleState.Add((PathElement2)group);
    }

    internal void AddImage(EmbeddedImage image)
    {
        ChartSeriesElement imageGroup = new ChartSeriesElement();
        imageGroup.Data((TransformMatrix)Graphics.CtmMatrix().ToMatrix());
        imageGroup.Add((PathElement2)image);
        CurrentViewScaleState.Add((PathElement2)imageGroup);
    }

    internal void AddText(TextElement5 text)
    {
        ChartSeriesElement textGroup = new ChartSeriesElement();
        textGroup.Data((TransformMatrix)Graphics.CtmMatrix().ToMatrix());
        // The fill paint's geometry is set as the group's Parent around the text.
        textGroup.Parent((PathGeometry2)Graphics.FillPaint().Geometry());
        textGroup.Add((PathElement2)text);
        CurrentViewScaleState.Add((PathElement2)textGroup);
    }

    internal void AddStroke(PenSettings pen, PathGeometry2 geometry)
    {
        // Attaches the pen directly, with no width, dash or opacity handling as in StrokeLocal.
        geometry.Matrix(pen);
        CurrentViewScaleState.Add((PathElement2)geometry);
    }

    public override void Flush()
    {
        // Nothing is written. All output already sits in the buffer's tree.
        Trace("");
    }

    private static void Trace(string message)
    {
    }

    /// <summary>
    /// Clip stacks saved by graphic-state, clip and transparency pushes, restored by
    /// SavePageViewScaleStatePop.
    /// </summary>
    private Stack _savedPageScaleStates;

    /// <summary>
    /// Clip groups pushed by Clip. The top one, if any, receives new elements.
    /// </summary>
    private Stack _currentPageScaleStates;

    /// <summary>
    /// Root and transparency groups. The top one receives elements when no clip group is active.
    /// </summary>
    private Stack savePageViewScaleStates;

    private PostScriptLayerBuffer viewCanvasTmp;

    private bool _smoothText;

    private bool _antiliasing;

    /// <summary>
    /// Geometry from the last fill-and-stroke fill, waiting for its pen.
    /// </summary>
    private PathGeometry2 lastFillPath;
}
