using System;
using System.Collections;
using SH = System.IO;
using Drawing2D = System.Drawing.Drawing2D;
using LanvoDex.General.Render.ViewLayer;
using LanvoDex.General.Render.ViewLayer.Entities;

class PdfGraphicsRenderer : RendererBase, IDisposable
{
    private Stack savedLayerStacks;
    private Stack layerStack;
    private Stack activeLayerStack;
    private GdiPageCanvas page;
    private PathElement currentPath;

    public bool IsClipping { get; set; }

    public bool IsDrawingEnabled { get; set; }

    public PdfGraphicsRenderer(PageCanvas comp) : this(comp, MatrixFactory.CreateIdentity(LayerType.GDIPlus))
    {
        layerStack.Push(new GroupElement());
    }

    public PdfGraphicsRenderer(PageCanvas comp, TransformMatrix transform)
        : base(LayerType.PS, comp, transform)
    {
        savedLayerStacks = new Stack();
        layerStack = new Stack();
        activeLayerStack = new Stack();
        page = (GdiPageCanvas)comp;

        layerStack.Push(new GroupElement());

        PageElement root = new PageElement((float)Width, (float)Height);
        root.Content = CurrentLayer();
        page.Elements.Add(root);

        PageState.FillBrush = new SolidPaint(0, 0, 0); // default to opaque black
        PageState.StrokeBrush = new SolidPaint(0, 0, 0); // default to opaque black
    }

    public override void BeginLayer(ContentGroup group)
    {
        layerStack.Push(new GroupElement());
        PushLayerStack();
    }

    public override void EndLayer(ContentGroup group)
    {
        PopLayerStack();
        GroupElement current = layerStack.Pop() as GroupElement;
        CurrentLayer().AddChild(current);
    }

    public override void BeginPattern(ContentGroup group)
    {
        layerStack.Push(new GroupElement());
        PushLayerStack();
    }

    public override void EndPattern(ContentGroup group)
    {
        layerStack.Pop();
        PageState.SetPattern(group);
        PopLayerStack();
    }

    public override void MultiplyTransform(float a, float b, float c, float d, float e, float f)
    {
        TransformMatrix current = PageState.Transform;
        Drawing2D.Matrix mat = new Drawing2D.Matrix(current.M11, current.M12, current.M21, current.M22, current.OffsetX, current.OffsetY);
        Drawing2D.Matrix m2 = new Drawing2D.Matrix(a, b, c, d, e, f);

        mat.Multiply(m2);

        float[] arr = mat.Elements;

        PageState.Transform.SetElements(arr[0], arr[1], arr[2], arr[3], arr[4], arr[5]);
    }

    public override PageCanvas GetPage()
    {
        TRC("Media");

        return page;
    }

    public override bool SupportsTransparency()
    {
        return true;
    }

    public GroupElement CurrentLayer()
    {
        if (activeLayerStack.Count > 0)
        {
            return activeLayerStack.Peek() as GroupElement;
        }
        return layerStack.Peek() as GroupElement;
    }

    public override void WriteTo(SH.Stream stream, RenderOptions options)
    {
        TRC("");
    }

    static internal Drawing2D.LineCap ToGdiLineCap(LineCap lineCap)
    {
        switch (lineCap)
        {
            case LineCap.ButtCap:
                return Drawing2D.LineCap.Flat;
            case LineCap.RoundCap:
                return Drawing2D.LineCap.Round;
            case LineCap.SquareCap:
                return Drawing2D.LineCap.Square;
            default:
                return Drawing2D.LineCap.Square;
        }
    }

    static internal Drawing2D.DashCap ToGdiDashCap(LineCap lineCap)
    {
        switch (lineCap)
        {
            case LineCap.ButtCap:
                return Drawing2D.DashCap.Flat;
            case LineCap.RoundCap:
                return Drawing2D.DashCap.Round;
            case LineCap.SquareCap:
                return Drawing2D.DashCap.Flat;
            default:
                return Drawing2D.DashCap.Flat;
        }
    }

    static internal Drawing2D.LineJoin ToGdiLineJoin(LineJoin calc)
    {
        switch (calc)
        {
            case LineJoin.MitterJoin:
                return Drawing2D.LineJoin.Miter;
            case LineJoin.BevelJoin:
                return Drawing2D.LineJoin.Bevel;
            case LineJoin.RoundJoin:
                return Drawing2D.LineJoin.Round;
            default:
                return Drawing2D.LineJoin.Miter;
        }
    }

