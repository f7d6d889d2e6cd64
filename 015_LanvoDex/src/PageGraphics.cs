/*
 * Builds the content tree for one page while tracking a clip region and the current transform held
 * in FontMetrics2. AddElement wraps each element in a stream carrying the current clip path and an
 * inner stream carrying the current matrix, then appends it to a root stream. The clip methods
 * transform new regions by the current matrix and combine them into the clip. PushState, SaveState
 * and AddStateRange record the clip and metrics under an index, and PopState and RestoreStateAt
 * bring them back. GetGraphicsState fits the root to the page size and returns it.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class PageGraphics
{
    private readonly ActionSink source;
    internal readonly SizeF pageSize;
    private ClipPath clip;
    private FontMetrics2 metrics;
    private ContentStream root;
    private readonly StateStack states = new StateStack();

    /// <summary>
    /// The clip starts at the page reader's bounds, and the root starts empty because Color2.Empty
    /// adds no background.
    /// </summary>
    public PageGraphics(ActionSink source, SizeF size)
    {
        this.source = source;
        pageSize = size;
        metrics = new FontMetrics2();
        clip = new ClipPath(source.GetPageReader().GetBounds());
        ResetRoot(Color2.Empty);
    }

    public SizeF GetPageSize()
    {
        return pageSize;
    }

    public FontMetrics2 GetTransform()
    {
        return metrics;
    }

    public ContentStream GetGraphicsState()
    {
        RectangleF bounds = source.GetPageReader().GetBounds();
        // The scale maps the source bounds onto the output size; for example, bounds 200 wide
        // drawn onto a page 100 wide give scaleX 0.5.
        float scaleX = pageSize.Width / bounds.Width;
        float scaleY = pageSize.Height / bounds.Height;
        root.SetTransform(new TransformMatrix2(scaleX, 0f, 0f, scaleY, 0f, 0f));
        root.GetTransform().Translate(-bounds.X, -bounds.Y, MatrixOrder.Prepend);
        // Transform and clip are set, not added, so calling this again rebuilds them instead of
        // stacking them.
        root.SetClip(ShapePath.FromRectangleFigure(bounds));
        return root;
    }

    public void ApplyClip(Color2 background)
    {
        // Discards everything added to the root so far and starts a new root, which is filled with
        // the background unless the background is Color2.Empty.
        ResetRoot(background);
    }

    private void ResetRoot(Color2 background)
    {
        root = new ContentStream();
        if (Color2.AreEqual(background, Color2.Empty))
        {
            return;
        }
        ByteReader reader = source.GetPageReader();
        RectangleF bounds = reader.GetBounds();
        ShapePath shape = ShapePath.FromRectangleFigure(bounds);
        // The background is a rectangle over the page bounds, outlined in the background color.
        shape.Outline = new BorderSegment(background);
        root.Add(shape);
    }

    public void Close()
    {
        clip.Close();
    }

    public void ClipRect(RectangleF rect, CombineMode mode)
    {
        ClipRegion(new Region(rect), mode);
    }

    public void ClipByIndex(int index, CombineMode mode)
    {
        // The object at the index is cast to ShapePath; if there is no entry, the method returns
        // without changing the clip.
        ShapePath shape = (ShapePath)source.GetObjects().Get(index);
        if (shape == null)
        {
            return;
        }
        ElementBox box = new ElementBox();
        shape.Accept(box);
        GraphicsPath path = box.GetPath();
        float m11 = metrics.GetOrientation().GetM11();
        float m12 = metrics.GetOrientation().GetM12();
        float m21 = metrics.GetOrientation().GetM21();
        float m22 = metrics.GetOrientation().GetM22();
        Matrix matrix = new Matrix();
        PointF center = new PointF(pageSize.Width / 2f, pageSize.Height / 2f);
        // Only exact quarter-turn orientations are matched: (0,1,-1,0) rotates 90 degrees and
        // (0,-1,1,0) rotates 270 degrees about the page center, and any other orientation keeps
        // the identity matrix.
        if (m11 == 0f && m12 == 1f && m21 == -1f && m22 == 0f)
        {
            matrix.RotateAt(90f, center);
        }
        else if (m11 == 0f && m12 == -1f && m21 == 1f && m22 == 0f)
        {
            matrix.RotateAt(270f, center);
        }
        path.Transform(matrix);
        ClipRegion(new Region(box.GetPath()), mode);
        path.Dispose();
        matrix.Dispose();
    }

    public void ClipByRegionIndex(int index, CombineMode mode)
    {
        Region region = (Region)source.GetObjects().Get(index);
        if (region == null)
        {
            return;
        }
        // A clone is combined because ClipRegion transforms the region in place, and the stored
        // object must stay as it was.
        ClipRegion(region.Clone(), mode);
    }

    private void ClipRegion(Region region, CombineMode mode)
    {
        // The region is moved by the current transform first, so that it is combined in the same
        // space as the transformed elements.
        region.Transform(ValueFormatter.ToMatrix(GetTransform().GetCurrent().GetMatrix()));
        clip.Combine(region, mode);
    }

    public void ResizeClip(SizeF size)
    {
        // The size is mapped through the current matrix before the clip is resized.
        PointF point = GetTransform().GetCurrent().GetMatrix().TransformVector(new PointF(size.Width, size.Height));
        clip.Resize(new SizeF(point.X, point.Y));
    }

    public void AddElement(ContentElement element)
    {
        if (element == null)
        {
            return;
        }
        // The element is nested as clip stream, then transform stream with the matrix from
        // CloneMatrix, then the element itself; each call appends one such nest to the root in
        // call order.
        ContentStream clipped = new ContentStream();
        clipped.SetClip(clip.GetClipPath());
        ContentStream transformed = new ContentStream();
        transformed.SetTransform(metrics.GetCurrent().CloneMatrix());
        transformed.Add(element);
        clipped.Add(transformed);
        root.Add(clipped);
    }

    public void AddGraphicsState(ContentStream content)
    {
        if (content == null)
        {
            return;
        }
        // The stream goes onto the root directly, without the current clip or transform.
        root.Add(content);
    }

    public void PushState(int index)
    {
        TextLayoutInfo state = CreateState(index);
        states.Push(state);
    }

    public void PopState(int index)
    {
        // PopMatching looks up the state saved under the index; if none is found, the current clip
        // and metrics stay as they are.
        TextLayoutInfo state = states.PopMatching(index);
        if (state != null)
        {
            RestoreState(state);
        }
    }

    public void SaveState(int index)
    {
        TextLayoutInfo state = CreateState(index);
        states.Push(state);
    }

    public void AddStateRange(RectangleF bounds, RectangleF clipBounds, int index)
    {
        TextLayoutInfo state = CreateState(index);
        states.Push(state);
    }

    public void RestoreStateAt(int index)
    {
        TextLayoutInfo state = states.PopMatching(index);
        if (state != null)
        {
            RestoreState(state);
        }
    }

    private TextLayoutInfo CreateState(int index)
    {
        return new TextLayoutInfo(clip, metrics, index);
    }

    private void RestoreState(TextLayoutInfo state)
    {
        // The clip is taken from the saved state's Font member and the metrics from its Metrics
        // member.
        clip = state.Font;
        metrics = state.Metrics;
    }
}
