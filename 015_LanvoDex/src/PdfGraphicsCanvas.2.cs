/*
 * Collects drawing output into a tree of FigureData containers instead of painting pixels, with
 * the root attached to a page in the target. Layer and sub-layer starts push a FigureData onto
 * layerStack and swap in an empty clip stack; the matching ends undo both. CurrentState returns
 * the top clip figure if any, else the top layer, so each drawing call appends into the innermost
 * open container. BeginFill pushes clip figures, OnSave clones the clip stack and OnRestore brings
 * the saved one back. Fill and stroke calls configure an Anchor taken from the passed layer,
 * lowering its alpha to the minimum found along the render node chain.
 */
using System;
using System.Collections;
using LanvoDex.Actions;
using LanvoDex.General.Render.ViewLayer;
using Drawing2D = System.Drawing.Drawing2D;
using Entities = LanvoDex.General.Render.ViewLayer.Entities;

internal class PdfGraphicsCanvas : RenderLayerBase, IDisposable
{
    /// <summary>
    /// When true, FillPath remembers its anchor in pendingFill, and the next ApplyTextStyle call
    /// attaches its pen to that anchor instead of appending a separate one.
    /// </summary>
    private bool mergeFillWithStroke;
    /// <summary>
    /// Earlier clipFigures stacks, pushed by PushClipStack and OnSave and popped by PopClipStack.
    /// </summary>
    private Stack savedClipStacks;
    /// <summary>
    /// One FigureData per open layer; the constructor pushes the bottom entry, so CurrentState can
    /// always Peek while starts and ends stay balanced.
    /// </summary>
    private Stack layerStack;
    private bool strokeEnabled;
    private bool fillEnabled;
    /// <summary>
    /// FigureData pushed by BeginFill; while non-empty its top takes precedence over layerStack in
    /// CurrentState.
    /// </summary>
    private Stack clipFigures;
    private sprᬮ target;
    private Anchor pendingFill;

    public bool GetFillEnabled()
    {
        return fillEnabled;
    }

    public void SetFillEnabled(bool value)
    {
        fillEnabled = value;
    }

    public bool GetStrokeEnabled()
    {
        return strokeEnabled;
    }

    public void SetStrokeEnabled(bool value)
    {
        strokeEnabled = value;
    }

    /// <summary>
    /// After the two-argument constructor runs, pushes another empty FigureData, which becomes what
    /// CurrentState returns.
    /// </summary>
    public PdfGraphicsCanvas(IRenderTarget target)
        : this(target, CanvasFactory.ᜂ(LayerType.GDIPlus))
    {
        layerStack.Push(new FigureData());
    }

    public PdfGraphicsCanvas(IRenderTarget target, spr᷿ transform)
        : base(LayerType.PS, target, transform)
    {
        // The stacks are created first because CurrentState, called a few lines below, reads
        // clipFigures and layerStack.
        savedClipStacks = new Stack();
        layerStack = new Stack();
        clipFigures = new Stack();
        this.target = (sprᬮ)(object)target;
        layerStack.Push(new FigureData());
        // The page is sized from ᜥ() and ᜤ(), receives the root FigureData, and is added to the
        // target's collection, so later content reaches the page through that root.
        sprṗ page = new sprṗ((float)ᜥ(), (float)ᜤ());
        page.ᜁ((sprΩ)CurrentState());
        this.target.ᜀ().Add(page);
        ᜩ().ᜀ((sprỹ)new ColorRgb(0, 0, 0));
        ᜩ().ᜁ((sprỹ)new ColorRgb(0, 0, 0));
    }

    public override void OnLayerStart(IRenderContext context)
    {
        layerStack.Push(new FigureData());
        PushClipStack();
    }

    /// <summary>
    /// The clip stack is restored before popping so CurrentState then resolves to the enclosing
    /// container, and the finished layer is appended there.
    /// </summary>
    public override void OnLayerEnd(IRenderContext context)
    {
        PopClipStack();
        FigureData layer = layerStack.Pop() as FigureData;
        CurrentState().ᜁ((sprΩ)layer);
    }

    public override void OnSubLayerStart(IRenderContext context)
    {
        layerStack.Push(new FigureData());
        PushClipStack();
    }

    /// <summary>
    /// Unlike OnLayerEnd, the popped FigureData is discarded rather than appended, and the clip
    /// stack is restored last.
    /// </summary>
    public override void OnSubLayerEnd(IRenderContext context)
    {
        layerStack.Pop();
        ᜩ().ᜀ(context);
        PopClipStack();
    }

