/*
 * Holds page elements in a grid of rows and acts as one composite element whose center, width,
 * origin, height and font style are computed from its children on first read and cached until
 * Invalidate or an add sets the dirty flag again. The group is its own enumerator, walking slots
 * row by row through the cursor kept inside rows, so a traversal started while another is in
 * progress must save and restore that cursor, as the region queries and Update do. Region queries
 * select slots whose bounds meet a rectangle, and neighbour queries step from an anchor slot
 * through rows above or below using geometric distance limits.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

/// <summary>
/// Composite element over an ElementList2 grid; it implements IEnumerator and IEnumerable on
/// itself, so only one traversal position exists per group at any time.
/// </summary>
internal class ElementGroup : Element, IElementCursor, IEnumerator, IEnumerable
{
    /// <summary>
    /// Sentinel values, set once in the static constructor: NoIndex is -1 and NoLimit is positive
    /// infinity.
    /// </summary>
    internal static Int32 NoIndex;
    internal static Single NoLimit;

    /// <summary>
    /// True while the cached metrics below are stale; every cached property getter calls Update
    /// first when it is set.
    /// </summary>
    private Boolean dirty;
    private FontStyle style;
    private PointF center;
    private Single width;
    private PointF origin;
    private Single height;
    /// <summary>
    /// Reused by ToListOfSc across calls, so each call refills the same list and the result of the
    /// previous call changes with it.
    /// </summary>
    private ElementList sortedSlots;
    /// <summary>
    /// Row storage and also the shared enumeration cursor used by MoveNext, Current and the
    /// IElementCursor members.
    /// </summary>
    private ElementList2 rows;

    static ElementGroup()
    {
        NoIndex = -1;
        NoLimit = float.PositiveInfinity;
    }

    internal ElementGroup()
        : base()
    {
        dirty = true;
        rows = new ElementList2();
    }

    /// <summary>
    /// Adds each element through AddElement, so every element gets this group as parent and the
    /// group starts dirty.
    /// </summary>
    internal ElementGroup(ArrayList elements)
        : base()
    {
        dirty = true;
        rows = new ElementList2();
        foreach (Element element in elements)
        {
            this.AddElement(element);
        }
    }

    #region Method
    /// <summary>
    /// Always returns true; the element is stored, parented to this group, and the cached metrics
    /// are invalidated.
    /// </summary>
    internal virtual Boolean AddElement(Element element)
    {
        rows.Add(element);
        element.SetParent(this);
        this.Invalidate();
        return true;
    }

    /// <summary>
    /// Enumerates the other group with its own cursor and re-adds each element here; the elements
    /// now have this group as parent but stay in the other group's rows too.
    /// </summary>
    internal void AddGroup(ElementGroup group)
    {
        foreach (ElementSlot slot in group)
        {
            this.AddElement(slot.Element);
        }
    }

    /// <summary>
    /// Bulk form of AddElement: the elements are stored in one call, then each is parented and the
    /// group is invalidated once.
    /// </summary>
    internal virtual void AddRange(ArrayList elements)
    {
        rows.AddRange(elements);
        foreach (Element element in elements)
        {
            element.SetParent(this);
        }
        this.Invalidate();
    }

    /// <summary>
    /// Unlike AddElement, the parent of the element is not set here; only the cache is invalidated.
    /// </summary>
    internal void InsertElement(Element element)
    {
        rows.Insert(element);
        this.Invalidate();
    }

    /// <summary>
    /// Neither sets the parent nor invalidates; NormalizeRows of a child group calls this on its
    /// parent.
    /// </summary>
    internal void Append(Element element)
    {
        rows.Append(element);
    }

    /// <summary>
    /// Flattens the grid in row-major order, e.g. rows [a,b] and [c] give a, b, c.
    /// </summary>
    internal ArrayList ToArrayList()
    {
        ArrayList result = new ArrayList();
        for (Int32 rowIndex = 0; rowIndex < rows.RowCount; rowIndex++)
        {
            for (Int32 index = 0; index < rows.GetRow(rowIndex).Count; index++)
            {
                result.Add(rows.GetRow(rowIndex)[index]);
            }
        }
        return result;
    }

    /// <summary>
    /// Style is reset eagerly as well as marked dirty, then the base class clears its own state.
    /// </summary>
    internal override void Invalidate()
    {
        style = FontStyle.Undefined;
        dirty = true;
        base.Invalidate();
    }

    /// <summary>
    /// Builds one slot per element, row-major, then sorts by the given dimension and direction.
    /// Count is the number of rows, so the outer loop covers every row. The list object is created
    /// once and cleared on later calls, so callers holding an earlier result see it replaced.
    /// </summary>
    internal ElementList ToListOfSc(PageElementSortDimensionEnum dimension, Boolean descending)
    {
        if (sortedSlots == null)
        {
            sortedSlots = new ElementList(dimension, descending);
        }
        else
        {
            sortedSlots.Clear();
            sortedSlots.Sort(dimension, descending);
        }
        for (Int32 rowIndex = 0; rowIndex < Count; rowIndex++)
        {
            for (Int32 index = 0; index < rows.GetRow(rowIndex).Count; index++)
            {
                sortedSlots.Add(new ElementSlot(rowIndex, index, rows));
            }
        }
        sortedSlots.Sort(dimension, descending);
        return sortedSlots;
    }

    /// <summary>
    /// Returns true as soon as any element is a Column; the loop stops at the first match.
    /// </summary>
    internal Boolean HasNestedGroup()
    {
        Boolean result = false;
        foreach (ElementSlot slot in this)
        {
            if (slot.Element is Column)
            {
                result = true;
                break;
            }
        }
        return result;
    }

    internal Boolean HasAny()
    {
        return rows.HasAny();
    }

    internal ElementSlot CreateSlot(Int32 row, Int32 column)
    {
        return new ElementSlot(row, column, rows);
    }

    internal void ClearCache()
    {
        rows.ClearCache();
    }

    /// <summary>
    /// Returns true only when every row is empty, including when there are no rows; a single
    /// non-empty row makes it false. Update, FontName and MeanWidth use it to detect a group with
    /// no elements.
    /// </summary>
    internal Boolean AllNonEmpty()
    {
        for (Int32 index = 0; index < rows.RowCount; index++)
        {
            if (this.ElementAt(index).Count != 0)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Arranges nested groups depth-first and removes any nested group left with no elements, then
    /// asks rows to compact and returns that result.
    /// </summary>
    internal virtual Boolean Arrange()
    {
        foreach (ElementSlot slot in this)
        {
            if (slot.Element is ElementGroup)
            {
                ElementGroup group = (ElementGroup)slot.Element;
                group.Arrange();
                if (group.NestedCount == 0)
                {
                    slot.Remove();
                }
            }
        }
        // Only the base invalidation runs here, so this group's own dirty flag and cached style
        // are not reset by this call.
        base.Invalidate();
        return rows.Compact();
    }

    /// <summary>
    /// Normalizes the rows and then appends this group to its parent's rows; it runs from Update,
    /// so reading a metric of a parented group touches the parent's storage.
    /// </summary>
    private void NormalizeRows()
    {
        rows.Normalize();
        if (Parent != null)
        {
            ((ElementGroup)Parent).Append(this);
        }
    }
    #endregion

    #region Draw
    /// <summary>
    /// Draws a 2-unit horizontal accent line starting at the group's origin as a marker, then
    /// renders each child in enumeration order. Reading Origin may trigger Update first.
    /// </summary>
    internal override void RenderTo(IRenderContext2 context)
    {
        PointF end = new PointF(this.Origin.X + 2f, this.Origin.Y);
        ContentLayer marker = ContentLayer.CreateLine(this.Origin, end);
        marker.SetBrush(new FontBrush(ArgbColor.Accent));
        context.Draw((DrawingItem)marker);
        foreach (ElementSlot slot in this)
        {
            slot.Element.RenderTo(context);
        }
    }
    #endregion

    #region Enumeration
    void IElementCursor.Reset()
    {
        rows.Reset();
    }

    public override void Reset()
    {
        rows.Reset();
    }

    void IEnumerator.Reset()
    {
        this.Reset();
    }

    Boolean IElementCursor.MoveNextRow()
    {
        return rows.MoveNextRow();
    }

    Boolean IElementCursor.MoveNextColumn()
    {
        return rows.MoveNextColumn();
    }

    /// <summary>
    /// Tries the next column in the current row; when that fails, keeps moving to the next row
    /// until a MoveNextColumn succeeds, so rows yielding no column are skipped. Returns false once
    /// MoveNextRow runs out of rows.
    /// </summary>
    public override Boolean MoveNext()
    {
        Boolean moved = rows.MoveNextColumn();
        while (!moved && rows.MoveNextRow())
        {
            moved = rows.MoveNextColumn();
        }
        return moved;
    }

    /// <summary>
    /// Returns this group itself after resetting the cursor, so obtaining a cursor restarts any
    /// traversal already in progress.
    /// </summary>
    internal IElementCursor AsCursor()
    {
        IElementCursor cursor = this;
        cursor.Reset();
        return cursor;
    }

    /// <summary>
    /// Same object as the group, reset on each call; a foreach nested inside another foreach over
    /// the same group shares and disturbs the outer position.
    /// </summary>
    public override IEnumerator GetEnumerator()
    {
        IEnumerator enumerator = this;
        enumerator.Reset();
        return enumerator;
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return this.GetEnumerator();
    }

    ElementSlot IElementCursor.CurrentSlot
    {
        get
        {
            return rows.Current;
        }
    }

    public override Object Current
    {
        get
        {
            return rows.Current;
        }
    }
    #endregion

    #region Collect
    /// <summary>
    /// Returns only the slots whose bounds lie wholly inside the area, or null when the area is
    /// empty.
    /// </summary>
    internal ElementList LayoutWithin(RectangleF area)
    {
        return this.ClipToBounds(area, true);
    }

    /// <summary>
    /// Moves every element whose intersection with the area is wider and taller than 2 units into a
    /// new cluster, removes their slots here, then rearranges this group so emptied nested groups
    /// are dropped and rows compact. An empty area yields an empty cluster because the null result
    /// is replaced by an empty list.
    /// </summary>
    internal ElementCluster Collect(RectangleF area)
    {
        ElementList found = this.CollectFiltered(area, 2f, false) ?? new ElementList();
        ElementCluster cluster = new ElementCluster();
        foreach (ElementSlot slot in found)
        {
            ((ElementGroup)cluster).AddElement(slot.Element);
            slot.Remove();
        }
        this.Arrange();
        return cluster;
    }

    /// <summary>
    /// Returns null for an empty area. The cursor is saved and restored around the loop so a caller
    /// already enumerating this group keeps its position. RectangleF.Intersect returns an empty
    /// rectangle for bounds that only touch at an edge, so those elements are skipped.
    /// </summary>
    internal ElementList ClipToBounds(RectangleF area, Boolean inside)
    {
        if (area.IsEmpty)
        {
            return null;
        }
        ElementList result = new ElementList();
        rows.SavePosition();
        foreach (ElementSlot slot in this)
        {
            RectangleF intersection = RectangleF.Intersect(slot.Element.Bounds, area);
            if (intersection.IsEmpty)
            {
                continue;
            }
            // With inside false, any non-empty intersection qualifies; with inside true, the
            // element must also pass GeometryHelper.IsInside against the area.
            if (!inside || GeometryHelper.IsInside(slot.Element.Bounds, area))
            {
                result.Add(slot);
            }
        }
        rows.RestorePosition();
        return result;
    }

    internal ElementList CollectWithin(RectangleF area, Single threshold)
    {
        return this.CollectFiltered(area, threshold, true);
    }

    /// <summary>
    /// Recurses into nested groups so the result holds only non-group slots; slots from a nested
    /// group refer to that group's rows, not to this one's.
    /// </summary>
    internal ElementList CollectIntersecting(RectangleF area, Single threshold)
    {
        ElementList result = new ElementList();
        ElementList found = this.CollectWithin(area, threshold) ?? new ElementList();
        foreach (ElementSlot slot in found)
        {
            if (slot.Element is ElementGroup)
            {
                result.AddRange(((ElementGroup)slot.Element).CollectIntersecting(area, threshold));
            }
            else
            {
                result.Add(slot);
            }
        }
        return result;
    }

    /// <summary>
    /// Selects slots by one of two tests: with byCoverage, IsSignificantOverlap compares areas and
    /// ratios against threshold; otherwise IsLargerThan requires the intersection itself to exceed
    /// threshold in both width and height. Returns null for an empty area and preserves the
    /// caller's cursor position.
    /// </summary>
    internal ElementList CollectFiltered(RectangleF area, Single threshold, Boolean byCoverage)
    {
        if (area.IsEmpty)
        {
            return null;
        }
        ElementList result = new ElementList();
        rows.SavePosition();
        foreach (ElementSlot slot in this)
        {
            RectangleF intersection = RectangleF.Intersect(slot.Element.Bounds, area);
            if (intersection.IsEmpty)
            {
                continue;
            }
            if (byCoverage)
            {
                if (IsSignificantOverlap(slot, threshold, intersection, area))
                {
                    result.Add(slot);
                }
            }
            else if (IsLargerThan(threshold, intersection))
            {
                result.Add(slot);
            }
        }
        rows.RestorePosition();
        return result;
    }

    /// <summary>
    /// Passes on any of three tests. First, intersection area over query area: a 10x10 area with an
    /// intersection of 40 gives 0.4, which passes for threshold 0.3. Second, when CoverageRatio of
    /// the element bounds against the area is exactly 1, the OverlapRatio of bounds to area must
    /// exceed threshold. Third, the same check with area and bounds swapped.
    /// </summary>
    private static Boolean IsSignificantOverlap(ElementSlot slot, Single threshold, RectangleF intersection, RectangleF area)
    {
        if (GeometryHelper.Area(intersection) / GeometryHelper.Area(area) > threshold)
        {
            return true;
        }
        RectangleF bounds = slot.Element.Bounds;
        if (GeometryHelper.CoverageRatio(bounds, area) == 1f && GeometryHelper.OverlapRatio(bounds, area) > threshold)
        {
            return true;
        }
        if (GeometryHelper.CoverageRatio(area, bounds) != 1f)
        {
            return false;
        }
        return GeometryHelper.OverlapRatio(area, bounds) > threshold;
    }

    /// <summary>
    /// Both sides must be strictly greater: with threshold 2, a 3 x 1.5 intersection fails because
    /// its height is not above 2.
    /// </summary>
    private static Boolean IsLargerThan(Single threshold, RectangleF area)
    {
        if (!(area.Width > threshold))
        {
            return false;
        }
        return area.Height > threshold;
    }
    #endregion

    #region Neighbours
    /// <summary>
    /// Searches upward from the slot's row and stops at the first row that yields near elements;
    /// rows that do not overlap the anchor row are skipped rather than ending the search.
    /// </summary>
    internal ElementList ArrangeRow(ElementSlot slot, Single offsetLimit, Single gapLimit)
    {
        return this.FindAdjacent(slot.Row, slot.Column, offsetLimit, gapLimit, false, true);
    }

    /// <summary>
    /// Upward search like ArrangeRow, but the first row not overlapping the anchor row ends the
    /// search.
    /// </summary>
    internal ElementList ArrangeRowFirst(ElementSlot slot, Single offsetLimit, Single gapLimit)
    {
        return this.FindAdjacent(slot.Row, slot.Column, offsetLimit, gapLimit, false, true, true);
    }

    /// <summary>
    /// Downward search that stops at the first row with matches or at the first row not overlapping
    /// the anchor row.
    /// </summary>
    internal ElementList ArrangeRowLast(ElementSlot slot, Single offsetLimit, Single gapLimit)
    {
        return this.FindAdjacent(slot.Row, slot.Column, offsetLimit, gapLimit, true, true, true);
    }

    /// <summary>
    /// Downward search stopping at the first row with matches; going down, a non-overlapping row
    /// ends the search anyway.
    /// </summary>
    internal ElementList ArrangeColumn(ElementSlot slot, Single offsetLimit, Single gapLimit)
    {
        return this.FindAdjacent(slot.Row, slot.Column, offsetLimit, gapLimit, true, true);
    }

    /// <summary>
    /// Collects near elements from every overlapping row below until a non-overlapping row, then
    /// adds near elements from the slot's own row other than the slot itself, skipping duplicates.
    /// </summary>
    internal ElementList ArrangeColumnAdjacent(ElementSlot slot, Single offsetLimit, Single gapLimit)
    {
        ElementList result = this.FindAdjacent(slot.Row, slot.Column, offsetLimit, gapLimit, true, false);
        ArrayList columns = this.FindNear(slot.Element, this.ElementAt(slot.Row), gapLimit, offsetLimit);
        foreach (Int32 column in columns)
        {
            if (column != slot.Column)
            {
                result.AddDistinct(new ElementSlot(slot.Row, column, rows));
            }
        }
        return result;
    }

    /// <summary>
    /// Collects near elements from all rows above, skipping non-overlapping rows, then adds other
    /// near elements from the slot's own row without duplicates.
    /// </summary>
    internal ElementList ArrangeSlot(ElementSlot slot, Single offsetLimit, Single gapLimit)
    {
        ElementList result = this.FindAdjacent(slot.Row, slot.Column, offsetLimit, gapLimit, false, false);
        ArrayList columns = this.FindNear(slot.Element, this.ElementAt(slot.Row), gapLimit, offsetLimit);
        foreach (Int32 column in columns)
        {
            if (column != slot.Column)
            {
                result.AddDistinct(new ElementSlot(slot.Row, column, rows));
            }
        }
        return result;
    }

    internal ElementList ArrangeInline(ElementSlot slot, Single offsetLimit, Single gapLimit)
    {
        return this.ScanRows(slot.Row, slot.Column, offsetLimit, gapLimit, true, false);
    }

    internal ElementList ArrangeBlock(ElementSlot slot, Single offsetLimit, Single gapLimit)
    {
        return this.ScanRows(slot.Row, slot.Column, offsetLimit, gapLimit, false, false);
    }

    /// <summary>
    /// Scans every element of every row except the anchor and spacers, keeping those
    /// GeometryHelper.IsAligned reports as aligned with the anchor. With towardStart, a row's scan
    /// ends at the first candidate whose right edge passes the anchor's right edge; otherwise
    /// candidates must start at or right of the anchor's left edge. With stopAtFirst, the first
    /// match is returned alone.
    /// </summary>
    private ElementList ScanRows(Int32 row, Int32 column, Single offsetLimit, Single gapLimit, Boolean towardStart, Boolean stopAtFirst)
    {
        ElementList result = new ElementList();
        Element anchor = this.ElementAt(row).ElementAt(column);
        for (Int32 rowIndex = 0; rowIndex < Count; rowIndex++)
        {
            Boolean more = rows.GetRow(rowIndex).Count != 0;
            Int32 index = 0;
            while (more)
            {
                if (rowIndex != row || index != column)
                {
                    Element candidate = this.ElementAt(rowIndex).ElementAt(index);
                    if (!(candidate is SpacerElement))
                    {
                        more = !towardStart || candidate.Bounds.Right <= anchor.Bounds.Right;
                        if (more)
                        {
                            Boolean aligned = GeometryHelper.IsAligned(anchor, candidate);
                            Boolean onSide = towardStart || candidate.Bounds.Left >= anchor.Bounds.Left;
                            if (aligned && onSide)
                            {
                                result.Add(new ElementSlot(rowIndex, index, rows));
                                if (stopAtFirst)
                                {
                                    return result;
                                }
                            }
                        }
                    }
                }
                // Once more is false, the row's scan ends here even if elements remain, which is
                // how towardStart cuts a row short.
                more = more && index + 1 < rows.GetRow(rowIndex).Count;
                index++;
            }
        }
        return result;
    }

    private ElementList FindAdjacent(Int32 row, Int32 column, Single offsetLimit, Single gapLimit, Boolean downward, Boolean stopAtFirst)
    {
        return this.FindAdjacent(row, column, offsetLimit, gapLimit, downward, stopAtFirst, false);
    }

    /// <summary>
    /// Steps one row at a time up or down from the anchor's row. Leaving the grid ends the search;
    /// rows that are empty or have empty bounds are skipped. A row that does not overlap the anchor
    /// row ends a downward search, and an upward one only with stopAtGap. Each row's near columns
    /// are appended, and stopAtFirst ends the search after the first row with any.
    /// </summary>
    private ElementList FindAdjacent(Int32 row, Int32 column, Single offsetLimit, Single gapLimit, Boolean downward, Boolean stopAtFirst, Boolean stopAtGap)
    {
        ElementList result = new ElementList();
        Element anchor = this.ElementAt(row).ElementAt(column);
        Int32 rowIndex = row;
        ElementRow anchorRow = this.ElementAt(row);
        Boolean searching;
        do
        {
            // Reset on each pass so that a continue below moves on to the next row unless a branch
            // has cleared it.
            searching = true;
            if (downward)
            {
                rowIndex++;
            }
            else
            {
                rowIndex--;
            }
            if (downward ? rowIndex >= Count : rowIndex < 0)
            {
                searching = false;
                continue;
            }
            ElementRow candidateRow = this.ElementAt(rowIndex);
            if (candidateRow.Count == 0 || candidateRow.Bounds.IsEmpty)
            {
                continue;
            }
            if (!GeometryHelper.RowsOverlap(anchorRow, candidateRow))
            {
                if (downward || stopAtGap)
                {
                    searching = false;
                }
                continue;
            }
            ArrayList columns = this.FindNear(anchor, candidateRow, gapLimit, offsetLimit);
            if (columns.Count == 0)
            {
                continue;
            }
            foreach (Int32 index in columns)
            {
                result.Add(new ElementSlot(rowIndex, index, rows));
            }
            if (stopAtFirst)
            {
                searching = false;
            }
        } while (searching);
        return result;
    }

    /// <summary>
    /// Returns the column indices, as boxed Int32 values, of non-spacer elements that are
    /// vertically closer than offsetLimit to the anchor and either overlap it or are horizontally
    /// closer than gapLimit.
    /// </summary>
    private ArrayList FindNear(Element anchor, ElementRow row, Single gapLimit, Single offsetLimit)
    {
        ArrayList result = new ArrayList();
        for (Int32 index = 0; index < row.Count; index++)
        {
            Element candidate = row.ElementAt(index);
            if (candidate is SpacerElement)
            {
                continue;
            }
            if (!(GeometryHelper.VerticalDistance(anchor, candidate) < offsetLimit))
            {
                continue;
            }
            if (GeometryHelper.Overlaps(anchor, candidate) || GeometryHelper.HorizontalDistance(anchor, candidate) < gapLimit)
            {
                result.Add(index);
            }
        }
        return result;
    }
    #endregion

    #region Statistics
    /// <summary>
    /// Returns Undefined for no slots, the shared style when all slots agree, and Mixed at the
    /// first style that differs from the first slot's.
    /// </summary>
    internal static FontStyle CommonFontStyle(IEnumerable slots)
    {
        FontStyle result = FontStyle.Undefined;
        Boolean first = true;
        foreach (ElementSlot slot in slots)
        {
            if (first)
            {
                result = slot.Element.Style;
                first = false;
            }
            if (result != slot.Element.Style)
            {
                result = FontStyle.Mixed;
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// Mean of the element centers; with no slots both sums are divided by zero and the result is
    /// NaN in each coordinate.
    /// </summary>
    internal static PointF AveragePosition(IEnumerable slots)
    {
        Single sumX = 0f;
        Single sumY = 0f;
        Single count = 0f;
        foreach (ElementSlot slot in slots)
        {
            Element element = slot.Element;
            sumX += element.Center.X;
            sumY += element.Center.Y;
            count++;
        }
        return new PointF(sumX / count, sumY / count);
    }

    /// <summary>
    /// Mean element width; with no slots, 0f divided by a zero count gives NaN.
    /// </summary>
    internal static Single AverageWidth(IEnumerable slots)
    {
        Single sum = 0f;
        Int32 count = 0;
        foreach (ElementSlot slot in slots)
        {
            Element element = slot.Element;
            sum += element.Width;
            count++;
        }
        return sum / count;
    }

    /// <summary>
    /// Area-weighted mean height: a Section adds only its area, other elements add Height times
    /// their area, and the sum is divided by the total area. Example: two elements of height 10 and
    /// area 20 in a total area of 40 give 400 / 40 = 10. A zero total area returns 0.
    /// </summary>
    internal static Single WeightedHeight(IEnumerable slots, Single totalWidth, Single totalHeight)
    {
        Single sum = 0f;
        foreach (ElementSlot slot in slots)
        {
            Element element = slot.Element;
            if (element is Section)
            {
                sum += element.Bounds.Width * element.Bounds.Height;
            }
            else
            {
                sum += element.Height * element.Bounds.Width * element.Bounds.Height;
            }
        }
        if (totalWidth * totalHeight == 0f)
        {
            return 0f;
        }
        return sum / (totalWidth * totalHeight);
    }
    #endregion

    #region Init Attribute
    /// <summary>
    /// The dirty flag is cleared before recomputing because the steps read this group's own
    /// properties: UpdateHeight reads Bounds, which would call Update again while dirty was still
    /// true. The cursor is saved and restored because the averaging steps enumerate this group. A
    /// group with no elements gets zero and Undefined values instead.
    /// </summary>
    private void Update()
    {
        dirty = false;
        if (!AllNonEmpty())
        {
            rows.SavePosition();
            NormalizeRows();
            UpdateCenter();
            UpdateWidth();
            UpdateOrigin();
            UpdateHeight();
            UpdateStyle();
            rows.RestorePosition();
            return;
        }
        center = default(PointF);
        width = 0f;
        origin = default(PointF);
        height = 0f;
        style = FontStyle.Undefined;
    }

    private void UpdateCenter()
    {
        center = AveragePosition(this);
    }

    private void UpdateWidth()
    {
        width = AverageWidth(this);
    }

    /// <summary>
    /// Uses the first element of the first non-empty row. Update calls this only when AllNonEmpty
    /// is false, so at least one non-empty row exists there; called on a group with no elements it
    /// throws.
    /// </summary>
    private void UpdateOrigin()
    {
        Int32 row = 0;
        while (row < rows.RowCount && rows.GetRow(row).Count == 0)
        {
            row++;
        }
        if (row == rows.RowCount)
        {
            throw new InvalidOperationException(PdfNamedAction.GetString("", 19));
        }
        origin = ((Element)rows.GetRow(row)[0]).Origin;
    }

    private void UpdateHeight()
    {
        height = WeightedHeight(this, Bounds.Width, Bounds.Height);
    }

    private void UpdateStyle()
    {
        style = CommonFontStyle(this);
    }
    #endregion

    #region Attributes
    /// <summary>
    /// Number of rows, not of elements; NestedCount gives the element total.
    /// </summary>
    internal Int32 Count
    {
        get
        {
            return rows.RowCount;
        }
    }

    internal ElementRow ElementAt(Int32 index)
    {
        return new ElementRow(rows.GetRow(index));
    }

    internal void SetRow(Int32 index, ElementRow row)
    {
        rows.SetRow(index, row.ToArrayList());
    }

    /// <summary>
    /// Assigned values are ignored; the getter refreshes the cache when dirty and then reports the
    /// bounds held by rows.
    /// </summary>
    internal override RectangleF Bounds
    {
        get
        {
            if (dirty)
            {
                Update();
            }
            return rows.Bounds;
        }
        set
        {
        }
    }

    /// <summary>
    /// Concatenates each row's element texts and appends a separator string from PdfNamedAction
    /// after every row, the last one included.
    /// </summary>
    internal override String Text
    {
        get
        {
            StringBuilder builder = new StringBuilder();
            for (Int32 index = 0; index < rows.RowCount; index++)
            {
                ArrayList row = rows.GetRow(index);
                foreach (Element element in row)
                {
                    builder.Append(element.Text);
                }
                builder.Append(PdfNamedAction.GetString("", 17));
            }
            return builder.ToString();
        }
    }

    /// <summary>
    /// Takes the first element of row 0, so row 0 must exist and hold at least one element.
    /// </summary>
    internal override RectangleF FirstBounds
    {
        get
        {
            ArrayList row = rows.GetRow(0);
            return (row[0] as Element).FirstBounds;
        }
    }

    internal override PointF Center
    {
        get
        {
            if (dirty)
            {
                Update();
            }
            return center;
        }
    }

    internal override Single Width
    {
        get
        {
            if (dirty)
            {
                Update();
            }
            return width;
        }
    }

    /// <summary>
    /// The setter overwrites the cached origin, but the next read while the group is dirty replaces
    /// it with the recomputed value.
    /// </summary>
    internal override PointF Origin
    {
        get
        {
            if (dirty)
            {
                Update();
            }
            return origin;
        }
        set
        {
            origin = value;
        }
    }

    internal override Single Height
    {
        get
        {
            if (dirty)
            {
                Update();
            }
            return height;
        }
    }

    internal override FontStyle Style
    {
        get
        {
            if (dirty)
            {
                Update();
            }
            return style;
        }
    }

    internal Double TotalSpacing
    {
        get
        {
            return rows.TotalSpacing;
        }
    }

    /// <summary>
    /// Sum of element counts over all rows; Arrange removes a nested group when this reaches 0.
    /// </summary>
    internal Int32 NestedCount
    {
        get
        {
            Int32 result = 0;
            for (Int32 index = 0; index < rows.RowCount; index++)
            {
                result += rows.GetRow(index).Count;
            }
            return result;
        }
    }

    internal override Boolean IsPrimitive
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// Starts at negative infinity so the first row's value replaces it; a group with no rows
    /// returns 0.
    /// </summary>
    internal override Single MaxLineWidth
    {
        get
        {
            Single result = float.NegativeInfinity;
            for (Int32 index = 0; index < Count; index++)
            {
                if (result < Math.Abs(this.ElementAt(index).MaxLineWidth))
                {
                    result = this.ElementAt(index).MaxLineWidth;
                }
            }
            if (result == float.NegativeInfinity)
            {
                return 0f;
            }
            return result;
        }
    }

    /// <summary>
    /// Empty when the group has no elements; otherwise the first element's font name if all
    /// elements share it, or a fixed string from PdfNamedAction at the first name that differs.
    /// </summary>
    internal override String FontName
    {
        get
        {
            String result = "";
            if (AllNonEmpty())
            {
                return result;
            }
            Int32 first = 0;
            while (this.ElementAt(first).Count == 0)
            {
                first++;
            }
            result = this.ElementAt(first).ElementAt(0).FontName;
            foreach (ElementSlot slot in this)
            {
                String name = slot.Element.FontName;
                if (result != name)
                {
                    result = PdfNamedAction.GetString("", 4);
                    break;
                }
            }
            return result;
        }
    }

    /// <summary>
    /// Averages the row MeanWidth values over all rows, empty rows included in the divisor; a group
    /// with no elements returns 0.
    /// </summary>
    internal override Single MeanWidth
    {
        get
        {
            Single sum = 0f;
            for (Int32 index = 0; index < Count; index++)
            {
                sum += this.ElementAt(index).MeanWidth;
            }
            if (AllNonEmpty())
            {
                return 0f;
            }
            return sum / Count;
        }
    }

    internal override Boolean IsContainer
    {
        get
        {
            return true;
        }
    }
    #endregion
}