    protected override void ApplyPen(PenInfo pen, RenderResult result)
    {
        if (fillAndStroke && currentPath != null)
        {
            currentPath.Pen = pen.Pen as GdiPen;
            if (currentPath.Pen != null)
            {
                currentPath.Pen.Width = (float)base.ScaleLength((double)PageState.LineWidth);
            }
            currentPath = null;
            return;
        }

        pen.Width = (float)base.ScaleLength((double)PageState.LineWidth);
        if (pen.Width == 0f)
        {
            pen.Width = 1f;
        }

        GdiPen gdiPen = pen.Pen as GdiPen;
        Drawing2D.LineCap cap = ToGdiLineCap(PageState.LineCap);
        if (PageState.DashArray != null)
        {
            int count = PageState.DashArray.Length;
            if (count > 1 && Math.Abs(PageState.DashArray[1]) > 0.01f)
            {
                gdiPen.DashOffset = 1f;
                float[] dash = new float[count];
                Array.Copy(PageState.DashArray, 0, dash, 0, count);

                for (int i = 0; i < dash.Length; i++)
                    dash[i] = (float)base.ScaleLength((double)dash[i]) / pen.Width;

                if (cap != Drawing2D.LineCap.Flat)
                {
                    dash[0] = dash[0] + 1f;
                    if (dash.Length > 1)
                    {
                        dash[1] = dash[1] - 1f;
                    }
                }

                for (int i = 0; i < dash.Length; i++)
                {
                    if (dash[i] < 1f)
                        dash[i] = 1f;
                }

                gdiPen.DashPattern = dash;
                gdiPen.DashCap = ToGdiDashCap(PageState.LineCap);
            }
        }

        gdiPen.StartCap = cap;
        gdiPen.LineJoin = ToGdiLineJoin(PageState.LineJoin);
        gdiPen.MiterLimit = PageState.MiterLimit;
        gdiPen.EndCap = cap;

        PathElement path = result.Element as PathElement;
        path.Pen = pen.Pen as GdiPen;

        float first = PageState.StrokeAlpha;
        LimitStrokeAlpha(ref first);

        if (first != 1f)
        {
            OpacityBrush opacityBrush = path.Pen.Brush as OpacityBrush;
            if (opacityBrush != null)
            {
                opacityBrush.Opacity = first;
            }
            else
            {
                SolidBrushElement solidBrush = path.Pen.Brush as SolidBrushElement;
                if (solidBrush != null)
                {
                    Color color = solidBrush.Color;
                    solidBrush.Color = Color.FromArgb((int)(first * 255f), color.R, color.G, color.B);
                }
            }
        }

        CurrentLayer().AddChild(path);
    }

    public override void SaveState()
    {
        base.PushState();
        savedLayerStacks.Push(activeLayerStack);
        activeLayerStack = activeLayerStack.Clone() as Stack;
    }

    private void PushLayerStack()
    {
        savedLayerStacks.Push(activeLayerStack);
        activeLayerStack = new Stack();
    }

    private void PopLayerStack()
    {
        if (savedLayerStacks.Count > 0)
        {
            activeLayerStack = savedLayerStacks.Pop() as Stack;
        }
    }

    public override void RestoreState()
    {
        base.PopState();
        if (PageState != null)
        {
            PopLayerStack();
        }
    }

    protected override void ApplyOpacity(FillInfo fill, RenderResult result)
    {
        float op1 = PageState.FillAlpha;
        LimitFillAlpha(ref op1);

        PathElement path = result.Element as PathElement;
        path.Brush = fill.Brush as BrushElement;

        OpacityBrush opacityBrush = path.Brush as OpacityBrush;
        if (opacityBrush != null)
        {
            opacityBrush.Opacity = op1;
        }
        else
        {
            SolidBrushElement solidBrush = path.Brush as SolidBrushElement;
            if (solidBrush != null && op1 != 1f)
            {
                Color color = solidBrush.Color;
                solidBrush.Color = Color.FromArgb((int)(op1 * 255f), color.R, color.G, color.B);
            }
        }

        if (fillAndStroke)
        {
            currentPath = path;
        }

        CurrentLayer().AddChild(path);
    }

    private void LimitFillAlpha(ref float op1)
    {
        StateNode node = ((GraphicsState)PageState).GetNode();
        while (node.HasParent())
        {
            node = (StateNode)node.GetParent();
            op1 = Math.Min(op1, ((ExtGraphicsState)node).FillAlpha);
        }
    }

