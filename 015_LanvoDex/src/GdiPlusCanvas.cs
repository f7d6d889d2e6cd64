/*
 * Collects page drawing operations into a tree of BoxContainer nodes hung from a page of the
 * PageCanvas target, rather than painting anything directly. Two stacks decide where each new
 * element lands: layerStack holds the open layer and group containers, and clipStack holds clip
 * containers pushed by FillPath, which GetCurrentLayer prefers. clipStateHistory stores the clip
 * stack each time a layer, group or clip scope opens, so that EndClipScope can bring it back.
 * Stroke, shading and text alpha is capped by the alpha of every enclosing graphics-state node,
 * and a shaded path drawn while isPathOpen is set takes the next stroke.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using LanvoDex.General.Render.ViewLayer;
using LanvoDex.General.Render.ViewLayer.Entities;
using Drawing2D = System.Drawing.Drawing2D;

/// <summary>
/// Canvas that collects page drawing operations as GDI+ drawing elements.
/// </summary>
internal class GdiPlusCanvas : ViewLayerBase, IDisposable
{
    #region Fields

    /// <summary>
    /// Read only by DrawTextRun, which draws no text while this is false.
    /// </summary>
    private bool visible;
    /// <summary>
    /// When false, BuildClipPath adds the clip path without building glyph geometry for it.
    /// </summary>
    private bool enabled;

    /// <summary>
    /// set while a path is being built, so the next stroke goes to that path
    /// </summary>
    protected bool isPathOpen;

    /// <summary>
    /// One saved clipStack per open layer, group or clip scope, restored last-in first-out by
    /// EndClipScope.
    /// </summary>
    private Stack clipStateHistory;
    private Stack layerStack;
    private Stack clipStack;
    /// <summary>
    /// Holds the constructor's target cast to PageCanvas, so a target of any other type fails in
    /// the constructor.
    /// </summary>
    private PageCanvas pageCanvas;
    /// <summary>
    /// Set by DrawShading while isPathOpen is set, then given a pen and cleared by the next
    /// StrokePath.
    /// </summary>
    private BrushedPath currentPath;

    #endregion

    #region Properties

    public bool Visible
    {
        get { return visible; }
        set { visible = value; }
    }

    public bool Enabled
    {
        get { return enabled; }
        set { enabled = value; }
    }

    #endregion

    #region ctors

    public GdiPlusCanvas(RenderTarget target)
        : this(target, LayerFactory.CreateTransform(LayerType.GDIPlus))
    {
        layerStack.Push(new BoxContainer());
    }

    /// <summary>
    /// The stacks must exist before GetCurrentLayer is called. The root container becomes the
    /// content of a new page sized from the page width and height, and stroke and fill start black.
    /// </summary>
    public GdiPlusCanvas(RenderTarget target, AffineTransform transform)
        : base(LayerType.PS, target, transform)
    {
        clipStateHistory = new Stack();
        layerStack = new Stack();
        clipStack = new Stack();
        pageCanvas = (PageCanvas)target;
        layerStack.Push(new BoxContainer());

        PageNode page = new PageNode((float)GetPageWidth(), (float)GetPageHeight());
        page.SetContent(GetCurrentLayer());
        pageCanvas.GetPages().Add(page);

        GraphicsState.SetStrokeColor(new RgbColor(0, 0, 0));
        GraphicsState.SetFillColor(new RgbColor(0, 0, 0));
    }

    #endregion

    #region Layers and groups

    public override void OpenLayer(Element element)
    {
        layerStack.Push(new BoxContainer());
        BeginClipScope();
    }

    /// <summary>
    /// The clip stack is restored before the pop, so the finished layer is appended to the
    /// enclosing clip container, or to the enclosing layer when no clip is active.
    /// </summary>
    public override void CloseLayer(Element element)
    {
        EndClipScope();
        BoxContainer layer = layerStack.Pop() as BoxContainer;
        GetCurrentLayer().AddChild(layer);
    }

    public override void OpenGroup(Element element)
    {
        layerStack.Push(new BoxContainer());
        BeginClipScope();
    }

    /// <summary>
    /// The group container is popped without being appended anywhere else. GraphicsState.EndGroup
    /// then runs before the clip stack is restored.
    /// </summary>
    public override void CloseGroup(Element element)
    {
        layerStack.Pop();
        GraphicsState.EndGroup(element);
        EndClipScope();
    }

    /// <summary>
    /// the clip container on top of the clip stack, or else the current layer
    /// </summary>
    public BoxContainer GetCurrentLayer()
    {
        if (clipStack.Count > 0)
        {
            return clipStack.Peek() as BoxContainer;
        }
        return layerStack.Peek() as BoxContainer;
    }

    #endregion

    #region Transform

    /// <summary>
    /// Matrix.Multiply defaults to MatrixOrder.Prepend, so the new matrix acts before the current
    /// one. With a current translation of (10,0) and a new scale of 2, the point (1,0) becomes
    /// (2,0) and then (12,0). The product is written back into the existing transform object.
    /// </summary>
    public override void ConcatenateMatrix(float m11, float m12, float m21, float m22, float dx, float dy)
    {
        AffineTransform current = GraphicsState.GetTransform();
        Drawing2D.Matrix matrix = new Drawing2D.Matrix(current.M11, current.M12, current.M21, current.M22, current.OffsetX, current.OffsetY);
        matrix.Multiply(new Drawing2D.Matrix(m11, m12, m21, m22, dx, dy));
        float[] elements = matrix.Elements;
        GraphicsState.GetTransform().SetElements(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
    }

    #endregion

    #region Target

    public override RenderTarget GetTarget()
    {
        return pageCanvas;
    }

    public override bool CanDraw()
    {
        return true;
    }

    public override void WriteStream(Stream stream, ImageOptions options)
    {
    }

    public override void WriteCoordinates(float x, float y)
    {
    }

    #endregion

    #region Conversions

    /// <summary>
    /// Values not listed fall back to Square.
    /// </summary>
    internal static Drawing2D.LineCap ToGdiLineCap(LineCap lineCap)
    {
        switch (lineCap)
        {
            case LineCap.ButtCap:
                return Drawing2D.LineCap.Flat;
            case LineCap.RoundCap:
                return Drawing2D.LineCap.Round;
            case LineCap.SquareCap:
                return Drawing2D.LineCap.Square;
        }
        return Drawing2D.LineCap.Square;
    }

    /// <summary>
    /// GDI+ DashCap has no square form, so both SquareCap and any unlisted value give Flat.
    /// </summary>
    internal static Drawing2D.DashCap ToGdiDashCap(LineCap lineCap)
    {
        switch (lineCap)
        {
            case LineCap.ButtCap:
                return Drawing2D.DashCap.Flat;
            case LineCap.RoundCap:
                return Drawing2D.DashCap.Round;
            case LineCap.SquareCap:
                return Drawing2D.DashCap.Flat;
        }
        return Drawing2D.DashCap.Flat;
    }

    /// <summary>
    /// Values not listed fall back to Miter.
    /// </summary>
    internal static Drawing2D.LineJoin ToGdiLineJoin(LineJoin lineJoin)
    {
        switch (lineJoin)
        {
            case LineJoin.MitterJoin:
                return Drawing2D.LineJoin.Miter;
            case LineJoin.RoundJoin:
                return Drawing2D.LineJoin.Round;
            case LineJoin.BevelJoin:
                return Drawing2D.LineJoin.Bevel;
        }
        return Drawing2D.LineJoin.Miter;
    }

    #endregion

    #region Drawing

    protected override void StrokePath(StrokeContext stroke, ViewPath path)
    {
        // This branch gives the pen to the path that DrawShading already added, so the path is not
        // added a second time. Clearing currentPath sends later strokes down the normal branch.
        if (isPathOpen && currentPath != null)
        {
            currentPath.SetStroke(stroke.Inner as SolidFill2);
            if (currentPath.GetStroke() != null)
            {
                currentPath.GetStroke().SetWidth((float)base.ScaleLength((double)GraphicsState.LineWidth));
            }
            currentPath = null;
            return;
        }

        stroke.SetWidth((float)base.ScaleLength((double)GraphicsState.LineWidth));
        // A scaled width of zero becomes 1 here, and the dash division below relies on a non-zero
        // width.
        if (stroke.GetWidth() == 0f)
        {
            stroke.SetWidth(1f);
        }

        SolidFill2 pen = stroke.Inner as SolidFill2;
        Drawing2D.LineCap lineCap = ToGdiLineCap(GraphicsState.GetLineCap());

        if (GraphicsState.DashPattern != null)
        {
            int count = GraphicsState.DashPattern.Length;
            // Dashing applies only when there are at least two entries and the second one has a
            // magnitude above 0.01.
            if (count > 1 && Math.Abs(GraphicsState.DashPattern[1]) > 0.01f)
            {
                pen.SetDashOffset(1f);
                float[] dashes = new float[count];
                Array.Copy(GraphicsState.DashPattern, 0, dashes, 0, count);
                for (int i = 0; i < dashes.Length; i++)
                {
                    // GDI+ dash lengths are multiples of the pen width. At width 2, a scaled
                    // pattern of [6,4] becomes [3,2].
                    dashes[i] = (float)base.ScaleLength((double)dashes[i]) / stroke.GetWidth();
                }

                // With round or square caps, the first dash grows by one width unit and the first
                // gap shrinks by one, so [3,2] becomes [4,1].
                if (lineCap != Drawing2D.LineCap.Flat)
                {
                    dashes[0] = dashes[0] + 1f;
                    if (dashes.Length > 1)
                    {
                        dashes[1] = dashes[1] - 1f;
                    }
                }

                for (int i = 0; i < dashes.Length; i++)
                {
                    // No entry may be below one width unit. A gap of 1.5 that drops to 0.5 above
                    // is raised back to 1.
                    if (dashes[i] < 1f)
                    {
                        dashes[i] = 1f;
                    }
                }

                pen.SetDashPattern(dashes);
                pen.SetDashCap(ToGdiDashCap(GraphicsState.GetLineCap()));
            }
        }

        pen.SetStartCap(lineCap);
        pen.SetLineJoin(ToGdiLineJoin(GraphicsState.GetLineJoin()));
        pen.SetMiterLimit(GraphicsState.MiterLimit);
        pen.SetEndCap(lineCap);

        BrushedPath brushedPath = path.Inner as BrushedPath;
        brushedPath.SetStroke(stroke.Inner as SolidFill2);

        float alpha = GraphicsState.StrokeAlpha;
        ApplyParentStrokeAlpha(ref alpha);
        // Brushes that take a float value receive the alpha directly. Colour brushes instead get
        // their alpha channel rewritten: an alpha of 0.5 gives (int)127.5, which is 127.
        if (alpha != 1f)
        {
            IFloatSink sink = brushedPath.GetStroke().GetBrush() as IFloatSink;
            if (sink != null)
            {
                sink.SetValue(alpha);
            }
            else
            {
                IColorSource colorSource = brushedPath.GetStroke().GetBrush() as IColorSource;
                if (colorSource != null)
                {
                    ColorValue color = colorSource.GetColor();
                    colorSource.SetColor(ColorValue.FromArgb((int)(alpha * 255f), color.GetRed(), color.GetGreen(), color.GetBlue()));
                }
            }
        }

        GetCurrentLayer().AddChild(brushedPath);
    }

    protected override void DrawShading(ShadingSource shading, ViewPath path)
    {
        float alpha = GraphicsState.FillAlpha;
        ApplyParentFillAlpha(ref alpha);

        BrushedPath brushedPath = path.Inner as BrushedPath;
        brushedPath.SetFill(shading.Inner as IPatternSource);

        // An IFloatSink fill receives the alpha even when it is 1, whereas a colour fill is
        // changed only when the alpha is below or above 1.
        IFloatSink sink = brushedPath.GetFill() as IFloatSink;
        if (sink != null)
        {
            sink.SetValue(alpha);
        }
        else
        {
            IColorSource colorSource = brushedPath.GetFill() as IColorSource;
            if (colorSource != null && alpha != 1f)
            {
                ColorValue color = colorSource.GetColor();
                colorSource.SetColor(ColorValue.FromArgb((int)(alpha * 255f), color.GetRed(), color.GetGreen(), color.GetBlue()));
            }
        }

        // Remembered here so that the StrokePath that follows puts its pen on this same path.
        if (isPathOpen)
        {
            currentPath = brushedPath;
        }
        GetCurrentLayer().AddChild(brushedPath);
    }

    public override void DrawRectangle(RectangleSource rectangle)
    {
        // The rectangle's Inner must be an ImageData. Its image is redrawn at the origin with the
        // rectangle's size, and the box carries the current transform.
        ImageData image = new ImageData(new PointF(0f, 0f), new SizeF((float)rectangle.GetWidth(), (float)rectangle.GetHeight()), ((ImageData)rectangle.Inner).GetImage());
        BoxContainer box = new BoxContainer();
        box.SetTransform((TransformMatrix)GraphicsState.GetTransform().Inner);
        box.AddChild(image);
        GetCurrentLayer().AddChild(box);
    }

    public override void DrawTextRun(TextRunSource textRun)
    {
        if (!visible)
        {
            return;
        }

        float alpha = GraphicsState.FillAlpha;
        ApplyParentFillAlpha(ref alpha);
        // The page height goes along with the layer and the capped fill alpha.
        textRun.Render(GetCurrentLayer(), alpha, GetPageHeight());
    }

    internal void AddLayer(BoxContainer layer)
    {
        layer.SetTransform((TransformMatrix)GraphicsState.GetTransform().Inner);
        GetCurrentLayer().AddChild(layer);
    }

    internal void AddShape(ImageData image)
    {
        BoxContainer box = new BoxContainer();
        box.SetTransform((TransformMatrix)GraphicsState.GetTransform().Inner);
        box.AddChild(image);
        GetCurrentLayer().AddChild(box);
    }

    internal void AddClipPath(ClipPath clipPath)
    {
        BoxContainer box = new BoxContainer();
        box.SetTransform((TransformMatrix)GraphicsState.GetTransform().Inner);
        box.SetClipPath((BrushedPath)GraphicsState.ClippingPath.Inner);
        box.AddChild(clipPath);
        GetCurrentLayer().AddChild(box);
    }

    internal void AttachPath(SolidFill2 stroke, BrushedPath path)
    {
        path.SetStroke(stroke);
        GetCurrentLayer().AddChild(path);
    }

    #endregion

    #region Clipping

    /// <summary>
    /// Opens a clip scope before setting the path. RestoreClip closes it, so the two calls must
    /// come in pairs.
    /// </summary>
    public void AddPath(ViewPath path)
    {
        BeginClipScope();
        GraphicsState.SetPath(path);
    }

    public void RestoreClip()
    {
        EndClipScope();
    }

    /// <summary>
    /// The current clip stack is saved and work goes on with a copy, so clips pushed later stay out
    /// of the saved one. Stack.Clone is shallow, so the containers themselves are shared.
    /// </summary>
    public override void SaveClipState()
    {
        base.SaveState();
        clipStateHistory.Push(clipStack);
        clipStack = clipStack.Clone() as Stack;
    }

    /// <summary>
    /// Restores one clip scope, and only when a graphics state exists after the reset.
    /// </summary>
    public override void Reset()
    {
        base.ResetState();
        if (GraphicsState != null)
        {
            EndClipScope();
        }
    }

    protected override void FillPath(ViewPath path, FillMode fillMode)
    {
        if (path == null)
        {
            return;
        }

        // The container is appended to the current layer and then pushed, so every element added
        // later nests inside it until its clip scope is restored.
        BoxContainer clipLayer = new BoxContainer();
        GetCurrentLayer().AddChild(clipLayer);
        clipStack.Push(clipLayer);

        // The path is cloned so the caller's path is left untransformed. It then goes through the
        // current transform and a y flip, y' = pageHeight − y: on a 792-high page, y=100 becomes
        // 692.
        path = path.Clone();
        path.Transform(GraphicsState.GetTransform());
        path.Transform(LayerFactory.CreateMatrix(1f, 0f, 0f, -1f, 0f, (float)GetPageHeight(), CurrentLayerType));

        BrushedPath brushedPath = path.Inner as BrushedPath;
        clipLayer.SetClipGeometry(brushedPath.GetGeometry());

        switch (fillMode)
        {
            case FillMode.Alternate:
                clipLayer.GetClipGeometry().SetFillMode(Drawing2D.FillMode.Alternate);
                return;
            case FillMode.Winding:
                clipLayer.GetClipGeometry().SetFillMode(Drawing2D.FillMode.Winding);
                return;
        }
        // By this point the clip container has already been added and pushed.
        throw new ArgumentOutOfRangeException();
    }

    protected override void ConvertPath(PathSourceSegments segments, out ViewPath path)
    {
        BuildClipPath(segments, out path);
    }

    private void BuildClipPath(PathSourceSegments segments, out ViewPath path)
    {
        path = null;
        ClipSegments clipSegments = segments as ClipSegments;
        ClipPath clipPath = clipSegments.Inner as ClipPath;
        if (clipPath == null)
        {
            return;
        }

        if (enabled)
        {
            PathGeometry2.Builder builder = new PathGeometry2.Builder();
            double offset = 0d;
            PathElement previous = null;

            // Each glyph is added only when the next element arrives, with an advance equal to the
            // previous width plus character spacing, and plus word spacing for char code 32. 'A'
            // of width 6 with spacing 0.5 gives 6.5. An element of zero width leaves the offset at
            // 0, so it adds no glyph of its own.
            foreach (PathElement element in segments.GetElements())
            {
                if (offset > 0d)
                {
                    if (previous.GetCharCode() == 32)
                    {
                        offset += previous.GetWordSpacing() + previous.GetCharSpacing();
                    }
                    else
                    {
                        offset += previous.GetCharSpacing();
                    }
                    // The Y metric is negated to match the flipped page axis.
                    builder.Add((PathGeometry2.Glyph)null, (float)offset, (float)previous.GetMetrics().X, -(float)previous.GetMetrics().Y);
                    offset = 0d;
                }

                offset += element.GetMetrics().Width;
                previous = element;
            }

            // The last element gets word spacing only when it is char code 32, and character
            // spacing otherwise.
            if (previous != null)
            {
                if (previous.GetCharCode() == 32)
                {
                    offset += previous.GetWordSpacing();
                }
                else
                {
                    offset += previous.GetCharSpacing();
                }
                builder.Add((PathGeometry2.Glyph)null, (float)offset, (float)previous.GetMetrics().X, -(float)previous.GetMetrics().Y);
                offset = 0d;
            }

            clipPath.SetGeometry(builder.Build());
        }

        // The clip path is added whether or not geometry was built.
        GetCurrentLayer().AddChild(clipPath);
    }

    private void BeginClipScope()
    {
        clipStateHistory.Push(clipStack);
        // A fresh, empty clip stack makes GetCurrentLayer fall back to the top of layerStack.
        clipStack = new Stack();
    }

    private void EndClipScope()
    {
        // With no saved state this leaves the clip stack unchanged.
        if (clipStateHistory.Count > 0)
        {
            clipStack = clipStateHistory.Pop() as Stack;
        }
    }

    #endregion

    #region Transparency

    /// <summary>
    /// limits the fill alpha by the fill alpha of every enclosing state
    /// </summary>
    private void ApplyParentFillAlpha(ref float alpha)
    {
        // Walks up to the root and keeps the smallest value. An own alpha of 0.8 under a parent at
        // 0.5 gives 0.5.
        IGeometryNode node = ((GeometryHost)GraphicsState).GetNode();
        while (node.HasParent())
        {
            node = node.GetParent();
            alpha = Math.Min(alpha, ((StateNode)node).FillAlpha);
        }
    }

    /// <summary>
    /// limits the stroke alpha by the stroke alpha of every enclosing state
    /// </summary>
    private void ApplyParentStrokeAlpha(ref float alpha)
    {
        IGeometryNode node = ((GeometryHost)GraphicsState).GetNode();
        while (node.HasParent())
        {
            node = node.GetParent();
            alpha = Math.Min(alpha, ((StateNode)node).StrokeAlpha);
        }
    }

    #endregion

    #region IDisposable

    public override void Dispose()
    {
    }

    /// <summary>
    /// Forwards to the public Dispose override.
    /// </summary>
    void IDisposable.Dispose()
    {
        Dispose();
    }

    #endregion
}
