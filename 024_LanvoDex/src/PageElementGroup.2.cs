/*
 * Holds page elements in rows inside an ElementStore (hws) and treats the group itself as one
 * element whose bounds, centroid, average height, anchor, coverage and common font style come from
 * its children. Adding elements calls InvalidateLayout, which sets the hwl flag. Each getter for a
 * derived value runs Recalculate once while that flag is set and caches the results in hwn, hwo,
 * hwp, hwq and hwm. The group is its own enumerator: GetEnumerator and GetCursor reset the store's
 * position and return this, and MoveNext yields ElementBox references into the store. Region
 * queries and the Flow neighbour scans built on ScanRows, ScanColumn and FindNeighbours return
 * their matches as sprὔ collections of those boxes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Reflection;

using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

[DefaultMember("Item")]
internal partial class PageElementGroup : spr⃓, IElementCursor, IEnumerator, IEnumerable
{
    /// <summary>
    /// Starts with the layout flag set, so the first read of any derived value runs Recalculate.
    /// </summary>
    internal PageElementGroup()
    {
        hwl = true;
        hws = new ElementStore();
    }



    /// <summary>
    /// Adds the elements one at a time through AddElement, so each gets this group through ᜅ and
    /// the layout is invalidated once per element. Every item must be an spr⃓, or the foreach cast
    /// throws InvalidCastException.
    /// </summary>
    internal PageElementGroup(ArrayList elements)
    {
        hwl = true;
        hws = new ElementStore();
        foreach (spr⃓ current in elements)
        {
            AddElement(current);
        }
    }



    /// <summary>
    /// Stores the element, hands this group to it through ᜅ and marks the cached layout stale. It
    /// returns true here, but since it is virtual, overrides may return something else.
    /// </summary>
    internal virtual bool AddElement(spr⃓ element)
    {
        hws.ᜇ(element);
        element.ᜅ(this);
        InvalidateLayout();
        return true;
    }



    /// <summary>
    /// Walks the other group with its own enumerator and re-adds the element behind each box here
    /// through AddElement. Because a group is its own enumerator, this also resets the other
    /// group's position.
    /// </summary>
    internal void AppendGroup(PageElementGroup group)
    {
        IEnumerator enumerator = group.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                ElementBox box = (ElementBox)enumerator.Current;
                AddElement(box.ᜇ());
            }
        }
        finally
        {
            IDisposable disposable;
            if ((disposable = (enumerator as IDisposable)) != null)
            {
                disposable.Dispose();
            }
        }
    }



    /// <summary>
    /// Returns a simple array list containing the element
    /// instances in plain index order.
    /// </summary>
    internal ArrayList Flatten()
    {
        // Row-major order: rows [a, b] and [c] give a, b, c, and empty rows contribute nothing.
        ArrayList arrayList = new ArrayList();
        for (int i = 0; i < hws.ᜋ(); i++)
        {
            for (int j = 0; j < hws.ᜀ(i).Count; j++)
            {
                arrayList.Add(hws.ᜀ(i)[j]);
            }
        }
        return arrayList;
    }



    /// <summary>
    /// Clears the cached font style and sets the dirty flag before the base class runs, so the next
    /// read of any derived value recomputes all of them.
    /// </summary>
    internal override void InvalidateLayout()
    {
        hwm = FontStyle.Undefined;
        hwl = true;
        base.InvalidateLayout();
    }



    /// <summary>
    /// Reading Anchor() here may run Recalculate first. The brush spans from the anchor to a point
    /// 2 units to its right on the same Y, takes a ShapeStyle from ColorFactory.ᜡ, and is handed to
    /// the context before each child renders itself in enumeration order.
    /// </summary>
    internal override void RenderTo(DrawContext context)
    {
        float num = Anchor().X + 2f;
        PointF pointAtY = Anchor();
        PointF location = new PointF(num, pointAtY.Y);
        BrushState brush = BrushState.ᜁ(Anchor(), location);
        brush.ᜀ(new ShapeStyle(ColorFactory.ᜡ));
        context.ᜁ(brush);
        foreach (ElementBox box in this)
        {
            box.ᜇ().RenderTo(context);
        }
    }



    /// <summary>
    /// The sprὔ in hwr is reused across calls: an existing one gets ᜅ() and ᜀ(dimension, ascending)
    /// before refilling, and a missing one is created. Every (row, column) position gets one
    /// ElementBox, and ᜀ(dimension, ascending) runs again once all are added. Callers receive the
    /// same object each time, so a later call changes what an earlier caller holds.
    /// </summary>
    internal sprὔ BuildRows(PageElementSortDimensionEnum dimension, bool ascending)
    {
        if (hwr != null)
        {
            hwr.ᜅ();
            hwr.ᜀ(dimension, ascending);
        }
        else
        {
            hwr = new sprὔ(dimension, ascending);
        }
        for (int i = 0; i < Count(); i++)
        {
            for (int j = 0; j < hws.ᜀ(i).Count; j++)
            {
                hwr.ᜄ(new ElementBox(i, j, hws));
            }
        }
        hwr.ᜀ(dimension, ascending);
        return hwr;
    }



    /// <summary>
    /// Passes the whole list to the store in one call, then gives this group to each element and
    /// invalidates the layout once, unlike the list constructor, which invalidates per element.
    /// </summary>
    internal virtual void AddRange(ArrayList elements)
    {
        hws.ᜁ(elements);
        foreach (spr⃓ element in elements)
        {
            element.ᜅ(this);
        }
        InvalidateLayout();
    }



    /// <summary>
    /// Stops at the first BlockElement. Leaving the foreach early leaves the shared position
    /// mid-way until the next GetEnumerator call resets it.
    /// </summary>
    internal bool ContainsBlockElement()
    {
        bool result = false;
        foreach (ElementBox box in this)
        {
            if (box.ᜇ() is BlockElement)
            {
                result = true;
                break;
            }
        }
        return result;
    }



    /// <summary>
    /// Unlike AddElement, this goes through hws.ᜅ and never calls ᜅ on the element, so the element
    /// is not given this group.
    /// </summary>
    internal void AddToElements(spr⃓ element)
    {
        hws.ᜅ(element);
        InvalidateLayout();
    }



    void IElementCursor.ᜀ()
    {
        hws.ᜅ();
    }




    public override void Reset()
    {
        hws.ᜅ();
    }




    void IEnumerator.Reset()
    {
        Reset();
    }




    bool IElementCursor.ᜁ()
    {
        return hws.ᜁ();
    }




    bool IElementCursor.ᜂ()
    {
        return hws.ᜄ();
    }




    /// <summary>
    /// Tries hws.ᜄ(); while that fails and hws.ᜁ() still succeeds, it tries again. Enumeration
    /// therefore ends only when both report false. The IElementCursor members ᜁ and ᜂ expose these
    /// two store calls one at a time.
    /// </summary>
    public override bool MoveNext()
    {
        bool flag = hws.ᜄ();
        while (!flag && hws.ᜁ())
        {
            flag = hws.ᜄ();
        }
        return flag;
    }




    /// <summary>
    /// Resets the store position and returns the group itself, so a cursor and any running foreach
    /// over this group share one position.
    /// </summary>
    internal IElementCursor GetCursor()
    {
        IElementCursor cursor = this;
        cursor.ᜀ();
        return cursor;
    }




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




    internal bool HasElements()
    {
        return hws.ᜃ();
    }




    /// <summary>
    /// The strict form: each box must also pass GeometryHelper.ᜅ against the area.
    /// </summary>
    internal sprὔ SelectIntersecting(RectangleF area)
    {
        return SelectIntersectingFiltered(area, true);
    }




    /// <summary>
    /// Takes boxes whose intersection with the area is wider and taller than 2 (byOverlap false),
    /// adds their elements to a new ChildList2, calls ᜆ on each box, then runs LayoutAll on this
    /// group. An empty area makes SplitLinesFiltered return null, so the area must be non-empty.
    /// </summary>
    internal ChildList2 ToCollection(RectangleF area)
    {
        sprὔ lines = SplitLinesFiltered(area, 2f, false);
        ChildList2 collection = new ChildList2();
        foreach (ElementBox box in lines)
        {
            ((PageElementGroup)collection).AddElement(box.ᜇ());
            box.ᜆ();
        }
        LayoutAll();
        return collection;
    }




    /// <summary>
    /// Returns null, not an empty collection, for an empty area. Otherwise it keeps every box whose
    /// element bounds intersect the area, and with strict set the box must also pass
    /// GeometryHelper.ᜅ. The scan sits between hws.ᜊ() and hws.ᜂ(), the same pair Recalculate uses.
    /// </summary>
    internal sprὔ SelectIntersectingFiltered(RectangleF area, bool strict)
    {
        sprὔ result = null;
        if (area.IsEmpty)
        {
            return null;
        }
        result = new sprὔ();
        hws.ᜊ();
        foreach (ElementBox box in this)
        {
            RectangleF intersection = RectangleF.Intersect(box.ᜇ().Bounds(), area);
            if (!intersection.IsEmpty)
            {
                if (!strict || GeometryHelper.ᜅ(box.ᜇ().Bounds(), area))
                {
                    result.ᜄ(box);
                }
            }
        }
        hws.ᜂ();
        return result;
    }




    internal sprὔ SplitLines(RectangleF area, float threshold)
    {
        return SplitLinesFiltered(area, threshold, true);
    }




    /// <summary>
    /// Makes the same selection as SplitLines, but a selected PageElementGroup is replaced by the
    /// boxes from its own recursive split with the same area and threshold. The result therefore
    /// holds only non-group elements, from any depth.
    /// </summary>
    internal sprὔ SplitLinesRecursive(RectangleF area, float threshold)
    {
        sprὔ result = new sprὔ();
        sprὔ lines = SplitLines(area, threshold);
        foreach (ElementBox box in lines)
        {
            if (box.ᜇ() is PageElementGroup)
            {
                result.ᜀ(((PageElementGroup)box.ᜇ()).SplitLinesRecursive(area, threshold));
            }
            else
            {
                result.ᜄ(box);
            }
        }
        return result;
    }




    /// <summary>
    /// Gives null for an empty area and skips boxes with no intersection. With byOverlap the rest
    /// go through IsSignificantOverlap, otherwise through ExceedsSize on the intersection. For
    /// example, a 3 by 1 intersection with threshold 2 fails because its height is not above 2.
    /// </summary>
    internal sprὔ SplitLinesFiltered(RectangleF area, float threshold, bool byOverlap)
    {
        if (area.IsEmpty)
        {
            return null;
        }
        sprὔ result = new sprὔ();
        hws.ᜊ();
        foreach (ElementBox box in this)
        {
            RectangleF intersection = RectangleF.Intersect(box.ᜇ().Bounds(), area);
            if (intersection.IsEmpty)
            {
                continue;
            }
            if (byOverlap)
            {
                if (IsSignificantOverlap(box, threshold, intersection, area))
                {
                    result.ᜄ(box);
                }
            }
            else if (ExceedsSize(threshold, intersection))
            {
                result.ᜄ(box);
            }
        }
        hws.ᜂ();
        return result;
    }




    /// <summary>
    /// Accepts on the first of three tests that passes. First, the ratio of GeometryHelper.ᜀ for
    /// the intersection to that for the area exceeds threshold. Second, GeometryHelper.ᜆ of bounds
    /// against area is exactly 1 and GeometryHelper.ᜇ of the same pair exceeds threshold. Third,
    /// the same pair test runs with the arguments swapped. The comparison with 1 is exact
    /// floating-point equality.
    /// </summary>
    private static bool IsSignificantOverlap(ElementBox box, float threshold, RectangleF intersection, RectangleF area)
    {
        if (GeometryHelper.ᜀ(intersection) / GeometryHelper.ᜀ(area) > threshold)
        {
            return true;
        }
        if (GeometryHelper.ᜆ(box.ᜇ().Bounds(), area) == 1f && GeometryHelper.ᜇ(box.ᜇ().Bounds(), area) > threshold)
        {
            return true;
        }
        if (GeometryHelper.ᜆ(area, box.ᜇ().Bounds()) != 1f)
        {
            return false;
        }
        return GeometryHelper.ᜇ(area, box.ᜇ().Bounds()) > threshold;
    }




    /// <summary>
    /// Both sides must strictly exceed size: 3 by 3 with size 2 passes, and 2 by 3 fails because
    /// equality is not enough.
    /// </summary>
    private static bool ExceedsSize(float size, RectangleF rectangle)
    {
        if (rectangle.Width > size)
        {
            return rectangle.Height > size;
        }
        return false;
    }




    /// <summary>
    /// Scans rows upward from the box's row, passing box.ᜀ() as row and box.ᜈ() as column, and
    /// stops at the first row that yields any neighbour. Rows failing GeometryHelper.tug are
    /// skipped rather than ending the scan.
    /// </summary>
    internal sprὔ FlowLeft(ElementBox box, float offsetLimit, float distanceLimit)
    {
        bool downward = false;
        bool stopAtFirst = true;
        return ScanRows(box.ᜀ(), box.ᜈ(), offsetLimit, distanceLimit, downward, stopAtFirst);
    }




    /// <summary>
    /// Same upward scan as FlowLeft, except that the first row failing GeometryHelper.tug ends it.
    /// </summary>
    internal sprὔ FlowLeftClipped(ElementBox box, float offsetLimit, float distanceLimit)
    {
        bool downward = false;
        bool stopAtFirst = true;
        return ScanRows(box.ᜀ(), box.ᜈ(), offsetLimit, distanceLimit, downward, stopAtFirst, true);
    }




    /// <summary>
    /// Behaves as FlowFull: in a downward scan a failed tug test already ends the search, so the
    /// extra flag has no effect.
    /// </summary>
    internal sprὔ FlowFullClipped(ElementBox box, float offsetLimit, float distanceLimit)
    {
        bool downward = true;
        bool stopAtFirst = true;
        return ScanRows(box.ᜀ(), box.ᜈ(), offsetLimit, distanceLimit, downward, stopAtFirst, true);
    }




    /// <summary>
    /// Scans downward and returns the neighbours of the first row that has any. It ends early at
    /// the first row failing GeometryHelper.tug.
    /// </summary>
    internal sprὔ FlowFull(ElementBox box, float offsetLimit, float distanceLimit)
    {
        bool downward = true;
        bool stopAtFirst = true;
        return ScanRows(box.ᜀ(), box.ᜈ(), offsetLimit, distanceLimit, downward, stopAtFirst);
    }




    /// <summary>
    /// Collects neighbours from every following row until a tug failure or the last row. It then
    /// appends, through result.ᜃ, neighbours in the box's own row, excluding the box's own column.
    /// </summary>
    internal sprὔ FlowRight(ElementBox box, float offsetLimit, float distanceLimit)
    {
        bool downward = true;
        bool stopAtFirst = false;
        sprὔ result = ScanRows(box.ᜀ(), box.ᜈ(), offsetLimit, distanceLimit, downward, stopAtFirst);
        ArrayList arrayList = FindNeighbours(box.ᜇ(), GetRow(box.ᜀ()), distanceLimit, offsetLimit);
        foreach (int column in arrayList)
        {
            if (column != box.ᜈ())
            {
                result.ᜃ(new ElementBox(box.ᜀ(), column, hws));
            }
        }
        return result;
    }




    /// <summary>
    /// Like FlowRight but scans upward through every preceding row to row 0, skipping rather than
    /// stopping at rows that fail tug.
    /// </summary>
    internal sprὔ FlowCenter(ElementBox box, float offsetLimit, float distanceLimit)
    {
        bool downward = false;
        bool stopAtFirst = false;
        sprὔ result = ScanRows(box.ᜀ(), box.ᜈ(), offsetLimit, distanceLimit, downward, stopAtFirst);
        ArrayList arrayList = FindNeighbours(box.ᜇ(), GetRow(box.ᜀ()), distanceLimit, offsetLimit);
        foreach (int column in arrayList)
        {
            if (column != box.ᜈ())
            {
                result.ᜃ(new ElementBox(box.ᜀ(), column, hws));
            }
        }
        return result;
    }




    /// <summary>
    /// Uses ScanColumn in leftward mode, which walks each row's elements only while their right
    /// edge stays at or left of the reference's right edge.
    /// </summary>
    internal sprὔ FlowRightClipped(ElementBox box, float offsetLimit, float distanceLimit)
    {
        bool leftward = true;
        bool stopAtFirst = false;
        return ScanColumn(box.ᜀ(), box.ᜈ(), offsetLimit, distanceLimit, leftward, stopAtFirst);
    }




    /// <summary>
    /// Uses ScanColumn without leftward mode, where every element is tested and counts only if its
    /// left edge is at or right of the reference's left edge.
    /// </summary>
    internal sprὔ FlowCenterClipped(ElementBox box, float offsetLimit, float distanceLimit)
    {
        bool leftward = false;
        bool stopAtFirst = false;
        return ScanColumn(box.ᜀ(), box.ᜈ(), offsetLimit, distanceLimit, leftward, stopAtFirst);
    }




    /// <summary>
    /// Lays out nested groups depth-first, and calls ᜆ() on the box of any nested group that holds
    /// no elements afterwards. It then calls the base InvalidateLayout directly, so hwl and the
    /// cached font style stay as they are, and returns hws.ᜍ().
    /// </summary>
    internal virtual bool LayoutAll()
    {
        foreach (ElementBox box in this)
        {
            if (box.ᜇ() is PageElementGroup)
            {
                PageElementGroup group = (PageElementGroup)box.ᜇ();
                group.LayoutAll();
                if (group.NestedCount() == 0)
                {
                    box.ᜆ();
                }
            }
        }
        base.InvalidateLayout();
        return hws.ᜍ();
    }




    internal ElementBox CreateReference(int row, int column)
    {
        return new ElementBox(row, column, hws);
    }




    internal void Compact()
    {
        hws.ᜈ();
    }




    /// <summary>
    /// True when every row reports ngo() of 0, and also when there are no rows at all.
    /// </summary>
    internal bool AllChildrenEmpty()
    {
        bool result = true;
        for (int i = 0; i < hws.ᜋ(); i++)
        {
            if (GetRow(i).ngo() != 0)
            {
                result = false;
                break;
            }
        }
        return result;
    }




    internal void RemoveElement(spr⃓ element)
    {
        hws.ᜆ(element);
    }




    /// <summary>
    /// Called only from Recalculate for a non-empty group. After hws.ᜉ() it removes this group from
    /// the object ᜧ() returns, which must be a PageElementGroup or the cast throws
    /// InvalidCastException.
    /// </summary>
    private void NotifyParent()
    {
        hws.ᜉ();
        if (ᜧ() != null)
        {
            ((PageElementGroup)ᜧ()).RemoveElement(this);
        }
    }




    /// <summary>
    /// Takes the first element's style, and any later different style gives Mixed at once. Two
    /// equal styles followed by a different one give Mixed, and an empty sequence gives Undefined.
    /// </summary>
    internal static FontStyle ComputeFontStyle(IEnumerable elements)
    {
        FontStyle result = FontStyle.Undefined;
        bool flag = true;
        foreach (ElementBox next in elements)
        {
            if (flag)
            {
                result = next.ᜇ().CommonFontStyle();
                flag = false;
            }
            if (result != next.ᜇ().CommonFontStyle())
            {
                result = FontStyle.Mixed;
                break;
            }
        }
        return result;
    }




    /// <summary>
    /// Averages the elements' centroids: centroids (0,0) and (4,2) give (2,1). With no elements
    /// both coordinates are 0/0, which is NaN, a case Recalculate avoids by calling this only for
    /// groups with elements.
    /// </summary>
    internal static PointF AverageLocation(IEnumerable elements)
    {
        float sumX = 0f;
        float sumY = 0f;
        float count = 0f;
        IEnumerator enumerator = elements.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                ElementBox box = (ElementBox)enumerator.Current;
                spr⃓ element = box.ᜇ();
                sumX += element.Centroid().X;
                sumY += element.Centroid().Y;
                count += 1f;
            }
        }
        finally
        {
            IDisposable disposable;
            if ((disposable = (enumerator as IDisposable)) != null)
            {
                disposable.Dispose();
            }
        }
        return new PointF(sumX / count, sumY / count);
    }




    /// <summary>
    /// Averages the elements' average heights. An empty sequence divides 0 by 0 and gives NaN.
    /// </summary>
    internal static float MeanHeight(IEnumerable elements)
    {
        float num = 0f;
        int num2 = 0;
        foreach (ElementBox box in elements)
        {
            spr⃓ element = box.ᜇ();
            num += element.AverageHeight();
            num2++;
        }
        return num / num2;
    }




    /// <summary>
    /// Sums the covered area: an ElementCollection counts its full bounds, and any other element
    /// counts its bounds area times Coverage(). A 10 by 10 element with coverage 0.5 plus a 10 by
    /// 10 ElementCollection in a 20 by 10 frame gives (50 + 100) / 200 = 0.75. A zero-area frame
    /// returns 0 instead of dividing.
    /// </summary>
    internal static float CoverageRatio(IEnumerable elements, float width, float height)
    {
        float num = 0f;
        foreach (ElementBox box in elements)
        {
            spr⃓ element = box.ᜇ();
            if (element is ElementCollection)
            {
                num += element.Bounds().Width * element.Bounds().Height;
            }
            else
            {
                num += element.Coverage() * element.Bounds().Width * element.Bounds().Height;
            }
        }
        if (width * height == 0f)
        {
            return 0f;
        }
        return num / (width * height);
    }




    /// <summary>
    /// Tests every other non-container element against the reference at (row, column) with
    /// GeometryHelper.tuf. In leftward mode a row's walk ends at the first element whose right edge
    /// passes the reference's; otherwise a match also needs its left edge at or beyond the
    /// reference's. ContainerElement entries are skipped without ending the walk, and with
    /// stopAtFirst the first match is returned.
    /// </summary>
    private sprὔ ScanColumn(int row, int column, float offsetLimit, float distanceLimit, bool leftward, bool stopAtFirst)
    {
        sprὔ result = new sprὔ();
        spr⃓ reference = GetRow(row).ᜀ(column);
        bool found = false;
        for (int i = 0; i < Count(); i++)
        {
            bool more = hws.ᜀ(i).Count != 0;
            int j = 0;
            while (more)
            {
                if (i != row || j != column)
                {
                    spr⃓ other = GetRow(i).ᜀ(j);
                    if (!(other is ContainerElement))
                    {
                        more = !leftward || other.Bounds().Right <= reference.Bounds().Right;
                        if (more)
                        {
                            bool overlaps = GeometryHelper.tuf(reference, other);
                            bool inside = leftward || other.Bounds().Left >= reference.Bounds().Left;
                            if (overlaps && inside)
                            {
                                result.ᜄ(new ElementBox(i, j, hws));
                                found = true;
                                if (stopAtFirst)
                                {
                                    break;
                                }
                            }
                        }
                    }
                }
                // The j + 1 bound ends the walk after the row's last element, and it also carries
                // forward a false from the right-edge test.
                more = more && j + 1 < hws.ᜀ(i).Count;
                j++;
            }
            if (found && stopAtFirst)
            {
                return result;
            }
        }
        return result;
    }

    private sprὔ ScanRows(int row, int column, float offsetLimit, float distanceLimit, bool downward, bool stopAtFirst)
    {
        return ScanRows(row, column, offsetLimit, distanceLimit, downward, stopAtFirst, false);
    }

    /// <summary>
    /// Moves one row at a time up or down from row and never tests the start row itself. Rows with
    /// no elements or empty bounds are passed over. A row failing GeometryHelper.tug ends a
    /// downward or gap-limited scan and is skipped otherwise. From row 3 upward with stopAtFirst,
    /// rows 2, 1 and 0 are tried, and the first with a neighbour ends the search.
    /// </summary>
    private sprὔ ScanRows(int row, int column, float offsetLimit, float distanceLimit, bool downward, bool stopAtFirst, bool stopAtGap)
    {
        sprὔ result = new sprὔ();
        spr⃓ reference = GetRow(row).ᜀ(column);
        int current = row;
        ChildList startRow = GetRow(row);
        while (true)
        {
            if (downward)
            {
                current++;
                if (current >= Count())
                {
                    break;
                }
            }
            else
            {
                current--;
                if (current < 0)
                {
                    break;
                }
            }
            ChildList line = GetRow(current);
            if (line.ngo() == 0)
            {
                continue;
            }
            RectangleF rectangleF = line.Bounds();
            if (rectangleF.IsEmpty)
            {
                continue;
            }
            if (!GeometryHelper.tug(startRow, line))
            {
                if (downward || stopAtGap)
                {
                    break;
                }
                continue;
            }
            ArrayList columns = FindNeighbours(reference, line, distanceLimit, offsetLimit);
            if (columns.Count == 0)
            {
                continue;
            }
            foreach (int index in columns)
            {
                result.ᜄ(new ElementBox(current, index, hws));
            }
            if (stopAtFirst)
            {
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// Returns, in row order, the column indices of non-container elements whose GeometryHelper.tue
    /// is below offsetLimit and that either pass GeometryHelper.ᜆ or have GeometryHelper.tud below
    /// distanceLimit.
    /// </summary>
    private ArrayList FindNeighbours(spr⃓ reference, ChildList row, float distanceLimit, float offsetLimit)
    {
        ArrayList arrayList = new ArrayList();
        for (int i = 0; i < row.ngo(); i++)
        {
            spr⃓ element = row.ᜀ(i);
            if (element is ContainerElement)
            {
                continue;
            }
            if (GeometryHelper.tue(reference, element) < offsetLimit)
            {
                if (GeometryHelper.ᜆ(reference, element) || GeometryHelper.tud(reference, element) < distanceLimit)
                {
                    arrayList.Add(i);
                }
            }
        }
        return arrayList;
    }

    /// <summary>
    /// Clears hwl first so that getters reached during the update, such as Bounds() inside
    /// UpdateCoverage, do not run Recalculate again. A group whose rows are all empty gets default
    /// values and Undefined style. Otherwise the updates run in a fixed order between hws.ᜊ() and
    /// hws.ᜂ(), and each of them enumerates this group.
    /// </summary>
    private void Recalculate()
    {
        hwl = false;
        if (!AllChildrenEmpty())
        {
            hws.ᜊ();
            NotifyParent();
            UpdateCentroid();
            UpdateAverageHeight();
            UpdateAnchor();
            UpdateCoverage();
            UpdateFontStyle();
            hws.ᜂ();
            return;
        }
        hwn = default(PointF);
        hwo = 0f;
        hwp = default(PointF);
        hwq = 0f;
        hwm = FontStyle.Undefined;
    }




    private void UpdateCentroid()
    {
        PointF pointF = AverageLocation(this);
        hwn = pointF;
    }




    private void UpdateAverageHeight()
    {
        float num = MeanHeight(this);
        hwo = num;
    }




    /// <summary>
    /// Uses the first element of row 0 as the anchor, so a group whose first row is empty throws
    /// even when later rows hold elements.
    /// </summary>
    private void UpdateAnchor()
    {
        if (hws.ᜋ() == 0 || hws.ᜀ(0).Count == 0)
        {
            throw new InvalidOperationException(Check.eo(13));
        }
        hwp = ((spr⃓)hws.ᜀ(0)[0]).Anchor();
    }




    /// <summary>
    /// Uses the group's own bounds as the frame, so the value is the covered share of that
    /// rectangle.
    /// </summary>
    private void UpdateCoverage()
    {
        hwq = CoverageRatio(this, Bounds().Width, Bounds().Height);
    }




    private void UpdateFontStyle()
    {
        FontStyle fontStyle = ComputeFontStyle(this);
        hwm = fontStyle;
    }




    /// <summary>
    /// Gets the behavioural row count of this grid container.
    /// </summary>
    internal int Count()
    {
        return hws.ᜋ();
    }




    /// <summary>
    /// Gets the list of columns bound for the primary index.
    /// </summary>
    internal ChildList GetRow(int row)
    {
        return new ChildList(hws.ᜀ(row));
    }




    /// <summary>
    /// Stores the flattened contents of value as the row's list.
    /// </summary>
    internal void SetRow(int row, ChildList value)
    {
        hws.ᜀ(row, value.Flatten());
    }




    /// <summary>
    /// Recalculates first when stale, then reads the rectangle from the store rather than from a
    /// cached field.
    /// </summary>
    internal override RectangleF Bounds()
    {
        if (hwl)
        {
            Recalculate();
        }
        return hws.ᜌ();
    }




    /// <summary>
    /// Concatenates each row's text and appends the Check.eo(5) string after every row, including
    /// the last.
    /// </summary>
    internal override string TextContent()
    {
        StringBuilder stringBuilder = new StringBuilder();
        for (int i = 0; i < hws.ᜋ(); i++)
        {
            ArrayList arrayList = hws.ᜀ(i);
            foreach (spr⃓ element in arrayList)
            {
                stringBuilder.Append(element.TextContent());
            }
            stringBuilder.Append(Check.eo(5));
        }
        return stringBuilder.ToString();
    }




    /// <summary>
    /// Delegates to the first element of row 0, so the group must have one.
    /// </summary>
    internal override RectangleF ContentBounds()
    {
        return (hws.ᜀ(0)[0] as spr⃓).ContentBounds();
    }




    /// <summary>
    /// Setting bounds has no effect; the rectangle always comes from the store.
    /// </summary>
    internal override void Bounds(RectangleF value)
    {
    }




    internal override PointF Centroid()
    {
        if (hwl)
        {
            Recalculate();
        }
        return hwn;
    }




    internal override float AverageHeight()
    {
        if (hwl)
        {
            Recalculate();
        }
        return hwo;
    }




    internal override PointF Anchor()
    {
        if (hwl)
        {
            Recalculate();
        }
        return hwp;
    }




    /// <summary>
    /// A value set here lasts only until the next Recalculate, which runs on the next read while
    /// the layout is stale and replaces it with the first element's anchor.
    /// </summary>
    internal override void Anchor(PointF value)
    {
        hwp = value;
    }




    internal override float Coverage()
    {
        if (hwl)
        {
            Recalculate();
        }
        return hwq;
    }




    internal override FontStyle CommonFontStyle()
    {
        if (hwl)
        {
            Recalculate();
        }
        return hwm;
    }




    internal double TotalLength()
    {
        return hws.ᜆ();
    }




    ElementBox IElementCursor.ᜃ()
    {
        return hws.ᜇ();
    }




    /// <summary>
    /// Returns the store's current ElementBox, which foreach loops over this group cast to
    /// ElementBox.
    /// </summary>
    public override object Current()
    {
        return hws.ᜇ();
    }




    /// <summary>
    /// Counts elements across all rows, unlike Count(), which counts rows: rows of 2, 0 and 3
    /// elements give 5.
    /// </summary>
    internal int NestedCount()
    {
        int num = 0;
        for (int i = 0; i < hws.ᜋ(); i++)
        {
            num += hws.ᜀ(i).Count;
        }
        return num;
    }




    internal override bool IsGroup()
    {
        return true;
    }




    /// <summary>
    /// Starts from negative infinity and takes a row's value when its magnitude exceeds the current
    /// best. With no rows it returns 0.
    /// </summary>
    internal override float MaxExtent()
    {
        float result = float.NegativeInfinity;
        for (int i = 0; i < Count(); i++)
        {
            if (result < System.Math.Abs(GetRow(i).MaxExtent()))
            {
                result = GetRow(i).MaxExtent();
            }
        }
        if (result == float.NegativeInfinity)
        {
            return 0f;
        }
        return result;
    }




    /// <summary>
    /// Returns an empty string for a group with no elements. Otherwise it returns the name shared
    /// by all elements, or the Check.eo(6) string as soon as one name differs from the first.
    /// </summary>
    internal override string Name()
    {
        if (AllChildrenEmpty())
        {
            return string.Empty;
        }
        string result = GetRow(0).ᜀ(0).Name();
        foreach (ElementBox box in this)
        {
            string text = box.ᜇ().Name();
            if (result != text)
            {
                result = Check.eo(6);
                break;
            }
        }
        return result;
    }




    /// <summary>
    /// Averages the rows' average widths over the row count, empty rows included, so rows reporting
    /// 4 and 0 give 2. A group with no rows or only empty rows returns 0 before any division.
    /// </summary>
    internal override float AverageWidth()
    {
        float num = 0f;
        for (int i = 0; i < Count(); i++)
        {
            num += GetRow(i).AverageWidth();
        }
        if (AllChildrenEmpty())
        {
            return 0f;
        }
        return num / (float)Count();
    }




    internal override bool IsVisible()
    {
        return true;
    }




    static PageElementGroup()
    {
        hwt = -1;
        hwu = float.PositiveInfinity;
    }
}
