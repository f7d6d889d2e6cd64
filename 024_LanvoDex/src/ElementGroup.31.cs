/*
 * Groups page elements into lines held by an ElementStore and exposes them as one composite
 * element whose bounds, average point, average scale, anchor point, fill ratio and font style are
 * derived from its children. Every mutation calls Invalidate, and each derived getter first runs
 * Recalculate while isDirty is set, so aggregates are rebuilt lazily on the next read. The group
 * is its own enumerator: foreach walks line by line, item by item, through a cursor kept in the
 * store, which is why the rectangle queries bracket their loops with SavePosition and
 * RestorePosition. Rectangle queries return ElementSelections of ElementItems, and the
 * ComputeLayout methods find neighbours of one item on nearby lines or on its own line.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;
using PageElementSortDimensionEnum = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum;

internal class ElementGroup : ElementBase, IElementCursor, IEnumerator, IEnumerable
{
    private static int noIndex;
    private static float noLimit;

    /// <summary>
    /// True while the cached aggregate fields below may be stale; set by the constructor and
    /// Invalidate, and cleared at the start of Recalculate.
    /// </summary>
    private bool isDirty;
    private FontStyle style;
    private PointF averagePoint;
    private float averageScale;
    private PointF anchorPoint;
    private float fillRatio;
    /// <summary>
    /// Kept between BuildLayout calls so the same ElementSelection is cleared and refilled rather
    /// than recreated.
    /// </summary>
    private ElementSelection layout;
    /// <summary>
    /// Holds the lines of child elements and the cursor that MoveNext, Reset and CurrentItem use.
    /// </summary>
    private ElementStore store;

    static ElementGroup()
    {
        noIndex = -1;
        noLimit = float.PositiveInfinity;
    }

    internal ElementGroup()
    {
        isDirty = true;
        store = new ElementStore();
    }

    internal ElementGroup(ArrayList elements)
        : this()
    {
        foreach (ElementBase element in elements)
        {
            this.AddElement(element);
        }
    }

    /// <summary>
    /// Always returns true; the element's Parent is set to this group and the cached aggregates are
    /// marked stale.
    /// </summary>
    internal virtual bool AddElement(ElementBase element)
    {
        this.store.Add(element);
        element.Parent = this;
        this.Invalidate();
        return true;
    }

    /// <summary>
    /// Iterates the other group with its own cursor and re-adds each element here, which also
    /// reparents it to this group.
    /// </summary>
    internal void AppendGroup(ElementGroup group)
    {
        foreach (ElementItem item in group)
        {
            this.AddElement(item.GetElement());
        }
    }

    /// <summary>
    /// Flattens all lines into one list in line order, then item order within each line.
    /// </summary>
    internal ArrayList GetElements()
    {
        ArrayList arrayList = new ArrayList();
        for (int i = 0; i < this.store.LineCount(); i++)
        {
            for (int j = 0; j < this.store.GetLine(i).Count; j++)
            {
                arrayList.Add(this.store.GetLine(i)[j]);
            }
        }
        return arrayList;
    }

    /// <summary>
    /// Resets style and sets isDirty, so the next read of any derived property triggers
    /// Recalculate.
    /// </summary>
    internal override void Invalidate()
    {
        this.style = FontStyle.Undefined;
        this.isDirty = true;
        base.Invalidate();
    }

    internal override void Draw(IRenderTarget target)
    {
        PointF end = new PointF(this.AnchorPoint.X + 2f, this.AnchorPoint.Y);
        LineShape line = LineShape.Between(this.AnchorPoint, end);
        line.SetBrush(new BrushSource(PresetColors.Highlight));
        target.Add((RenderElement)line);
        foreach (ElementItem item in this)
        {
            item.GetElement().Draw(target);
        }
    }

    /// <summary>
    /// In the reuse branch, the Sort call before the items are added records the new dimension and
    /// order on the existing selection; the final Sort then orders the freshly added items.
    /// </summary>
    internal ElementSelection BuildLayout(PageElementSortDimensionEnum dimension, bool ascending)
    {
        if (this.layout == null)
        {
            this.layout = new ElementSelection(dimension, ascending);
        }
        else
        {
            this.layout.Clear();
            this.layout.Sort(dimension, ascending);
        }
        // One ElementItem is created for each position in each line, so the selection refers to
        // positions in the store rather than copying elements.
        for (int lineIndex = 0; lineIndex < this.ChildCount; lineIndex++)
        {
            for (int itemIndex = 0; itemIndex < this.store.GetLine(lineIndex).Count; itemIndex++)
            {
                this.layout.Add(new ElementItem(lineIndex, itemIndex, this.store));
            }
        }
        this.layout.Sort(dimension, ascending);
        return this.layout;
    }

    /// <summary>
    /// Adds the whole list to the store first, then reparents each element, and invalidates once
    /// rather than per element.
    /// </summary>
    internal virtual void AddElements(ArrayList elements)
    {
        this.store.AddRange(elements);
        foreach (ElementBase element in elements)
        {
            element.Parent = this;
        }
        this.Invalidate();
    }

    /// <summary>
    /// Checks only direct children and stops at the first SpecialElement found.
    /// </summary>
    internal bool ContainsSpecialElement()
    {
        bool result = false;
        foreach (ElementItem item in this)
        {
            if (item.GetElement() is SpecialElement)
            {
                result = true;
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// Invalidates afterwards so aggregates are recomputed without the removed element.
    /// </summary>
    internal void RemoveElement(ElementBase element)
    {
        this.store.Remove(element);
        this.Invalidate();
    }

    void IElementCursor.Reset()
    {
        this.store.Reset();
    }

    /// <summary>
    /// Resets the store's cursor just like IElementCursor.Reset; ClearChildren is the member that
    /// calls store.Clear.
    /// </summary>
    public override void ClearElements()
    {
        this.store.Reset();
    }

    bool IElementCursor.MoveNextLine()
    {
        return this.store.MoveNextLine();
    }

    bool IElementCursor.MoveNextItem()
    {
        return this.store.MoveNextItem();
    }

    /// <summary>
    /// Tries the next item in the current line; when that fails, it advances line by line until a
    /// line yields an item or the lines run out, so empty lines are skipped.
    /// </summary>
    public override bool MoveNext()
    {
        bool moved = this.store.MoveNextItem();
        while (!moved && this.store.MoveNextLine())
        {
            moved = this.store.MoveNextItem();
        }
        return moved;
    }

    /// <summary>
    /// Resets the shared cursor and hands back the group itself through its cursor interface.
    /// </summary>
    internal IElementCursor Restart()
    {
        IElementCursor cursor = this;
        cursor.Reset();
        return cursor;
    }

    /// <summary>
    /// Returns the group itself after resetting it, so every enumeration of one group shares the
    /// single cursor held in the store.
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

    internal bool HasElements()
    {
        return this.store.HasItems();
    }

    internal ElementSelection FindEntries(RectangleF area)
    {
        return this.CollectEntries(area, true);
    }

    /// <summary>
    /// Selects non-strictly with a size of 2: an item is taken only if its overlap with the area is
    /// wider and taller than 2, e.g. a 3 by 1.5 overlap is rejected. Taken elements move into a new
    /// ElementRun and are removed here, then ApplyLayout tidies the store.
    /// </summary>
    internal ElementRun ToElementRun(RectangleF area)
    {
        ElementSelection selection = this.CollectEntriesInRange(area, 2f, false);
        ElementRun run = new ElementRun();
        foreach (ElementItem item in selection)
        {
            run.AddElement(item.GetElement());
            item.Remove();
        }
        this.ApplyLayout();
        return run;
    }

    /// <summary>
    /// Returns null for an empty area. In strict mode an overlapping item must also pass
    /// RectGeometry.IsMostlyWithin for the area; otherwise any non-empty intersection is enough.
    /// </summary>
    internal ElementSelection CollectEntries(RectangleF area, bool strict)
    {
        if (area.IsEmpty)
        {
            return null;
        }
        ElementSelection selection = new ElementSelection();
        // The foreach below moves the store's own cursor, so the position is saved and restored
        // around it for any caller already iterating this group.
        this.store.SavePosition();
        foreach (ElementItem item in this)
        {
            RectangleF overlap = RectangleF.Intersect(item.GetElement().Bounds, area);
            if (overlap.IsEmpty)
            {
                continue;
            }
            if (strict && !RectGeometry.IsMostlyWithin(item.GetElement().Bounds, area))
            {
                continue;
            }
            selection.Add(item);
        }
        this.store.RestorePosition();
        return selection;
    }

    internal ElementSelection FindEntriesWithin(RectangleF area, float tolerance)
    {
        return this.CollectEntriesInRange(area, tolerance, true);
    }

    /// <summary>
    /// Flattens nested groups: a found item that is itself an ElementGroup is replaced by the
    /// result of the same query run inside that group with the same area and tolerance.
    /// </summary>
    internal ElementSelection CollectEntriesWithin(RectangleF area, float tolerance)
    {
        ElementSelection selection = new ElementSelection();
        ElementSelection found = this.FindEntriesWithin(area, tolerance);
        foreach (ElementItem item in found)
        {
            ElementBase element = item.GetElement();
            if (element is ElementGroup)
            {
                selection.AddRange(((ElementGroup)element).CollectEntriesWithin(area, tolerance));
            }
            else
            {
                selection.Add(item);
            }
        }
        return selection;
    }

    /// <summary>
    /// Returns null for an empty area. Strict mode keeps items that pass IsCovered with tolerance
    /// read as a ratio; non-strict mode keeps items whose overlap passes IsLargeEnough with
    /// tolerance read as a length.
    /// </summary>
    internal ElementSelection CollectEntriesInRange(RectangleF area, float tolerance, bool strict)
    {
        if (area.IsEmpty)
        {
            return null;
        }
        ElementSelection result = new ElementSelection();
        this.store.SavePosition();
        foreach (ElementItem item in this)
        {
            RectangleF overlap = RectangleF.Intersect(item.GetElement().Bounds, area);
            if (overlap.IsEmpty)
            {
                continue;
            }
            if (strict)
            {
                if (IsCovered(item, tolerance, overlap, area))
                {
                    result.Add(item);
                }
            }
            else if (IsLargeEnough(tolerance, overlap))
            {
                result.Add(item);
            }
        }
        this.store.RestorePosition();
        return result;
    }

    /// <summary>
    /// Succeeds on the first test that holds. First, the overlap's share of the area: with a 10 by
    /// 10 area and a 6 by 10 overlap the ratio is 60/100 = 0.6, which passes a tolerance of 0.5.
    /// Next, when CoverageRatio of the bounds against the area is exactly 1, OverlapRatio must
    /// exceed tolerance; the same check is then made with the two rectangles swapped.
    /// </summary>
    private static bool IsCovered(ElementItem item, float tolerance, RectangleF overlap, RectangleF area)
    {
        if (RectGeometry.Area(overlap) / RectGeometry.Area(area) > tolerance)
        {
            return true;
        }
        if (RectGeometry.CoverageRatio(item.GetElement().Bounds, area) == 1f && RectGeometry.OverlapRatio(item.GetElement().Bounds, area) > tolerance)
        {
            return true;
        }
        if (RectGeometry.CoverageRatio(area, item.GetElement().Bounds) != 1f)
        {
            return false;
        }
        return RectGeometry.OverlapRatio(area, item.GetElement().Bounds) > tolerance;
    }

    /// <summary>
    /// Both sides must be strictly greater than size, so an overlap exactly as tall as size is
    /// rejected.
    /// </summary>
    private static bool IsLargeEnough(float size, RectangleF rectangle)
    {
        return rectangle.Width > size && rectangle.Height > size;
    }

    /// <summary>
    /// Looks backward through earlier lines, stops at the first line with neighbours, and passes
    /// over lines that do not overlap the item's line.
    /// </summary>
    internal ElementSelection ComputeLayoutLeft(ElementItem item, float maxDistance, float maxOffset)
    {
        bool forward = false;
        bool stopAtFirst = true;
        return this.CollectAcrossLines(item.LineIndex(), item.ItemIndex(), maxDistance, maxOffset, forward, stopAtFirst);
    }

    /// <summary>
    /// Like ComputeLayoutLeft, but the backward search stops at the first line that does not
    /// overlap the item's line.
    /// </summary>
    internal ElementSelection ComputeLayoutCenter(ElementItem item, float maxDistance, float maxOffset)
    {
        bool forward = false;
        bool stopAtFirst = true;
        return this.CollectAcrossLines(item.LineIndex(), item.ItemIndex(), maxDistance, maxOffset, forward, stopAtFirst, true);
    }

    /// <summary>
    /// Searches later lines and stops at the first line with neighbours; a forward search always
    /// stops at a non-overlapping line.
    /// </summary>
    internal ElementSelection ComputeLayoutRight(ElementItem item, float maxDistance, float maxOffset)
    {
        bool forward = true;
        bool stopAtFirst = true;
        return this.CollectAcrossLines(item.LineIndex(), item.ItemIndex(), maxDistance, maxOffset, forward, stopAtFirst, true);
    }

    internal ElementSelection ComputeLayoutJustify(ElementItem item, float maxDistance, float maxOffset)
    {
        bool forward = true;
        bool stopAtFirst = true;
        return this.CollectAcrossLines(item.LineIndex(), item.ItemIndex(), maxDistance, maxOffset, forward, stopAtFirst);
    }

    /// <summary>
    /// Gathers neighbours from every consecutive following line that overlaps, then inserts
    /// neighbours from the item's own line, skipping the item itself.
    /// </summary>
    internal ElementSelection ComputeLayoutWrap(ElementItem item, float maxDistance, float maxOffset)
    {
        bool forward = true;
        bool stopAtFirst = false;
        ElementSelection selection = this.CollectAcrossLines(item.LineIndex(), item.ItemIndex(), maxDistance, maxOffset, forward, stopAtFirst);
        ArrayList indices = this.FindNeighbourIndices(item.GetElement(), this[item.LineIndex()], maxOffset, maxDistance);
        foreach (int index in indices)
        {
            if (index == item.ItemIndex())
            {
                continue;
            }
            selection.Insert(new ElementItem(item.LineIndex(), index, this.store));
        }
        return selection;
    }

    /// <summary>
    /// Same as ComputeLayoutWrap but walking backward, where non-overlapping lines are passed over
    /// instead of ending the search.
    /// </summary>
    internal ElementSelection ComputeLayoutFlow(ElementItem item, float maxDistance, float maxOffset)
    {
        bool forward = false;
        bool stopAtFirst = false;
        ElementSelection selection = this.CollectAcrossLines(item.LineIndex(), item.ItemIndex(), maxDistance, maxOffset, forward, stopAtFirst);
        ArrayList indices = this.FindNeighbourIndices(item.GetElement(), this[item.LineIndex()], maxOffset, maxDistance);
        foreach (int index in indices)
        {
            if (index == item.ItemIndex())
            {
                continue;
            }
            selection.Insert(new ElementItem(item.LineIndex(), index, this.store));
        }
        return selection;
    }

    /// <summary>
    /// Scans every line via CollectAlongLine in leftward mode; stopAtFirst is false, so all aligned
    /// matches are returned.
    /// </summary>
    internal ElementSelection ComputeLayoutTop(ElementItem item, float maxDistance, float maxOffset)
    {
        bool leftward = true;
        bool stopAtFirst = false;
        return this.CollectAlongLine(item.LineIndex(), item.ItemIndex(), maxDistance, maxOffset, leftward, stopAtFirst);
    }

    internal ElementSelection ComputeLayoutBottom(ElementItem item, float maxDistance, float maxOffset)
    {
        bool leftward = false;
        bool stopAtFirst = false;
        return this.CollectAlongLine(item.LineIndex(), item.ItemIndex(), maxDistance, maxOffset, leftward, stopAtFirst);
    }

    /// <summary>
    /// Recurses into child groups first and removes any that end with no elements. It calls the
    /// base Invalidate, so this group's isDirty and style are left untouched; the result is
    /// whatever store.Compact returns.
    /// </summary>
    internal virtual bool ApplyLayout()
    {
        foreach (ElementItem item in this)
        {
            if (item.GetElement() is ElementGroup)
            {
                ElementGroup group = (ElementGroup)item.GetElement();
                group.ApplyLayout();
                if (group.ElementCount == 0)
                {
                    item.Remove();
                }
            }
        }
        base.Invalidate();
        return this.store.Compact();
    }

    /// <summary>
    /// The entry refers to a position in this group's store, not to a particular element.
    /// </summary>
    internal ElementItem CreateEntry(int line, int index)
    {
        return new ElementItem(line, index, this.store);
    }

    internal void ClearChildren()
    {
        this.store.Clear();
    }

    /// <summary>
    /// True when no line has an item, including when there are no lines at all.
    /// </summary>
    internal bool AreAllChildrenEmpty()
    {
        bool result = true;
        for (int i = 0; i < this.store.LineCount(); i++)
        {
            if (this[i].ItemCount() > 0)
            {
                result = false;
                break;
            }
        }
        return result;
    }

    internal void InsertElement(ElementBase element)
    {
        this.store.Insert(element);
    }

    private void PropagateToParent()
    {
        this.store.Normalize();
        while (this.Parent != null)
        {
            ((ElementGroup)this.Parent).InsertElement(this);
        }
    }

    /// <summary>
    /// Returns Undefined for no items, the first item's style when every item shares it, and Mixed
    /// as soon as any item differs.
    /// </summary>
    internal static FontStyle ComputeFontStyle(IEnumerable items)
    {
        FontStyle fontStyle = FontStyle.Undefined;
        bool first = true;
        foreach (ElementItem item in items)
        {
            if (first)
            {
                fontStyle = item.GetElement().Style;
                first = false;
            }
            else
            {
                if (fontStyle != item.GetElement().Style)
                {
                    return FontStyle.Mixed;
                }
            }
        }
        return fontStyle;
    }

    /// <summary>
    /// Unweighted mean of the children's average points. With no items the count is zero and float
    /// division yields NaN; Recalculate returns before calling this when every line is empty.
    /// </summary>
    internal static PointF ComputeAveragePoint(IEnumerable items)
    {
        float sumX = 0f;
        float sumY = 0f;
        float count = 0f;
        foreach (ElementItem item in items)
        {
            ElementBase element = item.GetElement();
            sumX += element.AveragePoint.X;
            sumY += element.AveragePoint.Y;
            count += 1f;
        }
        return new PointF(sumX / count, sumY / count);
    }

    internal static float ComputeAverageScale(IEnumerable items)
    {
        float sum = 0f;
        int count = 0;
        foreach (ElementItem item in items)
        {
            ElementBase element = item.GetElement();
            sum += element.AverageScale;
            count++;
        }
        return sum / (float)count;
    }

    /// <summary>
    /// Image elements count their full bounds area; other elements count area times their own
    /// FillRatio. For a 10 by 10 group holding a 2 by 5 image and a 4 by 5 text element with
    /// FillRatio 0.5: (10 + 10) / 100 = 0.2. A zero width or height returns 0.
    /// </summary>
    internal static float ComputeFillRatio(IEnumerable items, float width, float height)
    {
        if (width * height == 0f)
        {
            return 0f;
        }
        float filled = 0f;
        foreach (ElementItem item in items)
        {
            ElementBase element = item.GetElement();
            if (element is ImageElement)
            {
                filled = filled + element.Bounds.Width * element.Bounds.Height;
            }
            else
            {
                filled = filled + element.FillRatio * element.Bounds.Width * element.Bounds.Height;
            }
        }
        return filled / (width * height);
    }

    /// <summary>
    /// Visits every line from the first, skipping the origin position and EmptyElements. In
    /// leftward mode the scan of a line ends at the first candidate whose right edge lies past the
    /// origin's; otherwise a candidate must start at or right of the origin's left edge. Candidates
    /// must also pass RectGeometry.AreAligned.
    /// </summary>
    private ElementSelection CollectAlongLine(int line, int index, float maxDistance, float maxOffset, bool leftward, bool stopAtFirst)
    {
        ElementSelection result = new ElementSelection();
        ElementBase origin = this[line][index];
        for (int lineIndex = 0; lineIndex < this.ChildCount; lineIndex++)
        {
            bool more = this.store.GetLine(lineIndex).Count != 0;
            int itemIndex = 0;
            while (more)
            {
                if (line != lineIndex || index != itemIndex)
                {
                    ElementBase candidate = this[lineIndex][itemIndex];
                    if (!(candidate is EmptyElement))
                    {
                        more = !leftward || candidate.Bounds.Right <= origin.Bounds.Right;
                        if (more)
                        {
                            bool aligned = RectGeometry.AreAligned(origin, candidate);
                            bool beyond = leftward || candidate.Bounds.Left >= origin.Bounds.Left;
                            if (aligned && beyond)
                            {
                                result.Add(new ElementItem(lineIndex, itemIndex, this.store));
                                if (stopAtFirst)
                                {
                                    return result;
                                }
                            }
                        }
                    }
                }
                // Keeps looping only while a next index exists, so an index past the line's end is
                // never read.
                more = more && itemIndex + 1 < this.store.GetLine(lineIndex).Count;
                itemIndex++;
            }
        }
        return result;
    }

    private ElementSelection CollectAcrossLines(int line, int index, float maxDistance, float maxOffset, bool forward, bool stopAtFirst)
    {
        return this.CollectAcrossLines(line, index, maxDistance, maxOffset, forward, stopAtFirst, false);
    }

    /// <summary>
    /// Steps one line at a time from the item's line in the chosen direction, passing over lines
    /// with no items or empty bounds. For an overlapping line with no neighbours the search goes
    /// on; a non-overlapping line ends it when forward or stopAtGap is set.
    /// </summary>
    private ElementSelection CollectAcrossLines(int line, int index, float maxDistance, float maxOffset, bool forward, bool stopAtFirst, bool stopAtGap)
    {
        ElementSelection result = new ElementSelection();
        ElementBase origin = this[line][index];
        int lineIndex = line;
        ElementLine originLine = this[line];
        while (true)
        {
            if (forward)
            {
                lineIndex++;
                if (lineIndex >= this.ChildCount)
                {
                    break;
                }
            }
            else
            {
                lineIndex--;
                if (lineIndex < 0)
                {
                    break;
                }
            }
            ElementLine current = this[lineIndex];
            if (current.ItemCount() == 0 || current.Bounds.IsEmpty)
            {
                continue;
            }
            if (RectGeometry.LinesOverlap(originLine, current))
            {
                // The arguments go in as maxOffset then maxDistance, so maxOffset becomes the
                // horizontal limit and maxDistance the vertical limit.
                ArrayList indices = this.FindNeighbourIndices(origin, current, maxOffset, maxDistance);
                if (indices.Count == 0)
                {
                    continue;
                }
                foreach (int itemIndex in indices)
                {
                    result.Add(new ElementItem(lineIndex, itemIndex, this.store));
                }
                if (stopAtFirst)
                {
                    break;
                }
            }
            else if (forward || stopAtGap)
            {
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// A candidate needs a vertical gap strictly below the vertical limit, and must then be
    /// adjacent or have a horizontal gap strictly below the horizontal limit. Written as a negated
    /// less-than, a NaN gap is rejected. The result holds item indices within the line.
    /// </summary>
    private ArrayList FindNeighbourIndices(ElementBase origin, ElementLine line, float maxHorizontalGap, float maxVerticalGap)
    {
        ArrayList arrayList = new ArrayList();
        for (int i = 0; i < line.ItemCount(); i++)
        {
            ElementBase candidate = line[i];
            if (candidate is EmptyElement)
            {
                continue;
            }
            if (!(RectGeometry.VerticalGap(origin, candidate) < maxVerticalGap))
            {
                continue;
            }
            if (RectGeometry.AreAdjacent(origin, candidate) || RectGeometry.HorizontalGap(origin, candidate) < maxHorizontalGap)
            {
                arrayList.Add(i);
            }
        }
        return arrayList;
    }

    /// <summary>
    /// isDirty is cleared first so the derived getters read during the updates, such as Bounds in
    /// UpdateFillRatio, do not start Recalculate again. An all-empty group resets every aggregate
    /// to zero or Undefined instead.
    /// </summary>
    private void Recalculate()
    {
        this.isDirty = false;
        if (this.AreAllChildrenEmpty())
        {
            this.averagePoint = default(PointF);
            this.averageScale = 0f;
            this.anchorPoint = default(PointF);
            this.fillRatio = 0f;
            this.style = FontStyle.Undefined;
            return;
        }
        this.store.SavePosition();
        this.PropagateToParent();
        this.UpdateAveragePoint();
        this.UpdateAverageScale();
        this.UpdateAnchorPoint();
        this.UpdateFillRatio();
        this.UpdateStyle();
        this.store.RestorePosition();
    }

    private void UpdateAveragePoint()
    {
        this.averagePoint = ComputeAveragePoint(this);
    }

    private void UpdateAverageScale()
    {
        this.averageScale = ComputeAverageScale(this);
    }

    /// <summary>
    /// Takes the anchor of the first item of the first line and throws when that line has no items,
    /// even if later lines do.
    /// </summary>
    private void UpdateAnchorPoint()
    {
        if (this.store.LineCount() == 0 || this.store.GetLine(0).Count == 0)
        {
            throw new InvalidOperationException("No text provided");
        }
        this.anchorPoint = ((ElementBase)this.store.GetLine(0)[0]).AnchorPoint;
    }

    private void UpdateFillRatio()
    {
        this.fillRatio = ComputeFillRatio(this, this.Bounds.Width, this.Bounds.Height);
    }

    private void UpdateStyle()
    {
        this.style = ComputeFontStyle(this);
    }

    internal int ChildCount
    {
        get
        {
            return this.store.LineCount();
        }
    }

    /// <summary>
    /// The getter wraps the store's line in a new ElementLine; the setter replaces the store's line
    /// with the elements of the given line.
    /// </summary>
    internal ElementLine this[int index]
    {
        get
        {
            return new ElementLine(this.store.GetLine(index));
        }
        set
        {
            this.store.SetLine(index, value.GetElements());
        }
    }

    /// <summary>
    /// Recalculates stale aggregates first, but the rectangle itself comes from the store.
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

    internal override string Text
    {
        get
        {
            StringBuilder stringBuilder = new StringBuilder();
            for (int i = 0; i < this.store.LineCount(); i++)
            {
                foreach (ElementBase element in this.store.GetLine(i))
                {
                    stringBuilder.Append(element.Text);
                }
                stringBuilder.Append("");
            }
            return stringBuilder.ToString();
        }
    }

    internal override RectangleF ContentBounds
    {
        get
        {
            // Reads the first item of the first line and assumes that both exist.
            ArrayList arrayList = this.store.GetLine(0);
            return (arrayList[0] as ElementBase).ContentBounds;
        }
        set
        {
        }
    }

    internal override PointF AveragePoint
    {
        get
        {
            if (this.isDirty)
            {
                this.Recalculate();
            }
            return this.averagePoint;
        }
    }

    internal override float AverageScale
    {
        get
        {
            if (this.isDirty)
            {
                this.Recalculate();
            }
            return this.averageScale;
        }
    }

    internal override PointF AnchorPoint
    {
        get
        {
            if (this.isDirty)
            {
                this.Recalculate();
            }
            return this.anchorPoint;
        }
        set
        {
            this.anchorPoint = value;
        }
    }

    internal override float FillRatio
    {
        get
        {
            if (this.isDirty)
            {
                this.Recalculate();
            }
            return this.fillRatio;
        }
    }

    internal override FontStyle Style
    {
        get
        {
            if (this.isDirty)
            {
                this.Recalculate();
            }
            return this.style;
        }
    }

    internal double TotalLength
    {
        get
        {
            return this.store.TotalLength();
        }
    }

    ElementItem IElementCursor.Current
    {
        get
        {
            return this.store.CurrentItem();
        }
    }

    public override object CurrentItem
    {
        get
        {
            return this.store.CurrentItem();
        }
    }

    /// <summary>
    /// Counts items across all lines on every read; nothing is cached.
    /// </summary>
    internal int ElementCount
    {
        get
        {
            int count = 0;
            for (int i = 0; i < this.store.LineCount(); i++)
            {
                count += this.store.GetLine(i).Count;
            }
            return count;
        }
    }

    internal override bool HasChildren
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// Returns 0 when there are no lines, since the running maximum then stays at negative
    /// infinity.
    /// </summary>
    internal override float MaxHeight
    {
        get
        {
            float max = float.NegativeInfinity;
            for (int i = 0; i < this.ChildCount; i++)
            {
                if (max < Math.Abs(this[i].MaxHeight))
                {
                    max = this[i].MaxHeight;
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
    /// Returns the caption shared by every item, or an empty string when any differs or the group
    /// is empty; the first item is compared with itself first.
    /// </summary>
    internal override string Caption
    {
        get
        {
            string text = "";
            if (this.AreAllChildrenEmpty())
            {
                return text;
            }
            text = this[0][0].Caption;
            foreach (ElementItem item in this)
            {
                string caption = item.GetElement().Caption;
                if (text != caption)
                {
                    text = "";
                    break;
                }
            }
            return text;
        }
    }

    /// <summary>
    /// Averages the lines' MeanWidth values over every line, empty ones included: lines of 4 and 6
    /// give 5. When every line is empty it returns 0.
    /// </summary>
    internal override float MeanWidth
    {
        get
        {
            float total = 0f;
            for (int i = 0; i < this.ChildCount; i++)
            {
                total += this[i].MeanWidth;
            }
            if (this.AreAllChildrenEmpty())
            {
                return 0f;
            }
            return total / (float)this.ChildCount;
        }
    }

    internal override bool IsGroup
    {
        get
        {
            return true;
        }
    }
}
