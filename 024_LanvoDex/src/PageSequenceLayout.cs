/*
 * Lays out a sequence of page items and keeps derived geometry (per-item outlines, total bounds,
 * combined path) in lazily built caches, along with one visibility flag per item. Read accessors
 * range-check the index and return an empty default when it is out of range. SetPageVisible,
 * SetPageOffset and SetPageMatrix reset the shared caches and null that item's outline, so the
 * next GetPageOutline call rebuilds the outlines. The index equal to the item count stands for the
 * point just past the last item.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

#pragma warning disable
internal class PageSequenceLayout : PageLayoutBase
{
    /// <summary>
    /// One flag per item, all true after construction; hidden items are skipped when outlines and
    /// the combined path are built.
    /// </summary>
    bool[] pageVisible;
    /// <summary>
    /// Position just past the last item; it is read and written through the index equal to
    /// items.Length.
    /// </summary>
    PointF endPoint;
    /// <summary>
    /// Copy of the HitRegion last passed through ComputeBounds, compared to decide whether
    /// cachedBounds is returned as is.
    /// </summary>
    HitRegion lastRegion;
    CoordinateTransform transform;
    PageItem2[] items;
    PageHost host;
    GraphicsPath combinedPath;
    RectangleF totalBounds;
    RectangleF cachedBounds;
    /// <summary>
    /// Per-item outline cache; a null entry means the outline has not been built yet.
    /// </summary>
    GraphicsPath[] outlines;

    public PageSequenceLayout(CoordinateTransform transform, PageItem2[] pageItems, PageHost pageHost)
    {
        this.transform = transform;
        items = pageItems;
        host = pageHost;
        combinedPath = new GraphicsPath();
        cachedBounds = new RectangleF();
        totalBounds = new RectangleF();
        // Both arrays are sized to the item count so that their indices line up with items.
        outlines = new GraphicsPath[pageItems.Length];
        pageVisible = new bool[pageItems.Length];
        for (int index = 0; index < pageItems.Length; index++)
        {
            pageVisible[index] = true;
        }
        // With no items, endPoint keeps its default of (0,0).
        if (pageItems.Length > 0)
        {
            endPoint = pageItems[pageItems.Length - 1].GetLocation();
            // Only the X advance is added: a last item at (100,20) with advance X 12 gives
            // (112,20).
            endPoint = new PointF(endPoint.X + pageItems[pageItems.Length - 1].GetAdvance().X, endPoint.Y);
        }
    }

    /// <summary>
    /// Returns the item's glyph id, or -1 for an index outside the array.
    /// </summary>
    public override int GetRowCount(int index)
    {
        if ((0 > index) || (items.Length <= index))
        {
            return -1;
        }
        return items[index].GetGlyphId();
    }

    /// <summary>
    /// Copies glyph ids for items start to start+count-1 into result from position 0; an invalid
    /// range gives an empty array. A supplied result shorter than count throws
    /// IndexOutOfRangeException.
    /// </summary>
    public int[] GetRowCounts(int start, int count, int[] result)
    {
        if (count < 0 || start < 0 || (start + count) > items.Length)
        {
            return new int[0];
        }
        if (result == null)
        {
            result = new int[count];
        }
        for (int index = start; index < (start + count); index++)
        {
            result[index - start] = items[index].GetGlyphId();
        }
        return result;
    }

    /// <summary>
    /// No range check here: a bad index throws from the array access. A hidden item is never
    /// rebuilt and gets a fresh empty path.
    /// </summary>
    public GraphicsPath GetPageOutline(int index)
    {
        if (outlines[index] == null && pageVisible[index])
        {
            RebuildOutlines();
        }
        if (outlines[index] == null)
        {
            return new GraphicsPath();
        }
        return outlines[index];
    }

    /// <summary>
    /// Returns the item's own matrix object, or a new identity Matrix when the index is out of
    /// range.
    /// </summary>
    public override Matrix GetTransform(int index)
    {
        if ((0 > index) || (items.Length <= index))
        {
            return new Matrix();
        }
        return items[index].TransformMatrix;
    }

    public override GraphicsPath GetPath(int index)
    {
        if ((0 > index) || (items.Length <= index))
        {
            return new GraphicsPath();
        }
        return items[index].Outline;
    }

    public RectangleF ComputeBounds(TextCursor cursor)
    {
        cursor.Peek();
        // The cast throws InvalidCastException if the property holds another type.
        HitRegion region = (HitRegion) cursor.GetProperty("toPointT");
        // An equal region means the cached rectangle is returned without storing a new region.
        if (HitRegion.AreEqual(region, lastRegion))
        {
            return cachedBounds;
        }
        if (cachedBounds.IsEmpty)
        {
            cachedBounds = new RectangleF();
        }
        // A copy is stored, so later changes to the cursor's region object do not affect this
        // comparison.
        lastRegion = new HitRegion(region);
        return cachedBounds;
    }

    /// <summary>
    /// Builds outlines for all items in one pass; callers reach it through GetPageOutline.
    /// </summary>
    private void RebuildOutlines()
    {
        float ascent = 0f;
        float descent = 0f;
        if (transform != null)
        {
            PageMetrics metrics = new PageMetrics();
            ascent = metrics.GetAscent();
            descent = metrics.GetDescent();
            // Descent is kept positive, so -4 becomes 4.
            if (descent < 0f)
            {
                descent = -descent;
            }
        }
        // If no metric ascent is available, the largest ascent and descent over the visible items'
        // segment bounds are used. For example, a box with Y -10 and Height 14 gives ascent 10 and
        // descent 4.
        if (ascent == 0f)
        {
            float maxAscent = 0f;
            float maxDescent = 0f;
            for (int index = 0; index < ItemCount; index++)
            {
                if (!pageVisible[index])
                {
                    continue;
                }
                PageSegment segment = GetTransformedPage(index);
                if (segment == null)
                {
                    continue;
                }
                RectangleF box = segment.GetBounds();
                ascent = -box.Y;
                descent = box.Height - ascent;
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

        // A continued flag marks an item whose cell starts at or above and left of the origin. The
        // first such item is set true, and later ones copy their predecessor's flag.
        GraphicsPath[] newOutlines = new GraphicsPath[ItemCount];
        bool[] continued = new bool[ItemCount];
        float lineWidth = -1f;
        float lineHeight = -1f;
        for (int index = 0; index < ItemCount; index++)
        {
            if (!pageVisible[index])
            {
                continue;
            }
            PageSegment segment = GetTransformedPage(index);
            // The cell's X is 0 and its Y is -ascent, so the test below holds whenever ascent is
            // not negative.
            RectangleF cell = new RectangleF(0f, -ascent, segment.GetWidth(), ascent + descent);
            if (cell.Y <= 0f && cell.X <= 0f)
            {
                if (index <= 0)
                {
                    continued[index] = true;
                }
                else
                {
                    continued[index] = continued[index - 1];
                }
            }
        }

        // The union of the built outlines' bounds gives the total extent used by both stretching
        // branches.
        GraphicsPath union = new GraphicsPath();
        for (int index = 0; index < ItemCount; index++)
        {
            if (newOutlines[index] != null)
            {
                union.AddRectangle(newOutlines[index].GetBounds());
            }
        }
        RectangleF total = union.GetBounds();

        // A total height under 1.5 line heights counts as a single row. Each non-continued outline
        // then gets a rectangle spanning the full height. Its width moves halfway toward the gap
        // to the next outline when that gap is within 15% of the width: width 10 and gap 11 give
        // 10.5.
        if (total.Height < lineHeight * 1.5)
        {
            for (int index = 0; index < ItemCount; index++)
            {
                if (continued[index] || newOutlines[index] == null)
                {
                    continue;
                }
                RectangleF current = newOutlines[index].GetBounds();
                float left = current.X;
                float width = current.Width;
                if (index < ItemCount - 1 && newOutlines[index + 1] != null)
                {
                    RectangleF next = newOutlines[index + 1].GetBounds();
                    if (next.X > left)
                    {
                        float gap = next.X - left;
                        if (gap < width * 1.15 && gap > width * 0.85)
                        {
                            width += (gap - width) * 0.5f;
                        }
                    }
                }
                newOutlines[index].AddRectangle(new RectangleF(left, total.Y, width, total.Height));
            }
        }
        else if (total.Width < lineWidth * 1.5)
        {
            // The column case mirrors the row case along Y: height 20 with a gap of 18 to the next
            // outline becomes 19.
            for (int index = 0; index < ItemCount; index++)
            {
                if (continued[index] || newOutlines[index] == null)
                {
                    continue;
                }
                RectangleF current = newOutlines[index].GetBounds();
                float top = current.Y;
                float height = current.Height;
                if (index < ItemCount - 1 && newOutlines[index + 1] != null)
                {
                    RectangleF next = newOutlines[index + 1].GetBounds();
                    if (next.Y > top)
                    {
                        float gap = next.Y - top;
                        if (gap < height * 1.15 && gap > height * 0.85)
                        {
                            height += (gap - height) * 0.5f;
                        }
                    }
                }
                newOutlines[index].AddRectangle(new RectangleF(total.X, top, total.Width, height));
            }
        }

        // Every cache entry is overwritten by position, including the entries of hidden items.
        Array.Copy(newOutlines, 0, outlines, 0, ItemCount);
    }

    public CoordinateTransform Transform
    {
        get
        {
            return transform;
        }
    }

    public PageHost Host
    {
        get
        {
            return host;
        }
    }

    /// <summary>
    /// Applies the transform's pairwise offset between this item's glyph id and the next item's.
    /// The last item, or any item when there is no transform, returns its segment unshifted.
    /// </summary>
    public PageSegment GetTransformedPage(int index)
    {
        float offsetX;
        float offsetY;
        if ((0 > index) || (items.Length <= index))
        {
            return new PageSegment();
        }
        if (index >= items.Length - 1 || null == transform)
        {
            return items[index].Segment;
        }
        offsetX = transform.GetOffsetX(items[index].GetGlyphId(), items[index + 1].GetGlyphId());
        offsetY = transform.GetOffsetY(items[index].GetGlyphId(), items[index + 1].GetGlyphId());
        return items[index].Offset(offsetX, offsetY);
    }

    /// <summary>
    /// Same result as GetPath: the item's own Outline, or an empty path when out of range.
    /// </summary>
    public GraphicsPath GetPagePathShape(int index)
    {
        if ((0 > index) || (items.Length <= index))
        {
            return new GraphicsPath();
        }
        return items[index].Outline;
    }

    /// <summary>
    /// May trigger RebuildOutlines through GetPageOutline.
    /// </summary>
    public override RectangleF GetBounds2(int index)
    {
        return GetPageOutline(index).GetBounds();
    }

    public override PointF GetOrigin(int index)
    {
        // Checked before the range test, because this index would otherwise count as out of range.
        if (index == items.Length)
        {
            return endPoint;
        }
        if ((0 > index) || (items.Length <= index))
        {
            return new PointF();
        }
        return items[index].GetLocation();
    }

    /// <summary>
    /// Writes x,y pairs and allows the range to end at items.Length to include endPoint. With 3
    /// items, start 1 and count 3, endPoint goes to result[4..5] and items 1 and 2 go to
    /// result[0..3]. The array is allocated before count is reduced.
    /// </summary>
    public float[] GetPageCoordinates(int start, int count, float[] result)
    {
        PointF location;
        if (count < 0 || (0 > start) || ((start + count) > (items.Length + 1)))
        {
            return new float[0];
        }
        if (result == null)
        {
            result = new float[count * 2];
        }
        if ((start + count) == (items.Length + 1))
        {
            count--;
            result[count * 2] = (float) endPoint.X;
            result[(count * 2) + 1] = (float) endPoint.Y;
        }
        for (int index = start; index < (start + count); index++)
        {
            location = items[index].GetLocation();
            result[(index - start) * 2] = (float) location.X;
            result[((index - start) * 2) + 1] = (float) location.Y;
        }
        return result;
    }

    public RectangleF TotalBounds
    {
        get
        {
            GraphicsPath path;
            // An empty rectangle means the cache is not computed, so bounds that really are empty
            // get recomputed on each call.
            if (totalBounds.IsEmpty)
            {
                path = new GraphicsPath();
                for (int index = 0; index < ItemCount; index++)
                {
                    path.AddPath(GetPageOutline(index), false);
                }
                totalBounds = path.GetBounds();
            }
            return totalBounds;
        }
    }

    public int ItemCount
    {
        get
        {
            // Reports 0 when items is null.
            return (items == null) ? 0 : items.Length;
        }
    }

    public GraphicsPath CombinedPath
    {
        get
        {
            GraphicsPath outline;
            // The path is built only when the field is null; visible items' outlines are added as
            // separate figures.
            if (combinedPath == null)
            {
                combinedPath = new GraphicsPath();
                for (int index = 0; index < items.Length; index++)
                {
                    if (!pageVisible[index])
                    {
                        continue;
                    }
                    outline = items[index].Outline;
                    if (outline != null)
                    {
                        combinedPath.AddPath(outline, false);
                    }
                }
            }
            return combinedPath;
        }
    }

    public GraphicsPath GetTranslatedPath(float offsetX, float offsetY)
    {
        Matrix matrix = new Matrix();
        matrix.Translate(offsetX, offsetY);
        // The cached path itself is translated and returned, so repeated calls accumulate and
        // CombinedPath afterwards returns the moved path.
        GraphicsPath path = combinedPath;
        path.Transform(matrix);
        return path;
    }

    public void SetPageVisible(int index, bool visible)
    {
        // Setting the same value changes nothing, so the caches are kept.
        if (visible == pageVisible[index])
        {
            return;
        }
        combinedPath = new GraphicsPath();
        cachedBounds = new RectangleF();
        totalBounds = new RectangleF();
        pageVisible[index] = visible;
        outlines[index] = null;
    }

    public bool IsPageVisible(int index)
    {
        return pageVisible[index];
    }

    /// <summary>
    /// Both ends are clamped and end is inclusive. Items with a glyph id add their text length and
    /// items with -1 add one, so texts "ab" plus one -1 item give 3. If start is past end, the
    /// result is 0.
    /// </summary>
    public int GetTotalLength(int start, int end)
    {
        PageItem2 item;
        int length = 0;
        if (start < 0)
        {
            start = 0;
        }
        if (end > (items.Length - 1))
        {
            end = items.Length - 1;
        }
        for (int index = start; index <= end; index++)
        {
            item = items[index];
            if (item.GetGlyphId() != -1)
            {
                length += item.GetText().Length;
            }
            else
            {
                length++;
            }
        }
        return length;
    }

    public RectangleF CombinedBounds
    {
        get
        {
            return CombinedPath.GetBounds();
        }
    }

    public void SetPageOffset(int index, PointF location)
    {
        // Moving endPoint leaves the caches alone, since no item outline depends on it.
        if (index == items.Length)
        {
            endPoint = location;
            return;
        }
        if ((index < 0) || (items.Length <= index))
        {
            return;
        }
        combinedPath = new GraphicsPath();
        cachedBounds = new RectangleF();
        // Out-of-range indices were ignored above; here the item moves and its outline and the
        // shared caches are cleared.
        items[index].MoveTo(location);
        outlines[index] = null;
        totalBounds = new RectangleF();
    }

    public void SetPageMatrix(int index, Matrix matrix)
    {
        if ((0 > index) || (items.Length <= index))
        {
            return;
        }
        combinedPath = new GraphicsPath();
        cachedBounds = new RectangleF();
        totalBounds = new RectangleF();
        // The matrix reference is stored as given, and the item's outline and the shared caches
        // are cleared.
        items[index].TransformMatrix = matrix;
        outlines[index] = null;
    }
}
