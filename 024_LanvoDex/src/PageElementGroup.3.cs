internal partial class PageElementGroup : PageElementBase, IElementCursor, System.Collections.IEnumerator, System.Collections.IEnumerable
{
    /// <summary>
    /// Starts dirty so that the first read of Bounds, Centroid, AverageSize, Anchor, Coverage or
    /// CurrentFontStyle runs Recalculate and fills the cached values.
    /// </summary>
    internal PageElementGroup()
    {
        isDirty = true;
        store = new ElementStore();
    }

    /// <summary>
    /// Adds the elements one at a time through AddElement, so each one is parented to this group
    /// and the group is marked dirty.
    /// </summary>
    internal PageElementGroup(System.Collections.ArrayList elements)
    {
        isDirty = true;
        store = new ElementStore();
        foreach (PageElementBase element in elements)
        {
            this.AddElement(element);
        }
    }

    /// <summary>
    /// Puts the element into the store, makes this group its parent and drops the cached metrics.
    /// In the code shown it returns true in every case.
    /// </summary>
    internal virtual bool AddElement(PageElementBase element)
    {
        store.Add(element);
        element.SetParent(this);
        Invalidate();
        return true;
    }

    /// <summary>
    /// Reads the other group through its own enumerator, which resets that group's cursor. The
    /// elements are re-parented to this group, but the other group's store still holds them.
    /// </summary>
    internal void AddGroup(PageElementGroup group)
    {
        foreach (ElementRef elementRef in group)
        {
            this.AddElement(elementRef.Element);
        }
    }

    /// <summary>
    /// Flattens the rows into one new list in row order, then item order within each row. The list
    /// holds the same element instances, not copies.
    /// </summary>
    internal System.Collections.ArrayList CopyItems()
    {
        System.Collections.ArrayList items = new System.Collections.ArrayList();
        for (int row = 0; row < store.RowCount(); row++)
        {
            for (int item = 0; item < store.GetRow(row).Count; item++)
            {
                items.Add(store.GetRow(row)[item]);
            }
        }
        return items;
    }

    /// <summary>
    /// Clearing the font style and setting isDirty makes the next read of a cached property
    /// recompute it from the current contents.
    /// </summary>
    internal override void Invalidate()
    {
        fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
        isDirty = true;
        base.Invalidate();
    }

    /// <summary>
    /// Draws a short red marker two units wide, starting at the group's anchor. It then renders
    /// each child in cursor order, so nested groups draw their own markers and children.
    /// </summary>
    internal override void Render(DrawingContext context)
    {
        System.Drawing.PointF end = new System.Drawing.PointF(
            this.Anchor.X + 2f,
            this.Anchor.Y
        );
        GraphicsPath path = GraphicsPath.CreateLine(this.Anchor, end);
        path.SetBrush(new IBrush(
            PenColor.Red
        ));
        context.Draw(path);
        foreach (ElementRef elementRef in this)
        {
            elementRef.Element.Render(context);
        }
    }

    /// <summary>
    /// Reuses the one sortedRefs instance across calls. Callers that kept the list from an earlier
    /// call see its contents rebuilt. The list gets one reference for every item in every row,
    /// keyed by row and item index in the store.
    /// </summary>
    internal ElementRefList SortBy(LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum dimension, bool descending)
    {
        if (sortedRefs != null)
        {
            sortedRefs.Clear();
            sortedRefs.Sort(dimension, descending);
        }
        else
        {
            sortedRefs = new ElementRefList(dimension, descending);
        }
        for (int row = 0; row < Count; row++)
        {
            for (int item = 0; item < store.GetRow(row).Count; item++)
            {
                sortedRefs.Add(new ElementRef(row, item, store));
            }
        }
        sortedRefs.Sort(dimension, descending);
        return sortedRefs;
    }

    /// <summary>
    /// Adds all elements to the store in one step, sets their parent, and invalidates once rather
    /// than once per element as AddElement does.
    /// </summary>
    internal virtual void AddRange(System.Collections.ArrayList elements)
    {
        store.AddRange(elements);
        foreach (PageElementBase element in elements)
        {
            element.SetParent(this);
        }
        Invalidate();
    }

    /// <summary>
    /// Looks only at direct children, not inside nested groups. It returns true as soon as one
    /// child implements ILineElement. The foreach resets this group's shared cursor.
    /// </summary>
    internal bool ContainsNestedElement()
    {
        bool found = false;
        foreach (ElementRef elementRef in this)
        {
            if (elementRef.Element is ILineElement)
            {
                found = true;
                break;
            }
        }
        return found;
    }

    internal void RemoveElement(PageElementBase element)
    {
        store.Remove(element);
        Invalidate();
    }

    /// <summary>
    /// Every Reset entry point resets the store's cursor, whether it comes through IElementCursor,
    /// the public override or IEnumerator.
    /// </summary>
    void IElementCursor.Reset()
    {
        store.Reset();
    }

    public override void Reset()
    {
        store.Reset();
    }

    void System.Collections.IEnumerator.Reset()
    {
        Reset();
    }

    bool IElementCursor.MoveNextRow()
    {
        return store.MoveNextRow();
    }

    bool IElementCursor.MoveNextItem()
    {
        return store.MoveNextItem();
    }

    /// <summary>
    /// Tries the next item in the current row first. If the row has no more items, it moves to the
    /// next row and keeps going, so empty rows are passed over. For example, with rows of 2, 0 and
    /// 1 items, the calls visit (0,0), (0,1), (2,0) and then return false.
    /// </summary>
    public override bool MoveNext()
    {
        bool moved = store.MoveNextItem();
        while (!moved && store.MoveNextRow())
        {
            moved = store.MoveNextItem();
        }
        return moved;
    }

    /// <summary>
    /// Returns the group itself, so the cursor and the enumerator share one position in the store.
    /// Resetting here also restarts any foreach over this group that is still running.
    /// </summary>
    internal IElementCursor GetCursor()
    {
        IElementCursor cursor = this;
        cursor.Reset();
        return cursor;
    }

    /// <summary>
    /// The group is its own enumerator. Each foreach resets the store cursor and walks the same
    /// state, which is why the search methods below save and restore the cursor around their loops.
    /// </summary>
    public override System.Collections.IEnumerator GetEnumerator()
    {
        System.Collections.IEnumerator enumerator = this;
        enumerator.Reset();
        return enumerator;
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    internal bool HasChildren()
    {
        return store.HasChildren();
    }

    internal ElementRefList FindIntersecting(System.Drawing.RectangleF area)
    {
        return this.FindIntersecting(area, true);
    }

    /// <summary>
    /// Uses the non-strict search with a two-unit threshold. An element is taken when its overlap
    /// with the area is more than 2 wide and more than 2 tall. Each match is moved into a new
    /// builder and removed from this group, and Normalize then tidies the remaining rows and any
    /// nested groups left empty.
    /// </summary>
    internal ElementGroupBuilder CollectIntersecting(System.Drawing.RectangleF area)
    {
        ElementRefList found = this.FindNear(area, 2f, false) ?? new ElementRefList();
        ElementGroupBuilder builder = new ElementGroupBuilder();
        foreach (ElementRef elementRef in found)
        {
            ((PageElementGroup)builder).AddElement(elementRef.Element);
            elementRef.Remove();
        }
        Normalize();
        return builder;
    }

    /// <summary>
    /// An empty area gives null, not an empty list, so callers guard with ??. Any element whose
    /// bounds intersect the area is a candidate. With requireContainment set,
    /// ElementMetrics.IsMostlyInside must also accept it.
    /// </summary>
    internal ElementRefList FindIntersecting(System.Drawing.RectangleF area, bool requireContainment)
    {
        if (area.IsEmpty)
        {
            return null;
        }
        ElementRefList result = new ElementRefList();
        // Saving the cursor keeps an enumeration in progress over this group valid, because the
        // foreach below resets the shared cursor.
        store.SaveCursor();
        foreach (ElementRef elementRef in this)
        {
            System.Drawing.RectangleF overlap = System.Drawing.RectangleF.Intersect(elementRef.Element.Bounds, area);
            if (!overlap.IsEmpty)
            {
                if (!requireContainment || ElementMetrics.IsMostlyInside(elementRef.Element.Bounds, area))
                {
                    result.Add(elementRef);
                }
            }
        }
        store.RestoreCursor();
        return result;
    }

    internal ElementRefList FindNear(System.Drawing.RectangleF area, float tolerance)
    {
        return this.FindNear(area, tolerance, true);
    }

    /// <summary>
    /// Recurses into child groups that pass the near test and returns their matching leaf elements
    /// in place of the group. Leaf elements are added directly. Each nested level applies the same
    /// area and tolerance.
    /// </summary>
    internal ElementRefList FindNested(System.Drawing.RectangleF area, float tolerance)
    {
        ElementRefList result = new ElementRefList();
        ElementRefList found = this.FindNear(area, tolerance) ?? new ElementRefList();
        foreach (ElementRef elementRef in found)
        {
            if (elementRef.Element is PageElementGroup)
            {
                result.AddRange(((PageElementGroup)elementRef.Element).FindNested(area, tolerance));
            }
            else
            {
                result.Add(elementRef);
            }
        }
        return result;
    }

    /// <summary>
    /// Strict mode tests the overlap against the area with IsSignificantOverlap, which treats
    /// tolerance as a ratio. Non-strict mode treats tolerance as an absolute minimum size for the
    /// overlap's width and height. An empty area returns null.
    /// </summary>
    internal ElementRefList FindNear(System.Drawing.RectangleF area, float tolerance, bool strict)
    {
        if (area.IsEmpty)
        {
            return null;
        }
        ElementRefList result = new ElementRefList();
        store.SaveCursor();
        foreach (ElementRef elementRef in this)
        {
            System.Drawing.RectangleF overlap = System.Drawing.RectangleF.Intersect(elementRef.Element.Bounds, area);
            if (!overlap.IsEmpty)
            {
                if (strict)
                {
                    if (IsSignificantOverlap(elementRef, tolerance, overlap, area))
                    {
                        result.Add(elementRef);
                    }
                }
                else
                {
                    if (IsLargerThan(tolerance, overlap))
                    {
                        result.Add(elementRef);
                    }
                }
            }
        }
        store.RestoreCursor();
        return result;
    }

    /// <summary>
    /// Accepts the element if one of three tests passes. The first is the overlap area as a share
    /// of the query area; for example, an overlap of 6 by 5 in a 10 by 10 area is 30/100 = 0.3,
    /// which passes with tolerance 0.25. The second is the element fully contained with an overlap
    /// ratio above tolerance. The third is the area fully contained in the element with an overlap
    /// ratio above tolerance.
    /// </summary>
    private static bool IsSignificantOverlap(ElementRef elementRef, float tolerance, System.Drawing.RectangleF overlap, System.Drawing.RectangleF area)
    {
        if (ElementMetrics.Area(overlap) / ElementMetrics.Area(area) > tolerance)
        {
            return true;
        }
        if (ElementMetrics.ContainmentRatio(elementRef.Element.Bounds, area) == 1f
            && ElementMetrics.OverlapRatio(elementRef.Element.Bounds, area) > tolerance)
        {
            return true;
        }
        if (ElementMetrics.ContainmentRatio(area, elementRef.Element.Bounds) != 1f)
        {
            return false;
        }
        return ElementMetrics.OverlapRatio(area, elementRef.Element.Bounds) > tolerance;
    }

    /// <summary>
    /// Both sides must be strictly larger. With minSize 2, a 3 by 1.5 rectangle fails and a 3 by
    /// 2.5 one passes.
    /// </summary>
    private static bool IsLargerThan(float minSize, System.Drawing.RectangleF rect)
    {
        if (rect.Width > minSize)
        {
            return rect.Height > minSize;
        }
        return false;
    }

    /// <summary>
    /// Searches earlier rows and keeps only the first row that has matches. Rows that fail the
    /// column test are skipped, not treated as a stopping point.
    /// </summary>
    internal ElementRefList LayoutLeft(ElementRef origin, float verticalTolerance, float horizontalTolerance)
    {
        bool forward = false;
        bool firstOnly = true;
        return this.FindAcrossRows(origin.RowIndex, origin.ItemIndex, verticalTolerance, horizontalTolerance, forward, firstOnly);
    }

    /// <summary>
    /// Searches earlier rows for the first row with matches, like LayoutLeft, but stops at the
    /// first row that fails the column test.
    /// </summary>
    internal ElementRefList LayoutRight(ElementRef origin, float verticalTolerance, float horizontalTolerance)
    {
        bool forward = false;
        bool firstOnly = true;
        return this.FindAcrossRows(origin.RowIndex, origin.ItemIndex, verticalTolerance, horizontalTolerance, forward, firstOnly, true);
    }

    /// <summary>
    /// Searches later rows and keeps only the first matching row. Forward searches already stop at
    /// a misaligned row, so the extra flag changes nothing here.
    /// </summary>
    internal ElementRefList LayoutTop(ElementRef origin, float verticalTolerance, float horizontalTolerance)
    {
        bool forward = true;
        bool firstOnly = true;
        return this.FindAcrossRows(origin.RowIndex, origin.ItemIndex, verticalTolerance, horizontalTolerance, forward, firstOnly, true);
    }

    /// <summary>
    /// Searches later rows, stops at the first misaligned row, and returns the matches from the
    /// first row that has any.
    /// </summary>
    internal ElementRefList LayoutBottom(ElementRef origin, float verticalTolerance, float horizontalTolerance)
    {
        bool forward = true;
        bool firstOnly = true;
        return this.FindAcrossRows(origin.RowIndex, origin.ItemIndex, verticalTolerance, horizontalTolerance, forward, firstOnly);
    }

    /// <summary>
    /// Gathers matches from every later row up to the first misaligned row. It then adds close
    /// neighbours in the origin's own row, leaving out the origin itself. AddDistinct keeps a
    /// reference from being listed twice.
    /// </summary>
    internal ElementRefList LayoutStacked(ElementRef origin, float verticalTolerance, float horizontalTolerance)
    {
        bool forward = true;
        bool firstOnly = false;
        ElementRefList result = this.FindAcrossRows(origin.RowIndex, origin.ItemIndex, verticalTolerance, horizontalTolerance, forward, firstOnly);
        System.Collections.ArrayList sameRow = this.FindInRow(origin.Element, this[origin.RowIndex], horizontalTolerance, verticalTolerance);
        foreach (int index in sameRow)
        {
            if (index != origin.ItemIndex)
            {
                result.AddDistinct(new ElementRef(origin.RowIndex, index, store));
            }
        }
        return result;
    }

    /// <summary>
    /// Gathers matches from every earlier row, passing over misaligned rows instead of stopping. It
    /// then adds close neighbours in the origin's own row, leaving out the origin.
    /// </summary>
    internal ElementRefList LayoutCentered(ElementRef origin, float verticalTolerance, float horizontalTolerance)
    {
        bool forward = false;
        bool firstOnly = false;
        ElementRefList result = this.FindAcrossRows(origin.RowIndex, origin.ItemIndex, verticalTolerance, horizontalTolerance, forward, firstOnly);
        System.Collections.ArrayList sameRow = this.FindInRow(origin.Element, this[origin.RowIndex], horizontalTolerance, verticalTolerance);
        foreach (int index in sameRow)
        {
            if (index != origin.ItemIndex)
            {
                result.AddDistinct(new ElementRef(origin.RowIndex, index, store));
            }
        }
        return result;
    }

    /// <summary>
    /// With withinRight set, the scan of each row ends at the first non-blank element whose right
    /// edge lies past the origin's right edge. Elements before that point that share the origin's
    /// line are returned.
    /// </summary>
    internal ElementRefList LayoutMiddle(ElementRef origin, float verticalTolerance, float horizontalTolerance)
    {
        bool withinRight = true;
        bool firstOnly = false;
        ElementRefList result = this.FindOnLine(origin.RowIndex, origin.ItemIndex, verticalTolerance, horizontalTolerance, withinRight, firstOnly);
        return result;
    }

    /// <summary>
    /// Without withinRight, every row is scanned to its end. Only elements on the origin's line
    /// whose left edge is at or right of the origin's left edge are kept.
    /// </summary>
    internal ElementRefList LayoutInline(ElementRef origin, float verticalTolerance, float horizontalTolerance)
    {
        bool withinRight = false;
        bool firstOnly = false;
        ElementRefList result = this.FindOnLine(origin.RowIndex, origin.ItemIndex, verticalTolerance, horizontalTolerance, withinRight, firstOnly);
        return result;
    }

    /// <summary>
    /// Normalizes child groups depth-first and removes any that end up with no elements. Only then
    /// is the store normalized, so that its result reflects those removals. Only the base
    /// invalidation is called here, so this group's isDirty flag is left as it was.
    /// </summary>
    internal virtual bool Normalize()
    {
        foreach (ElementRef elementRef in this)
        {
            if (elementRef.Element is PageElementGroup)
            {
                PageElementGroup group = (PageElementGroup)elementRef.Element;
                group.Normalize();
                if (group.TotalElementCount == 0)
                {
                    elementRef.Remove();
                }
            }
        }
        base.Invalidate();
        return store.Normalize();
    }

    internal ElementRef CreateElementRef(int row, int item)
    {
        return new ElementRef(row, item, store);
    }

    internal void Reindex()
    {
        store.Reindex();
    }

    /// <summary>
    /// Returns true when no row holds any item, including when there are no rows at all. It returns
    /// false as soon as one row has an item. Recalculate, Label and AverageRatio use a true result
    /// to return defaults.
    /// </summary>
    internal bool AllElementsNonEmpty()
    {
        bool allEmpty = true;
        for (int row = 0; row < store.RowCount(); row++)
        {
            if (this[row].Count > 0)
            {
                allEmpty = false;
                break;
            }
        }
        return allEmpty;
    }

    internal void AttachChild(PageElementBase element)
    {
        store.Attach(element);
    }

    /// <summary>
    /// Compacts the store and then hands this group to the parent's store through AttachChild. The
    /// parent is assumed to be a PageElementGroup.
    /// </summary>
    private void RefreshParent()
    {
        store.Compact();
        if (Parent != null)
        {
            ((PageElementGroup)Parent).AttachChild(this);
        }
    }

    /// <summary>
    /// The first element sets the style. Any later element whose style differs turns the result
    /// into Mixed and ends the loop. With no elements the result stays Undefined.
    /// </summary>
    internal static LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle ResolveFontStyle(System.Collections.IEnumerable elements)
    {
        LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
        bool first = true;
        foreach (ElementRef elementRef in elements)
        {
            if (first)
            {
                style = elementRef.Element.CurrentFontStyle;
                first = false;
            }
            if (style != elementRef.Element.CurrentFontStyle)
            {
                style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Mixed;
                break;
            }
        }
        return style;
    }

    /// <summary>
    /// Takes the plain mean of the child centroids; each child counts once, whatever its size. For
    /// example, centroids (0,0) and (4,2) give (2,1). Recalculate calls it only when some row has
    /// an item, so count is not zero there.
    /// </summary>
    internal static System.Drawing.PointF ComputeCentroid(System.Collections.IEnumerable elements)
    {
        float sumX = 0;
        float sumY = 0;
        float count = 0;
        foreach (ElementRef elementRef in elements)
        {
            PageElementBase element = elementRef.Element;
            sumX += element.Centroid.X;
            sumY += element.Centroid.Y;
            count++;
        }
        return new System.Drawing.PointF(
            sumX / count,
            sumY / count
        );
    }

    /// <summary>
    /// Takes the mean of the children's AverageSize values. Each child has the same weight.
    /// </summary>
    internal static float ComputeAverageSize(System.Collections.IEnumerable elements)
    {
        float total = 0;
        int count = 0;
        foreach (ElementRef elementRef in elements)
        {
            PageElementBase element = elementRef.Element;
            total += element.AverageSize;
            count++;
        }
        return total / count;
    }

    /// <summary>
    /// Text elements count their full bounds area, while other elements count their bounds area
    /// scaled by their own Coverage. The total is divided by the given area. For example, a 10 by 4
    /// element with coverage 0.5 adds 20, and in a 20 by 10 group that gives 0.1. A zero target
    /// area returns 0.
    /// </summary>
    internal static float ComputeCoverage(System.Collections.IEnumerable elements, float width, float height)
    {
        float covered = 0;
        foreach (ElementRef elementRef in elements)
        {
            PageElementBase element = elementRef.Element;
            if (element is TextElement)
            {
                covered += element.Bounds.Width * element.Bounds.Height;
                continue;
            }
            covered += element.Coverage * element.Bounds.Width * element.Bounds.Height;
        }
        if (width * height == 0)
        {
            return 0;
        }
        return covered / (width * height);
    }

    /// <summary>
    /// The two tolerance arguments are not read here; sameness of line comes from
    /// ElementMetrics.IsSameLine alone. Blank elements are skipped without ending the row's scan.
    /// The origin itself is never returned.
    /// </summary>
    private ElementRefList FindOnLine(int row, int item, float verticalTolerance, float horizontalTolerance, bool withinRight, bool firstOnly)
    {
        ElementRefList result = new ElementRefList();
        PageElementBase origin = this[row][item];
        for (int currentRow = 0; currentRow < Count; currentRow++)
        {
            bool more = store.GetRow(currentRow).Count != 0;
            int index = 0;
            while (more)
            {
                if (currentRow != row || index != item)
                {
                    PageElementBase candidate = this[currentRow][index];
                    if (!(candidate is BlankElement))
                    {
                        more = !withinRight || candidate.Bounds.Right <= origin.Bounds.Right;
                        if (more)
                        {
                            bool sameLine = ElementMetrics.IsSameLine(origin, candidate);
                            bool onSide = withinRight || candidate.Bounds.Left >= origin.Bounds.Left;
                            if (sameLine && onSide)
                            {
                                result.Add(new ElementRef(currentRow, index, store));
                                if (firstOnly)
                                {
                                    return result;
                                }
                            }
                        }
                    }
                }
                // The scan of a row goes on while the last candidate did not end it and another
                // index exists in the row. An empty row never enters the loop because more starts
                // false.
                more = more && index + 1 < store.GetRow(currentRow).Count;
                index++;
            }
        }
        return result;
    }

    private ElementRefList FindAcrossRows(int row, int item, float verticalTolerance, float horizontalTolerance, bool forward, bool firstOnly)
    {
        return this.FindAcrossRows(row, item, verticalTolerance, horizontalTolerance, forward, firstOnly, false);
    }

    /// <summary>
    /// Steps one row at a time from the origin's row, upward when forward is false and downward
    /// when it is true. Rows with no items or empty bounds are passed over. A row that fails the
    /// column test ends the search when going forward or when stopAtMisaligned is set; otherwise it
    /// is skipped. Rows with no matches are passed over, and firstOnly stops after the first row
    /// that adds matches.
    /// </summary>
    private ElementRefList FindAcrossRows(int row, int item, float verticalTolerance, float horizontalTolerance, bool forward, bool firstOnly, bool stopAtMisaligned)
    {
        ElementRefList result = new ElementRefList();
        PageElementBase origin = this[row][item];
        int currentRow = row;
        ElementGroup originRow = this[row];
        while (true)
        {
            if (forward)
            {
                currentRow++;
                if (currentRow >= Count)
                {
                    break;
                }
            }
            else
            {
                currentRow--;
                if (currentRow < 0)
                {
                    break;
                }
            }
            ElementGroup candidateRow = this[currentRow];
            if (candidateRow.Count == 0 || candidateRow.Bounds.IsEmpty)
            {
                continue;
            }
            if (!ElementMetrics.IsSameColumn(originRow, candidateRow))
            {
                if (forward || stopAtMisaligned)
                {
                    break;
                }
                continue;
            }
            System.Collections.ArrayList matches = FindInRow(origin, candidateRow, horizontalTolerance, verticalTolerance);
            if (matches.Count == 0)
            {
                continue;
            }
            foreach (int index in matches)
            {
                result.Add(new ElementRef(currentRow, index, store));
            }
            if (firstOnly)
            {
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// Blank elements are skipped. The vertical gap must be strictly below the limit; written as a
    /// negated less-than, it also rejects a NaN gap. After that, either adjacency or a horizontal
    /// gap below its limit is enough to add the candidate's index.
    /// </summary>
    private System.Collections.ArrayList FindInRow(PageElementBase origin, ElementGroup row, float maxHorizontalGap, float maxVerticalGap)
    {
        System.Collections.ArrayList indices = new System.Collections.ArrayList();
        for (int index = 0; index < row.Count; index++)
        {
            PageElementBase candidate = row[index];
            if (candidate is BlankElement)
            {
                continue;
            }
            if (!(ElementMetrics.VerticalGap(origin, candidate) < maxVerticalGap))
            {
                continue;
            }
            if (ElementMetrics.IsNeighbor(origin, candidate) || ElementMetrics.HorizontalGap(origin, candidate) < maxHorizontalGap)
            {
                indices.Add(index);
            }
        }
        return indices;
    }

    /// <summary>
    /// isDirty is cleared first, so that reads of Bounds and the other lazy properties inside the
    /// update steps do not call Recalculate again. The store cursor is saved because the updates
    /// enumerate this group. When no row has items, every cached value is set to zero or Undefined
    /// instead.
    /// </summary>
    private void Recalculate()
    {
        isDirty = false;
        if (!this.AllElementsNonEmpty())
        {
            store.SaveCursor();
            // Runs before the other updates, so the store is compacted and the parent link
            // refreshed before any metrics are computed.
            this.RefreshParent();
            this.UpdateCentroid();
            this.UpdateAverageSize();
            this.UpdateAnchor();
            this.UpdateCoverage();
            this.UpdateFontStyle();
            store.RestoreCursor();
        }
        else
        {
            centroid = new System.Drawing.PointF();
            averageSize = 0;
            anchor = new System.Drawing.PointF();
            coverage = 0;
            fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
        }
    }

    private void UpdateCentroid()
    {
        centroid = ComputeCentroid(this);
    }

    private void UpdateAverageSize()
    {
        averageSize = ComputeAverageSize(this);
    }

    /// <summary>
    /// Takes the anchor of the first item in the first non-empty row. It throws if every row is
    /// empty. That case cannot come up through Recalculate, which only calls this when some row has
    /// an item.
    /// </summary>
    private void UpdateAnchor()
    {
        int row = 0;
        while (row < store.RowCount() && store.GetRow(row).Count == 0)
        {
            row++;
        }
        if (row == store.RowCount())
        {
            throw new System.InvalidOperationException("1,1|2,1|3,1|4,1|5,1|6,1|7,1|8,3|9,1");
        }
        anchor = ((PageElementBase)store.GetRow(row)[0]).Anchor;
    }

    private void UpdateCoverage()
    {
        coverage = ComputeCoverage(this, Bounds.Width, Bounds.Height);
    }

    private void UpdateFontStyle()
    {
        fontStyle = ResolveFontStyle(this);
    }

    internal int Count
    {
        get
        {
            return store.RowCount();
        }
    }

    /// <summary>
    /// The getter wraps the stored row in a new ElementGroup on each call. The setter stores a copy
    /// of the given group's item list, not the group itself.
    /// </summary>
    internal ElementGroup this[int index]
    {
        get
        {
            return new ElementGroup(store.GetRow(index));
        }
        set
        {
            store.SetRow(index, value.CopyItems());
        }
    }

    /// <summary>
    /// Reading Bounds refreshes the cached values if the group is dirty; the rectangle itself
    /// always comes from the store. Assigned values are ignored.
    /// </summary>
    internal override System.Drawing.RectangleF Bounds
    {
        get
        {
            if (isDirty)
            {
                Recalculate();
            }
            return store.Bounds();
        }
        set
        {
        }
    }

    /// <summary>
    /// Joins each row's element text in order and ends each row with a separator. "\r".PadLeft(9,
    /// '\x5e') gives eight '^' characters and then a carriage return.
    /// </summary>
    internal override string Text
    {
        get
        {
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            for (int row = 0; row < store.RowCount(); row++)
            {
                foreach (PageElementBase element in store.GetRow(row))
                {
                    builder.Append(element.Text);
                }
                builder.Append(
                    "\r".PadLeft(9, '\x5e')
                );
            }
            return builder.ToString();
        }
    }

    /// <summary>
    /// Uses the first item of row 0 without checking it, so row 0 must hold at least one item.
    /// </summary>
    internal override System.Drawing.RectangleF FirstBounds
    {
        get
        {
            System.Collections.ArrayList firstRow = store.GetRow(0);
            return (firstRow[0] as PageElementBase).FirstBounds;
        }
    }

    internal override System.Drawing.PointF Centroid
    {
        get
        {
            if (isDirty)
            {
                Recalculate();
            }
            return centroid;
        }
    }

    internal override float AverageSize
    {
        get
        {
            if (isDirty)
            {
                Recalculate();
            }
            return averageSize;
        }
    }

    internal override System.Drawing.PointF Anchor
    {
        get
        {
            if (isDirty)
            {
                Recalculate();
            }
            return anchor;
        }
        // The assigned value is kept only until the next read that finds the group dirty, because
        // Recalculate then replaces it with the first element's anchor.
        set
        {
            anchor = value;
        }
    }

    internal override float Coverage
    {
        get
        {
            if (isDirty)
            {
                Recalculate();
            }
            return coverage;
        }
    }

    internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle CurrentFontStyle
    {
        get
        {
            if (isDirty)
            {
                Recalculate();
            }
            return fontStyle;
        }
    }

    internal double Scale
    {
        get
        {
            return store.Scale();
        }
    }

    ElementRef IElementCursor.Current
    {
        get
        {
            return store.Current();
        }
    }

    /// <summary>
    /// The store returns an ElementRef for the current row and item. The foreach loops in this
    /// class cast Current to that type.
    /// </summary>
    public override object Current
    {
        get
        {
            return store.Current();
        }
    }

    /// <summary>
    /// Sums the item counts of all rows. Normalize uses it to find nested groups that have become
    /// empty.
    /// </summary>
    internal int TotalElementCount
    {
        get
        {
            int total = 0;
            for (int row = 0; row < store.RowCount(); row++)
            {
                total += store.GetRow(row).Count;
            }
            return total;
        }
    }

    internal override bool IsSelectable
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// Negative infinity marks that no row has been seen, and a group with no rows reports 0. The
    /// comparison uses each row's absolute value, but the row's signed value is what gets stored.
    /// </summary>
    internal override float MaxDimension
    {
        get
        {
            float max = float.NegativeInfinity;
            for (int row = 0; row < Count; row++)
            {
                if (max < System.Math.Abs(this[row].MaxDimension))
                {
                    max = this[row].MaxDimension;
                }
            }
            if (max == float.NegativeInfinity)
            {
                return 0;
            }
            return max;
        }
    }

    /// <summary>
    /// Returns an empty string when no row has items. Otherwise it takes the label of the first
    /// item in the first non-empty row. If any element's label differs from it, the result is a
    /// lone carriage return.
    /// </summary>
    internal override string Label
    {
        get
        {
            string label = "";
            if (AllElementsNonEmpty())
            {
                return label;
            }
            int first = 0;
            while (this[first].Count == 0)
            {
                first++;
            }
            label = this[first][0].Label;
            foreach (ElementRef elementRef in this)
            {
                if (label != elementRef.Element.Label)
                {
                    label = "\r";
                    break;
                }
            }
            return label;
        }
    }

    /// <summary>
    /// Adds the AverageRatio of every row and divides by the row count, empty rows included. For
    /// example, rows with ratios 0.6, 0.4 and an empty row giving 0 average to 1.0 / 3.
    /// </summary>
    internal override float AverageRatio
    {
        get
        {
            float total = 0;
            if (AllElementsNonEmpty())
            {
                return 0;
            }
            for (int row = 0; row < Count; row++)
            {
                total += this[row].AverageRatio;
            }
            return total / Count;
        }
    }

    internal override bool IsContainer
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// Sets the shared constants once per type: -1 for invalidIndex and positive infinity for
    /// unboundedDistance.
    /// </summary>
    static PageElementGroup()
    {
        invalidIndex = -1;
        unboundedDistance = float.PositiveInfinity;
    }
}
