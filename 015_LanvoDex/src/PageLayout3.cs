/*
 * Exposes an array of PageItem entries through IPageSource, answering per-index queries such as
 * rotation, matrix, clip path, origin and section. Out-of-range indexes get empty or default
 * values instead of exceptions. It keeps lazily filled caches: per-item paths, a combined path, an
 * extent and paint bounds. SetDirty, SetOrigin and SetMatrix reset these caches whenever an item
 * changes. The dirty flags, all true after construction, choose which items BuildPaths and
 * CombinedPath look at. An extra end point sits one past the last item and is reached with index
 * items.Length.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.Actions;

internal class PageLayout3 : IPageSource
{
    // Fields
    private bool[] dirty;

    /// <summary>
    /// Point one past the last item: that item's ᜅ() shifted in X by its ᜄ().X, so an origin of
    /// (10,5) and an X of 4 give (14,5).
    /// </summary>
    private PointF endPoint;
    /// <summary>
    /// Copy of the state read from the context on the last GetPaintBounds call that did not return
    /// early.
    /// </summary>
    private sprί lastState;

    private PageMetrics metrics;

    private PageItem[] items;
    private LayoutOptions options;
    private GraphicsPath combinedPath;

    /// <summary>
    /// An empty rectangle means "not computed", and Extent rebuilds it.
    /// </summary>
    private RectangleF extent;

    private RectangleF paintBounds;

    /// <summary>
    /// One slot per item; a slot stays null until BuildPaths fills it and is set back to null when
    /// that item changes.
    /// </summary>
    private GraphicsPath[] cachedPaths;

    // Constructors
    public PageLayout3(PageMetrics metrics, PageItem[] items, LayoutOptions options)
    {
        this.metrics = metrics;
        this.items = items;
        this.options = options;
        this.combinedPath = new GraphicsPath();
        this.paintBounds = new RectangleF(0f, 0f, 0f, 0f);
        this.extent = new RectangleF(0f, 0f, 0f, 0f);
        // Both arrays are sized from items, so items must be non-null here even though PageCount
        // allows null.
        this.cachedPaths = new GraphicsPath[items.Length];
        this.dirty = new bool[items.Length];
        for (int i = 0; i < items.Length; i++)
        {
            this.dirty[i] = true;
        }
        // With no items there is no last item to read, so endPoint stays at (0,0).
        if (items.Length <= 0)
        {
            return;
        }
        this.endPoint = items[items.Length - 1].ᜅ();
        this.endPoint = new PointF((float)((double)this.endPoint.X + (double)items[items.Length - 1].ᜄ().X), this.endPoint.Y);
    }

    // Methods

    public int GetRotation(int index)
    {
        // Out-of-range indexes give -1 rather than throwing.
        return (index >= 0 && index <= this.items.Length - 1) ? this.items[index].ᜆ() : -1;
    }

    int IPageSource.GetRotation(int index)
    {
        return this.GetRotation(index);
    }

    public int[] CopyRotations(int start, int count, int[] target)
    {
        // The range must lie inside items: start 2 with count 3 needs at least 5 items, otherwise
        // an empty array, not null, comes back. A supplied target is written from index 0 and must
        // hold count entries.
        if (start < 0 || count < 0 || start + count > this.items.Length)
        {
            return new int[0];
        }
        if (target == null)
        {
            target = new int[count];
        }
        for (int i = start; i < start + count; i++)
        {
            target[i - start] = this.items[i].ᜆ();
        }
        return target;
    }

    public virtual GraphicsPath GetCachedPath(int index)
    {
        // A rebuild runs only when the slot is empty and its item is flagged. BuildPaths refills
        // every slot at once by copying its own array over cachedPaths.
        if (this.cachedPaths[index] == null && this.dirty[index])
        {
            this.BuildPaths();
        }
        // If the slot is still null, a new empty path is returned on each call and is not stored.
        if (this.cachedPaths[index] == null)
        {
            return new GraphicsPath();
        }
        return this.cachedPaths[index];
    }

    GraphicsPath IPageSource.GetCachedPath(int index)
    {
        return this.GetCachedPath(index);
    }

    public Matrix GetMatrix(int index)
    {
        // An out-of-range index gives a new identity Matrix.
        return (index < 0 || index > this.items.Length - 1) ? new Matrix() : this.items[index].ᜑ;
    }

    Matrix IPageSource.GetMatrix(int index)
    {
        return this.GetMatrix(index);
    }

    public GraphicsPath GetClipPath(int index)
    {
        return (index < 0 || index > this.items.Length - 1) ? new GraphicsPath() : this.items[index].ᜍ;
    }

    GraphicsPath IPageSource.GetClipPath(int index)
    {
        return this.GetClipPath(index);
    }

    public RectangleF GetPaintBounds(spr᷶ context)
    {
        context.ᜉ();
        sprί state = (sprί)context.ᜀ(PdfNamedAction.b("", 17));
        // When the new state matches lastState under sprί.ᜀ, the stored bounds are returned and
        // lastState stays unchanged.
        if (sprί.ᜀ(state, this.lastState))
        {
            return this.paintBounds;
        }
        // An empty rectangle is replaced by a zero rectangle, while a non-empty one is returned as
        // it is. A copy of the state is then kept so that an equal state takes the early return
        // next time.
        if (this.paintBounds.IsEmpty)
        {
            this.paintBounds = new RectangleF(0f, 0f, 0f, 0f);
        }
        this.lastState = new sprί(state);
        return this.paintBounds;
    }

    private void BuildPaths()
    {
        float ascent = 0f;
        float descent = 0f;
        // With metrics present, ascent and descent come from a new LineMetrics, and a negative
        // descent is flipped so that both are distances.
        if (this.metrics != null)
        {
            LineMetrics lineMetrics = new LineMetrics();
            ascent = lineMetrics.ᜂ();
            descent = lineMetrics.ᜀ();
            if (descent < 0f)
            {
                descent = -descent;
            }
        }
        // If ascent is still zero, the largest ascent and descent over the flagged items' section
        // bounds are used instead. For example, bounds with Y = -8 and Height = 11 give ascent 8
        // and descent 3.
        if (ascent == 0f)
        {
            float maxAscent = 0f;
            float maxDescent = 0f;
            for (int i = 0; i < this.PageCount(); i++)
            {
                if (!this.dirty[i])
                {
                    continue;
                }
                PositionedElement element = this.GetSection(i);
                if (element == null)
                {
                    continue;
                }
                RectangleF elementBounds = element.Bounds();
                ascent = -elementBounds.Y;
                descent = elementBounds.Height - ascent;
                if (ascent > maxAscent)
                {
                    maxAscent = ascent;
                }
                if (descent > maxDescent)
                {
                    maxDescent = descent;
                }
            }
            ascent = maxAscent;
            descent = maxDescent;
        }
        GraphicsPath[] paths = new GraphicsPath[this.PageCount()];
        bool[] grouped = new bool[this.PageCount()];
        float minWidth = -1f;
        float minHeight = -1f;
        for (int j = 0; j < this.PageCount(); j++)
        {
            if (this.dirty[j])
            {
                this.GetMatrix(j);
                PositionedElement element = this.GetSection(j);
                // The cell's X is 0 and its Y is -ascent, so the test below holds whenever ascent
                // is not negative.
                RectangleF cell = new RectangleF(0f, -ascent, element.Width(), ascent + descent);
                if (cell.Y <= 0f && cell.X <= 0f)
                {
                    // The first item starts the grouping, and each later flagged item copies the
                    // flag of the item before it.
                    if (j <= 0)
                    {
                        grouped[j] = true;
                    }
                    else
                    {
                        grouped[j] = grouped[j - 1];
                    }
                }
            }
            else
            {
                paths[j] = null;
            }
        }
        // Gathers the bounds of every non-null path into one path, so that its bounds span them
        // all.
        GraphicsPath union = new GraphicsPath();
        for (int k = 0; k < this.PageCount(); k++)
        {
            if (paths[k] != null)
            {
                union.AddRectangle(paths[k].GetBounds());
            }
        }
        RectangleF unionBounds = union.GetBounds();
        // When the union is shorter than 1.5 times minHeight, the paths are treated as a
        // horizontal run. Each ungrouped path gets a rectangle that spans the union's full height.
        if (unionBounds.Height < minHeight * 1.5)
        {
            for (int n = 0; n < this.PageCount(); n++)
            {
                if (grouped[n] || paths[n] == null)
                {
                    continue;
                }
                RectangleF current = paths[n].GetBounds();
                float x = current.X;
                float width = current.Width;
                if (n < this.PageCount() - 1 && paths[n + 1] != null)
                {
                    RectangleF next = paths[n + 1].GetBounds();
                    if (next.X > x)
                    {
                        float gap = next.X - x;
                        // If the next path starts between 0.85 and 1.15 widths to the right, the
                        // width moves halfway toward that gap. Width 10 with a gap of 11 becomes
                        // 10.5.
                        if (gap < width * 1.15 && gap > width * 0.85)
                        {
                            width += (gap - width) * 0.5f;
                        }
                    }
                }
                paths[n].AddRectangle(new RectangleF(x, unionBounds.Y, width, unionBounds.Height));
            }
        }
        else if (unionBounds.Width < minWidth * 1.5)
        {
            // Same stretching along the vertical axis: rectangles span the union's width, and
            // heights move halfway toward a near-equal gap to the next path.
            for (int m = 0; m < this.PageCount(); m++)
            {
                if (grouped[m] || paths[m] == null)
                {
                    continue;
                }
                RectangleF current = paths[m].GetBounds();
                float y = current.Y;
                float height = current.Height;
                if (m < this.PageCount() - 1 && paths[m + 1] != null)
                {
                    RectangleF next = paths[m + 1].GetBounds();
                    if (next.Y > y)
                    {
                        float gap = next.Y - y;
                        if (gap < height * 1.15 && gap > height * 0.85)
                        {
                            height += (gap - height) * 0.5f;
                        }
                    }
                }
                paths[m].AddRectangle(new RectangleF(unionBounds.X, y, unionBounds.Width, height));
            }
        }
        // Copies PageCount slots, which equals cachedPaths.Length because both come from
        // items.Length.
        Array.Copy(paths, 0, this.cachedPaths, 0, this.PageCount());
    }

    public PageMetrics Metrics()
    {
        return this.metrics;
    }

    PageMetrics IPageSource.Metrics()
    {
        return this.Metrics();
    }

    public LayoutOptions Options()
    {
        return this.options;
    }

    public PositionedElement GetSection(int index)
    {
        // When metrics exist, every item except the last gets a section built from adjustments for
        // the pair formed by its ᜆ() and the next item's ᜆ(). The last item, or any item when
        // metrics is null, uses its mth.
        if (this.metrics != null && index >= 0 && index < this.items.Length - 1)
        {
            float adjustX = this.metrics.ᜁ(this.items[index].ᜆ(), this.items[index + 1].ᜆ());
            float adjustY = this.metrics.ᜀ(this.items[index].ᜆ(), this.items[index + 1].ᜆ());
            return this.items[index].ᜀ(adjustX, adjustY);
        }
        // Out-of-range indexes give a new PositionedElement.
        if (index < 0 || index > this.items.Length - 1)
        {
            return new PositionedElement();
        }
        return this.items[index].mth;
    }

    public GraphicsPath GetOutline(int index)
    {
        return (index >= 0 && index <= this.items.Length - 1) ? this.items[index].ᜍ : new GraphicsPath();
    }

    GraphicsPath IPageSource.GetOutline(int index)
    {
        return this.GetOutline(index);
    }

    public RectangleF GetPageBounds(int index)
    {
        // Goes through GetCachedPath, so it can trigger BuildPaths.
        return this.GetCachedPath(index).GetBounds();
    }

    RectangleF IPageSource.GetPageBounds(int index)
    {
        return this.GetPageBounds(index);
    }

    public PointF GetPageOrigin(int index)
    {
        if (index < 0)
        {
            return new PointF(0f, 0f);
        }
        // Index items.Length is the end-point slot; any other out-of-range index gives (0,0).
        if (index == this.items.Length)
        {
            return this.endPoint;
        }
        if (index > this.items.Length - 1)
        {
            return new PointF(0f, 0f);
        }
        return this.items[index].ᜅ();
    }

    public float[] CopyPoints(int start, int count, float[] target)
    {
        // The range may reach one slot past the items to include the end point. Target holds x,y
        // pairs, so it needs count*2 floats.
        if (start < 0 || count < 0 || start + count > this.items.Length + 1)
        {
            return new float[0];
        }
        if (target == null)
        {
            target = new float[count * 2];
        }
        // When the range ends at the end point, count is reduced so the loop stops at the last
        // item, and the end point fills the final pair. With 3 items, start 1 and count 3, the end
        // point goes to target[4] and target[5], while items 1 and 2 fill target[0] to target[3].
        if (start + count == this.items.Length + 1)
        {
            count--;
            target[count * 2] = (float)this.endPoint.X;
            target[count * 2 + 1] = (float)this.endPoint.Y;
        }
        for (int i = start; i < start + count; i++)
        {
            PointF pointF = this.items[i].ᜅ();
            target[(i - start) * 2] = (float)pointF.X;
            target[(i - start) * 2 + 1] = (float)pointF.Y;
        }
        return target;
    }

    public RectangleF Extent()
    {
        // An extent whose computed bounds are empty counts as uncomputed and is rebuilt on every
        // call.
        if (!this.extent.IsEmpty)
        {
            return this.extent;
        }
        GraphicsPath graphicsPath = new GraphicsPath();
        for (int i = 0; i < this.PageCount(); i++)
        {
            graphicsPath.AddPath(this.GetCachedPath(i), connect: false);
        }
        this.extent = graphicsPath.GetBounds();
        return this.extent;
    }

    RectangleF IPageSource.Extent()
    {
        return this.Extent();
    }

    public RectangleF Bounds()
    {
        // Uses CombinedPath, so it reflects the flagged items' ᜍ paths.
        return this.CombinedPath().GetBounds();
    }

    RectangleF IPageSource.Bounds()
    {
        return this.Bounds();
    }

    public int PageCount()
    {
        if (this.items != null)
        {
            return this.items.Length;
        }
        return 0;
    }

    int IPageSource.PageCount()
    {
        return this.PageCount();
    }

    public GraphicsPath CombinedPath()
    {
        // The loop runs only when the field is null. Otherwise the stored path is returned,
        // including the empty one that the constructor and setters assign.
        if (this.combinedPath == null)
        {
            this.combinedPath = new GraphicsPath();
            for (int i = 0; i < this.items.Length; i++)
            {
                if (this.dirty[i])
                {
                    GraphicsPath itemPath = this.items[i].ᜍ;
                    if (itemPath != null)
                    {
                        this.combinedPath.AddPath(itemPath, connect: false);
                    }
                }
            }
        }
        return this.combinedPath;
    }

    public GraphicsPath TranslatePath(float offsetX, float offsetY)
    {
        Matrix matrix = new Matrix();
        matrix.Translate(offsetX, offsetY);
        // Transforms the stored combined path in place and returns that same object, so offsets
        // add up across calls: (2,3) applied twice shifts it by (4,6).
        GraphicsPath graphicsPath = this.combinedPath;
        graphicsPath.Transform(matrix);
        return graphicsPath;
    }

    public void SetDirty(int index, bool value)
    {
        // Only an actual change of the flag clears the caches. The index is not range-checked.
        if (value != this.dirty[index])
        {
            this.combinedPath = new GraphicsPath();
            this.paintBounds = new RectangleF(0f, 0f, 0f, 0f);
            this.extent = new RectangleF(0f, 0f, 0f, 0f);
            this.dirty[index] = value;
            this.cachedPaths[index] = null;
        }
    }

    public bool IsDirtyAt(int index)
    {
        return this.dirty[index];
    }

    bool IPageSource.IsDirtyAt(int index)
    {
        return this.IsDirtyAt(index);
    }

    public int CountCharacters(int first, int last)
    {
        // first and last are clamped to the item range, and the sum is 0 when first ends up above
        // last. An item whose ᜆ() is -1 counts as 1; any other item adds the length of its ᜂ().
        int num = 0;
        if (first < 0)
        {
            first = 0;
        }
        if (last > this.items.Length - 1)
        {
            last = this.items.Length - 1;
        }
        for (int i = first; i <= last; i++)
        {
            PageItem item = this.items[i];
            if (item.ᜆ() != -1)
            {
                int length = item.ᜂ().Length;
                num += length;
            }
            else
            {
                num++;
            }
        }
        return num;
    }

    public void SetOrigin(int index, PointF origin)
    {
        // Setting the end point leaves every cache untouched.
        if (index == this.items.Length)
        {
            this.endPoint = origin;
            return;
        }
        if (index < 0 || index > this.items.Length - 1)
        {
            return;
        }
        // Caches are cleared before the item's origin is changed through ᜀ, and that item's slot
        // is set back to null.
        this.combinedPath = new GraphicsPath();
        this.paintBounds = new RectangleF(0f, 0f, 0f, 0f);
        this.items[index].ᜀ(origin);
        this.cachedPaths[index] = null;
        this.extent = new RectangleF(0f, 0f, 0f, 0f);
    }

    public void SetMatrix(int index, Matrix matrix)
    {
        if (index < 0 || index > this.items.Length - 1)
        {
            return;
        }
        // Clears the same caches as SetOrigin, then stores the given matrix on the item.
        this.combinedPath = new GraphicsPath();
        this.paintBounds = new RectangleF(0f, 0f, 0f, 0f);
        this.extent = new RectangleF(0f, 0f, 0f, 0f);
        this.items[index].ᜑ = matrix;
        this.cachedPaths[index] = null;
    }
}
