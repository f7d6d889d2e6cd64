using System;
using System.IO;
using System.Collections;
using System.Drawing.Drawing2D;

using LanvoDex.General.Render.ViewLayer;
using Entities = LanvoDex.General.Render.ViewLayer.Entities;

/// <summary>
/// Drawing Device based on System.Drawing Library.
/// </summary>
internal class VectorRenderer : DeviceExt, IDisposable
{
    private Stack savedClipStacks;
    private Stack layers;
    private Stack clipStack;
    private Canvas page;
    private bool clippingFlag;
    private bool visibleFlag;
    private bool interactiveFlag;
    private LineBox currentShape;

    /// <summary>
    /// Gets or sets whether the device is clipping.
    /// </summary>
    internal bool IsClipping
    {
        get { return clippingFlag; }
        set { clippingFlag = value; }
    }

    /// <summary>
    /// Gets or sets whether layer overlays are drawn.
    /// </summary>
    public bool IsVisible
    {
        get { return visibleFlag; }
        set { visibleFlag = value; }
    }

    /// <summary>
    /// Gets or sets whether text is converted into glyph paths.
    /// </summary>
    public bool IsInteractive
    {
        get { return interactiveFlag; }
        set { interactiveFlag = value; }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="VectorRenderer"/> class.
    /// </summary>
    /// <param name="context">The context.</param>
    public VectorRenderer(Context context)
        : this(context, DeviceProperty.Auto(LayerType.GDIPlus))
    {
        layers.Push(new EffectTarget());
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="VectorRenderer"/> class.
    /// </summary>
    /// <param name="context">The context.</param>
    /// <param name="property">The device transform.</param>
    public VectorRenderer(Context context, TransformState property)
        : base(LayerType.PS, context, property)
    {
        savedClipStacks = new Stack();
        layers = new Stack();
        clipStack = new Stack();

        page = (Canvas)context;
        layers.Push(new EffectTarget());

        PageLayer background = new PageLayer((float)PageWidth, (float)PageHeight);
        background.Add(CurrentLayer);
        page.MasterLayer.Add(background);

        ContextGraphicsState.StrokingColorSpace = new ColorSpaceRGB(0, 0, 0);
        ContextGraphicsState.NonStrokingColorSpace = new ColorSpaceRGB(0, 0, 0);
    }

    /// <summary>
    /// Begins a new layer.
    /// </summary>
    /// <param name="options">The layer options.</param>
    public override void BeginLayer(LayerOptions options)
    {
        layers.Push(new EffectTarget());
        SaveClipStack();
    }

    /// <summary>
    /// Ends the current layer and adds it to its parent.
    /// </summary>
    /// <param name="options">The layer options.</param>
    public override void EndLayer(LayerOptions options)
    {
        RestoreClipStack();
        EffectTarget layer = layers.Pop() as EffectTarget;
        CurrentLayer.Add(layer);
    }

    /// <summary>
    /// Begins a nested layer.
    /// </summary>
    /// <param name="options">The layer options.</param>
    public override void BeginNestedLayer(LayerOptions options)
    {
        layers.Push(new EffectTarget());
        SaveClipStack();
    }

    /// <summary>
    /// Ends a nested layer and discards it.
    /// </summary>
    /// <param name="options">The layer options.</param>
    public override void EndNestedLayer(LayerOptions options)
    {
        layers.Pop();
        ContextGraphicsState.RestoreLayer(options);
        RestoreClipStack();
    }

    /// <summary>
    /// Concats the state of the matrix.
    /// </summary>
    /// <param name="a">A.</param>
    /// <param name="b">The b.</param>
    /// <param name="c">The c.</param>
    /// <param name="d">The d.</param>
    /// <param name="e">The e.</param>
    /// <param name="f">The f.</param>
    public override void ConcatMatrix(float a, float b, float c, float d, float e, float f)
    {
        TransformState current = ContextGraphicsState.Matrix;
        Matrix matrix = new Matrix(current.M11, current.M12, current.M21, current.M22, current.OffsetX, current.OffsetY);
        matrix.Multiply(new Matrix(a, b, c, d, e, f));
        float[] elements = matrix.Elements;

        ContextGraphicsState.Matrix.SetElements(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
    }

    /// <summary>
    /// Gets the canvas.
    /// </summary>
    /// <value>The canvas.</value>
    public override Context GetPage
    {
        get
        {
            Log(@"get Canvas");
            return page;
        }
    }

    /// <summary>
    /// Gets whether this device can render.
    /// </summary>
    public override bool CanRender
    {
        get { return true; }
    }

    /// <summary>
    /// Gets the layer that receives new content.
    /// </summary>
    public EffectTarget CurrentLayer
    {
        get
        {
            if (clipStack.Count > 0)
            {
                return clipStack.Peek() as EffectTarget;
            }

            return layers.Peek() as EffectTarget;
        }
    }

    /// <summary>
    /// Writes the output to a stream.
    /// </summary>
    /// <param name="stream">The stream.</param>
    /// <param name="options">The options.</param>
    public override void WriteToStream(Stream stream, RenderOptions options)
    {
        Log(@"WriteToStream");
    }

    /// <summary>
    /// Converts LineCap to System.Drawing.Drawing2D.LineCap Style.
    /// </summary>
    /// <param name="cap">Line cap style to convert</param>
    /// <returns>Line Cap Style</returns>
    internal static LineCap ToGdiLineCap(Entities.LineCap cap)
    {
        switch (cap)
        {
            case Entities.LineCap.ButtCap:
                return LineCap.Flat;
            case Entities.LineCap.RoundCap:
                return LineCap.Round;
            case Entities.LineCap.SquareCap:
                return LineCap.Square;
            default:
                return LineCap.Square;
        }
    }

    /// <summary>
    /// Converts LineCap to System.Drawing.Drawing2D.DashCap Style.
    /// </summary>
    /// <param name="cap">Line cap style to convert</param>
    /// <returns>Dash Cap Style</returns>
    internal static DashCap ToGdiDashCap(Entities.LineCap cap)
    {
        switch (cap)
        {
            case Entities.LineCap.ButtCap:
                return DashCap.Flat;
            case Entities.LineCap.RoundCap:
                return DashCap.Round;
            case Entities.LineCap.SquareCap:
                return DashCap.Flat;
            default:
                return DashCap.Flat;
        }
    }

    /// <summary>
    /// Converts LineJoin to System.Drawing.Drawing2D.LineJoin Style.
    /// </summary>
    /// <param name="join">Line join style to convert</param>
    /// <returns>Line Join Style</returns>
    internal static LineJoin ToGdiLineJoin(Entities.LineJoin join)
    {
        switch (join)
        {
            case Entities.LineJoin.MitterJoin:
                return LineJoin.Miter;
            case Entities.LineJoin.RoundJoin:
                return LineJoin.Round;
            case Entities.LineJoin.BevelJoin:
                return LineJoin.Bevel;
            default:
                return LineJoin.Miter;
        }
    }

    /// <summary>
    /// Strokes a path with the current pen settings, including the dash pattern.
    /// </summary>
    /// <param name="style">The stroke style.</param>
    /// <param name="path">The path.</param>
    protected override void ApplyDashPattern(PathStyle style, PathData path)
    {
        PenStyle pen;
        LineCap cap;
        float[] dashPattern;
        LineBox box;
        float alpha;

        if (fillStrokeMode && currentShape != null)
        {
            currentShape.SetPen(style.Clone() as PenStyle);
            if (currentShape.Pen != null)
            {
                currentShape.Pen.SetWidth((float)ToRender((double)ContextGraphicsState.LineWidth));
            }
            currentShape = null;
            return;
        }

        style.Width = (float)ToRender((double)ContextGraphicsState.LineWidth);
        if (style.Width == 0f)
        {
            style.Width = 1f;
        }

        pen = style.Clone() as PenStyle;
        cap = ToGdiLineCap(ContextGraphicsState.LineCapStyle);

        if (ContextGraphicsState.DashPattern != null)
        {
            int count = ContextGraphicsState.DashPattern.Length;
            if (count > 1 && Math.Abs(ContextGraphicsState.DashPattern[1]) > 0.01f)
            {
                pen.SetDashOffset(1f);
                dashPattern = new float[count];
                Array.Copy(ContextGraphicsState.DashPattern, 0, dashPattern, 0, count);
                for (int n = 0; n < dashPattern.Length; ++n)
                {
                    dashPattern[n] = (float)ToRender((double)dashPattern[n]) / style.Width;
                }

                if (cap != LineCap.Flat)
                {
                    dashPattern[0] += 1f;
                    if (dashPattern.Length > 1)
                    {
                        dashPattern[1] -= 1f;
                    }
                }

                for (int n = 0; n < dashPattern.Length; ++n)
                {
                    if (dashPattern[n] < 1f)
                    {
                        dashPattern[n] = 1f;
                    }
                }

                pen.SetDashPattern(dashPattern);
                pen.SetDashCap(ToGdiDashCap(ContextGraphicsState.LineCapStyle));
            }
        }

        pen.SetStartCap(cap);
        pen.SetLineJoin(ToGdiLineJoin(ContextGraphicsState.LineJointStyle));
        pen.SetMiterLimit(ContextGraphicsState.MiterLimit);
        pen.SetEndCap(cap);

        box = path.Clone() as LineBox;
        box.SetPen(style.Clone() as PenStyle);
        alpha = ContextGraphicsState.StrokeAlpha;
        LimitStrokeAlpha(ref alpha);

        if (alpha != 1f)
        {
            OpacityState opacity = box.Pen.Brush as OpacityState;
            if (opacity != null)
            {
                opacity.SetOpacity(alpha);
            }
            else
            {
                ColorFill colorFill = box.Pen.Brush as ColorFill;
                if (colorFill != null)
                {
                    Color color = colorFill.Color;
                    colorFill.Color = Color.FromArgb((int)(alpha * 255f), color.R, color.G, color.B);
                }
            }
        }

        CurrentLayer.Add(box);
    }

    /// <summary>
    /// Starts a clip scope for the given path.
    /// </summary>
    /// <param name="path">The path.</param>
    public void DrawPath(PathData path)
    {
        SaveClipStack();
        ContextGraphicsState.SetClipPath(path);
    }

    /// <summary>
    /// Ends the current clip scope.
    /// </summary>
    public void PopClipScope()
    {
        RestoreClipStack();
    }

    /// <summary>
    /// Saves the graphics state together with the clip stack.
    /// </summary>
    public override void SaveGraphicsState()
    {
        base.SaveState();
        savedClipStacks.Push(clipStack);
        clipStack = clipStack.Clone() as Stack;
    }

    private void SaveClipStack()
    {
        savedClipStacks.Push(clipStack);
        clipStack = new Stack();
    }

    private void RestoreClipStack()
    {
        if (savedClipStacks.Count > 0)
        {
            clipStack = savedClipStacks.Pop() as Stack;
        }
    }

    /// <summary>
    /// Restores the graphics state together with the clip stack.
    /// </summary>
    public override void RestoreGraphicsState()
    {
        base.RestoreState();
        if (ContextGraphicsState != null)
        {
            RestoreClipStack();
        }
    }

    /// <summary>
    /// Fills a path with the given style.
    /// </summary>
    /// <param name="style">The fill style.</param>
    /// <param name="path">The path.</param>
    protected override void ApplyFillStyle(StyleSource style, PathData path)
    {
        float alpha = ContextGraphicsState.FillAlpha;
        LimitFillAlpha(ref alpha);

        LineBox box = path.Clone() as LineBox;
        box.SetBrush(style.Clone() as IPathSegment);

        OpacityState opacity = box.FillBrush as OpacityState;
        if (opacity != null)
        {
            opacity.SetOpacity(alpha);
        }
        else
        {
            ColorFill colorFill = box.FillBrush as ColorFill;
            if (colorFill != null && alpha != 1f)
            {
                Color color = colorFill.Color;
                colorFill.Color = Color.FromArgb((int)(alpha * 255f), color.R, color.G, color.B);
            }
        }

        if (fillStrokeMode)
        {
            currentShape = box;
        }

        CurrentLayer.Add(box);
    }

    private void LimitFillAlpha(ref float alpha)
    {
        BoundsSource history = (BoundsSource)(object)((StateChain)(object)ContextGraphicsState).GetHistory();
        while (history.HasPrevious())
        {
            history = (BoundsSource)(object)history.Previous();
            alpha = Math.Min(alpha, ((GraphicsState)(object)history).FillAlpha);
        }
    }

    private void LimitStrokeAlpha(ref float alpha)
    {
        BoundsSource history = (BoundsSource)(object)((StateChain)(object)ContextGraphicsState).GetHistory();
        while (history.HasPrevious())
        {
            history = (BoundsSource)(object)history.Previous();
            alpha = Math.Min(alpha, ((GraphicsState)(object)history).StrokeAlpha);
        }
    }

    /// <summary>
    /// Converts a text run into drawable content.
    /// </summary>
    /// <param name="source">The source.</param>
    /// <param name="path">Always set to null.</param>
    protected override void ConvertToPath(PathSource source, out PathData path)
    {
        TextRun run = source as TextRun;
        run.Clone();
        BuildTextPath(source, out path);
    }

    /// <summary>
    /// Moves the current point.
    /// </summary>
    /// <param name="x">The x coordinate.</param>
    /// <param name="y">The y coordinate.</param>
    public override void MoveToPoint(float x, float y)
    {
        Log(string.Format(@"MoveTo: {0}, {1}", x, y));
    }

    /// <summary>
    /// Draws a rectangle shape in the current transform.
    /// </summary>
    /// <param name="shape">The shape.</param>
    public override void DrawRectangle(ShapeItem shape)
    {
        RectItem rectangle = new RectItem(new System.Drawing.PointF(0f, 0f), new System.Drawing.SizeF((float)shape.Width, (float)shape.Height), ((RectItem)shape.Clone()).FillColor);
        EffectTarget layer = new EffectTarget();
        layer.SetTransform((Fill)ContextGraphicsState.Matrix.Clone());
        layer.Add(rectangle);
        CurrentLayer.Add(layer);
    }

    /// <summary>
    /// Draws an overlay on the current layer when visible.
    /// </summary>
    /// <param name="overlay">The overlay.</param>
    public override void DrawLayerOverlay(LayerOverlay overlay)
    {
        if (!visibleFlag)
        {
            return;
        }

        float alpha = ContextGraphicsState.FillAlpha;
        LimitFillAlpha(ref alpha);
        overlay.Draw((DrawingTarget)CurrentLayer, alpha, PageHeight);
    }

    /// <summary>
    /// Adds a clipping layer built from the given path.
    /// </summary>
    /// <param name="path">The clip path.</param>
    /// <param name="mode">The fill mode.</param>
    protected override void FillPath(PathData path, Entities.FillMode mode)
    {
        if (path == null)
        {
            return;
        }

        EffectTarget layer = new EffectTarget();
        CurrentLayer.Add(layer);
        clipStack.Push(layer);

        path = path.Copy();
        path.Transform(ContextGraphicsState.Matrix);
        path.Transform(DeviceProperty.FromElements(1f, 0f, 0f, -1f, 0f, (float)PageHeight, GetResolution()));
        LineBox box = path.Clone() as LineBox;
        layer.SetClipPath(box.Geometry);

        switch (mode)
        {
            case Entities.FillMode.Alternate:
                layer.FillOptions.SetFillMode(System.Drawing.Drawing2D.FillMode.Alternate);
                return;
            case Entities.FillMode.Winding:
                layer.FillOptions.SetFillMode(System.Drawing.Drawing2D.FillMode.Winding);
                return;
            default:
                throw new ArgumentOutOfRangeException(@"FillPath:Mode");
        }
    }

    private void BuildTextPath(PathSource source, out PathData path)
    {
        path = null;
        TextRun run = source as TextRun;
        TextItem text = run.Clone() as TextItem;
        if (text == null)
        {
            return;
        }

        if (interactiveFlag)
        {
            GlyphOutline.PathBuilder builder = new GlyphOutline.PathBuilder();
            double advance = 0d;
            PathSegment previous = null;

            foreach (PathSegment segment in source.Segments)
            {
                if (advance != 0d)
                {
                    if (previous.CharCode == 32)
                    {
                        advance += previous.WordSpacing + previous.CharSpacing;
                    }
                    else
                    {
                        advance += previous.CharSpacing;
                    }

                    builder.AddGlyph((GlyphOutline.Glyph)null, (float)advance, (float)previous.GetGlyph().OffsetX, -(float)previous.GetGlyph().OffsetY);
                    advance = 0d;
                }

                advance += segment.GetGlyph().Advance;
                previous = segment;
            }

            if (previous != null)
            {
                if (previous.CharCode == 32)
                {
                    advance += previous.WordSpacing;
                }
                else
                {
                    advance += previous.CharSpacing;
                }

                builder.AddGlyph((GlyphOutline.Glyph)null, (float)advance, (float)previous.GetGlyph().OffsetX, -(float)previous.GetGlyph().OffsetY);
                advance = 0d;
            }

            text.SetOutline(builder.ToPath());
        }

        CurrentLayer.Add(text);
    }

    /// <summary>
    /// Adds a layer in the current transform.
    /// </summary>
    /// <param name="layer">The layer.</param>
    internal void AddLayer(EffectTarget layer)
    {
        layer.SetTransform((Fill)ContextGraphicsState.Matrix.Clone());
        CurrentLayer.Add(layer);
    }

    /// <summary>
    /// Adds a rectangle in the current transform.
    /// </summary>
    /// <param name="rectangle">The rectangle.</param>
    internal void AddRectangle(RectItem rectangle)
    {
        EffectTarget layer = new EffectTarget();
        layer.SetTransform((Fill)ContextGraphicsState.Matrix.Clone());
        layer.Add(rectangle);
        CurrentLayer.Add(layer);
    }

    /// <summary>
    /// Adds a text item in the current transform and text state.
    /// </summary>
    /// <param name="text">The text item.</param>
    internal void AddText(TextItem text)
    {
        EffectTarget layer = new EffectTarget();
        layer.SetTransform((Fill)ContextGraphicsState.Matrix.Clone());
        layer.SetLineBox((LineBox)ContextGraphicsState.TextLineBox.Clone());
        layer.Add(text);
        CurrentLayer.Add(layer);
    }

    /// <summary>
    /// Adds a shape stroked with the given pen.
    /// </summary>
    /// <param name="pen">The pen.</param>
    /// <param name="box">The shape.</param>
    internal void DrawStyledShape(PenStyle pen, LineBox box)
    {
        box.SetPen(pen);
        CurrentLayer.Add(box);
    }

    /// <summary>
    /// Releases the device.
    /// </summary>
    public override void Dispose()
    {
        Log(@"Dispose");
    }

    void IDisposable.Dispose()
    {
        Dispose();
    }

    private static void Log(string message)
    {
    }
}
