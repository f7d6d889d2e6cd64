/*
 * Groups page elements into rows held by an ElementStorage and serves as both a layout element and
 * its own row-by-row enumerator. Adding, removing or invalidating marks the zone dirty; the next
 * read of Center, Size, Location, Density, Style or Bounds runs Recalculate, which rebuilds those
 * cached values from the children and pushes the refresh up to the parent zone. Enumeration,
 * spatial searches and Compact all walk the same cursor inside the storage, so one walk over a
 * zone must finish, or be bracketed by SaveState and RestoreState, before another starts. The Find
 * methods return ElementItem handles holding a row, an index and this storage.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;

using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

internal class ZoneElement
    : ElementBase, IElementList, IEnumerator, IEnumerable
{
    /// <summary>
    /// Set whenever children change; the lazy getters read it to decide whether the cached geometry
    /// and style must be rebuilt.
    /// </summary>
    private bool isDirty;
    private ElementStorage storage;
    private LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle style;
    private PointF center;
    private float size;
    private PointF location;
    private float density;
    /// <summary>
    /// Cache reused by GetSortedItems, so every call returns this same group object.
    /// </summary>
    private ElementGroup2 sortedItems;

    internal ZoneElement()
    {
        // Starting dirty makes the first getter call compute the geometry instead of returning
        // default values.
        isDirty = true;
        storage= new ElementStorage();
    }

    internal ZoneElement(ArrayList elements)
    {
        isDirty = true;
        storage= new ElementStorage();
        foreach (ElementBase element in elements)
        {
            Add(element);
        }
    }


    /// <summary>
    /// Always returns true; the child's parent is set to this zone and the cached values are
    /// invalidated.
    /// </summary>
    internal virtual bool Add(ElementBase element)
    {
        storage.Add(element);
        element.SetParent(this);
        Invalidate();
        return true;
    }



    /// <summary>
    /// Each element of the other zone is added here and has its parent reset to this zone. This
    /// method does nothing else to the other zone's storage.
    /// </summary>
    internal void AppendAll(ZoneElement zone)
    {
        foreach (ElementItem item in zone)
        {
            Add(item.Element());
        }
    }


    /// <summary>
    /// Flattens the rows in row order and then index order. Empty rows add nothing.
    /// </summary>
    internal ArrayList GetElements()
    {
        ArrayList al = new ArrayList();
        for (int i = 0; i < RowCount(); i++)
        {
            for (int j = 0; j < storage.GetRow(i).Count; j++)
            {
                al.Add(storage.GetRow(i)[j]);
            }
        }
        return al;
    }

    internal override void Invalidate()
    {
        // Clears the cached style to Undefined as well as setting the dirty flag, so a read of
        // Style before the next recalculation cannot see a stale value.
        style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
        isDirty = true;
        base.Invalidate();
    }

    internal override void Render(RenderContext context)
    {
        System.Drawing.PointF start;
        // Calling Location runs Recalculate first if the zone is dirty.
        start = this.Location();
        // Draws a short red marker 2 units long at the zone's location, then renders each child on
        // top of it.
        LineShape marker = LineShape.FromPoints(this.Location(), new PointF(start.X + 2, Location().Y));
        marker.SetPen(new ShapePen(ArgbColor.Red));
        context.AddContent(marker);
        foreach (ElementItem item in this)
        {
            item.Element().Render(context);
        }
    }

    internal ElementGroup2 GetSortedItems(PageElementSortDimensionEnum dimension, bool ascending)
    {
        // The cached group is cleared and refilled on every call, so a group returned by an
        // earlier call is overwritten by this one.
        if (sortedItems != null)
        {
            sortedItems.Clear();
            sortedItems.Sort(dimension, ascending);
        }
        else
        {
            sortedItems = new ElementGroup2(dimension, ascending);
        }

        for (int i = 0; i < RowCount(); i++)
        {
            for (int j = 0; j < storage.GetRow(i).Count; j++)
            {
                sortedItems.Add(new ElementItem(i, j, storage));
            }
        }

        // The group is sorted only after it holds one ElementItem for each element of each row.
        sortedItems.Sort(dimension, ascending);
        return sortedItems;
    }

    /// <summary>
    /// Parents are set and the zone is invalidated once for the whole list instead of once per
    /// element.
    /// </summary>
    internal virtual void AddRange(ArrayList elements)
    {
        storage.AddRange(elements);
        foreach (ElementBase element in elements)
        {
            element.SetParent(this);
        }
        this.Invalidate();
    }

    internal bool ContainsBlock()
    {
        bool res = false;
        foreach (ElementItem item in this)
        {
            if (item.Element() is BlockElement)
            {
                res = true;
                break;
            }
        }
        return res;
    }

    /// <summary>
    /// Only the storage entry is removed and the cache invalidated; the element's parent link is
    /// not touched here.
    /// </summary>
    internal void Remove(ElementBase element)
    {
        storage.Remove(element);
        Invalidate();
    }

    void IElementList.ResetItems()
    {
        storage.Reset();
    }

    /// <summary>
    /// ResetItems and this Reset both rewind the same storage cursor.
    /// </summary>
    public override void Reset()
    {
        storage.Reset();
    }

    bool IElementList.MoveNextRow()
    {
        return storage.MoveNextRow();
    }

    bool IElementList.MoveNextItem()
    {
        return storage.MoveNextItem();
    }

    /// <summary>
    /// Moves to the next item, skipping rows that are exhausted or empty. With row sizes [2,0,1],
    /// successive calls visit (0,0), (0,1), then skip row 1 and visit (2,0), and finally return
    /// false.
    /// </summary>
    public override bool MoveNext()
    {
        bool moved = storage.MoveNextItem();
        while (!moved && storage.MoveNextRow())
        {
            moved = storage.MoveNextItem();
        }
        return moved;
    }

    internal IElementList GetItems()
    {
        IElementList list = this;
        list.ResetItems();
        return list;
    }

    /// <summary>
    /// Returns this object after rewinding it. Every foreach over the zone therefore shares one
    /// cursor, and a nested foreach over the same zone would move the outer loop's position.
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

    internal bool HasCurrent()
    {
        return storage.HasCurrent();
    }

    internal ElementGroup2 FindContainedItems(RectangleF area)
    {
        return FindItems(area, true);
    }

    /// <summary>
    /// With significantOnly false and threshold 2, an element is taken when its intersection with
    /// the area is more than 2 units wide and more than 2 units high. Matching elements are moved
    /// into the flow, removed from their rows, and the zone is then compacted.
    /// </summary>
    internal ContentFlow ExtractFlow(RectangleF area)
    {
        // FindOverlapping returns null for an empty area, so an empty group is used and the flow
        // comes back empty.
        ElementGroup2 items = FindOverlapping(area, 2f, false) ?? new ElementGroup2();
        ContentFlow flow = new ContentFlow();
        foreach (ElementItem item in items)
        {
            flow.Add(item.Element());
            item.Remove();
        }
        Compact();
        return flow;
    }

    /// <summary>
    /// Returns null rather than an empty group when the area is empty. With containedOnly set, an
    /// element must also lie inside the area; touching it is not enough.
    /// </summary>
    internal ElementGroup2 FindItems(RectangleF area, bool containedOnly)
    {
        if (area.IsEmpty)
        {
            return null;
        }

        ElementGroup2 result = new ElementGroup2();
        // The scan moves the shared cursor, so its state is saved before the loop and restored
        // after it.
        storage.SaveState();
        foreach (ElementItem item in this)
        {
            RectangleF intersection = RectangleF.Intersect(item.Element().Bounds(), area);
            if (intersection.IsEmpty)
            {
                continue;
            }
            if (containedOnly && !GeometryHelper.IsInside(item.Element().Bounds(), area))
            {
                continue;
            }
            result.Add(item);
        }
        storage.RestoreState();
        return result;
    }

    internal ElementGroup2 FindOverlapping(RectangleF area, float threshold)
    {
        return FindOverlapping(area, threshold, true);
    }

    /// <summary>
    /// Recurses into child zones and returns only the matching elements that are not zones. Handles
    /// from a child zone refer to that child's storage, not to this one.
    /// </summary>
    internal ElementGroup2 FindOverlappingDeep(RectangleF area, float threshold)
    {
        ElementGroup2 result = new ElementGroup2();
        ElementGroup2 items = FindOverlapping(area, threshold) ?? new ElementGroup2();
        foreach (ElementItem item in items)
        {
            if (item.Element() is ZoneElement)
            {
                result.AddRange(((ZoneElement)item.Element()).FindOverlappingDeep(area, threshold));
            }
            else
            {
                result.Add(item);
            }
        }
        return result;
    }

    /// <summary>
    /// Uses the same cursor bracketing and empty-area rule as FindItems. significantOnly selects
    /// between the ratio test and the plain width and height test.
    /// </summary>
    internal ElementGroup2 FindOverlapping(RectangleF area, float threshold, bool significantOnly)
    {
        if (area.IsEmpty)
        {
            return null;
        }

        ElementGroup2 result = new ElementGroup2();
        storage.SaveState();
        foreach (ElementItem item in this)
        {
            RectangleF intersection = RectangleF.Intersect(item.Element().Bounds(), area);
            if (intersection.IsEmpty)
            {
                continue;
            }
            if (significantOnly)
            {
                if (IsSignificantOverlap(item, threshold, intersection, area))
                {
                    result.Add(item);
                }
            }
            else if (ExceedsSize(threshold, intersection))
            {
                result.Add(item);
            }
        }
        storage.RestoreState();
        return result;
    }

    /// <summary>
    /// Accepts the overlap when any of three tests passes. First, the intersection covers more than
    /// the threshold fraction of the area. For example, an intersection of 30 in a 10 by 10 area
    /// gives 0.3, which passes a 0.25 threshold. Second, the element is fully covered by the area
    /// and its size ratio to the area exceeds the threshold. Third, the same holds with the roles
    /// swapped.
    /// </summary>
    private static bool IsSignificantOverlap(ElementItem item, float threshold, RectangleF intersection, RectangleF area)
    {
        if (GeometryHelper.Area(intersection) / GeometryHelper.Area(area) > threshold)
        {
            return true;
        }
        if (GeometryHelper.CoverageRatio(item.Element().Bounds(), area) == 1f
            && GeometryHelper.SizeRatio(item.Element().Bounds(), area) > threshold)
        {
            return true;
        }
        if (GeometryHelper.CoverageRatio(area, item.Element().Bounds()) != 1f)
        {
            return false;
        }
        return GeometryHelper.SizeRatio(area, item.Element().Bounds()) > threshold;
    }

    /// <summary>
    /// Both sides must strictly exceed the limit; a rectangle 5 wide and exactly 2 high fails a
    /// limit of 2.
    /// </summary>
    private static bool ExceedsSize(float limit, RectangleF rectangle)
    {
        return rectangle.Width > limit && rectangle.Height > limit;
    }

    internal ElementGroup2 FindFirstAbove(ElementItem item, float verticalLimit, float horizontalLimit)
    {
        return FindNeighbours(item.Row(), item.Index(), verticalLimit, horizontalLimit, false, true);
    }

    internal ElementGroup2 FindFirstAdjacentAbove(ElementItem item, float verticalLimit, float horizontalLimit)
    {
        return FindNeighbours(item.Row(), item.Index(), verticalLimit, horizontalLimit, false, true, true);
    }

    internal ElementGroup2 FindFirstAdjacentBelow(ElementItem item, float verticalLimit, float horizontalLimit)
    {
        return FindNeighbours(item.Row(), item.Index(), verticalLimit, horizontalLimit, true, true, true);
    }

    internal ElementGroup2 FindFirstBelow(ElementItem item, float verticalLimit, float horizontalLimit)
    {
        return FindNeighbours(item.Row(), item.Index(), verticalLimit, horizontalLimit, true, true);
    }

    /// <summary>
    /// Rows after the item's row are collected first with FindNeighbours. Elements in the item's
    /// own row that lie within the limits are then inserted into the group.
    /// </summary>
    internal ElementGroup2 FindAllBelow(ElementItem item, float verticalLimit, float horizontalLimit)
    {
        ElementGroup2 result = FindNeighbours(item.Row(), item.Index(), verticalLimit, horizontalLimit, true, false);
        ArrayList indexes = FindOverlappingIndexes(item.Element(), GetSpan(item.Row()), horizontalLimit, verticalLimit);
        foreach (int index in indexes)
        {
            // The reference element is within zero distance of itself, so its own index is skipped
            // here.
            if (index != item.Index())
            {
                result.Insert(new ElementItem(item.Row(), index, storage));
            }
        }
        return result;
    }

    internal ElementGroup2 FindAllAbove(ElementItem item, float verticalLimit, float horizontalLimit)
    {
        ElementGroup2 result = FindNeighbours(item.Row(), item.Index(), verticalLimit, horizontalLimit, false, false);
        ArrayList indexes = FindOverlappingIndexes(item.Element(), GetSpan(item.Row()), horizontalLimit, verticalLimit);
        foreach (int index in indexes)
        {
            if (index != item.Index())
            {
                result.Insert(new ElementItem(item.Row(), index, storage));
            }
        }
        return result;
    }

    internal ElementGroup2 FindAllLeft(ElementItem item, float verticalLimit, float horizontalLimit)
    {
        return FindAligned(item.Row(), item.Index(), verticalLimit, horizontalLimit, true, false);
    }

    internal ElementGroup2 FindAllRight(ElementItem item, float verticalLimit, float horizontalLimit)
    {
        return FindAligned(item.Row(), item.Index(), verticalLimit, horizontalLimit, false, false);
    }

    /// <summary>
    /// Child zones are compacted first, and any child left with no elements is removed before the
    /// storage itself is compacted.
    /// </summary>
    internal virtual bool Compact()
    {
        foreach (ElementItem item in this)
        {
            if (item.Element() is ZoneElement)
            {
                ZoneElement column = (ZoneElement)item.Element();
                column.Compact();
                if (column.ElementCount() == 0)
                {
                    item.Remove();
                }
            }
        }

        // Only the base invalidation runs here, so this zone's isDirty flag and cached style are
        // left unchanged.
        base.Invalidate();

        return this.storage.Compact();
    }

    internal ElementItem CreateItem(int row, int index)
    {
        return new ElementItem(row, index, storage);
    }


    internal void Normalize()
    {
        storage.Normalize();
    }

    /// <summary>
    /// True when every row is empty, including when there are no rows at all.
    /// </summary>
    internal bool IsEmpty()
    {
        for (int i = 0; i < storage.RowCount(); i++)
        {
            if (GetSpan(i).Count() > 0)
            {
                return false;
            }
        }
        return true;
    }

    internal void UpdateChild(ElementBase element)
    {
        storage.Update(element);
    }

    /// <summary>
    /// Casts the parent to ZoneElement, so it expects any parent to be a zone; a parent of another
    /// type raises InvalidCastException.
    /// </summary>
    private void NotifyParent()
    {
        storage.Refresh();
        if (Parent() != null)
        {
            ((ZoneElement)Parent()).UpdateChild(this);
        }
    }

    /// <summary>
    /// Returns Undefined for an empty sequence, the shared style when all items agree, and Mixed at
    /// the first item that differs.
    /// </summary>
    internal static LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle GetCommonStyle(IEnumerable items)
    {
        LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle result = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
        bool flag = true;


        foreach (ElementItem item in items)
        {
            if (flag)
            {
                result = item.Element().Style();
                flag = false;
            }
            if (result != item.Element().Style())
            {
                return LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Mixed;
            }
        }
        return result;
    }



    /// <summary>
    /// Averages the element centres. Recalculate only calls this on non-empty zones; with no items
    /// the float division gives NaN.
    /// </summary>
    internal static PointF GetAverageCenter(IEnumerable items)
    {
        float sumX = 0;
        float sumY = 0;
        float count = 0;
        foreach (ElementItem item in items)
        {
            ElementBase element = item.Element();
            sumX += element.Center().X;
            sumY += element.Center().Y;
            count++;
        }
        return new PointF(sumX / count, sumY / count);
    }

    /// <summary>
    /// Like GetAverageCenter, this divides by the item count, so no items gives NaN.
    /// </summary>
    internal static float GetAverageSize(IEnumerable items)
    {
        float value=0;
        int i=0;
        foreach (ElementItem item in items)
        {
            value+=item.Element().Size();
            i++;
        }
        return value/i;
    }

    /// <summary>
    /// Sums each element's area weighted by its density, counting a LayoutPoint at full weight,
    /// then divides by the given area. Two 10 by 10 elements of density 0.5 plus a 2 by 2
    /// LayoutPoint in a 20 by 20 zone give (50+50+4)/400 = 0.26. A zero area returns 0.
    /// </summary>
    internal static float GetDensity(IEnumerable items, float width, float height)
    {
        float total = 0;


        foreach (ElementItem item in items)
        {
            ElementBase element = item.Element();
            if (!(element is LayoutPoint))
            {
                total += element.Density() * element.Bounds().Width *
                          element.Bounds().Height;
            }
            else
            {
                total += element.Bounds().Width * element.Bounds().Height;
            }
        }

        return width * height == 0 ? 0.0f : total / (width * height);

    }

    /// <summary>
    /// Scans every row for elements on the same line as the reference, skipping the reference
    /// itself and any ColumnElement.
    /// </summary>
    private ElementGroup2 FindAligned(int row, int index, float verticalLimit, float horizontalLimit, bool leftSide, bool firstOnly)
    {
        ElementGroup2 result = new ElementGroup2();
        ElementBase reference = GetSpan(row).GetSpan(index);

        for (int i = 0; i < RowCount(); i++)
        {
            bool more = storage.GetRow(i).Count != 0;
            int j = 0;

            while (more)
            {
                if (row != i || index != j)
                {
                    ElementBase candidate = GetSpan(i).GetSpan(j);
                    if (!(candidate is ColumnElement))
                    {
                        // On the left side, the scan of a row ends at the first candidate whose
                        // right edge passes the reference's right edge. On the right side,
                        // candidates must start at or past the reference's left edge.
                        more = !leftSide || candidate.Bounds().Right <= reference.Bounds().Right;
                        if (more && GeometryHelper.IsOnSameLine(reference, candidate)
                            && (leftSide || candidate.Bounds().Left >= reference.Bounds().Left))
                        {
                            result.Add(new ElementItem(i, j, storage));
                            if (firstOnly)
                            {
                                return result;
                            }
                        }
                    }
                }

                // The loop for this row continues only while the flag still allows it and another
                // index remains.
                more = more && j + 1 < storage.GetRow(i).Count;
                j++;
            }
        }
        return result;
    }

    private ElementGroup2 FindNeighbours(int row, int index, float verticalLimit, float horizontalLimit, bool forward, bool firstOnly)
    {
        return FindNeighbours(row, index, verticalLimit, horizontalLimit, forward, firstOnly, false);
    }

    /// <summary>
    /// Steps one row at a time away from the reference row, downward when forward is set. Empty
    /// rows are skipped. At a row whose bounds do not overlap the reference row, a forward walk or
    /// a walk with stopAtGap stops, while a plain backward walk keeps going. With firstOnly, the
    /// walk ends at the first row that gives any match.
    /// </summary>
    private ElementGroup2 FindNeighbours(int row, int index, float verticalLimit, float horizontalLimit, bool forward, bool firstOnly,
                             bool stopAtGap)
    {
        ElementGroup2 result = new ElementGroup2();
        ElementBase reference = GetSpan(row).GetSpan(index);
        int current = row;
        ElementLine referenceLine = GetSpan(row);

        while (true)
        {
            if (forward)
            {
                current++;
            }
            else
            {
                current--;
            }

            if (forward ? current >= RowCount() : current < 0)
            {
                break;
            }

            ElementLine line = GetSpan(current);
            if (line.Count() == 0 || line.Bounds().IsEmpty)
            {
                continue;
            }

            if (!GeometryHelper.LinesOverlap(referenceLine, line))
            {
                if (forward || stopAtGap)
                {
                    break;
                }
                continue;
            }

            ArrayList indexes = FindOverlappingIndexes(reference, line, horizontalLimit, verticalLimit);
            if (indexes.Count == 0)
            {
                continue;
            }

            foreach (int i in indexes)
            {
                result.Add(new ElementItem(current, i, storage));
            }

            if (firstOnly)
            {
                break;
            }
        }

        return result;
    }

    /// <summary>
    /// An element matches when its vertical distance is under verticalLimit and it either overlaps
    /// the reference or lies within horizontalLimit horizontally. Column elements are never
    /// returned.
    /// </summary>
    private ArrayList FindOverlappingIndexes(ElementBase reference, ElementLine line, float horizontalLimit,
                                     float verticalLimit)
    {
        ArrayList lineList = new ArrayList();
        for (int k = 0; k < line.Count(); k++)
        {
            ElementBase element = line.GetSpan(k);
            if (element is ColumnElement)
            {
                continue;
            }

            if (GeometryHelper.VerticalDistance(reference, element) < verticalLimit
                && (GeometryHelper.Overlaps(reference, element)
                    || GeometryHelper.HorizontalDistance(reference, element) < horizontalLimit))
            {
                lineList.Add(k);
            }
        }
        return lineList;

    }

    private void Recalculate()
    {
        // The flag is cleared first because UpdateDensity calls Bounds; if the flag were still
        // set, that call would enter Recalculate again without end.
        isDirty = false;

        // An empty zone gets zeroed values and never reaches UpdateLocation, which would throw
        // when no row has elements.
        if (IsEmpty())
        {
            center = new PointF();
            size = 0.0f;
            location = new PointF();
            density = 0.0f;
            style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
            return;
        }

        // The update steps enumerate this zone, so the cursor is saved around them. NotifyParent
        // runs first so the parent's storage holds this zone's refreshed entry.
        storage.SaveState();
        NotifyParent();
        UpdateCenter();
        UpdateSize();
        UpdateLocation();
        UpdateDensity();
        UpdateStyle();
        storage.RestoreState();
    }

    private void UpdateCenter()
    {
        PointF pic = GetAverageCenter(this);

        center = pic;
    }

    private void UpdateSize()
    {
        size = GetAverageSize(this);
    }

    /// <summary>
    /// Takes the location of the first element of the first non-empty row.
    /// </summary>
    private void UpdateLocation()
    {
        int row = 0;
        while (row < storage.RowCount() && storage.GetRow(row).Count == 0)
        {
            row++;
        }
        if (row == storage.RowCount())
        {
            throw new InvalidOperationException();
        }

        location = ((ElementBase)(storage.GetRow(row)[0])).Location();
    }

    private void UpdateDensity()
    {
        density = GetDensity(this, Bounds().Width, Bounds().Height);
    }

    private void UpdateStyle()
    {
        style = GetCommonStyle(this);
    }


    internal int RowCount()
    {
        return storage.RowCount();
    }

    /// <summary>
    /// Each call wraps the storage row in a new ElementLine.
    /// </summary>
    internal ElementLine GetSpan(int row)
    {
        return new ElementLine(storage.GetRow(row));
    }
    /// <summary>
    /// Replaces the row with the line's elements. It does not call Invalidate.
    /// </summary>
    internal void SetSpan(int row, ElementLine line)
    {
        storage.SetRow(row, line.GetElements());
    }


    /// <summary>
    /// The dirty check only refreshes the cached values; the rectangle itself always comes from the
    /// storage.
    /// </summary>
    internal override System.Drawing.RectangleF Bounds()
    {
        if (isDirty)
            Recalculate();

        return storage.Bounds();
    }

    /// <summary>
    /// Rows end with CRLF, so an empty row adds a blank line to the text.
    /// </summary>
    internal override string Text()
    {
        StringBuilder text = new StringBuilder();


        for (int j = 0; j < storage.RowCount(); j++)
        {
            ArrayList row = storage.GetRow(j);

            foreach (ElementBase item in row)
            {
                text.Append(item.Text());
            }

            text.Append("\r\n");


        }

        return text.ToString();
    }

    internal override PointF Center()
    {
        if (isDirty)
            Recalculate();

        return center;
    }

    internal override float Size()
    {
        if (isDirty)
            Recalculate();

        return size;
    }

    internal override PointF Location()
    {
        if (isDirty)
            Recalculate();

        return location;
    }

    /// <summary>
    /// The assigned location lasts only until the next recalculation overwrites it.
    /// </summary>
    internal override void Location(PointF value)
    {
        location = value;
    }

    internal override float Density()
    {
        if (isDirty)
            Recalculate();

        return density;
    }

    internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle Style()
    {
        if (isDirty)
            Recalculate();

        return style;
    }

    internal double Measure()
    {
        return storage.Measure();
    }

    ElementItem IElementList.CurrentItem()
    {
        return storage.CurrentItem();
    }

    public override object Current
    {
        get
        {
            return storage.CurrentItem();
        }
    }

    internal int ElementCount()
    {
        int acc = 0;
        for (int i = 0; i < storage.RowCount(); i++)
            acc += storage.GetRow(i).Count;
        return acc;
    }

    internal override bool IsContainer()
    {
        return true;
    }

    /// <summary>
    /// If there are no rows, the sentinel stays negative infinity and 0 is returned.
    /// </summary>
    internal override float TotalHeight()
    {
        float max=float.NegativeInfinity;
        for (int i = 0; i < RowCount(); i++)
        {
            max=max<System.Math.Abs(GetSpan(i).TotalHeight())?GetSpan(i).TotalHeight():max;
        }
        return max == float.NegativeInfinity ? 0f : max;
    }
    
    /// <summary>
    /// Returns the common format string of all elements, "\r" when any element differs, and an
    /// empty string for an empty zone.
    /// </summary>
    internal override string Format()
    {
        string value="";

        if (IsEmpty())
        {
            return value;
        }

        int first = 0;
        // IsEmpty was false, so some row holds an element and this loop stops at it.
        while (GetSpan(first).Count() == 0)
        {
            first++;
        }
        value = this.GetSpan(first).GetSpan(0).Format();

        foreach (ElementItem item in this)
        {
            string str=item.Element().Format();
            if (value != str)
            {
                value = "\r";
                break;
            }
        }
        
        return value;
    }

    /// <summary>
    /// Averages the row spacings over all rows, empty ones included. Rows with spacing 2, 4 and 0
    /// give 2.
    /// </summary>
    internal override float Spacing()
    {
        float alignment = 0.0f;
        
        if (IsEmpty())
        {
            return alignment;
        }
        
        for (int i = 0; i < RowCount(); i++)
        {
            alignment += GetSpan(i).Spacing();
        }

        return alignment / RowCount();
    }

    internal override bool IsGroup()
    {
        return true;
    }
}