    private void LimitStrokeAlpha(ref float op1)
    {
        StateNode node = ((GraphicsState)PageState).GetNode();
        while (node.HasParent())
        {
            node = (StateNode)node.GetParent();
            op1 = Math.Min(op1, ((ExtGraphicsState)node).StrokeAlpha);
        }
    }

    protected override void ConvertShape(Shape shape, out RenderResult result)
    {
        TextShape textShape = shape as TextShape;
        textShape.GetElement();
        ConvertTextShape(shape, out result);
    }

    public override void Translate(float x, float y)
    {
        TRC(string.Format("", x, y));
    }

    public override void DrawRectangle(PlacedImage image)
    {
        ImageElement element = new ImageElement(new System.Drawing.PointF(0f, 0f), new System.Drawing.SizeF((float)image.Width, (float)image.Height), ((ImageElement)image.Element).Image);
        GroupElement group = new GroupElement();
        group.Transform = (NativeTransform)PageState.Transform.ToNative();
        group.AddChild(element);
        CurrentLayer().AddChild(group);
    }

    public override void DrawText(TextRun text)
    {
        if (!IsClipping)
            return;

        float op1 = PageState.FillAlpha;
        LimitFillAlpha(ref op1);
        text.Render((ContainerElement)CurrentLayer(), op1, Height);
    }

    protected override void SetFillMode(RenderResult result, FillMode fillMode)
    {
        if (result == null)
            return;

        GroupElement group = new GroupElement();
        CurrentLayer().AddChild(group);
        activeLayerStack.Push(group);

        result = result.Clone();
        result.ApplyTransform(PageState.Transform);
        result.ApplyTransform(MatrixFactory.Create(1f, 0f, 0f, -1f, 0f, (float)Height, GetLayerType()));

        PathElement path = result.Element as PathElement;
        group.Clip = path.Geometry;

        switch (fillMode)
        {
            case FillMode.Alternate:
                group.Clip.FillMode = Drawing2D.FillMode.Alternate;
                return;
            case FillMode.Winding:
                group.Clip.FillMode = Drawing2D.FillMode.Winding;
                return;
            default:
                throw new ArgumentOutOfRangeException("");
        }
    }

    private void ConvertTextShape(Shape shape, out RenderResult result)
    {
        result = null;
        TextShape textShape = shape as TextShape;
        TextElement element = textShape.GetElement() as TextElement;
        if (element == null)
            return;

        if (IsDrawingEnabled)
        {
            TextLayout.Builder builder = new TextLayout.Builder();
            double width = 0d;
            GlyphInfo previous = null;

            foreach (GlyphInfo glyph in shape.GetText().GetGlyphs())
            {
                if (width > 0d)
                {
                    if (previous.CharCode == 32)
                        width += previous.WordSpacing + previous.CharSpacing;
                    else
                        width += previous.CharSpacing;

                    builder.Add((TextLayout.Run)null, (float)width, (float)previous.GetBounds().X, -(float)previous.GetBounds().Y);
                    width = 0d;
                }
                width += glyph.GetBounds().Width;
                previous = glyph;
            }

            if (previous != null)
            {
                if (previous.CharCode != 32)
                    width += previous.CharSpacing;
                else
                    width += previous.WordSpacing;

                builder.Add((TextLayout.Run)null, (float)width, (float)previous.GetBounds().X, -(float)previous.GetBounds().Y);
                width = 0d;
            }

            element.Spacing = builder.Build();
        }

        CurrentLayer().AddChild(element);
    }

    public override void Dispose()
    {
        TRC("");
    }

    void IDisposable.Dispose()
    {
        Dispose();
    }

    static void TRC(String s)
    {
#if _TRACING
        Console.WriteLine(s);
#endif
    }
}

class LightnessShift : Effect
{
    public override Color Transform(Color color)
    {
        HslColor hsl = new HslColor(color);
        hsl.Lightness = hsl.Lightness + Amount.Value;
        return new Color(color.A, hsl.ToColor());
    }

    protected override Effect CreateCopy()
    {
        return new LightnessShift();
    }

    public LightnessShift()
    {
    }
}

class OpacityScale : Effect
{
    public override Color Transform(Color color)
    {
        return new Color(color.A, ColorMath.ToByte(255d * Amount.Value), color.G, color.B);
    }

    protected override Effect CreateCopy()
    {
        return new OpacityScale();
    }

    public OpacityScale()
    {
    }
}
