/*
 * Assembles a scene of ChartSeriesElement groups from metafile drawing calls. It keeps a current
 * clip region in wcj, a world transform, and a root group in wcl. Clip calls map a region through
 * the current combined matrix and merge it into wcj. AddElement wraps each element in a clip group
 * and a transform group, then appends them to wcl. PushState and its variants save wcj and the
 * world transform on a stack keyed by id; PopState or RestoreState put them back. ComputeTransform
 * maps the document bounds onto the page size.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;

internal partial class PageRenderer
{
    private readonly MetafileContext context;

    internal readonly SizeF PageSize;

    private readonly ObjectStack stateStack;

    private WorldTransformState worldTransform = new WorldTransformState();

    public PageRenderer(MetafileContext metafileContext, SizeF pageSize)
    {
        stateStack = new ObjectStack();
        context = metafileContext;
        PageSize = pageSize;
        // The clip region starts as the whole document bounds, and ResetRoot creates wcl so that
        // elements can be added afterwards.
        wcj = new RectRegion2(metafileContext.Document().GetBounds());
        ResetRoot(ArgbColor.ArgbPos16777215);
    }

    [SpecialName]
    public SizeF Size()
    {
        return PageSize;
    }

    [SpecialName]
    public WorldTransformState CurrentState()
    {
        return worldTransform;
    }

    [SpecialName]
    public ChartSeriesElement ComputeTransform()
    {
        RectangleF bounds = context.Document().GetBounds();
        // These factors map document units to page units. A page of 800 by 600 over bounds of 400
        // by 300 gives 2 for both. Zero-width or zero-height bounds give an infinite or NaN factor
        // under float division.
        float scaleX = PageSize.Width / bounds.Width;
        SizeF size = PageSize;
        float scaleY = size.Height / bounds.Height;
        wcl.Data = new TransformMatrix(scaleX, 0f, 0f, scaleY, 0f, 0f);
        // A translation by minus the bounds origin is prepended on Effect, and Parent becomes a
        // path covering the bounds.
        wcl.Effect.Translate(0f - bounds.X, 0f - bounds.Y, MatrixOrder.Prepend);
        wcl.Parent = PathGeometry2.FromRect2(bounds);
        return wcl;
    }

    public void SetViewMode(ArgbColor background)
    {
        ResetRoot(background);
    }

    private void ResetRoot(ArgbColor background)
    {
        wcl = new ChartSeriesElement();
        // Every call replaces wcl and drops anything added before. The ArgbPos16777215 color adds
        // no fill, while any other color adds a path filling the document bounds as the first
        // child.
        if (background == ArgbColor.ArgbPos16777215)
        {
            return;
        }

        RectangleF bounds = context.Document().GetBounds();
        PathGeometry2 fill = PathGeometry2.FromRect2(bounds);
        fill.Style(new SolidPaintBrush(background));
        wcl.hvi(fill);
    }

    public void Commit()
    {
        wcj.Reset();
    }

    public void ClipToRectangle(RectangleF rectangle, CombineMode mode)
    {
        ClipToRegion(new Region(rectangle), mode);
    }

    public void ClipToElementPath(int index, CombineMode mode)
    {
        // The stored record is cast to PathGeometry2, and a missing record leaves the clip
        // unchanged.
        PathGeometry2 geometry = (PathGeometry2)context.RecordHandler().GetItem(index);
        if (geometry == null)
        {
            return;
        }
        PathBuilder3 builder = new PathBuilder3();
        geometry.Accept(builder);
        GraphicsPath path = builder.Path;
        float m11 = worldTransform.PageMatrix().ahax();
        float m12 = worldTransform.PageMatrix().ahay();
        float m21 = worldTransform.PageMatrix().ahaz();
        float m22 = worldTransform.PageMatrix().ahba();
        Matrix matrix = new Matrix();
        PointF center = new PointF(PageSize.Width / 2f, PageSize.Height / 2f);
        // When the page matrix's four coefficients form a quarter-turn, the path is rotated 90 or
        // 270 degrees about the page centre. For any other values the matrix stays identity and
        // the path is not moved.
        if (m11 == 0f && m12 == 1f && m21 == -1f && m22 == 0f)
        {
            matrix.RotateAt(90f, center);
        }
        else if (m11 == 0f && m12 == -1f && m21 == 1f && m22 == 0f)
        {
            matrix.RotateAt(270f, center);
        }

        path.Transform(matrix);
        ClipToRegion(new Region(builder.Path), mode);
        path.Dispose();
        matrix.Dispose();
    }

    public void ClipToStoredRegion(int index, CombineMode mode)
    {
        Region region = (Region)context.RecordHandler().GetItem(index);
        if (region == null)
        {
            return;
        }

        // A clone is passed because ClipToRegion transforms its argument in place, which would
        // otherwise alter the stored record.
        ClipToRegion(region.Clone(), mode);
    }

    private void ClipToRegion(Region region, CombineMode mode)
    {
        region.Transform(TransformHelper.ToSystemMatrix(CurrentState().CombinedMatrix()));
        wcj.Combine(region, mode);
    }

    public void ApplyScale(SizeF size)
    {
        PointF pointF = CurrentState().CombinedMatrix().TransformPoint(new PointF(size.Width, size.Height));
        wcj.Translate(new SizeF(pointF.X, pointF.Y));
    }

    public void AddElement(PathElement2 element)
    {
        if (element != null)
        {
            ChartSeriesElement clipGroup = new ChartSeriesElement();
            // The element goes inside a transform group holding a clone of the combined matrix.
            // That group goes inside a group whose Parent is the current clip region.
            clipGroup.Parent = wcj.GetClipRegion();
            ChartSeriesElement transformGroup = new ChartSeriesElement();
            transformGroup.Data = worldTransform.CombinedMatrix().Clone();
            transformGroup.hvi(element);
            clipGroup.hvi(transformGroup);
            wcl.hvi(clipGroup);
        }
    }

    public void AddGroup(ChartSeriesElement group)
    {
        if (group != null)
        {
            wcl.hvi(group);
        }
    }

    public void PushState(int id)
    {
        CanvasSnapshot snapshot = CreateSnapshot(id);
        stateStack.Push(snapshot);
    }

    public void PopState(int id)
    {
        // PopMatching returns null when no snapshot matches this id, and the clip and transform
        // then stay as they are.
        CanvasSnapshot snapshot = stateStack.PopMatching(id);
        if (snapshot != null)
        {
            RestoreSnapshot(snapshot);
        }
    }

    public void PushStateDirect(int id)
    {
        CanvasSnapshot snapshot = CreateSnapshot(id);
        stateStack.Push(snapshot);
    }

    public void PushStateWithBounds(RectangleF destination, RectangleF source, int id)
    {
        CanvasSnapshot snapshot = CreateSnapshot(id);
        stateStack.Push(snapshot);
    }

    public void RestoreState(int id)
    {
        CanvasSnapshot snapshot = stateStack.PopMatching(id);
        if (snapshot != null)
        {
            RestoreSnapshot(snapshot);
        }
    }

    private CanvasSnapshot CreateSnapshot(int id)
    {
        return new CanvasSnapshot(wcj, worldTransform, id);
    }

    /// <summary>
    /// The saved objects are assigned back as they are. CreateSnapshot stores references to the
    /// current wcj and world transform, with no copy made here.
    /// </summary>
    private void RestoreSnapshot(CanvasSnapshot snapshot)
    {
        wcj = snapshot.Parent;
        worldTransform = snapshot.Owner;
    }
}