    /// <summary>
    /// Multiply uses the GDI+ default MatrixOrder.Prepend, so the new matrix applies before the
    /// existing one: a current translation (10,0) combined with scale 2 yields elements
    /// [2,0,0,2,10,0], mapping x to 2x+10.
    /// </summary>
    public override void ConcatenateTransform(float m11, float m12, float m21, float m22, float dx, float dy)
    {
        spr᷿ current = ᜩ().ᜀ();
        Drawing2D.Matrix matrix = new Drawing2D.Matrix(current.ᜉ(), current.ᜊ(), current.ᜌ(), current.ᜍ(), current.ᜎ(), current.ᜏ());
        matrix.Multiply(new Drawing2D.Matrix(m11, m12, m21, m22, dx, dy));
        float[] elements = matrix.Elements;
        ᜩ().ᜀ().ᜁ(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
    }

    /// <summary>
    /// Passes a message to LogUnsupported, then returns the target stored by the constructor.
    /// </summary>
    public override IRenderTarget GetRenderTarget()
    {
        LogUnsupported(PdfNamedAction.b("", 7));
        return target;
    }

    public override bool SupportsClipping()
    {
        return true;
    }

    /// <summary>
    /// With no clip figures, falls back to the top layer; Peek on an empty Stack throws
    /// InvalidOperationException.
    /// </summary>
    public FigureData CurrentState()
    {
        if (clipFigures.Count > 0)
        {
            return clipFigures.Peek() as FigureData;
        }
        return layerStack.Peek() as FigureData;
    }

    /// <summary>
    /// Writes nothing to the stream.
    /// </summary>
    public override void WriteToStream(System.IO.Stream stream, tz options)
    {
        LogUnsupported(PdfNamedAction.b("", 16));
    }

    /// <summary>
    /// Unrecognised caps fall back to Square.
    /// </summary>
    internal static Drawing2D.LineCap ToGdiLineCap(Entities.LineCap cap)
    {
        switch (cap)
        {
            case Entities.LineCap.ButtCap:
                return Drawing2D.LineCap.Flat;
            case Entities.LineCap.RoundCap:
                return Drawing2D.LineCap.Round;
            case Entities.LineCap.SquareCap:
                return Drawing2D.LineCap.Square;
            default:
                return Drawing2D.LineCap.Square;
        }
    }

    /// <summary>
    /// GDI+ DashCap has no square member, so SquareCap and unknown values map to Flat.
    /// </summary>
    internal static Drawing2D.DashCap ToGdiDashCap(Entities.LineCap cap)
    {
        switch (cap)
        {
            case Entities.LineCap.ButtCap:
                return Drawing2D.DashCap.Flat;
            case Entities.LineCap.RoundCap:
                return Drawing2D.DashCap.Round;
            case Entities.LineCap.SquareCap:
                return Drawing2D.DashCap.Flat;
            default:
                return Drawing2D.DashCap.Flat;
        }
    }

    /// <summary>
    /// Unrecognised joins fall back to Miter.
    /// </summary>
    internal static Drawing2D.LineJoin ToGdiLineJoin(Entities.LineJoin join)
    {
        switch (join)
        {
            case Entities.LineJoin.MitterJoin:
                return Drawing2D.LineJoin.Miter;
            case Entities.LineJoin.RoundJoin:
                return Drawing2D.LineJoin.Round;
            case Entities.LineJoin.BevelJoin:
                return Drawing2D.LineJoin.Bevel;
            default:
                return Drawing2D.LineJoin.Miter;
        }
    }

    protected override void ApplyTextStyle(IPaintable paint, spr᭰ layer)
    {
        // Merge path: the pen goes onto the anchor FillPath already appended, so returning early
        // keeps the anchor from being added twice; pendingFill is cleared so only one stroke
        // merges.
        if (mergeFillWithStroke && pendingFill != null)
        {
            pendingFill.ᜀ(paint.ᜋ() as Pen);
            if (pendingFill.ᜀ() != null)
            {
                pendingFill.ᜀ().ᜂ((float)base.ᜀ((double)ᜩ().ᜈ()));
            }
            pendingFill = null;
            return;
        }

        // A zero result is replaced by 1, which also keeps the division in the dash loop below
        // from dividing by zero.
        paint.ᜀ((float)base.ᜀ((double)ᜩ().ᜈ()));
        if (paint.__n7e6de8310002e8a3b1672ab1() == 0f)
        {
            paint.ᜀ(1f);
        }

        Pen pen = paint.ᜋ() as Pen;
        Drawing2D.LineCap cap = ToGdiLineCap(ᜩ().ᜄ());
        if (ᜩ().ᜆ() != null)
        {
            int count = ᜩ().ᜆ().Length;
            // A dash pattern is built only when there are at least two entries and the second
            // exceeds 0.01 in magnitude. Each entry is scaled by base.ᜀ and divided by the paint's
            // value; for example, if scaling leaves [6,3] unchanged and the value is 3, the result
            // is [2,1], becoming [3,0] with a non-flat cap and then [3,1] after clamping.
            if (count > 1 && Math.Abs(ᜩ().ᜆ()[1]) > 0.01f)
            {
                pen.ᜁ(1f);
                float[] pattern = new float[count];
                Array.Copy(ᜩ().ᜆ(), 0, pattern, 0, count);
                for (int i = 0; i < pattern.Length; i++)
                {
                    pattern[i] = (float)base.ᜀ((double)pattern[i]) / paint.__n7e6de8310002e8a3b1672ab1();
                }
                if (cap != Drawing2D.LineCap.Flat)
                {
                    pattern[0] = pattern[0] + 1f;
                    if (pattern.Length > 1)
                    {
                        pattern[1] = pattern[1] - 1f;
                    }
                }
                // Every entry below 1 is raised to 1.
                for (int i = 0; i < pattern.Length; i++)
                {
                    if (pattern[i] < 1f)
                    {
                        pattern[i] = 1f;
                    }
                }
                pen.ᜁ(pattern);
                pen.ᜀ(ToGdiDashCap(ᜩ().ᜄ()));
            }
        }

        pen.ᜁ(cap);
        pen.ᜀ(ToGdiLineJoin(ᜩ().ᜅ()));
        pen.ᜀ(ᜩ().ᜇ());
        pen.ᜀ(cap);

        // Alpha starts from ᜩ().ᜊ(), is lowered along the node chain, and is applied only when it
        // is not 1; for a bitmap source the color is rebuilt with (int)(alpha*255) as its first
        // component, so 0.5 gives 127.
        Anchor anchor = layer.ᜋ() as Anchor;
        anchor.ᜀ(paint.ᜋ() as Pen);
        float alpha = ᜩ().ᜊ();
        ApplyParentStrokeAlpha(ref alpha);
        if (alpha != 1f)
        {
            IImageBrush imageBrush = anchor.ᜀ().ᜌ() as IImageBrush;
            if (imageBrush != null)
            {
                imageBrush.ᜀ(alpha);
            }
            else
            {
                IBitmapSource bitmap = anchor.ᜀ().ᜌ() as IBitmapSource;
                if (bitmap != null)
                {
                    Color2 color = bitmap.ᜀ();
                    bitmap.ᜀ(Color2.ᜀ((int)(alpha * 255f), color.ᜃ(), color.ᜆ(), color.ᜄ()));
                }
            }
        }
        CurrentState().ᜁ((sprΩ)anchor);
    }

    /// <summary>
    /// Starts an empty clip stack before handing the layer to ᜩ(); RestoreLayer only brings back
    /// the clip stack and does not undo the ᜩ() call.
    /// </summary>
    public void SetLayer(spr᭰ layer)
    {
        PushClipStack();
        ᜩ().ᜀ(layer);
    }

    public void RestoreLayer()
    {
        PopClipStack();
    }

    /// <summary>
    /// Continues with a shallow clone of clipFigures, so clip figures pushed after the save are
    /// dropped on restore while the figures already present keep receiving content.
    /// </summary>
    public override void OnSave()
    {
        base.ᜬ();
        savedClipStacks.Push(clipFigures);
        clipFigures = clipFigures.Clone() as Stack;
    }

    private void PushClipStack()
    {
        savedClipStacks.Push(clipFigures);
        clipFigures = new Stack();
    }

    /// <summary>
    /// With nothing saved, the current clip stack is kept.
    /// </summary>
    private void PopClipStack()
    {
        if (savedClipStacks.Count > 0)
        {
            clipFigures = savedClipStacks.Pop() as Stack;
        }
    }

    /// <summary>
    /// The clip stack is restored only when ᜩ() is non-null after base.ᜭ().
    /// </summary>
    public override void OnRestore()
    {
        base.ᜭ();
        if (ᜩ() != null)
        {
            PopClipStack();
        }
    }

    /// <summary>
    /// Alpha starts from ᜩ().ᜋ(); an image brush always receives it, a bitmap source only when it
    /// is not 1.
    /// </summary>
    protected override void FillPath(IPathContext path, spr᭰ layer)
    {
        float alpha = ᜩ().ᜋ();
        ApplyParentFillAlpha(ref alpha);
        Anchor anchor = layer.ᜋ() as Anchor;
        anchor.ᜀ(path.ᜋ() as sprᾩ);
        IImageBrush imageBrush = anchor.ᜈ() as IImageBrush;
        if (imageBrush != null)
        {
            imageBrush.ᜀ(alpha);
        }
        else
        {
            IBitmapSource bitmap = anchor.ᜈ() as IBitmapSource;
            if (bitmap != null && alpha != 1f)
            {
                Color2 color = bitmap.ᜀ();
                bitmap.ᜀ(Color2.ᜀ((int)(alpha * 255f), color.ᜃ(), color.ᜆ(), color.ᜄ()));
            }
        }
        if (mergeFillWithStroke)
        {
            pendingFill = anchor;
        }
        CurrentState().ᜁ((sprΩ)anchor);
    }

    /// <summary>
    /// Follows gvd() from node to node while the node's __n6235e2d6b703075f237d6e78 returns true,
    /// keeping the minimum ᜋ(); for example 0.8 with chained values 0.5 and 1 ends at 0.5, and the
    /// result never exceeds the start.
    /// </summary>
    private void ApplyParentFillAlpha(ref float alpha)
    {
        IRenderNode node = (IRenderNode)(object)((RenderNodeHost)(object)ᜩ()).jaz();
        while (node.__n6235e2d6b703075f237d6e78())
        {
            node = (IRenderNode)(object)node.gvd();
            alpha = Math.Min(alpha, ((sprᴑ)(object)node).ᜋ());
        }
    }

    /// <summary>
    /// Same walk as ApplyParentFillAlpha, but takes the minimum of ᜊ().
    /// </summary>
    private void ApplyParentStrokeAlpha(ref float alpha)
    {
        IRenderNode node = (IRenderNode)(object)((RenderNodeHost)(object)ᜩ()).jaz();
        while (node.__n6235e2d6b703075f237d6e78())
        {
            node = (IRenderNode)(object)node.gvd();
            alpha = Math.Min(alpha, ((sprᴑ)(object)node).ᜊ());
        }
    }

    /// <summary>
    /// A parent that is not a FontEntity makes font null, and the Renderer call then throws
    /// NullReferenceException.
    /// </summary>
    protected override void CreateLayer(IRenderParent parent, out spr᭰ layer)
    {
        FontEntity font = parent as FontEntity;
        font.Renderer();
        BuildTextLayer(parent, out layer);
    }

    /// <summary>
    /// Formats x and y into a message only; nothing is drawn.
    /// </summary>
    public override void WriteCoordinates(float x, float y)
    {
        LogUnsupported(string.Format(PdfNamedAction.b("", 18), x, y));
    }

    /// <summary>
    /// The image is placed at the origin with the source's two dimensions and wrapped in a
    /// FigureData carrying ᜩ().ᜀ().ᜋ(), so position comes from that transform.
    /// </summary>
    public override void DrawImage(IImageSource source)
    {
        ImageData image = new ImageData(
            new System.Drawing.PointF(0f, 0f),
            new System.Drawing.SizeF((float)source.__nb90eea43b1018d208bd0d121(), (float)source.__ne22aa5195d3e052c35b9387e()),
            ((ImageData)source.ᜋ()).ᜉ());
        FigureData figure = new FigureData();
        figure.ᜀ((TransformMatrix)ᜩ().ᜀ().ᜋ());
        figure.ᜁ((sprΩ)image);
        CurrentState().ᜁ((sprΩ)figure);
    }

    /// <summary>
    /// Nothing is drawn when fillEnabled is false; otherwise the shape visitor adds itself to the
    /// current state using the computed alpha and ᜤ().
    /// </summary>
    public override void DrawShape(IShapeVisitor shape)
    {
        if (!fillEnabled)
        {
            return;
        }
        float alpha = ᜩ().ᜋ();
        ApplyParentFillAlpha(ref alpha);
        shape.ᜀ((sprᮢ)CurrentState(), alpha, ᜤ());
    }

    protected override void BeginFill(spr᭰ layer, Entities.FillMode fillMode)
    {
        // A null layer returns before any clip figure is pushed.
        if (layer == null)
        {
            return;
        }
        FigureData figure = new FigureData();
        CurrentState().ᜁ((sprΩ)figure);
        // Pushed after being appended, so later drawing nests inside this figure until the clip
        // stack is popped or replaced.
        clipFigures.Push(figure);
        layer = layer.ᜂ();
        layer.ᜀ(ᜩ().ᜀ());
        // The matrix (1,0,0,-1,0,ᜤ()) flips y about the page's second size: with ᜤ() = 800, y =
        // 100 maps to 700.
        layer.ᜀ(CanvasFactory.ᜀ(1f, 0f, 0f, -1f, 0f, (float)ᜤ(), ᜫ()));
        Anchor anchor = layer.ᜋ() as Anchor;
        figure.ᜀ(anchor.ᜆ());
        switch (fillMode)
        {
            case Entities.FillMode.Alternate:
                figure.ᜃ().ᜀ(Drawing2D.FillMode.Alternate);
                return;
            case Entities.FillMode.Winding:
                figure.ᜃ().ᜀ(Drawing2D.FillMode.Winding);
                return;
            default:
                // Reached after the figure is already appended and pushed.
                throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 17));
        }
    }

    private void BuildTextLayer(IRenderParent parent, out spr᭰ layer)
    {
        layer = null;
        FontEntity font = parent as FontEntity;
        ITextRun textRun = font.Renderer() as ITextRun;
        if (textRun == null)
        {
            return;
        }
        // For each glyph, the pending advance of the previous glyph, plus its ᜃ() and, when its
        // ᜅ() is 32, also its ᜄ(), is emitted with its position, y negated. A glyph whose ᜁ keeps
        // the advance at zero gets no entry of its own. For example, two glyphs with ᜁ 5 and 6 and
        // ᜃ 1 give advances 6 and 7.
        if (strokeEnabled)
        {
            GlyphRunBuilder builder = new GlyphRunBuilder();
            double advance = 0d;
            IGlyph previous = null;
            foreach (IGlyph glyph in parent.ᜐ())
            {
                if (advance > 0d)
                {
                    if (previous.ᜅ() == 32)
                    {
                        advance += previous.ᜄ() + previous.ᜃ();
                    }
                    else
                    {
                        advance += previous.ᜃ();
                    }
                    builder.gje((ee.ᜂ)null, (float)advance, (float)previous.ᜂ().ᜃ, -(float)previous.ᜂ().ᜄ);
                    advance = 0d;
                }
                advance += glyph.ᜂ().ᜁ;
                previous = glyph;
            }
            if (previous != null)
            {
                // For the last glyph, ᜅ() equal to 32 adds only ᜄ(), unlike the loop.
                if (previous.ᜅ() == 32)
                {
                    advance += previous.ᜄ();
                }
                else
                {
                    advance += previous.ᜃ();
                }
                builder.gje((ee.ᜂ)null, (float)advance, (float)previous.ᜂ().ᜃ, -(float)previous.ᜂ().ᜄ);
            }
            textRun.ᜀ(builder.ᜃ());
        }
        // The text run is appended whether or not strokeEnabled built glyph data.
        CurrentState().ᜁ((sprΩ)textRun);
    }

    /// <summary>
    /// Sets the current transform on the caller's figure, then appends it.
    /// </summary>
    internal void AddLayer(FigureData figure)
    {
        figure.ᜀ((TransformMatrix)ᜩ().ᜀ().ᜋ());
        CurrentState().ᜁ((sprΩ)figure);
    }

    internal void AddRectangle(ImageData image)
    {
        FigureData figure = new FigureData();
        figure.ᜀ((TransformMatrix)ᜩ().ᜀ().ᜋ());
        figure.ᜁ((sprΩ)image);
        CurrentState().ᜁ((sprΩ)figure);
    }

    /// <summary>
    /// Like AddRectangle, but the figure also receives the anchor from ᜩ().ᜍ().ᜋ().
    /// </summary>
    internal void AddText(ITextRun text)
    {
        FigureData figure = new FigureData();
        figure.ᜀ((TransformMatrix)ᜩ().ᜀ().ᜋ());
        figure.ᜀ((Anchor)ᜩ().ᜍ().ᜋ());
        figure.ᜁ((sprΩ)text);
        CurrentState().ᜁ((sprΩ)figure);
    }

    internal void ApplyBrush(Pen pen, Anchor anchor)
    {
        anchor.ᜀ(pen);
        CurrentState().ᜁ((sprΩ)anchor);
    }

    /// <summary>
    /// Releases nothing; only passes a message to LogUnsupported.
    /// </summary>
    public override void Dispose()
    {
        LogUnsupported(PdfNamedAction.b("", 9));
    }

    /// <summary>
    /// Routes the interface call to the override, so both paths behave the same.
    /// </summary>
    void IDisposable.Dispose()
    {
        Dispose();
    }

    private static void LogUnsupported(string message)
    {
    }
}
