/*
 * Holds flow items in rows and acts as one composite item whose location, word spacing, origin,
 * density and font style are derived from its children, cached, and recomputed lazily after any
 * change marks the group dirty. The group is its own enumerator and cursor: enumeration walks the
 * storage row by row and yields ElementSlot objects that point at a row and column in the storage.
 * Spatial queries build on that walk: region searches filter slots by intersection with a
 * rectangle, while neighbour searches step across rows through CollectRows or ScanRows and use
 * FindColumns to pick matching items in a candidate row.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal class ElementGroup : IFlowItem, IElementCursor, IEnumerator, IEnumerable
{
    private const string RowSeparator = "";
    private const string MixedLabel = "";
    private const string EmptyGroupMessage = "";

    internal static int NoIndex;
    internal static float NoLimit;

    /// <summary>
    /// True when the cached location, word spacing, origin, density and font style may be stale;
    /// every getter of those values checks it and calls Recompute first.
    /// </summary>
    private bool isDirty;
    private FontStyle fontStyle;
    private PointF location;
    private float wordSpacing;
    private PointF origin;
    private float density;
    /// <summary>
    /// Reused by LayoutByDimension, so each call hands back the same ElementLine instance and
    /// refills it in place.
    /// </summary>
    private ElementLine sortedLine;
    private ElementStorage storage;

    static ElementGroup()
    {
        NoIndex = -1;
        NoLimit = float.PositiveInfinity;
    }

    internal ElementGroup()
    {
        isDirty = true;
        storage = new ElementStorage();
    }

    internal ElementGroup(ArrayList elements)
    {
        isDirty = true;
        storage = new ElementStorage();
        foreach (IFlowItem element in elements)
            AddElement(element);
    }

    /// <summary>
    /// Each added element is re-parented to this group and the group is marked dirty, so derived
    /// values are rebuilt on next access; the return value is always true here.
    /// </summary>
    internal virtual bool AddElement(IFlowItem element)
    {
        storage.Add(element);
        element.SetParent(this);
        ResetState();
        return true;
    }

    /// <summary>
    /// Walks the other group's slots and adds each element through AddElement, so every element
    /// gets this group as parent and the dirty flag is reset once per element.
    /// </summary>
    internal void AddGroup(ElementGroup group)
    {
        foreach (ElementSlot slot in group)
        {
            AddElement(slot.GetElement());
        }
    }

    /// <summary>
    /// Flattens the rows in row-major order, so elements of row 0 come first, then row 1, and so
    /// on; nested groups are copied as single items.
    /// </summary>
    internal ArrayList CopyRows()
    {
        ArrayList list = new ArrayList();

        for (int row = 0; row < storage.RowCount(); row++)
            for (int column = 0; column < storage.GetRow(row).Count; column++)
                list.Add(storage.GetRow(row)[column]);

        return list;
    }

    /// <summary>
    /// Clearing the font style and setting the dirty flag forces the next getter to recompute all
    /// cached values before the base reset runs.
    /// </summary>
    internal override void ResetState()
    {
        fontStyle = FontStyle.Undefined;
        isDirty = true;
        base.ResetState();
    }

    /// <summary>
    /// Adds a highlight marker two units wide starting at the group's Origin, then draws each child
    /// in enumeration order; reading Origin may trigger a Recompute.
    /// </summary>
    internal override void Draw(RenderContext2 context)
    {
        PointF start = Origin;
        PointF end = new PointF(start.X + 2f, Origin.Y);
        BrushPaint marker = BrushPaint.Create(Origin, end);
        marker.SetStyle(new PaintStyle(ArgbColor.Highlight));
        context.AddItem(marker);

        foreach (ElementSlot slot in this)
        {
            slot.GetElement().Draw(context);
        }
    }

    /// <summary>
    /// Slots are added for every column of every row and then sorted by the given dimension and
    /// direction; the returned line is the cached sortedLine, so a later call refills the same
    /// object.
    /// </summary>
    internal ElementLine LayoutByDimension(PageElementSortDimensionEnum sortDimension, bool reverse)
    {
        if (sortedLine != null)
        {
            sortedLine.Clear();
            sortedLine.Sort(sortDimension, reverse);
        }
        else
        {
            sortedLine = new ElementLine(sortDimension, reverse);
        }

        for (int row = 0; row < GetElementCount(); row++)
            for (int column = 0; column < storage.GetRow(row).Count; column++)
                sortedLine.Add(new ElementSlot(row, column, storage));

        sortedLine.Sort(sortDimension, reverse);
        return sortedLine;
    }

    /// <summary>
    /// Unlike AddElement, the whole list goes to storage in one call and the dirty reset happens
    /// once after all parents are set.
    /// </summary>
    internal virtual void AddRange(ArrayList elements)
    {
        storage.AddRange(elements);

        foreach (IFlowItem element in elements)
            element.SetParent(this);

        ResetState();
    }

    /// <summary>
    /// Returns true as soon as any direct child is an ImageElement; nested groups are not searched.
    /// </summary>
    internal bool ContainsBreak()
    {
        bool found = false;
        foreach (ElementSlot slot in this)
        {
            if (slot.GetElement() is ImageElement)
            {
                found = true;
                break;
            }
        }
        return found;
    }

    /// <summary>
    /// The element is removed from storage and the group marked dirty; its parent link is not
    /// changed here.
    /// </summary>
    internal void RemoveElement(IFlowItem element)
    {
        storage.Remove(element);
        ResetState();
    }

    /// <summary>
    /// The explicit cursor reset and the public Reset both rewind the same storage, so a cursor and
    /// an enumeration obtained from this group share one position.
    /// </summary>
    void IElementCursor.ResetCursor()
    {
        storage.Reset();
    }

    public override void Reset()
    {
        storage.Reset();
    }

    bool IElementCursor.MoveToNextRow()
    {
        return storage.MoveNextRow();
    }

    bool IElementCursor.MoveToNextItem()
    {
        return storage.MoveNextItem();
    }

    /// <summary>
    /// Advances to the next item; when the current row has no more items it moves to the next row
    /// and retries, so empty rows are skipped until an item is found or rows run out.
    /// </summary>
    public override bool MoveNext()
    {
        bool moved = storage.MoveNextItem();
        while (!moved && storage.MoveNextRow())
            moved = storage.MoveNextItem();
        return moved;
    }

    /// <summary>
    /// Returns this object rewound, so it shares position with any enumeration of the group; only
    /// one walk should be active at a time.
    /// </summary>
    internal IElementCursor GetCursor()
    {
        IElementCursor cursor = this;
        cursor.ResetCursor();
        return cursor;
    }

    /// <summary>
    /// The group enumerates itself: the enumerator is this instance after a rewind, so a nested
    /// foreach over the same group restarts the shared position.
    /// </summary>
    public override IEnumerator GetEnumerator()
    {
        IEnumerator enumerator = this;
        enumerator.Reset();
        return enumerator;
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    internal bool IsExhausted()
    {
        return storage.IsExhausted();
    }

    /// <summary>
    /// Keeps only slots whose bounds both intersect the region and lie fully inside it.
    /// </summary>
    internal ElementLine SelectInside(RectangleF region)
    {
        return LayoutWithinBounds(region, true);
    }

    /// <summary>
    /// Uses the non-overlap test with size 2, so an element is taken only when its intersection
    /// with the region is wider and taller than 2 units. Each such element is moved into a new
    /// ElementBlock, its slot removed from this storage, and then nested groups left empty are
    /// pruned.
    /// </summary>
    internal ElementBlock IntersectingGroup(RectangleF region)
    {
        ElementLine found = FindOverlapping(region, 2f, false) ?? new ElementLine();
        ElementBlock group = new ElementBlock();
        foreach (ElementSlot slot in found)
        {
            group.AddElement(slot.GetElement());
            slot.Remove();
        }
        RemoveEmptyGroups();

        return group;
    }

    /// <summary>
    /// Returns null, not an empty line, for an empty region; the walk runs between SaveCursor and
    /// RestoreCursor on storage because foreach rewinds the shared cursor.
    /// </summary>
    internal ElementLine LayoutWithinBounds(RectangleF region, bool mustBeInside)
    {
        if (region.IsEmpty)
            return null;

        ElementLine result = new ElementLine();
        storage.SaveCursor();
        foreach (ElementSlot slot in this)
        {
            RectangleF intersection = RectangleF.Intersect(slot.GetElement().Bounds, region);
            if (intersection.IsEmpty)
                continue;
            if (mustBeInside && !GeometryHelper.IsInside(slot.GetElement().Bounds, region))
                continue;
            result.Add(slot);
        }
        storage.RestoreCursor();
        return result;
    }

    /// <summary>
    /// Uses the fraction-based overlap test of IsOverlapping rather than the absolute size test.
    /// </summary>
    internal ElementLine FindOverlapping(RectangleF region, float overlappedFraction)
    {
        return FindOverlapping(region, overlappedFraction, true);
    }

    /// <summary>
    /// Recurses into any nested group among the matches and returns only its leaf slots, so the
    /// resulting slots may point into storages of different groups.
    /// </summary>
    internal ElementLine FindOverlappingDeep(RectangleF region, float overlappedFraction)
    {
        ElementLine result = new ElementLine();
        ElementLine found = FindOverlapping(region, overlappedFraction) ?? new ElementLine();
        foreach (ElementSlot slot in found)
        {
            if (slot.GetElement() is ElementGroup)
                result.AddRange(((ElementGroup)slot.GetElement()).FindOverlappingDeep(region, overlappedFraction));
            else
                result.Add(slot);
        }

        return result;
    }

    /// <summary>
    /// With checkOverlap true a slot passes through IsOverlapping; with false it passes when its
    /// intersection exceeds overlappedFraction in both width and height, so the parameter acts as
    /// an absolute size there. Empty regions return null.
    /// </summary>
    internal ElementLine FindOverlapping(RectangleF region, float overlappedFraction, bool checkOverlap)
    {
        if (region.IsEmpty)
            return null;

        ElementLine result = new ElementLine();
        storage.SaveCursor();
        foreach (ElementSlot slot in this)
        {
            RectangleF intersection = RectangleF.Intersect(slot.GetElement().Bounds, region);
            if (intersection.IsEmpty)
                continue;
            if (checkOverlap)
            {
                if (IsOverlapping(slot, overlappedFraction, intersection, region))
                    result.Add(slot);
            }
            else if (IsLargerThan(overlappedFraction, intersection))
            {
                result.Add(slot);
            }
        }
        storage.RestoreCursor();
        return result;
    }

    /// <summary>
    /// Three tests, any of which accepts: the intersection covers more than the fraction of the
    /// region; or OverlapFraction(bounds, region) is exactly 1 and the coverage of bounds by region
    /// exceeds the fraction; or the same pair of checks with arguments swapped. Example:
    /// intersection area 30, region area 100, fraction 0.25 gives 0.3 &gt; 0.25, so the first test
    /// accepts.
    /// </summary>
    private static bool IsOverlapping(ElementSlot slot, float overlappedFraction, RectangleF intersection, RectangleF region)
    {
        if (GeometryHelper.Area(intersection) / GeometryHelper.Area(region) > overlappedFraction)
            return true;

        RectangleF bounds = slot.GetElement().Bounds;
        if (GeometryHelper.OverlapFraction(bounds, region) == 1f && GeometryHelper.CoverageFraction(bounds, region) > overlappedFraction)
            return true;

        if (GeometryHelper.OverlapFraction(region, bounds) != 1f)
            return false;

        return GeometryHelper.CoverageFraction(region, bounds) > overlappedFraction;
    }

    /// <summary>
    /// Both dimensions must exceed size; a rectangle 3 wide and 1 high fails for size 2.
    /// </summary>
    private static bool IsLargerThan(float size, RectangleF rectangle)
    {
        if (rectangle.Width > size)
            return rectangle.Height > size;
        return false;
    }

    /// <summary>
    /// Searches rows upward and stops after the first aligned row that yields matching columns; a
    /// misaligned row is skipped, not a stop, when going up.
    /// </summary>
    internal ElementLine FindAbove(ElementSlot slot, float vGapFraction, float hGapFraction)
    {
        bool downward = false;
        bool stopAtFirstRow = true;
        return CollectRows(slot.GetRow(), slot.GetColumn(), vGapFraction, hGapFraction, downward, stopAtFirstRow);
    }

    /// <summary>
    /// Same as FindAbove but passes stopAtMisaligned, so the upward search ends at the first row
    /// not aligned with the anchor's row.
    /// </summary>
    internal ElementLine FindAboveStrict(ElementSlot slot, float vGapFraction, float hGapFraction)
    {
        bool downward = false;
        bool stopAtFirstRow = true;
        return CollectRows(slot.GetRow(), slot.GetColumn(), vGapFraction, hGapFraction, downward, stopAtFirstRow, true);
    }

    /// <summary>
    /// Downward searches already stop at a misaligned row, so this returns the same result as
    /// FindBelow.
    /// </summary>
    internal ElementLine FindBelowStrict(ElementSlot slot, float vGapFraction, float hGapFraction)
    {
        bool downward = true;
        bool stopAtFirstRow = true;
        return CollectRows(slot.GetRow(), slot.GetColumn(), vGapFraction, hGapFraction, downward, stopAtFirstRow, true);
    }

    internal ElementLine FindBelow(ElementSlot slot, float vGapFraction, float hGapFraction)
    {
        bool downward = true;
        bool stopAtFirstRow = true;
        return CollectRows(slot.GetRow(), slot.GetColumn(), vGapFraction, hGapFraction, downward, stopAtFirstRow);
    }

    /// <summary>
    /// Collects matches from every aligned row below until a misaligned row, then adds other
    /// columns of the anchor's own row that FindColumns accepts, leaving out the anchor itself.
    /// </summary>
    internal ElementLine FindAllBelow(ElementSlot slot, float vGapFraction, float hGapFraction)
    {
        bool downward = true;
        bool stopAtFirstRow = false;
        ElementLine result = CollectRows(slot.GetRow(), slot.GetColumn(), vGapFraction, hGapFraction, downward, stopAtFirstRow);
        ArrayList columns = FindColumns(slot.GetElement(), this[slot.GetRow()], hGapFraction, vGapFraction);
        foreach (int column in columns)
        {
            if (column != slot.GetColumn())
                result.Insert(new ElementSlot(slot.GetRow(), column, storage));
        }
        return result;
    }

    /// <summary>
    /// Same as FindAllBelow but upward, where misaligned rows are skipped and the search continues
    /// to row 0.
    /// </summary>
    internal ElementLine FindAllAbove(ElementSlot slot, float vGapFraction, float hGapFraction)
    {
        bool downward = false;
        bool stopAtFirstRow = false;
        ElementLine result = CollectRows(slot.GetRow(), slot.GetColumn(), vGapFraction, hGapFraction, downward, stopAtFirstRow);
        ArrayList columns = FindColumns(slot.GetElement(), this[slot.GetRow()], hGapFraction, vGapFraction);
        foreach (int column in columns)
        {
            if (column != slot.GetColumn())
                result.Insert(new ElementSlot(slot.GetRow(), column, storage));
        }
        return result;
    }

    /// <summary>
    /// Scans every row through ScanRows for items adjacent to the anchor, restricted to items whose
    /// right edge does not pass the anchor's right edge.
    /// </summary>
    internal ElementLine FindLeft(ElementSlot slot, float vGapFraction, float hGapFraction)
    {
        bool leftSide = true;
        bool stopAtFirst = false;
        ElementLine result = ScanRows(slot.GetRow(), slot.GetColumn(), vGapFraction, hGapFraction, leftSide, stopAtFirst);
        return result;
    }

    /// <summary>
    /// Scans every row for adjacent items whose left edge is at or right of the anchor's left edge.
    /// </summary>
    internal ElementLine FindRight(ElementSlot slot, float vGapFraction, float hGapFraction)
    {
        bool leftSide = false;
        bool stopAtFirst = false;
        ElementLine result = ScanRows(slot.GetRow(), slot.GetColumn(), vGapFraction, hGapFraction, leftSide, stopAtFirst);
        return result;
    }

    /// <summary>
    /// Works bottom-up: each nested group is pruned first, then removed from this group if it holds
    /// no elements. Only the base reset is called, so the cached values and dirty flag of this
    /// group are left as they were; the result of storage.Compact is returned.
    /// </summary>
    internal virtual bool RemoveEmptyGroups()
    {
        foreach (ElementSlot slot in this)
        {
            if (slot.GetElement() is ElementGroup)
            {
                ElementGroup group = (ElementGroup)slot.GetElement();
                group.RemoveEmptyGroups();
                if (group.CountAllElements() == 0)
                    slot.Remove();
            }
        }

        base.ResetState();
        return storage.Compact();
    }

    internal ElementSlot GetSlot(int row, int column)
    {
        return new ElementSlot(row, column, storage);
    }

    internal void Invalidate()
    {
        storage.Invalidate();
    }

    /// <summary>
    /// Despite its name, returns true only when no row holds any element, including when there are
    /// no rows; Recompute and the getters use it as the empty-group check.
    /// </summary>
    internal bool HasNestedGroups()
    {
        bool allEmpty = true;
        for (int row = 0; row < storage.RowCount(); row++)
        {
            if (this[row].GetCount() != 0)
            {
                allEmpty = false;
                break;
            }
        }
        return allEmpty;
    }

    internal void AddUnchecked(IFlowItem element)
    {
        storage.Update(element);
    }

    /// <summary>
    /// Refreshes this storage and then pushes this group into the parent's storage through Update;
    /// the parent must be an ElementGroup or the cast throws.
    /// </summary>
    private void RefreshInParent()
    {
        storage.Refresh();
        if (GetParent() != null)
            ((ElementGroup)GetParent()).AddUnchecked(this);
    }

    /// <summary>
    /// Returns Undefined for an empty sequence, the shared style when all elements agree, and Mixed
    /// at the first element whose style differs.
    /// </summary>
    internal static FontStyle ComputeFontStyle(IEnumerable slots)
    {
        FontStyle result = FontStyle.Undefined;
        bool first = true;
        foreach (ElementSlot slot in slots)
        {
            if (first)
            {
                result = slot.GetElement().GetFontStyle();
                first = false;
                continue;
            }
            if (result != slot.GetElement().GetFontStyle())
            {
                result = FontStyle.Mixed;
                break;
            }
        }

        return result;
    }

    /// <summary>
    /// Plain average of element locations; an empty sequence gives 0/0, which in float arithmetic
    /// is NaN for both coordinates.
    /// </summary>
    internal static PointF ComputeAverageLocation(IEnumerable slots)
    {
        float sumX = 0f, sumY = 0f, count = 0f;

        foreach (ElementSlot slot in slots)
        {
            IFlowItem element = slot.GetElement();
            sumX += element.GetLocation().X;
            sumY += element.GetLocation().Y;
            count++;
        }

        return new PointF(sumX / count, sumY / count);
    }

    /// <summary>
    /// The sum is a float, so dividing by a zero count yields NaN rather than throwing.
    /// </summary>
    internal static float ComputeAverageWordSpacing(IEnumerable slots)
    {
        float sum = 0f;
        int count = 0;
        foreach (ElementSlot slot in slots)
        {
            IFlowItem element = slot.GetElement();
            sum += element.GetWordSpacing();
            count++;
        }
        return sum / count;
    }

    /// <summary>
    /// A ContainerElement counts its full area, others count density times area; the total is
    /// divided by width times height. Example: two 10 by 10 elements of density 0.5 in a 20 by 10
    /// group give (50 + 50) / 200 = 0.5. A zero area returns 0 instead of dividing.
    /// </summary>
    internal static float ComputeDensity(IEnumerable slots, float width, float height)
    {
        float sum = 0f;
        foreach (ElementSlot slot in slots)
        {
            IFlowItem element = slot.GetElement();
            if (element is ContainerElement)
                sum += element.Bounds.Width * element.Bounds.Height;
            else
                sum += element.GetDensity() * element.Bounds.Width * element.Bounds.Height;
        }

        if (width * height == 0f)
            return 0f;
        return sum / (width * height);
    }

    /// <summary>
    /// Walks all rows and columns, skipping the anchor position and placeholders. When leftSide is
    /// set, the scan of a row stops at the first non-placeholder item whose right edge passes the
    /// anchor's right edge; otherwise every item in the row is checked. Accepted items must be
    /// adjacent to the anchor, and on the right side must also start at or after the anchor's left
    /// edge.
    /// </summary>
    private ElementLine ScanRows(int row, int column, float vGapFraction, float hGapFraction, bool leftSide, bool stopAtFirst)
    {
        ElementLine result = new ElementLine();
        IFlowItem anchor = this[row][column];

        for (int current = 0; current < GetElementCount(); current++)
        {
            bool more = storage.GetRow(current).Count != 0;
            int index = 0;
            while (more)
            {
                if (current == row && index == column)
                {
                    more = index + 1 < storage.GetRow(current).Count;
                    index++;
                    continue;
                }

                IFlowItem item = this[current][index];
                if (!(item is PlaceholderElement))
                {
                    more = leftSide ? item.Bounds.Right <= anchor.Bounds.Right : true;
                    if (more)
                    {
                        bool adjacent = GeometryHelper.IsAdjacent(anchor, item);
                        if (adjacent && (leftSide || item.Bounds.Left >= anchor.Bounds.Left))
                        {
                            result.Add(new ElementSlot(current, index, storage));
                            if (stopAtFirst)
                                return result;
                        }
                    }
                }

                more = more && index + 1 < storage.GetRow(current).Count;
                index++;
            }
        }

        return result;
    }

    private ElementLine CollectRows(int row, int column, float vGapFraction, float hGapFraction, bool downward, bool stopAtFirstRow)
    {
        return CollectRows(row, column, vGapFraction, hGapFraction, downward, stopAtFirstRow, false);
    }

    /// <summary>
    /// Steps one row at a time from the anchor's row. Empty rows and rows with empty bounds are
    /// skipped, and the search ends at the first or last row. An aligned row contributes the
    /// columns FindColumns accepts, and ends the search when stopAtFirstRow is set and at least one
    /// column matched. A misaligned row ends it going down always, and going up only with
    /// stopAtMisaligned.
    /// </summary>
    private ElementLine CollectRows(int row, int column, float vGapFraction, float hGapFraction, bool downward, bool stopAtFirstRow, bool stopAtMisaligned)
    {
        ElementLine result = new ElementLine();
        IFlowItem anchor = this[row][column];
        int current = row;
        ElementList anchorRow = this[row];
        bool searching;

        do
        {
            searching = true;
            if (downward)
                current++;
            else
                current--;

            // Setting searching to false and using continue jumps to the while test, which ends
            // the loop without reading past the row range.
            if (downward ? current >= GetElementCount() : current < 0)
            {
                searching = false;
                continue;
            }

            ElementList candidateRow = this[current];
            if (candidateRow.GetCount() == 0 || candidateRow.Bounds.IsEmpty)
                continue;

            if (GeometryHelper.RowsAligned(anchorRow, candidateRow))
            {
                ArrayList columns = FindColumns(anchor, candidateRow, hGapFraction, vGapFraction);
                if (columns.Count == 0)
                    continue;
                foreach (int index in columns)
                    result.Add(new ElementSlot(current, index, storage));
                if (stopAtFirstRow)
                    searching = false;
            }
            else if (downward || stopAtMisaligned)
            {
                searching = false;
            }
        } while (searching);

        return result;
    }

    /// <summary>
    /// An item qualifies when its vertical gap to the anchor is below vGapFraction and it either
    /// overlaps the anchor or its horizontal gap is below hGapFraction; placeholders never qualify.
    /// Returned values are column indices within the given row.
    /// </summary>
    private ArrayList FindColumns(IFlowItem anchor, ElementList row, float hGapFraction, float vGapFraction)
    {
        ArrayList columns = new ArrayList();
        for (int index = 0; index < row.GetCount(); index++)
        {
            IFlowItem item = row[index];
            if (item is PlaceholderElement)
                continue;
            if (!(GeometryHelper.VerticalGap(anchor, item) < vGapFraction))
                continue;
            if (GeometryHelper.Overlaps(anchor, item) || GeometryHelper.HorizontalGap(anchor, item) < hGapFraction)
                columns.Add(index);
        }
        return columns;
    }

    /// <summary>
    /// The dirty flag is cleared first so that getters called during the update, such as Bounds in
    /// UpdateDensity, do not re-enter Recompute. When no row has elements, all cached values fall
    /// back to defaults instead of averaging an empty set, which would also make UpdateOrigin
    /// throw. Storage is refreshed before the averages are taken, and the cursor is saved and
    /// restored because each update enumerates the group.
    /// </summary>
    private void Recompute()
    {
        isDirty = false;
        if (!HasNestedGroups())
        {
            storage.SaveCursor();
            RefreshInParent();
            UpdateLocation();
            UpdateWordSpacing();
            UpdateOrigin();
            UpdateDensity();
            UpdateFontStyle();
            storage.RestoreCursor();
            return;
        }

        location = default(PointF);
        wordSpacing = 0f;
        origin = default(PointF);
        density = 0f;
        fontStyle = FontStyle.Undefined;
    }

    private void UpdateLocation()
    {
        location = ComputeAverageLocation(this);
    }

    private void UpdateWordSpacing()
    {
        wordSpacing = ComputeAverageWordSpacing(this);
    }

    /// <summary>
    /// Takes the origin of the first item in the first non-empty row; throws when every row is
    /// empty, which Recompute avoids by checking first.
    /// </summary>
    private void UpdateOrigin()
    {
        int row = 0;
        while (row < storage.RowCount() && storage.GetRow(row).Count == 0)
            row++;
        if (row == storage.RowCount())
            throw new InvalidOperationException(EmptyGroupMessage);

        origin = ((IFlowItem)storage.GetRow(row)[0]).Origin;
    }

    private void UpdateDensity()
    {
        density = ComputeDensity(this, Bounds.Width, Bounds.Height);
    }

    private void UpdateFontStyle()
    {
        fontStyle = ComputeFontStyle(this);
    }

    internal int GetElementCount()
    {
        return storage.RowCount();
    }

    /// <summary>
    /// The getter wraps the stored row in a new ElementList each time, and the setter stores a
    /// converted copy of the given list.
    /// </summary>
    internal ElementList this[int row]
    {
        get { return new ElementList(storage.GetRow(row)); }
        set { storage.SetRow(row, value.ToArrayList()); }
    }

    /// <summary>
    /// Recomputes cached values if dirty, then reports the bounds kept by storage; assigning Bounds
    /// has no effect.
    /// </summary>
    internal override RectangleF Bounds
    {
        get
        {
            if (isDirty)
                Recompute();
            return storage.GetBounds();
        }
        set
        {
        }
    }

    /// <summary>
    /// Appends every element's text row by row, adding RowSeparator after each row including the
    /// last.
    /// </summary>
    internal override string GetText()
    {
        StringBuilder text = new StringBuilder();
        for (int row = 0; row < storage.RowCount(); row++)
        {
            foreach (IFlowItem element in storage.GetRow(row))
            {
                text.Append(element.GetText());
            }
            text.Append(RowSeparator);
        }
        return text.ToString();
    }

    /// <summary>
    /// Delegates to the first item of row 0; an empty row 0 makes the ArrayList indexer throw
    /// ArgumentOutOfRangeException.
    /// </summary>
    internal override RectangleF GetFirstBounds()
    {
        ArrayList firstRow = storage.GetRow(0);
        return (firstRow[0] as IFlowItem).GetFirstBounds();
    }

    internal override PointF GetLocation()
    {
        if (isDirty)
            Recompute();
        return location;
    }

    internal override float GetWordSpacing()
    {
        if (isDirty)
            Recompute();
        return wordSpacing;
    }

    /// <summary>
    /// A value set here is kept only until the next getter call on a dirty group, when Recompute
    /// overwrites it.
    /// </summary>
    internal override PointF Origin
    {
        get
        {
            if (isDirty)
                Recompute();
            return origin;
        }
        set
        {
            origin = value;
        }
    }

    internal override float GetDensity()
    {
        if (isDirty)
            Recompute();
        return density;
    }

    internal override FontStyle GetFontStyle()
    {
        if (isDirty)
            Recompute();
        return fontStyle;
    }

    internal double GetHeightFactor()
    {
        return storage.GetHeightFactor();
    }

    ElementSlot IElementCursor.CurrentSlot
    {
        get { return storage.CurrentSlot(); }
    }

    public override object Current
    {
        get { return storage.CurrentSlot(); }
    }

    /// <summary>
    /// Counts direct items across all rows, so a nested group counts as one element.
    /// </summary>
    internal int CountAllElements()
    {
        int count = 0;
        for (int row = 0; row < storage.RowCount(); row++)
            count += storage.GetRow(row).Count;
        return count;
    }

    internal override bool IsVisible()
    {
        return true;
    }

    /// <summary>
    /// Starts from negative infinity so that any row's ascent replaces it; with no rows the result
    /// is 0.
    /// </summary>
    internal override float GetMaxAscent()
    {
        float max = float.NegativeInfinity;
        for (int row = 0; row < GetElementCount(); row++)
        {
            if (max < Math.Abs(this[row].GetMaxAscent()))
                max = this[row].GetMaxAscent();
        }

        if (max == float.NegativeInfinity)
            return 0f;
        return max;
    }

    /// <summary>
    /// Returns at once when no row holds elements. Otherwise the label of the first item in the
    /// first non-empty row is compared with every element's label, and MixedLabel is returned at
    /// the first difference.
    /// </summary>
    internal override string GetLabel()
    {
        string label = "";
        if (HasNestedGroups())
            return label;

        int first = 0;
        while (this[first].GetCount() == 0)
            first++;
        label = this[first][0].GetLabel();
        foreach (ElementSlot slot in this)
        {
            string current = slot.GetElement().GetLabel();
            if (label != current)
            {
                label = MixedLabel;
                break;
            }
        }
        return label;
    }

    /// <summary>
    /// Averages the per-row average scales over the row count; when no row holds elements, 0 is
    /// returned, which also covers a group with no rows.
    /// </summary>
    internal override float GetAverageScale()
    {
        float sum = 0f;
        for (int row = 0; row < GetElementCount(); row++)
            sum += this[row].GetAverageScale();

        if (HasNestedGroups())
            return 0f;
        return sum / GetElementCount();
    }

    internal override bool HasElements()
    {
        return true;
    }
}
