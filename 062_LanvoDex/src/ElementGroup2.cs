/*
 * Groups layout elements into an ordered grid of columns and answers layout questions about them:
 * which members fall in a region, which neighbours lie beside or around a given member, and
 * aggregate measures such as centroid, average height, coverage and font style. Members are added
 * through the grid, each addition reparents the element and marks the group dirty, and the cached
 * measures are rebuilt lazily by the next getter that needs them. The group is its own enumerator
 * and cursor, so every enumeration shares one position stored in the grid; methods that enumerate
 * while a caller may also be enumerating save and restore that position around their loop.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal class ElementGroup2 : LayoutElement, Cursor2, IEnumerator, IEnumerable
{
    internal static readonly int noIndex = -1;

    internal static readonly float posInfinity = float.PositiveInfinity;

    /// <summary>
    /// Dirty flag set by every mutation through PropagateToParent; the lazy getters (Bounds,
    /// Anchor, Scale, IsEnabled, Opacity, Style) check it and call Recompute, which clears it.
    /// </summary>
    private bool needsLayout;

    private FontStyle dominantFontStyle;

    private PointF centroid;

    private float averageHeight;

    private PointF position;

    private float coverage;

    /// <summary>
    /// Reused by GetSortedPlacements across calls, so a list returned earlier is cleared and
    /// refilled by the next call.
    /// </summary>
    private PageElementList placements;

    /// <summary>
    /// Holds the members in column order and also the shared enumeration position used by MoveNext,
    /// Current and the Cursor2 members.
    /// </summary>
    private ElementGrid columns;

    #region Constructor

    internal ElementGroup2()
    {
        needsLayout = true;
        columns = new ElementGrid();
    }

    /// <summary>
    /// Adds the items one at a time through AddElement, so each is reparented and the group is
    /// marked dirty once per item.
    /// </summary>
    internal ElementGroup2(ArrayList list)
    {
        needsLayout = true;

        columns = new ElementGrid();

        foreach (LayoutElement item in list)
        {
            this.AddElement(item);
        }
    }

    #endregion

    #region Method

    /// <summary>
    /// Always returns true; the element becomes a child of this group and the cached measures are
    /// invalidated.
    /// </summary>
    internal virtual bool AddElement(LayoutElement element)
    {
        columns.Add(element);

        element.Parent = this;

        this.PropagateToParent();

        return true;
    }

    /// <summary>
    /// Enumerating the other group resets that group's shared cursor; each of its elements is
    /// reparented to this group by AddElement.
    /// </summary>
    internal void AddGroup(ElementGroup2 group)
    {
        foreach (LayoutItem item in group)
        {
            this.AddElement(item.Element);
        }
    }

    /// <summary>
    /// Walks columns in order and items in order within each column, so the result keeps the grid's
    /// reading order.
    /// </summary>
    internal ArrayList Flatten()
    {
        ArrayList list = new ArrayList();
        for (int i = 0; i < columns.GetColumnCount(); i++)
        {
            for (int j = 0; j < columns.GetColumn(i).Count; j++)
            {
                list.Add(columns.GetColumn(i)[j]);
            }
        }
        return list;
    }

    /// <summary>
    /// The font style is cleared here as well as the dirty flag being set, so Style reports a
    /// freshly computed value on its next call.
    /// </summary>
    internal override void PropagateToParent()
    {
        this.dominantFontStyle = FontStyle.Undefined;

        needsLayout = true;

        base.PropagateToParent();
    }

    /// <summary>
    /// Draws a pen-styled line shape from the group's position to a point 2 units right of its
    /// Location, then lets every child render itself in enumeration order.
    /// </summary>
    internal override void Accept(RenderTarget target)
    {
        PointF pCurrent = new PointF(Location.X + 2f, Location.Y);

        ShapePath marker = ShapePath.FromLine(this.IsEnabled(), pCurrent);

        marker.Options = new PenOptions(ArgbColor.PredefinedColor030);

        target.Draw(marker);

        foreach (LayoutItem item in this)
        {
            item.Element.Accept(target);
        }
    }

    /// <summary>
    /// Either clears and re-sorts the cached list or creates it, then adds one LayoutItem for every
    /// column and item index pair.
    /// </summary>
    internal PageElementList GetSortedPlacements(PageElementSortDimensionEnum dimension,
        bool ascendingOrder)
    {
        if (placements != null)
        {
            placements.Clear();
            placements.SetSortOrder(dimension, ascendingOrder);
        }
        else
        {
            placements = new PageElementList(dimension, ascendingOrder);
        }

        for (int i = 0; i < ColumnCount; i++)
        {
            for (int j = 0; j < columns.GetColumn(i).Count; j++)
            {
                placements.AddElement(new LayoutItem(i, j, columns));
            }
        }

        // The sort order is applied again after filling so the added items are ordered by the
        // requested dimension and direction.
        placements.SetSortOrder(dimension, ascendingOrder);

        return placements;
    }

    /// <summary>
    /// Unlike repeated AddElement calls, the grid takes all elements at once and the group is
    /// marked dirty only a single time after every item is reparented.
    /// </summary>
    internal virtual void AddRange(ArrayList elements)
    {
        columns.AddRange(elements);

        foreach (LayoutElement item in elements)
        {
            item.Parent = this;
        }

        this.PropagateToParent();
    }

    /// <summary>
    /// Stops at the first SpacerElement found; an empty group returns false.
    /// </summary>
    internal bool ContainsSpacer()
    {
        bool rlt = false;

        foreach (LayoutItem item in this)
        {
            if (item.Element is SpacerElement)
            {
                rlt = true;
                break;
            }
        }

        return rlt;
    }

    internal void InsertElement(LayoutElement element)
    {
        columns.Insert(element);

        this.PropagateToParent();
    }

    /// <summary>
    /// Cursor2 members map onto the grid cursor: Source resets it, HasFormattedElements advances a
    /// column, Location advances an item, AllValid reads the current item.
    /// </summary>
    void Cursor2.Source()
    {
        columns.Reset();
    }

    public override void Reset()
    {
        columns.Reset();
    }

    bool Cursor2.HasFormattedElements()
    {
        return columns.MoveNextColumn();
    }

    bool Cursor2.Location()
    {
        return columns.MoveNextItem();
    }

    /// <summary>
    /// Advances within the current column and, when that column is exhausted, moves to the next
    /// column and tries again, skipping empty columns; returns false only once no column is left.
    /// </summary>
    public override bool MoveNext()
    {
        bool rlt = columns.MoveNextItem();

        while (!rlt)
        {
            if (!columns.MoveNextColumn())
            {
                return rlt;
            }

            rlt = columns.MoveNextItem();
        }

        return rlt;
    }

    /// <summary>
    /// Returns the group itself after resetting, so any two cursors or enumerators obtained from
    /// one group share the same position.
    /// </summary>
    internal Cursor2 GetCursor()
    {
        Cursor2 rlt = this;

        rlt.Source();

        return rlt;
    }

    public override IEnumerator GetEnumerator()
    {
        IEnumerator rlt = this;

        rlt.Reset();

        return rlt;
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        // Routes the non-generic interface call to the overridden GetEnumerator so both paths
        // reset the shared cursor.
        return ((LayoutElement) this).GetEnumerator();
    }

    internal bool HasColumns()
    {
        return columns.HasColumns();
    }

    /// <summary>
    /// Keeps only members whose bounds overlap the area in both axes.
    /// </summary>
    internal PageElementList GetVisibleItems(RectangleF area)
    {
        return this.ClipPlacements(area, true);
    }

    /// <summary>
    /// Members whose overlap with the area is wider and taller than 2 units are moved into a new
    /// FilteredGroup and removed from this one; Reflow then drops any nested groups left empty and
    /// rebuilds the grid.
    /// </summary>
    internal FilteredGroup FilterVisible(RectangleF area)
    {
        PageElementList selected = this.SelectPlacements(area, 2f, false);

        FilteredGroup rlt = new FilteredGroup();

        foreach (LayoutItem item in selected)
        {
            rlt.AddElement(item.Element);
            item.Remove();
        }

        Reflow();

        return rlt;
    }

    /// <summary>
    /// Returns null for an empty area; otherwise collects members whose bounds intersect it, and
    /// when overlapBothAxes is set also requires LayoutGeometry to report overlap on both axes.
    /// </summary>
    internal PageElementList ClipPlacements(RectangleF area, bool overlapBothAxes)
    {
        if (area.IsEmpty)
        {
            return null;
        }

        PageElementList rlt = new PageElementList();

        // The foreach below resets the shared cursor, so its position is saved first and restored
        // afterwards to leave any outer enumeration where it was.
        columns.SaveCursor();

        foreach (LayoutItem item in this)
        {
            RectangleF rectangle = RectangleF.Intersect(item.Element.Bounds(), area);

            if (rectangle.IsEmpty)
            {
                continue;
            }

            if (!overlapBothAxes
                || LayoutGeometry.OverlapsInBothAxesRects(item.Element.Bounds(), area))
            {
                rlt.AddElement(item);
            }
        }

        columns.RestoreCursor();

        return rlt;
    }

    internal PageElementList SelectWithin(RectangleF area, float scale)
    {
        return this.SelectPlacements(area, scale, true);
    }

    /// <summary>
    /// Descends into selected nested groups and returns only their leaf members, merged with the
    /// leaf members selected at this level.
    /// </summary>
    internal PageElementList SelectNested(RectangleF area, float scale)
    {
        PageElementList rlt = new PageElementList();

        PageElementList selected = this.SelectWithin(area, scale);

        foreach (LayoutItem item in selected)
        {
            if (item.Element is ElementGroup2)
            {
                rlt.UnionWith(((ElementGroup2) item.Element).SelectNested(area, scale));
            }
            else
            {
                rlt.AddElement(item);
            }
        }

        return rlt;
    }

    /// <summary>
    /// With byCoverage the intersection must cover enough of the area or of the element (see
    /// IsCovered); without it the intersection only needs width and height both above scale.
    /// </summary>
    internal PageElementList SelectPlacements(RectangleF area, float scale, bool byCoverage)
    {
        if (area.IsEmpty)
        {
            return null;
        }

        PageElementList rlt = new PageElementList();

        columns.SaveCursor();

        foreach (LayoutItem item in this)
        {
            RectangleF rectangle = RectangleF.Intersect(item.Element.Bounds(), area);

            if (rectangle.IsEmpty)
            {
                continue;
            }

            if (byCoverage)
            {
                if (IsCovered(item, scale, rectangle, area))
                {
                    rlt.AddElement(item);
                }
            }
            else if (IsLargerThan(scale, rectangle))
            {
                rlt.AddElement(item);
            }
        }

        columns.RestoreCursor();

        return rlt;
    }

    /// <summary>
    /// True if the intersection covers more than scale of the area, e.g. intersection area 30 over
    /// area 100 with scale 0.25 gives 0.3; failing that, the horizontal overlap in either argument
    /// order must be exactly 1 with the vertical overlap in that same order above scale.
    /// </summary>
    private static bool IsCovered(LayoutItem item, float scale, RectangleF intersection, RectangleF area)
    {
        if (LayoutGeometry.GetArea(intersection) / LayoutGeometry.GetArea(area) > scale)
        {
            return true;
        }

        if (LayoutGeometry.GetHorizontalOverlap(item.Element.Bounds(), area) == 1f
            && LayoutGeometry.GetVerticalOverlap(item.Element.Bounds(), area) > scale)
        {
            return true;
        }

        if (LayoutGeometry.GetHorizontalOverlap(area, item.Element.Bounds()) != 1f)
        {
            return false;
        }

        return LayoutGeometry.GetVerticalOverlap(area, item.Element.Bounds()) > scale;
    }

    /// <summary>
    /// Both sides must exceed scale, so with scale 2 a 3 by 1 rectangle is rejected and a 3 by 3
    /// one is accepted.
    /// </summary>
    private static bool IsLargerThan(float scale, RectangleF rectangle)
    {
        if (rectangle.Width > scale)
        {
            return rectangle.Height > scale;
        }

        return false;
    }

    /// <summary>
    /// Searches backwards from the item's column and stops after the first column holding a nearby
    /// member.
    /// </summary>
    internal PageElementList LayoutHorizontal(LayoutItem item, float verticalGap, float horizontalGap)
    {
        return this.CollectAdjacent(item.ColumnIndex, item.ItemIndex, verticalGap, horizontalGap, false, true);
    }

    /// <summary>
    /// Searches backwards, stops at the first column with a nearby member and also stops on
    /// reaching a column that is not on the same line.
    /// </summary>
    internal PageElementList LayoutVertical(LayoutItem item, float verticalGap, float horizontalGap)
    {
        return this.CollectAdjacent(item.ColumnIndex, item.ItemIndex, verticalGap, horizontalGap, false, true, true);
    }

    internal PageElementList LayoutOverlay(LayoutItem item, float verticalGap, float horizontalGap)
    {
        return this.CollectAdjacent(item.ColumnIndex, item.ItemIndex, verticalGap, horizontalGap, true, true, true);
    }

    internal PageElementList LayoutStacked(LayoutItem item, float verticalGap, float horizontalGap)
    {
        return this.CollectAdjacent(item.ColumnIndex, item.ItemIndex, verticalGap, horizontalGap, true, true);
    }

    /// <summary>
    /// Collects nearby members from every following column on the same line, then inserts nearby
    /// members of the item's own column at the front, excluding the item itself.
    /// </summary>
    internal PageElementList LayoutColumns(LayoutItem item, float verticalGap, float horizontalGap)
    {
        PageElementList rlt = this.CollectAdjacent(item.ColumnIndex, item.ItemIndex,
                                                   verticalGap, horizontalGap, true, false);

        ArrayList nearby = this.FindNearby(item.Element, this.GetItemAt(item.ColumnIndex),
                                           horizontalGap, verticalGap);

        foreach (int index in nearby)
        {
            if (index == item.ItemIndex)
            {
                continue;
            }

            rlt.InsertFirst(new LayoutItem(item.ColumnIndex, index, columns));
        }

        return rlt;
    }

    /// <summary>
    /// Same as LayoutColumns but scanning the preceding columns, where columns on other lines are
    /// skipped rather than ending the search.
    /// </summary>
    internal PageElementList LayoutRows(LayoutItem item, float verticalGap, float horizontalGap)
    {
        PageElementList rlt = this.CollectAdjacent(item.ColumnIndex, item.ItemIndex,
                                                   verticalGap, horizontalGap, false, false);

        ArrayList nearby = this.FindNearby(item.Element, this.GetItemAt(item.ColumnIndex),
                                           horizontalGap, verticalGap);

        foreach (int index in nearby)
        {
            if (index == item.ItemIndex)
            {
                continue;
            }

            rlt.InsertFirst(new LayoutItem(item.ColumnIndex, index, columns));
        }

        return rlt;
    }

    /// <summary>
    /// Returns every member that is a horizontal neighbour of the item and lies to its left;
    /// LayoutPlain instead returns neighbours starting at or right of the item's left edge.
    /// </summary>
    internal PageElementList LayoutFlow(LayoutItem item, float verticalGap, float horizontalGap)
    {
        PageElementList rlt = this.CollectAligned(item.ColumnIndex, item.ItemIndex,
                                                  verticalGap, horizontalGap, true, false);
        return rlt;
    }

    internal PageElementList LayoutPlain(LayoutItem item, float verticalGap, float horizontalGap)
    {
        PageElementList rlt = this.CollectAligned(item.ColumnIndex, item.ItemIndex,
                                                  verticalGap, horizontalGap, false, false);
        return rlt;
    }

    /// <summary>
    /// Reflows nested groups first so their emptiness is known, removes the ones left with no
    /// elements, invalidates upward through the base class and returns the result of rebuilding the
    /// grid.
    /// </summary>
    internal virtual bool Reflow()
    {
        foreach (LayoutItem item in this)
        {
            if (item.Element is ElementGroup2)
            {
                ElementGroup2 group = (ElementGroup2) item.Element;

                group.Reflow();

                if (group.ElementCount == 0)
                {
                    item.Remove();
                }
            }
        }

        base.PropagateToParent();

        return columns.Rebuild();
    }

    internal LayoutItem CreatePlacement(int column, int index)
    {
        return new LayoutItem(column, index, columns);
    }

    internal void ClearColumns()
    {
        columns.ClearColumns();
    }

    /// <summary>
    /// Checks column sizes rather than the column count, so a group holding only empty columns
    /// counts as empty.
    /// </summary>
    internal bool IsEmpty()
    {
        bool rlt = true;

        for (int i = 0; i < columns.GetColumnCount(); i++)
        {
            if (this.GetItemAt(i).PointCount != 0)
            {
                rlt = false;
                break;
            }
        }

        return rlt;
    }

    internal void RemoveElement(LayoutElement element)
    {
        columns.Update(element);
    }

    /// <summary>
    /// After compacting the grid, the parent group is handed this group through RemoveElement,
    /// which passes it to the parent grid's Update.
    /// </summary>
    private void CompactColumns()
    {
        columns.Compact();

        if (Parent != null)
        {
            ((ElementGroup2) Parent).RemoveElement(this);
        }
    }

    /// <summary>
    /// Returns Undefined for no items, the shared style when all items agree, and Mixed as soon as
    /// one item differs from the first.
    /// </summary>
    internal static FontStyle ComputeFontStyle(IEnumerable items)
    {
        FontStyle rlt = FontStyle.Undefined;

        bool first = true;

        foreach (LayoutItem item in items)
        {
            if (first)
            {
                rlt = item.Element.Style();
                first = false;
            }

            if (rlt != item.Element.Style())
            {
                rlt = FontStyle.Mixed;
                break;
            }
        }

        return rlt;
    }

    /// <summary>
    /// Plain mean of the members' anchor points; Recompute calls it only for a non-empty group, so
    /// count is never zero there.
    /// </summary>
    internal static PointF ComputeCentroid(IEnumerable items)
    {
        float x = 0f;
        float y = 0f;
        float count = 0f;

        foreach (LayoutItem item in items)
        {
            LayoutElement element = item.Element;

            x += element.Anchor().X;
            y += element.Anchor().Y;
            count++;
        }

        return new PointF(x / count, y / count);
    }

    /// <summary>
    /// Averages each member's Scale value, which for nested groups is itself their own average
    /// height.
    /// </summary>
    internal static float ComputeAverageHeight(IEnumerable items)
    {
        float sum = 0f;
        int count = 0;

        foreach (LayoutItem item in items)
        {
            LayoutElement element = item.Element;

            sum += element.Scale();
            count++;
        }

        return sum / count;
    }

    /// <summary>
    /// Block elements contribute their full bounding area and other elements their area weighted by
    /// Opacity, divided by the given width times height; e.g. a 10 by 10 box with a 5 by 4 block
    /// and a 4 by 5 element of opacity 0.5 gives (20 + 10) / 100 = 0.3. A zero width or height
    /// yields 0.
    /// </summary>
    internal static float ComputeCoverage(IEnumerable items, float width, float height)
    {
        float area = 0f;

        foreach (LayoutItem item in items)
        {
            LayoutElement element = item.Element;

            if (element is BlockElement)
            {
                area += element.Bounds().Width * element.Bounds().Height;
            }
            else
            {
                area += element.Opacity() * element.Bounds().Width * element.Bounds().Height;
            }
        }

        if (width * height == 0f)
        {
            return 0f;
        }

        return area / (width * height);
    }

    /// <summary>
    /// Scans every column from its first item, skipping the origin and marker elements; goon keeps
    /// a column scan going and, in leftward mode, turns false at the first candidate whose right
    /// edge passes the origin's right edge, ending that column.
    /// </summary>
    private PageElementList CollectAligned(int column, int index, float verticalGap,
                                           float horizontalGap, bool leftward, bool firstOnly)
    {
        PageElementList rlt = new PageElementList();

        LayoutElement origin = this.GetItemAt(column).GetItemAt(index);

        for (int i = 0; i < ColumnCount; i++)
        {
            bool goon = columns.GetColumn(i).Count != 0;

            int j = 0;

            while (goon)
            {
                if (i != column || j != index)
                {
                    LayoutElement candidate = this.GetItemAt(i).GetItemAt(j);

                    if (!(candidate is MarkerElement))
                    {
                        goon = !leftward || candidate.Bounds().Right <= origin.Bounds().Right;

                        // A candidate qualifies when it is a horizontal neighbour and, outside
                        // leftward mode, does not start left of the origin; firstOnly returns the
                        // list right after the first match.
                        if (goon
                            && LayoutGeometry.IsHorizontalNeighbor(origin, candidate)
                            && (leftward || candidate.Bounds().Left >= origin.Bounds().Left))
                        {
                            rlt.AddElement(new LayoutItem(i, j, columns));

                            if (firstOnly)
                            {
                                return rlt;
                            }
                        }
                    }
                }

                // Ends the column scan after its last item; a skipped origin or marker leaves goon
                // as it was.
                goon = goon && j + 1 < columns.GetColumn(i).Count;

                j++;
            }
        }

        return rlt;
    }

    private PageElementList CollectAdjacent(int column, int index, float verticalGap,
                                            float horizontalGap, bool forward, bool stopAtFirst)
    {
        return this.CollectAdjacent(column, index, verticalGap, horizontalGap, forward, stopAtFirst, false);
    }

    /// <summary>
    /// Steps one column at a time from the origin's column, forward or backward, skipping columns
    /// that are empty or have empty bounds, and adds the nearby members of each column judged on
    /// the same line as the origin's column.
    /// </summary>
    private PageElementList CollectAdjacent(int column, int index, float verticalGap,
                                            float horizontalGap, bool forward, bool stopAtFirst,
                                            bool stopAtLineBreak)
    {
        PageElementList rlt = new PageElementList();

        LayoutElement origin = this.GetItemAt(column).GetItemAt(index);

        int current = column;

        PointList originColumn = this.GetItemAt(column);

        while (true)
        {
            if (forward)
            {
                current++;

                if (current >= ColumnCount)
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

            PointList candidateColumn = this.GetItemAt(current);

            if (candidateColumn.PointCount == 0)
            {
                continue;
            }

            RectangleF rectangle = candidateColumn.Bounds();

            if (rectangle.IsEmpty)
            {
                continue;
            }

            // A column on another line ends a forward search, or a backward one when
            // stopAtLineBreak is set; otherwise a backward search skips it and keeps looking
            // further back.
            if (!LayoutGeometry.IsSameLine(originColumn, candidateColumn))
            {
                if (forward || stopAtLineBreak)
                {
                    break;
                }

                continue;
            }

            ArrayList nearby = this.FindNearby(origin, candidateColumn, horizontalGap, verticalGap);

            if (nearby.Count == 0)
            {
                continue;
            }

            foreach (int item in nearby)
            {
                rlt.AddElement(new LayoutItem(current, item, columns));
            }

            // With stopAtFirst only the closest column that produced matches contributes; columns
            // without matches never stop the search.
            if (stopAtFirst)
            {
                break;
            }
        }

        return rlt;
    }

    /// <summary>
    /// Returns indices within the candidate column, not elements, so callers build LayoutItems from
    /// them; a candidate must be vertically closer than verticalGap and either overlap the origin
    /// horizontally or be closer than horizontalGap.
    /// </summary>
    private ArrayList FindNearby(LayoutElement origin, PointList candidates,
                                 float horizontalGap, float verticalGap)
    {
        ArrayList rlt = new ArrayList();

        for (int i = 0; i < candidates.PointCount; i++)
        {
            LayoutElement candidate = candidates.GetItemAt(i);

            if (candidate is MarkerElement)
            {
                continue;
            }

            if (!(LayoutGeometry.GetVerticalGap(origin, candidate) < verticalGap))
            {
                continue;
            }

            if (LayoutGeometry.HasHorizontalOverlap(origin, candidate)
                || LayoutGeometry.GetHorizontalGap(origin, candidate) < horizontalGap)
            {
                rlt.Add(i);
            }
        }

        return rlt;
    }

    /// <summary>
    /// The flag is cleared before the work because the Update steps and CompactColumns call getters
    /// that would otherwise re-enter Recompute.
    /// </summary>
    private void Recompute()
    {
        needsLayout = false;

        if (!IsEmpty())
        {
            // The Compute helpers enumerate the group itself, which resets the shared cursor, so
            // the caller's position is saved and restored around them.
            columns.SaveCursor();
            CompactColumns();
            UpdateCentroid();
            UpdateAverageHeight();
            UpdatePosition();
            UpdateCoverage();
            UpdateFontStyle();
            columns.RestoreCursor();
            return;
        }

        // An empty group reports zeroed measures and an undefined style instead of computing
        // averages over no members.
        centroid = default(PointF);
        averageHeight = 0f;
        position = default(PointF);
        coverage = 0f;
        dominantFontStyle = FontStyle.Undefined;
    }

    private void UpdateCentroid()
    {
        centroid = ComputeCentroid(this);
    }

    private void UpdateAverageHeight()
    {
        averageHeight = ComputeAverageHeight(this);
    }

    /// <summary>
    /// Requires the first column to contain an element, otherwise throws InvalidOperationException;
    /// the position is taken from that first element's IsEnabled value.
    /// </summary>
    private void UpdatePosition()
    {
        if (columns.GetColumnCount() == 0 || columns.GetColumn(0).Count == 0)
        {
            throw new InvalidOperationException(PdfNamedAction.DecryptString("", 0));
        }

        position = ((LayoutElement) columns.GetColumn(0)[0]).IsEnabled();
    }

    private void UpdateCoverage()
    {
        coverage = ComputeCoverage(this, Bounds.Width, Bounds.Height);
    }

    private void UpdateFontStyle()
    {
        dominantFontStyle = ComputeFontStyle(this);
    }

    #endregion

    #region Properteis

    internal int ColumnCount
    {
        get
        {
            return columns.GetColumnCount();
        }
    }

    /// <summary>
    /// Wraps a single grid column in a PointList so callers can read its count, bounds, weight and
    /// width.
    /// </summary>
    internal PointList GetItemAt(int index)
    {
        return new PointList(columns.GetColumn(index));
    }

    /// <summary>
    /// The column is flattened before being stored in the grid.
    /// </summary>
    internal void SetItemAt(int index, PointList column)
    {
        columns.SetColumn(index, column.Flatten());
    }

    /// <summary>
    /// Recomputes first when dirty because compaction during Recompute can change the grid whose
    /// bounds are returned.
    /// </summary>
    internal override RectangleF Bounds()
    {
        if (needsLayout)
        {
            Recompute();
        }

        return columns.GetBounds();
    }

    /// <summary>
    /// Concatenates the labels of each column's members and closes every column with " ]", so
    /// column boundaries stay visible in the text.
    /// </summary>
    internal override string Label()
    {
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < columns.GetColumnCount(); i++)
        {
            foreach (LayoutElement item in columns.GetColumn(i))
            {
                sb.Append(item.Label());
            }
            sb.Append(" ]");
        }

        return sb.ToString();
    }

    internal override PointF Anchor()
    {
        if (needsLayout)
        {
            Recompute();
        }

        return centroid;
    }

    internal override float Scale()
    {
        if (needsLayout)
        {
            Recompute();
        }

        return averageHeight;
    }

    internal override PointF IsEnabled()
    {
        if (needsLayout)
        {
            Recompute();
        }

        return position;
    }

    /// <summary>
    /// Overwrites the cached position directly; if the group is dirty, the next getter's Recompute
    /// replaces it with the first element's position.
    /// </summary>
    internal override void SetPosition(PointF value)
    {
        position = value;
    }

    internal override float Opacity()
    {
        if (needsLayout)
        {
            Recompute();
        }

        return coverage;
    }

    internal override FontStyle Style()
    {
        if (needsLayout)
        {
            Recompute();
        }

        return dominantFontStyle;
    }

    /// <summary>
    /// Delegates to the first element of the first column, so it needs a non-empty first column.
    /// </summary>
    internal override RectangleF GetArea()
    {
        return ((LayoutElement) columns.GetColumn(0)[0]).GetArea();
    }

    internal override void SetArea(RectangleF bounds)
    {
    }

    internal double Length
    {
        get
        {
            return columns.GetLength();
        }
    }

    LayoutItem Cursor2.AllValid()
    {
        return columns.GetCurrent();
    }

    public override object Current
    {
        get
        {
            return columns.GetCurrent();
        }
    }

    internal int ElementCount
    {
        get
        {
            int count = 0;
            for (int i = 0; i < columns.GetColumnCount(); i++)
            {
                count += columns.GetColumn(i).Count;
            }
            return count;
        }
    }

    internal override bool IsVisible()
    {
        return true;
    }

    /// <summary>
    /// Walks the column weights, keeping a column's weight whenever its absolute value exceeds the
    /// value kept so far; a group with no columns returns 0.
    /// </summary>
    internal override float Weight()
    {
        float rlt = float.NegativeInfinity;
        for (int i = 0; i < this.ColumnCount; i++)
        {
            if (rlt < Math.Abs(this.GetItemAt(i).Weight()))
            {
                rlt = this.GetItemAt(i).Weight();
            }
        }

        return rlt == float.NegativeInfinity ? 0f : rlt;
    }

    /// <summary>
    /// Returns an empty string for an empty group, the common caption when every member shares the
    /// first member's caption, and a fixed literal once any caption differs.
    /// </summary>
    internal override string Caption()
    {
        string str = "";

        if (IsEmpty())
        {
            return str;
        }

        str = this.GetItemAt(0).GetItemAt(0).Caption();

        foreach (LayoutItem item in this)
        {
            string temp = item.Element.Caption();

            if (str != temp)
            {
                str = "按列排方式";
                break;
            }
        }

        return str;
    }

    /// <summary>
    /// Mean width per column, e.g. columns of width 4 and 8 give 6; an empty group returns 0 even
    /// if columns exist.
    /// </summary>
    internal override float Width()
    {
        float sum = 0f;
        for (int i = 0; i < ColumnCount; i++)
        {
            sum += this.GetItemAt(i).Width();
        }

        if (IsEmpty())
        {
            return 0f;
        }

        return sum / ColumnCount;
    }

    internal override bool IsSelected()
    {
        return true;
    }

    #endregion
}
