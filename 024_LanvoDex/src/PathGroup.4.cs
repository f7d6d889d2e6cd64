/*
 * Holds a sequence of positioned path items, each with a level, location, matrix, outline and
 * range, and exposes per-item queries plus combined geometry for the whole group. Per-item paths,
 * the combined path and two bounds rectangles are cached in fields; every setter that moves,
 * re-transforms or hides an item clears these caches and that item's path slot so later reads
 * rebuild them. A visibility flag per item decides which items take part in path building and in
 * the combined outline. Index `Count` (one past the last item) is valid for locations and stands
 * for the end point, which is the last item's location pushed right by its advance.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing;

internal class PathGroup : ShapeBase
{
    /// <summary>
    /// One flag per item, all true at construction; hidden items get no per-item path and are left
    /// out of the combined outline.
    /// </summary>
    private bool[] visible;
    private PointF endLocation;
    private HitRegion cachedRegion;
    private TextMeasurer measurer;
    private PathItem[] items;
    private ItemOwner owner;
    private GraphicsPath path;
    private RectangleF cachedBounds;
    private RectangleF measuredBounds;
    private GraphicsPath[] itemPaths;
    public PathGroup(TextMeasurer measurer, PathItem[] items, ItemOwner owner)
    {
        this.measurer = measurer;
        this.items = items;
        this.owner = owner;
        path = new GraphicsPath();
        measuredBounds = new RectangleF();
        cachedBounds = new RectangleF();
        itemPaths = new GraphicsPath[items.Length];
        visible = new bool[items.Length];
        for (int i = 0; i < items.Length; i++)
        {
            visible[i] = true;
        }
        if (items.Length > 0)
        {
            // End point is the last item's location shifted by its horizontal advance, with the Y
            // unchanged: location (20, 5) and advance (4, 0) give (24, 5). With no items it stays
            // at the default point.
            endLocation = items[items.Length - 1].GetLocation();
            endLocation = new PointF(endLocation.X + items[items.Length - 1].GetAdvance().X, endLocation.Y);
        }
    }
    public int GetItemLevel(int index)
    {
        if (index < 0 || index > items.Length - 1)
        {
            return -1;
        }
        return items[index].GetLevel();
    }
    /// <summary>
    /// An invalid range, including a negative count, yields an empty array rather than throwing. A
    /// caller-supplied array is filled from slot 0 and must hold at least `count` entries.
    /// </summary>
    public int[] GetItemLevels(int start, int count, int[] levels)
    {
        if (start + count > items.Length || count < 0 || start < 0)
        {
            return new int[0];
        }
        if (levels == null)
        {
            levels = new int[count];
        }
        for (int i = start; i < start + count; i++)
        {
            levels[i - start] = items[i].GetLevel();
        }
        return levels;
    }
    /// <summary>
    /// The index is not range-checked. An empty visible slot triggers a rebuild of all item paths
    /// at once. A hidden or still-empty slot yields a fresh empty path on every call.
    /// </summary>
    public GraphicsPath GetItemPath(int index)
    {
        if (itemPaths[index] == null && visible[index])
        {
            BuildItemPaths();
        }
        if (itemPaths[index] != null)
        {
            return itemPaths[index];
        }
        return new GraphicsPath();
    }
    public Matrix GetItemMatrix(int index)
    {
        if (index >= 0 && index <= items.Length - 1)
        {
            return items[index].Matrix;
        }
        return new Matrix();
    }
    public GraphicsPath GetItemOutline(int index)
    {
        if (index >= 0 && index <= items.Length - 1)
        {
            return items[index].Outline;
        }
        return new GraphicsPath();
    }
    /// <summary>
    /// The region state read from the visitor is compared with the one kept from the previous call;
    /// on a match the stored bounds are returned with no further work.
    /// </summary>
    public RectangleF MeasureBounds(PathVisitor visitor)
    {
        visitor.Prepare();
        HitRegion region = (HitRegion)visitor.GetState(LanvoDex.Actions.PdfNamedAction.ResolveString("", 12));
        if (HitRegion.AreEqual(region, cachedRegion))
        {
            return measuredBounds;
        }
        if (region.IsChanged)
        {
            for (int i = 0; i < Count; i++)
            {
                if (visible[i])
                {
                    RectangleF itemBounds = items[i].Bounds;
                }
            }
        }
        if (measuredBounds.IsEmpty)
        {
            measuredBounds = new RectangleF();
        }
        // A copy of the region is kept so that a later call with an equal region takes the early
        // return above.
        cachedRegion = new HitRegion(region);
        return measuredBounds;
    }
    private void BuildItemPaths()
    {
        // Ascent and descent come from the text metrics when a measurer is present; descent is
        // stored as a positive distance below the baseline.
        float ascent = 0f;
        float descent = 0f;
        if (measurer != null)
        {
            TextMetrics metrics = new TextMetrics();
            ascent = metrics.GetAscent();
            descent = metrics.GetDescent();
            if (descent < 0f)
            {
                descent = -descent;
            }
        }
        // With no usable ascent, the tallest visible item range supplies it: ascent is the
        // distance above the origin (-Y of the range bounds) and descent is the rest of the
        // height, each maximised independently across items.
        if (ascent == 0f)
        {
            float maxAscent = 0f;
            float maxDescent = 0f;
            for (int i = 0; i < Count; i++)
            {
                if (!visible[i])
                {
                    continue;
                }
                ItemRange range = GetItemRange(i);
                if (range == null)
                {
                    continue;
                }
                RectangleF rangeBounds = range.GetBounds();
                ascent = -rangeBounds.Y;
                descent = rangeBounds.Height - ascent;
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
        GraphicsPath[] paths = new GraphicsPath[Count];
        bool[] grouped = new bool[Count];
        float widthLimit = -1f;
        float heightLimit = -1f;
        for (int i = 0; i < Count; i++)
        {
            if (!visible[i])
            {
                paths[i] = null;
                continue;
            }
            GetItemMatrix(i);
            ItemRange range = GetItemRange(i);
            // Each item's cell starts at its origin and spans the shared ascent above the baseline
            // and descent below it.
            RectangleF cell = new RectangleF(0f, -ascent, range.GetWidth(), ascent + descent);
            if (cell.Y <= 0f && cell.X <= 0f)
            {
                // An item counts as grouped when its cell passes this check and it is either the
                // first item or follows a grouped item, so one ungrouped item ends the run for all
                // later ones.
                if (i <= 0)
                {
                    grouped[i] = true;
                }
                else
                {
                    grouped[i] = grouped[i - 1];
                }
            }
        }
        GraphicsPath combined = new GraphicsPath();
        for (int i = 0; i < Count; i++)
        {
            if (paths[i] != null)
            {
                combined.AddRectangle(paths[i].GetBounds());
            }
        }
        RectangleF combinedBounds = combined.GetBounds();
        // When the combined extent is short relative to the height limit, items are treated as a
        // horizontal row and each ungrouped path gets a rectangle of the full combined height;
        // otherwise the width test picks a vertical column.
        if (combinedBounds.Height < heightLimit * 1.5)
        {
            for (int i = 0; i < Count; i++)
            {
                if (grouped[i] || paths[i] == null)
                {
                    continue;
                }
                RectangleF itemBounds = paths[i].GetBounds();
                float left = itemBounds.X;
                float width = itemBounds.Width;
                if (i < Count - 1 && paths[i + 1] != null)
                {
                    RectangleF nextBounds = paths[i + 1].GetBounds();
                    if (nextBounds.X > left)
                    {
                        float gap = nextBounds.X - left;
                        // If the next item starts within 85 to 115 percent of this item's width,
                        // the width moves halfway toward that gap: width 10 and gap 11 give 10.5,
                        // which closes half of the space to the neighbour.
                        if (gap < width * 1.15 && gap > width * 0.85)
                        {
                            width += (gap - width) * 0.5f;
                        }
                    }
                }
                paths[i].AddRectangle(new RectangleF(left, combinedBounds.Y, width, combinedBounds.Height));
            }
        }
        else if (combinedBounds.Width < widthLimit * 1.5)
        {
            for (int i = 0; i < Count; i++)
            {
                if (grouped[i] || paths[i] == null)
                {
                    continue;
                }
                RectangleF itemBounds = paths[i].GetBounds();
                float top = itemBounds.Y;
                float height = itemBounds.Height;
                if (i < Count - 1 && paths[i + 1] != null)
                {
                    RectangleF nextBounds = paths[i + 1].GetBounds();
                    if (nextBounds.Y > top)
                    {
                        float gap = nextBounds.Y - top;
                        // Same halfway rule as the row case, applied to heights along the vertical
                        // axis.
                        if (gap < height * 1.15 && gap > height * 0.85)
                        {
                            height += (gap - height) * 0.5f;
                        }
                    }
                }
                paths[i].AddRectangle(new RectangleF(combinedBounds.X, top, combinedBounds.Width, height));
            }
        }
        // Results replace every item slot, including null for hidden items.
        Array.Copy(paths, 0, itemPaths, 0, Count);
    }
    public TextMeasurer Measurer
    {
        get
        {
            return measurer;
        }
    }
    public ItemOwner Owner
    {
        get
        {
            return owner;
        }
    }
    /// <summary>
    /// For every item except the last, and only with a measurer, the range is measured from this
    /// item's level paired with the next item's level. The last item, or any item when there is no
    /// measurer, uses its stored range. An out-of-range index gives a default range.
    /// </summary>
    public ItemRange GetItemRange(int index)
    {
        if (index < 0 || index > items.Length - 1)
        {
            return new ItemRange();
        }
        if (index < items.Length - 1 && measurer != null)
        {
            float width = measurer.MeasureWidth(items[index].GetLevel(), items[index + 1].GetLevel());
            float height = measurer.MeasureHeight(items[index].GetLevel(), items[index + 1].GetLevel());
            return items[index].CreateRange(width, height);
        }
        return items[index].Range;
    }
    public GraphicsPath GetOrCreatePath(int index)
    {
        if (index < 0 || index > items.Length - 1)
        {
            return new GraphicsPath();
        }
        return items[index].Outline;
    }
    public RectangleF GetItemBounds(int index)
    {
        return GetItemPath(index).GetBounds();
    }
    /// <summary>
    /// Index equal to the item count returns the end point; other out-of-range indexes return the
    /// origin.
    /// </summary>
    public PointF GetItemLocation(int index)
    {
        if (index == items.Length)
        {
            return endLocation;
        }
        if (index < 0 || index > items.Length - 1)
        {
            return new PointF();
        }
        return items[index].GetLocation();
    }
    /// <summary>
    /// Writes X,Y pairs for points `start` to `start + count - 1`, where the point at index `Count`
    /// is the end point. With 3 items, start 1 and count 3, the end point goes into slots 4 and 5
    /// and the loop fills items 1 and 2. A supplied array needs `2 * count` entries.
    /// </summary>
    public float[] GetPointCoordinates(int start, int count, float[] coordinates)
    {
        if (count < 0 || start < 0)
        {
            return new float[0];
        }
        if (start + count > items.Length + 1)
        {
            return new float[0];
        }
        if (coordinates == null)
        {
            coordinates = new float[count * 2];
        }
        if (start + count == items.Length + 1)
        {
            count--;
            coordinates[count * 2] = endLocation.X;
            coordinates[count * 2 + 1] = endLocation.Y;
        }
        for (int i = start; i < start + count; i++)
        {
            PointF pointF = items[i].GetLocation();
            coordinates[(i - start) * 2] = pointF.X;
            coordinates[(i - start) * 2 + 1] = pointF.Y;
        }
        return coordinates;
    }
    public RectangleF CachedBounds
    {
        get
        {
            // An empty rectangle doubles as "not computed", so a group whose real bounds are empty
            // is recomputed on each read.
            if (!cachedBounds.IsEmpty)
            {
                return cachedBounds;
            }
            GraphicsPath graphicsPath = new GraphicsPath();
            for (int i = 0; i < Count; i++)
            {
                GetItemPath(i);
            }
            cachedBounds = graphicsPath.GetBounds();
            return cachedBounds;
        }
    }
    public int Count
    {
        get
        {
            if (items != null)
            {
                return items.Length;
            }
            return 0;
        }
    }
    /// <summary>
    /// Built only when the field is null; outlines of visible items are appended as separate
    /// figures without joining them.
    /// </summary>
    public GraphicsPath Path
    {
        get
        {
            if (path == null)
            {
                path = new GraphicsPath();
                for (int i = 0; i < items.Length; i++)
                {
                    if (!visible[i])
                    {
                        continue;
                    }
                    GraphicsPath graphicsPath = items[i].Outline;
                    if (graphicsPath != null)
                    {
                        path.AddPath(graphicsPath, connect: false);
                    }
                }
            }
            return path;
        }
    }
    /// <summary>
    /// The translation is applied to the cached combined path itself and that same object is
    /// returned, so repeated calls accumulate offsets on it.
    /// </summary>
    public GraphicsPath GetTranslatedPath(float offsetX, float offsetY)
    {
        Matrix matrix = new Matrix();
        matrix.Translate(offsetX, offsetY);
        GraphicsPath graphicsPath = path;
        graphicsPath.Transform(matrix);
        return graphicsPath;
    }
    /// <summary>
    /// The index is not range-checked. Caches are cleared only when the flag actually changes, so
    /// setting the current value again keeps them.
    /// </summary>
    public void SetVisible(int index, bool isVisible)
    {
        if (isVisible != visible[index])
        {
            path = new GraphicsPath();
            measuredBounds = new RectangleF();
            cachedBounds = new RectangleF();
            visible[index] = isVisible;
            itemPaths[index] = null;
        }
    }
    public bool IsItemVisible(int index)
    {
        return visible[index];
    }
    /// <summary>
    /// Both ends are inclusive and clamped to the item range; if start ends up past end the result
    /// is 0. Items with level -1 count as one character each, while other items add the length of
    /// their text.
    /// </summary>
    public int CountCharacters(int start, int end)
    {
        int total = 0;
        if (start < 0)
        {
            start = 0;
        }
        if (end > items.Length - 1)
        {
            end = items.Length - 1;
        }
        for (int i = start; i <= end; i++)
        {
            PathItem item = items[i];
            if (item.GetLevel() != -1)
            {
                string text = item.GetText();
                total += text.Length;
            }
            else
            {
                total++;
            }
        }
        return total;
    }
    public RectangleF Bounds
    {
        get
        {
            return Path.GetBounds();
        }
    }
    /// <summary>
    /// Setting the end point (index equal to `Count`) leaves all caches untouched, since no item
    /// geometry changes. Other out-of-range indexes are ignored.
    /// </summary>
    public void SetLocation(int index, PointF location)
    {
        if (index == items.Length)
        {
            endLocation = location;
            return;
        }
        if (index < 0 || index > items.Length - 1)
        {
            return;
        }
        path = new GraphicsPath();
        measuredBounds = new RectangleF();
        items[index].SetLocation(location);
        itemPaths[index] = null;
        cachedBounds = new RectangleF();
    }
    /// <summary>
    /// Out-of-range indexes are ignored; otherwise the combined caches and this item's path slot
    /// are cleared before the next read.
    /// </summary>
    public void SetMatrix(int index, Matrix matrix)
    {
        if (index < 0 || index > items.Length - 1)
        {
            return;
        }
        path = new GraphicsPath();
        measuredBounds = new RectangleF();
        cachedBounds = new RectangleF();
        items[index].Matrix = matrix;
        itemPaths[index] = null;
    }
}
