/*
 * Tracks a clip region, a transform state and a root drawing element while records are played onto
 * a page. The constructor starts the clip region from the page bounds returned by aexl and builds
 * the root. The Clip methods map incoming regions through the current combined matrix and merge
 * them into the clip region. IntersectPath and AppendPath add content under the root. Save methods
 * push the current clip and transform with an id, and restore methods look that id up and put them
 * back. ComputeClipPath sets the scale from page bounds to PageExtent on the root and returns it.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

using Region = System.Drawing.Region;


internal class ClipTracker
{
    private readonly RenderContext context;
    /// <summary>
    /// Output size that ComputeClipPath scales the page bounds to; its center is also the pivot for
    /// the 90 and 270 degree clip rotations in ClipToObject.
    /// </summary>
    internal readonly SizeF PageExtent;
    private readonly ObjectStack stateStack;
    private RectangleRegion clipRegion;
    private TransformState transformState;
    /// <summary>
    /// Replaced by SetClipMode, so anything appended to the old root before that call is dropped.
    /// </summary>
    private DrawingElement rootElement;

    public ClipTracker(RenderContext context, SizeF pageExtent)
    {
        stateStack = new ObjectStack();
        this.context = context;
        PageExtent = pageExtent;
        transformState = new TransformState();
        clipRegion = new RectangleRegion(context.Document().aexl());
        InitializeRoot(ColorValue.xyt);
    }

    public SizeF PageSize()
    {
        return PageExtent;
    }

    public TransformState Transform()
    {
        return transformState;
    }

    public DrawingElement ComputeClipPath()
    {
        RenderContext6 page = context.Document();
        RectangleF bounds = page.aexl();
        // For example, bounds of 400 by 200 and an extent of 200 by 100 give scaleX and scaleY of
        // 0.5.
        float scaleX = PageExtent.Width / bounds.Width;
        float scaleY = PageExtent.Height / bounds.Height;
        rootElement.Next(new TransformMatrix(scaleX, 0f, 0f, scaleY, 0f, 0f));
        // Prepend order makes this step, fed the negated bounds origin, act before the scale set
        // on the line above.
        rootElement.Source().agyn(-bounds.X, -bounds.Y, MatrixOrder.Prepend);
        rootElement.Fill(GraphicsPath2.hvq(bounds));
        return rootElement;
    }

    public void SetClipMode(ColorValue background)
    {
        InitializeRoot(background);
    }

    private void InitializeRoot(ColorValue background)
    {
        rootElement = new DrawingElement();
        // When xyw holds for the color and xyt, the root is left empty with no background path.
        if (ColorValue.xyw(background, ColorValue.xyt))
        {
            return;
        }
        RenderContext6 page = context.Document();
        RectangleF bounds = page.aexl();
        GraphicsPath2 backgroundPath = GraphicsPath2.hvq(bounds);
        backgroundPath.hvo(new ColorBrush(background));
        rootElement.hvf(backgroundPath);
    }

    public void ResetClip()
    {
        clipRegion.Reset();
    }

    public void ClipToRectangle(RectangleF rectangle, CombineMode mode)
    {
        CombineClip(new Region(rectangle), mode);
    }

    public void ClipToObject(int objectId, CombineMode mode)
    {
        GraphicsPath2 path = (GraphicsPath2)context.PathHandler().antw(objectId);
        if (path == null)
        {
            return;
        }
        ClipRegionBuilder builder = new ClipRegionBuilder();
        path.__n7b1a278f5abe8e9da907fc9c(builder);
        GraphicsPath graphicsPath = builder.anuy();
        float m11 = transformState.PageMatrix().agyg();
        float m12 = transformState.PageMatrix().agyh();
        float m21 = transformState.PageMatrix().agyi();
        float m22 = transformState.PageMatrix().agyj();
        Matrix matrix = new Matrix();
        PointF center = new PointF(PageExtent.Width / 2f, PageExtent.Height / 2f);
        // These are exact float comparisons: only a page matrix whose four read values are exactly
        // 0, 1, -1, 0 or 0, -1, 1, 0 rotates the path about the page center, and any other matrix
        // leaves it unrotated.
        if (m11 == 0f && m12 == 1f && m21 == -1f && m22 == 0f)
        {
            matrix.RotateAt(90f, center);
        }
        if (m11 == 0f && m12 == -1f && m21 == 1f && m22 == 0f)
        {
            matrix.RotateAt(270f, center);
        }
        graphicsPath.Transform(matrix);
        CombineClip(new Region(builder.anuy()), mode);
        graphicsPath.Dispose();
        matrix.Dispose();
    }

    public void ClipToRegionObject(int objectId, CombineMode mode)
    {
        Region region = (Region)context.PathHandler().antw(objectId);
        if (region != null)
        {
            // Region.Transform in CombineClip changes its region in place, so a clone is passed to
            // keep the stored region object unchanged.
            CombineClip(region.Clone(), mode);
        }
    }

    private void CombineClip(Region region, CombineMode mode)
    {
        // The region is mapped through the combined page and world matrix before merging, so
        // callers pass it untransformed.
        region.Transform(MatrixConverter.uaw(Transform().CombinedMatrix()));
        clipRegion.Combine(region, mode);
    }

    public void ScaleClipExtent(SizeF size)
    {
        // The width and height, mapped as a point through the combined matrix, become the offset
        // that the clip region is translated by.
        PointF pointF = Transform().CombinedMatrix().agyn(new PointF(size.Width, size.Height));
        clipRegion.Translate(new SizeF(pointF.X, pointF.Y));
    }

    public void IntersectPath(IDrawable path)
    {
        if (path != null)
        {
            // The path is nested in two wrappers: the outer one is filled with the current clip
            // region and the inner one carries the combined matrix, and the pair is then appended
            // to the root.
            DrawingElement clippedElement = new DrawingElement();
            clippedElement.Fill(clipRegion.sgv());
            DrawingElement transformedElement = new DrawingElement();
            transformedElement.Next(transformState.CombinedMatrix().agyx());
            transformedElement.hvf(path);
            clippedElement.hvf(transformedElement);
            rootElement.hvf(clippedElement);
        }
    }

    public void AppendPath(DrawingElement element)
    {
        if (element != null)
        {
            rootElement.hvf(element);
        }
    }

    public void SaveState(int id)
    {
        StackEntry entry = CreateStackEntry(id);
        stateStack.Push(entry);
    }

    public void RestoreState(int id)
    {
        // An id with no entry leaves the clip and transform unchanged.
        StackEntry entry = stateStack.FindById(id);
        if (entry != null)
        {
            ApplyStackEntry(entry);
        }
    }

    public void DiscardState(int id)
    {
        StackEntry entry = CreateStackEntry(id);
        stateStack.Push(entry);
    }

    public void SaveStateBounded(RectangleF bounds, RectangleF clipBounds, int id)
    {
        StackEntry entry = CreateStackEntry(id);
        stateStack.Push(entry);
    }

    public void RestoreObjectState(int id)
    {
        StackEntry entry = stateStack.FindById(id);
        if (entry != null)
        {
            ApplyStackEntry(entry);
        }
    }

    private StackEntry CreateStackEntry(int id)
    {
        // The entry pairs the current clip region and transform state objects with the id;
        // SaveState, DiscardState and SaveStateBounded each push one.
        return new StackEntry(clipRegion, transformState, id);
    }

    private void ApplyStackEntry(StackEntry entry)
    {
        clipRegion = entry.pmk();
        transformState = entry.pmj();
    }
}
