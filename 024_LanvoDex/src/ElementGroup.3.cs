/*
 * Stores layout items in rows within an ElementStore and presents them as one rectangular layout
 * item whose geometry and font summary are derived from its children. Add and AddAllElements store
 * children, reparent them to this group and mark it dirty. The cached centroid, average height,
 * anchor, scale factor and font style are rebuilt by Recalculate on the next read of one of those
 * getters. The group enumerates itself: foreach resets the store's single cursor and yields
 * ElementWrapper entries that address a child by row and column, so the search methods save and
 * restore that cursor around their loops. Area queries select children by rectangle overlap, and
 * neighbour queries walk rows outward from one child to collect elements near it.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using PageElement = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

internal class ElementGroup : LayoutItem, ILayerItem, IEnumerator, IEnumerable
{
    /// <summary>
    /// Set by the constructors and every MarkDirty call; while true, each cached-value getter runs
    /// Recalculate before returning.
    /// </summary>
    private bool isDirty;
    /// <summary>
    /// Cached summaries written by Recalculate; they hold current values only once isDirty has been
    /// cleared.
    /// </summary>
    private PageElement.FontStyle fontStyle;
    private PointF centroid;
    private float averageHeight;
    private PointF anchor;
    private float scaleFactor;
    /// <summary>
    /// Reused by BuildLineLayout: each call clears and refills this single instance, so a list
    /// returned before changes with the next call.
    /// </summary>
    private ElementList3 lineLayout;
    /// <summary>
    /// Row-based storage of the children and the one cursor shared by enumeration, AdvanceCursor
    /// and the ILayerItem methods.
    /// </summary>
    private ElementStore store;

    /// <summary>
    /// Starts dirty so the first read of a cached value runs Recalculate.
    /// </summary>
    internal ElementGroup()
    {
        this.isDirty = true;
        this.store = new ElementStore();
    }

    /// <summary>
    /// Each item passes through Add and so gets this group as parent; the list must hold only
    /// LayoutItem objects or the foreach cast throws.
    /// </summary>
    internal ElementGroup(ArrayList items)
    {
        this.isDirty = true;
        this.store = new ElementStore();
        foreach (LayoutItem item in items)
        {
            this.Add(item);
        }
    }

    /// <summary>
    /// Always returns true after storing the item, reparenting it to this group and invalidating
    /// the cached values.
    /// </summary>
    internal virtual bool Add(LayoutItem item)
    {
        this.store.Add(item);
        item.SetParent(this);
        this.MarkDirty();
        return true;
    }

    /// <summary>
    /// Enumerating the source group resets its cursor; each of its elements is re-added here and
    /// takes this group as parent.
    /// </summary>
    internal void AddElementsFrom(ElementGroup group)
    {
        foreach (ElementWrapper wrapper in group)
        {
            this.Add(wrapper.GetCurrent());
        }
    }

    /// <summary>
    /// Flattens the rows in row-major order into a new list; rows [a, b] and [c] become a, b, c.
    /// </summary>
    internal ArrayList SnapshotRows()
    {
        ArrayList list = new ArrayList();
        for (int row = 0; row < this.store.RowCount; row++)
        {
            for (int i = 0; i < this.store.GetRow(row).Count; i++)
            {
                list.Add(this.store.GetRow(row)[i]);
            }
        }
        return list;
    }

    /// <summary>
    /// Resets the font style cache immediately and sets the flag, then lets the base class
    /// invalidate its own state.
    /// </summary>
    internal override void MarkDirty()
    {
        this.fontStyle = PageElement.FontStyle.Undefined;
        this.isDirty = true;
        base.MarkDirty();
    }

    /// <summary>
    /// Draws a 2-unit horizontal highlight line from the group's location, so a group at (10, 20)
    /// gets a line ending at (12, 20), then draws every child through its own Draw.
    /// </summary>
    internal override void DrawElements(PageSizeItem page)
    {
        PointF location = this.GetLocation();
        PointF end = new PointF(location.X + 2f, this.GetLocation().Y);
        LineShape line = LineShape.Create(this.GetLocation(), end);
        line.SetPen(new Pen2(ArgbColor.Highlight));
        page.Add3((TreeNode)line);
        foreach (ElementWrapper wrapper in this)
        {
            wrapper.GetCurrent().Draw(page);
        }
    }

    /// <summary>
    /// On the first call the list is created with the sort settings; later calls empty the cached
    /// list and apply the new settings before refilling.
    /// </summary>
    internal ElementList3 BuildLineLayout(PageElement.PageElementSortDimensionEnum dimension, bool ascending)
    {
        if (this.lineLayout == null)
        {
            this.lineLayout = new ElementList3(dimension, ascending);
        }
        else
        {
            this.lineLayout.Clear();
            this.lineLayout.SortBy(dimension, ascending);
        }
        // Adds one wrapper per stored entry, which refers to it by row and column in this group's
        // store.
        for (int row = 0; row < this.GroupCount; row++)
        {
            for (int i = 0; i < this.store.GetRow(row).Count; i++)
            {
                this.lineLayout.Add(new ElementWrapper(row, i, this.store));
            }
        }
        // Sorts once more after filling, so the result follows the requested dimension and
        // direction.
        this.lineLayout.SortBy(dimension, ascending);
        return this.lineLayout;
    }

    /// <summary>
    /// Stores the whole list in one step, then reparents every item and invalidates the cache once,
    /// rather than per item as Add does.
    /// </summary>
    internal virtual void AddAllElements(ArrayList items)
    {
        this.store.AddRange(items);
        foreach (LayoutItem item in items)
        {
            item.SetParent(this);
        }
        this.MarkDirty();
    }

    /// <summary>
    /// Looks only at direct children and stops at the first LayoutElement; the foreach resets the
    /// shared cursor without saving it, restarting any enumeration already running on this group.
    /// </summary>
    internal bool HasUnsupportedElement()
    {
        bool found = false;
        foreach (ElementWrapper wrapper in this)
        {
            if (wrapper.GetCurrent() is LayoutElement)
            {
                found = true;
                break;
            }
        }
        return found;
    }

    internal void RemoveElement(LayoutItem item)
    {
        this.store.Remove(item);
        this.MarkDirty();
    }

    /// <summary>
    /// Resets the store cursor so that row-by-row walking begins before the first row.
    /// </summary>
    void ILayerItem.Refresh()
    {
        this.store.Reset();
    }

    public override void ClearAll()
    {
        this.store.Reset();
    }

    /// <summary>
    /// Moves the cursor to the next row and reports whether one existed; MoveNextItem then steps
    /// inside that row.
    /// </summary>
    bool ILayerItem.IsVisible()
    {
        return this.store.NextRow();
    }

    bool ILayerItem.MoveNextItem()
    {
        return this.store.MoveNext();
    }

    /// <summary>
    /// Steps to the next element across rows: once the current row is used up it advances the row
    /// and tries again, so empty rows are skipped. Returns false only when no later row has an
    /// element left.
    /// </summary>
    public override bool AdvanceCursor()
    {
        bool moved = this.store.MoveNext();
        while (!moved && this.store.NextRow())
        {
            moved = this.store.MoveNext();
        }
        return moved;
    }

    /// <summary>
    /// Returns this group with its cursor reset, for callers walking rows with IsVisible and items
    /// with MoveNextItem.
    /// </summary>
    internal ILayerItem AsCursor()
    {
        ILayerItem cursor = this;
        cursor.Refresh();
        return cursor;
    }

    /// <summary>
    /// Returns this same object after Reset, so two loops over one group share a cursor and an
    /// inner foreach restarts the outer one.
    /// </summary>
    public override IEnumerator GetEnumerator()
    {
        IEnumerator enumerator = this;
        enumerator.Reset();
        return enumerator;
    }

    internal bool IsFlowable()
    {
        return this.store.IsFlowable();
    }

    /// <summary>
    /// Keeps only children that touch the area and also pass GeometryHelper3.Contains; an empty
    /// area gives null.
    /// </summary>
    internal ElementList3 LayoutWithin(RectangleF area)
    {
        return this.LayoutInArea(area, true);
    }

    /// <summary>
    /// Picks children whose intersection with the area is more than 2 units in both width and
    /// height, adds each to a new ParagraphLayout and calls AddBlankItem on its wrapper.
    /// </summary>
    internal ParagraphLayout CollectElementsIn(RectangleF area)
    {
        ElementList3 elements = this.LayoutElementsInRect(area, 2f, false);
        ParagraphLayout paragraph = new ParagraphLayout();
        foreach (ElementWrapper wrapper in elements)
        {
            paragraph.Add(wrapper.GetCurrent());
            wrapper.AddBlankItem();
        }
        // Runs only after the loop; the wrappers refer to children by row and column, and
        // ArrangeChildren ends by compacting the store.
        this.ArrangeChildren();
        return paragraph;
    }

    /// <summary>
    /// An empty area gives null instead of an empty list, so callers must check for null.
    /// </summary>
    internal ElementList3 LayoutInArea(RectangleF area, bool containedOnly)
    {
        if (area.IsEmpty)
        {
            return null;
        }
        ElementList3 result = new ElementList3();
        // The loop below resets the shared cursor; saving and restoring it preserves a caller's
        // enumeration position.
        this.store.SaveCursor();
        foreach (ElementWrapper wrapper in this)
        {
            RectangleF intersection = RectangleF.Intersect(wrapper.GetCurrent().Rectangle, area);
            if (intersection.IsEmpty)
            {
                continue;
            }
            // When containedOnly is false, any touching child is taken; when it is true, the child
            // must also pass Contains.
            if (!containedOnly || GeometryHelper3.Contains(wrapper.GetCurrent().Rectangle, area))
            {
                result.Add(wrapper);
            }
        }
        this.store.RestoreCursor();
        return result;
    }

    internal ElementList3 LayoutWithTolerance(RectangleF area, float tolerance)
    {
        return this.LayoutElementsInRect(area, tolerance, true);
    }

    /// <summary>
    /// Flattens nested groups: a selected child that is a group is replaced by its own selected
    /// leaves, searched with the same area and tolerance, so the result may mix wrappers from
    /// several stores.
    /// </summary>
    internal ElementList3 LayoutNested(RectangleF area, float tolerance)
    {
        ElementList3 result = new ElementList3();
        ElementList3 elements = this.LayoutWithTolerance(area, tolerance);
        foreach (ElementWrapper wrapper in elements)
        {
            if (wrapper.GetCurrent() is ElementGroup)
            {
                result.AddRange(((ElementGroup)wrapper.GetCurrent()).LayoutNested(area, tolerance));
            }
            else
            {
                result.Add(wrapper);
            }
        }
        return result;
    }

    /// <summary>
    /// Keeps children whose rectangle intersects the area and that pass either IsSignificantOverlap
    /// (byOverlap true) or IsLargerThan (false). Tolerance serves as a fraction in the first test
    /// and as a length in the second.
    /// </summary>
    internal ElementList3 LayoutElementsInRect(RectangleF area, float tolerance, bool byOverlap)
    {
        if (area.IsEmpty)
        {
            return null;
        }
        ElementList3 result = new ElementList3();
        this.store.SaveCursor();
        foreach (ElementWrapper wrapper in this)
        {
            RectangleF intersection = RectangleF.Intersect(wrapper.GetCurrent().Rectangle, area);
            if (intersection.IsEmpty)
            {
                continue;
            }
            if (byOverlap ? IsSignificantOverlap(wrapper, tolerance, intersection, area) : IsLargerThan(tolerance, intersection))
            {
                result.Add(wrapper);
            }
        }
        this.store.RestoreCursor();
        return result;
    }

    /// <summary>
    /// Accepts on the first of three passing tests. The first compares intersection area over query
    /// area with tolerance. The second needs ContainmentRatio of element to area equal to 1 and
    /// OverlapRatio above tolerance. The third repeats the second with area and element swapped. An
    /// intersection of 30 in an area of 100 is 0.3, passing a tolerance of 0.25.
    /// </summary>
    private static bool IsSignificantOverlap(ElementWrapper wrapper, float tolerance, RectangleF intersection, RectangleF area)
    {
        if (GeometryHelper3.Area(intersection) / GeometryHelper3.Area(area) > tolerance)
        {
            return true;
        }
        if (GeometryHelper3.ContainmentRatio(wrapper.GetCurrent().Rectangle, area) == 1f && GeometryHelper3.OverlapRatio(wrapper.GetCurrent().Rectangle, area) > tolerance)
        {
            return true;
        }
        // If the reverse containment ratio is not exactly 1, the child is rejected at this point.
        if (GeometryHelper3.ContainmentRatio(area, wrapper.GetCurrent().Rectangle) != 1f)
        {
            return false;
        }
        return GeometryHelper3.OverlapRatio(area, wrapper.GetCurrent().Rectangle) > tolerance;
    }

    /// <summary>
    /// True only when the rectangle is strictly wider and strictly taller than size; with size 2, a
    /// 3 by 1 intersection fails while 3 by 3 passes.
    /// </summary>
    private static bool IsLargerThan(float size, RectangleF rect)
    {
        if (rect.Width > size)
        {
            return rect.Height > size;
        }
        return false;
    }

    /// <summary>
    /// Walks toward earlier rows and returns the nearby items of the first row that has any;
    /// non-adjacent rows are passed over instead of ending the walk.
    /// </summary>
    internal ElementList3 LayoutElement(ElementWrapper wrapper, float verticalTolerance, float horizontalTolerance)
    {
        bool forward = false;
        bool stopAtFirst = true;
        return this.FindAdjacent(wrapper.GetRow(), wrapper.GetColumn(), verticalTolerance, horizontalTolerance, forward, stopAtFirst);
    }

    /// <summary>
    /// Same as LayoutElement except that the backward walk ends at the first row that is not
    /// adjacent.
    /// </summary>
    internal ElementList3 LayoutElementFixed(ElementWrapper wrapper, float verticalTolerance, float horizontalTolerance)
    {
        bool forward = false;
        bool stopAtFirst = true;
        return this.FindAdjacent(wrapper.GetRow(), wrapper.GetColumn(), verticalTolerance, horizontalTolerance, forward, stopAtFirst, true);
    }

    /// <summary>
    /// Walks toward later rows and stops at the first row with nearby items. A forward walk already
    /// ends at a non-adjacent row, so stopAtGap true returns the same as LayoutElementDefault.
    /// </summary>
    internal ElementList3 LayoutElementWrapped(ElementWrapper wrapper, float verticalTolerance, float horizontalTolerance)
    {
        bool forward = true;
        bool stopAtFirst = true;
        return this.FindAdjacent(wrapper.GetRow(), wrapper.GetColumn(), verticalTolerance, horizontalTolerance, forward, stopAtFirst, true);
    }

    /// <summary>
    /// Forward search with stopAtGap false; its result matches LayoutElementWrapped.
    /// </summary>
    internal ElementList3 LayoutElementDefault(ElementWrapper wrapper, float verticalTolerance, float horizontalTolerance)
    {
        bool forward = true;
        bool stopAtFirst = true;
        return this.FindAdjacent(wrapper.GetRow(), wrapper.GetColumn(), verticalTolerance, horizontalTolerance, forward, stopAtFirst);
    }

    /// <summary>
    /// Gathers nearby items from each consecutive adjacent later row, since the forward walk stops
    /// at the first non-adjacent one. It then adds nearby items from the element's own row apart
    /// from the element itself; AddUnique prevents a position appearing twice.
    /// </summary>
    internal ElementList3 GetWrappedLines(ElementWrapper wrapper, float verticalTolerance, float horizontalTolerance)
    {
        bool forward = true;
        bool stopAtFirst = false;
        ElementList3 result = this.FindAdjacent(wrapper.GetRow(), wrapper.GetColumn(), verticalTolerance, horizontalTolerance, forward, stopAtFirst);
        ArrayList indices = this.FindNearbyIndices(wrapper.GetCurrent(), this[wrapper.GetRow()], horizontalTolerance, verticalTolerance);
        foreach (int index in indices)
        {
            if (index != wrapper.GetColumn())
            {
                result.AddUnique(new ElementWrapper(wrapper.GetRow(), index, this.store));
            }
        }
        return result;
    }

    /// <summary>
    /// Same as GetWrappedLines but over earlier rows; non-adjacent rows are passed over, so the
    /// walk reaches back to row 0.
    /// </summary>
    internal ElementList3 GetUnwrappedLines(ElementWrapper wrapper, float verticalTolerance, float horizontalTolerance)
    {
        bool forward = false;
        bool stopAtFirst = false;
        ElementList3 result = this.FindAdjacent(wrapper.GetRow(), wrapper.GetColumn(), verticalTolerance, horizontalTolerance, forward, stopAtFirst);
        ArrayList indices = this.FindNearbyIndices(wrapper.GetCurrent(), this[wrapper.GetRow()], horizontalTolerance, verticalTolerance);
        foreach (int index in indices)
        {
            if (index != wrapper.GetColumn())
            {
                result.AddUnique(new ElementWrapper(wrapper.GetRow(), index, this.store));
            }
        }
        return result;
    }

    /// <summary>
    /// Finds items on the same line as the element in any row, while each row's scan stays at or
    /// left of the element's right edge.
    /// </summary>
    internal ElementList3 LayoutFlowing(ElementWrapper wrapper, float verticalTolerance, float horizontalTolerance)
    {
        bool leftOnly = true;
        bool firstOnly = false;
        ElementList3 result = this.FindInRows(wrapper.GetRow(), wrapper.GetColumn(), verticalTolerance, horizontalTolerance, leftOnly, firstOnly);
        return result;
    }

    /// <summary>
    /// Finds items on the same line as the element in any row that begin at or to the right of the
    /// element's left edge.
    /// </summary>
    internal ElementList3 LayoutFixedFlow(ElementWrapper wrapper, float verticalTolerance, float horizontalTolerance)
    {
        bool leftOnly = false;
        bool firstOnly = false;
        ElementList3 result = this.FindInRows(wrapper.GetRow(), wrapper.GetColumn(), verticalTolerance, horizontalTolerance, leftOnly, firstOnly);
        return result;
    }

    /// <summary>
    /// Recurses into nested groups first, and calls AddBlankItem on the wrapper of any nested group
    /// left with no entries; then compacts the store and returns the result of that compaction.
    /// </summary>
    internal virtual bool ArrangeChildren()
    {
        foreach (ElementWrapper wrapper in this)
        {
            if (wrapper.GetCurrent() is ElementGroup)
            {
                ElementGroup group = (ElementGroup)wrapper.GetCurrent();
                group.ArrangeChildren();
                if (group.TotalElementCount == 0)
                {
                    wrapper.AddBlankItem();
                }
            }
        }
        // Only the base MarkDirty is called, so this group's own isDirty flag and fontStyle cache
        // stay as they were.
        base.MarkDirty();
        return this.store.Compact();
    }

    /// <summary>
    /// The wrapper only records the row, column and store; nothing checks the bounds here.
    /// </summary>
    internal ElementWrapper CreateElementAt(int row, int column)
    {
        return new ElementWrapper(row, column, this.store);
    }

    internal void ResetCache()
    {
        this.store.ResetCache();
    }

    /// <summary>
    /// True when every row has LeafCount 0, and also when there are no rows; stops at the first
    /// non-empty row.
    /// </summary>
    internal bool HasNoContent()
    {
        bool empty = true;
        for (int row = 0; row < this.store.RowCount; row++)
        {
            if (this[row].LeafCount != 0)
            {
                empty = false;
                break;
            }
        }
        return empty;
    }

    internal void AttachElement(LayoutItem item)
    {
        this.store.Attach(item);
    }

    /// <summary>
    /// Normalizes the store, then passes this group to the parent's store through AttachElement;
    /// the parent must be an ElementGroup or the cast throws InvalidCastException.
    /// </summary>
    private void UpdateParent()
    {
        this.store.Normalize();
        if (this.GetParent() != null)
        {
            ((ElementGroup)this.GetParent()).AttachElement(this);
        }
    }

    /// <summary>
    /// Yields the first element's style when all elements share it, Mixed once one differs, and
    /// Undefined for an empty sequence. Reading FontStyle on a dirty nested group runs that group's
    /// own Recalculate.
    /// </summary>
    internal static PageElement.FontStyle ResolveFontStyle(IEnumerable elements)
    {
        PageElement.FontStyle style = PageElement.FontStyle.Undefined;
        bool first = true;
        foreach (ElementWrapper wrapper in elements)
        {
            if (first)
            {
                style = wrapper.GetCurrent().FontStyle;
                first = false;
            }
            if (style != wrapper.GetCurrent().FontStyle)
            {
                style = PageElement.FontStyle.Mixed;
                break;
            }
        }
        return style;
    }

    /// <summary>
    /// Unweighted mean of child centroids: (0, 0) and (10, 4) give (5, 2). Each child counts once
    /// regardless of size; Recalculate calls this only once HasNoContent is false.
    /// </summary>
    internal static PointF ComputeCentroid(IEnumerable elements)
    {
        float x = 0f;
        float y = 0f;
        float count = 0f;
        foreach (ElementWrapper wrapper in elements)
        {
            LayoutItem item = wrapper.GetCurrent();
            x += item.Centroid.X;
            y += item.Centroid.Y;
            count++;
        }
        return new PointF(x / count, y / count);
    }

    /// <summary>
    /// Plain mean of each child's AverageHeight, so a nested group adds its own mean as a single
    /// value: heights 10, 12 and a group averaging 20 give 14.
    /// </summary>
    internal static float ComputeAverageHeight(IEnumerable elements)
    {
        float total = 0f;
        int count = 0;
        foreach (ElementWrapper wrapper in elements)
        {
            LayoutItem item = wrapper.GetCurrent();
            total += item.AverageHeight;
            count++;
        }
        return total / count;
    }

    /// <summary>
    /// Adds up child areas, TextRunEnumerator children at full size and the rest scaled by their
    /// ScaleFactor, then divides by width times height. Two non-text 10 by 10 children with factor
    /// 0.5 inside 20 by 10 give 100 / 200 = 0.5. Returns 0 when width or height is 0.
    /// </summary>
    internal static float ComputeAreaRatio(IEnumerable elements, float width, float height)
    {
        float area = 0f;
        foreach (ElementWrapper wrapper in elements)
        {
            LayoutItem item = wrapper.GetCurrent();
            if (item is TextRunEnumerator)
            {
                area += item.Rectangle.Width * item.Rectangle.Height;
            }
            else
            {
                area += item.ScaleFactor * item.Rectangle.Width * item.Rectangle.Height;
            }
        }
        if (width * height != 0f)
        {
            return area / (width * height);
        }
        return 0f;
    }

    /// <summary>
    /// Scans all rows for items on the origin's line, judged by GeometryHelper3.IsSameLine,
    /// skipping the origin itself and placeholders.
    /// </summary>
    private ElementList3 FindInRows(int row, int column, float verticalTolerance, float horizontalTolerance, bool leftOnly, bool firstOnly)
    {
        ElementList3 result = new ElementList3();
        LayoutItem origin = this[row].GetItem(column);
        for (int index = 0; index < this.GroupCount; index++)
        {
            bool more = this.store.GetRow(index).Count != 0;
            int i = 0;
            while (more)
            {
                if (index != row || i != column)
                {
                    LayoutItem item = this[index].GetItem(i);
                    if (!(item is PlaceholderElement))
                    {
                        // With leftOnly, the first non-placeholder item whose right edge passes
                        // the origin's right edge ends that row's scan. With origin right 50, an
                        // item at right 60 stops the row, and one at right 40 is tested.
                        more = !leftOnly || item.Rectangle.Right <= origin.Rectangle.Right;
                        if (more)
                        {
                            bool sameLine = GeometryHelper3.IsSameLine(origin, item);
                            // Without leftOnly the row scan never stops early, and an item counts
                            // only if its left edge is at or right of the origin's left edge.
                            bool inRange = leftOnly || item.Rectangle.Left >= origin.Rectangle.Left;
                            if (sameLine && inRange)
                            {
                                result.Add(new ElementWrapper(index, i, this.store));
                                // Returns straight away with the single match when firstOnly is
                                // set.
                                if (firstOnly)
                                {
                                    return result;
                                }
                            }
                        }
                    }
                }
                // Continues while the row has another index; a placeholder leaves more untouched,
                // so it never ends the scan.
                more = more && i + 1 < this.store.GetRow(index).Count;
                i++;
            }
        }
        return result;
    }

    private ElementList3 FindAdjacent(int row, int column, float verticalTolerance, float horizontalTolerance, bool forward, bool stopAtFirst)
    {
        return this.FindAdjacent(row, column, verticalTolerance, horizontalTolerance, forward, stopAtFirst, false);
    }

    /// <summary>
    /// Walks rows one by one from the origin's row, forward or backward, skipping rows without
    /// leaves or with empty bounds.
    /// </summary>
    private ElementList3 FindAdjacent(int row, int column, float verticalTolerance, float horizontalTolerance, bool forward, bool stopAtFirst, bool stopAtGap)
    {
        ElementList3 result = new ElementList3();
        LayoutItem origin = this[row].GetItem(column);
        int index = row;
        ShapeGroup originGroup = this[row];
        while (true)
        {
            if (forward)
            {
                index++;
                if (index >= this.GroupCount)
                {
                    break;
                }
            }
            else
            {
                index--;
                if (index < 0)
                {
                    break;
                }
            }
            ShapeGroup group = this[index];
            if (group.LeafCount == 0)
            {
                continue;
            }
            RectangleF bounds = group.Bounds;
            if (bounds.IsEmpty)
            {
                continue;
            }
            // A row not adjacent to the origin's row, by GeometryHelper3.AreAdjacent, ends a
            // forward or stopAtGap walk; a backward walk without stopAtGap skips it and carries
            // on.
            bool adjacent = GeometryHelper3.AreAdjacent(originGroup, group);
            if (!adjacent)
            {
                if (forward || stopAtGap)
                {
                    break;
                }
                continue;
            }
            // A row with no item near the origin is skipped and never ends the walk; with
            // stopAtFirst, only the first row that yields matches is returned.
            ArrayList indices = this.FindNearbyIndices(origin, group, horizontalTolerance, verticalTolerance);
            if (indices.Count == 0)
            {
                continue;
            }
            foreach (int i in indices)
            {
                result.Add(new ElementWrapper(index, i, this.store));
            }
            if (stopAtFirst)
            {
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// Returns, in order, the leaf indices of non-placeholder items that are vertically closer than
    /// maxVertical and are either aligned with the origin or horizontally closer than
    /// maxHorizontal; both distance tests are strict.
    /// </summary>
    private ArrayList FindNearbyIndices(LayoutItem origin, ShapeGroup group, float maxHorizontal, float maxVertical)
    {
        ArrayList indices = new ArrayList();
        for (int i = 0; i < group.LeafCount; i++)
        {
            LayoutItem item = group.GetItem(i);
            if (item is PlaceholderElement)
            {
                continue;
            }
            if (GeometryHelper3.VerticalDistance(origin, item) < maxVertical && (GeometryHelper3.IsAligned(origin, item) || GeometryHelper3.HorizontalDistance(origin, item) < maxHorizontal))
            {
                indices.Add(i);
            }
        }
        return indices;
    }

    /// <summary>
    /// Clears the flag before any update, so a cached getter reached during the updates returns the
    /// current field instead of entering Recalculate again.
    /// </summary>
    private void Recalculate()
    {
        this.isDirty = false;
        if (!this.HasNoContent())
        {
            // The helpers below enumerate this group and reset the shared cursor; saving and
            // restoring it protects an enumeration that triggered this getter.
            this.store.SaveCursor();
            // Runs first, so the helpers after it read the normalized store.
            this.UpdateParent();
            this.UpdateCentroid();
            this.UpdateAverageHeight();
            this.UpdateAnchor();
            this.UpdateScaleFactor();
            this.UpdateFontStyle();
            this.store.RestoreCursor();
            return;
        }
        // With no content, each cached value falls back to zero or Undefined.
        this.centroid = default(PointF);
        this.averageHeight = 0f;
        this.anchor = default(PointF);
        this.scaleFactor = 0f;
        this.fontStyle = PageElement.FontStyle.Undefined;
    }

    private void UpdateCentroid()
    {
        this.centroid = ComputeCentroid(this);
    }

    private void UpdateAverageHeight()
    {
        this.averageHeight = ComputeAverageHeight(this);
    }

    /// <summary>
    /// The anchor is the location of row 0's first entry; when row 0 is empty this throws
    /// InvalidOperationException, even if later rows hold elements.
    /// </summary>
    private void UpdateAnchor()
    {
        if (this.store.RowCount != 0 && this.store.GetRow(0).Count != 0)
        {
            this.anchor = ((LayoutItem)this.store.GetRow(0)[0]).GetLocation();
            return;
        }
        throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 5));
    }

    /// <summary>
    /// Takes this group's own Rectangle as the reference area for ComputeAreaRatio.
    /// </summary>
    private void UpdateScaleFactor()
    {
        this.scaleFactor = ComputeAreaRatio(this, this.Rectangle.Width, this.Rectangle.Height);
    }

    private void UpdateFontStyle()
    {
        this.fontStyle = ResolveFontStyle(this);
    }

    internal int GroupCount
    {
        get
        {
            return this.store.RowCount;
        }
    }

    /// <summary>
    /// Each get wraps the stored row in a new ShapeGroup; set replaces the row with
    /// value.ToArrayList().
    /// </summary>
    internal ShapeGroup this[int index]
    {
        get
        {
            return new ShapeGroup(this.store.GetRow(index));
        }
        set
        {
            this.store.SetRow(index, value.ToArrayList());
        }
    }

    /// <summary>
    /// Runs Recalculate when dirty, yet the returned rectangle is read from the store, not from a
    /// cached field.
    /// </summary>
    internal override RectangleF Bounds
    {
        get
        {
            if (this.isDirty)
            {
                this.Recalculate();
            }
            return this.store.GetBounds();
        }
    }

    /// <summary>
    /// Joins every row's item texts and appends a fixed separator after each row, the last one
    /// included.
    /// </summary>
    internal override string Text
    {
        get
        {
            StringBuilder builder = new StringBuilder();
            for (int row = 0; row < this.store.RowCount; row++)
            {
                ArrayList items = this.store.GetRow(row);
                foreach (LayoutItem item in items)
                {
                    builder.Append(item.Text);
                }
                builder.Append(LanvoDex.Actions.PdfNamedAction.b("", 18));
            }
            return builder.ToString();
        }
    }

    /// <summary>
    /// DefaultBounds of the first entry of row 0; row 0 must exist and must not be empty.
    /// </summary>
    internal override RectangleF FirstChildBounds
    {
        get
        {
            ArrayList items = this.store.GetRow(0);
            return (items[0] as LayoutItem).DefaultBounds;
        }
    }

    internal override void SetBounds(RectangleF value)
    {
    }

    /// <summary>
    /// As with the other cached getters, recomputes all cached fields when dirty and then returns
    /// just one of them.
    /// </summary>
    internal override PointF Centroid
    {
        get
        {
            if (this.isDirty)
            {
                this.Recalculate();
            }
            return this.centroid;
        }
    }

    internal override float AverageHeight
    {
        get
        {
            if (this.isDirty)
            {
                this.Recalculate();
            }
            return this.averageHeight;
        }
    }

    internal override PointF Anchor
    {
        get
        {
            if (this.isDirty)
            {
                this.Recalculate();
            }
            return this.anchor;
        }
    }

    /// <summary>
    /// The value holds only until the next Recalculate, which sets anchor to the first element's
    /// location.
    /// </summary>
    internal override void SetAnchor(PointF value)
    {
        this.anchor = value;
    }

    internal override float ScaleFactor
    {
        get
        {
            if (this.isDirty)
            {
                this.Recalculate();
            }
            return this.scaleFactor;
        }
    }

    internal override PageElement.FontStyle FontStyle
    {
        get
        {
            if (this.isDirty)
            {
                this.Recalculate();
            }
            return this.fontStyle;
        }
    }

    internal double Width
    {
        get
        {
            return this.store.GetWidth();
        }
    }

    /// <summary>
    /// This and CurrentItem both return the wrapper at the shared cursor; foreach loops over the
    /// group cast it to ElementWrapper.
    /// </summary>
    ElementWrapper ILayerItem.Parent
    {
        get
        {
            return this.store.CurrentWrapper;
        }
    }

    public override object CurrentItem
    {
        get
        {
            return this.store.CurrentWrapper;
        }
    }

    /// <summary>
    /// Counts the raw entries of every store row.
    /// </summary>
    internal int TotalElementCount
    {
        get
        {
            int count = 0;
            for (int row = 0; row < this.store.RowCount; row++)
            {
                count += this.store.GetRow(row).Count;
            }
            return count;
        }
    }

    internal override bool IsAvailable
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// Returns 0 when there are no rows, because max then stays at negative infinity.
    /// </summary>
    internal override float MaxAbsoluteValue
    {
        get
        {
            float max = float.NegativeInfinity;
            for (int row = 0; row < this.GroupCount; row++)
            {
                if (max < Math.Abs(this[row].MaxAbsoluteValue))
                {
                    max = this[row].MaxAbsoluteValue;
                }
            }
            if (max == float.NegativeInfinity)
            {
                return 0f;
            }
            return max;
        }
    }

    /// <summary>
    /// Empty when the group has no content; the first element's search text when all children share
    /// it; otherwise a fixed string from PdfNamedAction.b.
    /// </summary>
    internal override string SearchText
    {
        get
        {
            string text = "";
            if (this.HasNoContent())
            {
                return text;
            }
            text = this[0].GetItem(0).SearchText;
            foreach (ElementWrapper wrapper in this)
            {
                string other = wrapper.GetCurrent().SearchText;
                if (text != other)
                {
                    text = LanvoDex.Actions.PdfNamedAction.b("", 19);
                    break;
                }
            }
            return text;
        }
    }

    /// <summary>
    /// Mean of the rows' TotalLength over all rows, empty ones included: lengths 30, 0 and 60 give
    /// 90 / 3 = 30. Returns 0 when no row has leaves.
    /// </summary>
    internal override float AverageChildValue
    {
        get
        {
            float total = 0f;
            for (int row = 0; row < this.GroupCount; row++)
            {
                total += this[row].TotalLength;
            }
            if (this.HasNoContent())
            {
                return 0f;
            }
            return total / this.GroupCount;
        }
    }

    internal override bool IsEnabled
    {
        get
        {
            return true;
        }
    }
}
