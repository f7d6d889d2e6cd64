/*
 * Keeps layout elements (possibly nested groups) in an ElementStorage organised as lines and
 * answers geometric questions about them: what lies in or overlaps a rectangle, and which elements
 * sit above, below, left or right of a given one. The group acts as its own enumerator, so every
 * foreach over it moves one shared cursor in the storage; searches that may run during another
 * enumeration save and restore that cursor. Derived values such as centroid, average height,
 * location, fill ratio and font style are computed lazily: adding or removing children marks the
 * layout dirty, and the next property read recomputes them all at once and pushes the new bounds
 * up to the parent group.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal class ElementGroup : LayoutElement, IElementCollection, IEnumerator, IEnumerable
{
    private static int unsetIndex;
    private static float infiniteDistance;

    /// <summary>
    /// True while the cached centroid, height, position, fill ratio and font style are stale; set
    /// by the constructors and Invalidate, cleared at the start of PerformLayout.
    /// </summary>
    private bool layoutDirty;
    private FontStyle dominantFontStyle;
    private PointF centroid;
    private float averageHeight;
    private PointF position;
    private float fillRatio;
    /// <summary>
    /// Reused by GetSorted, so each call clears and refills the collection returned by the previous
    /// call.
    /// </summary>
    private ElementCollection currentLine;
    /// <summary>
    /// Owns the lines of children, their bounds and the enumeration cursor that MoveNext, Current
    /// and the wrappers all share.
    /// </summary>
    private ElementStorage BoundsProvider;

    internal ElementGroup()
    {
        this.layoutDirty = true;
        this.BoundsProvider = new ElementStorage();
    }

    internal ElementGroup(ArrayList elements)
    {
        this.layoutDirty = true;
        this.BoundsProvider = new ElementStorage();
        foreach (LayoutElement element in elements)
        {
            this.TryAdd(element);
        }
    }

    /// <summary>
    /// Always returns true; the child is stored, reparented to this group, and the cached layout is
    /// marked stale.
    /// </summary>
    internal virtual bool TryAdd(LayoutElement element)
    {
        this.BoundsProvider.Add(element);
        element.SetParent(this);
        this.Invalidate();
        return true;
    }

    /// <summary>
    /// Copies every child of the other group into this one through TryAdd; the other group's
    /// elements are reparented here, and the other group's cursor is left at its end.
    /// </summary>
    internal void Append(ElementGroup group)
    {
        IEnumerator enumerator = group.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                IElementWrapper item = (IElementWrapper)enumerator.Current;
                this.TryAdd(item.GetElement());
            }
        }
        finally
        {
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
    }

    internal ArrayList ToArrayList()
    {
        ArrayList arrayList = new ArrayList();
        for (int i = 0; i < this.BoundsProvider.GetLineCount(); i++)
        {
            for (int j = 0; j < this.BoundsProvider.GetLine(i).Count; j++)
            {
                arrayList.Add(this.BoundsProvider.GetLine(i)[j]);
            }
        }
        return arrayList;
    }

    /// <summary>
    /// Resetting dominantFontStyle here matters because the FontStyle getter returns the cached
    /// field once layout is no longer dirty.
    /// </summary>
    internal override void Invalidate()
    {
        this.dominantFontStyle = FontStyle.Undefined;
        this.layoutDirty = true;
        base.Invalidate();
    }

    /// <summary>
    /// Draws a short 2-unit horizontal tick at the group's location (which may trigger layout) and
    /// then lets each child render itself, recursing into nested groups.
    /// </summary>
    internal override void Render(DrawContext context)
    {
        PointF pointF = new PointF(this.Location.X + 2f, this.Location.Y);
        LineOperation marker = LineOperation.Create(this.Location, pointF);
        marker.SetStroke(new StrokeStyle(Argb.Highlight));
        context.AddOperation(marker);
        foreach (IElementWrapper item in (IEnumerable)this)
        {
            item.GetElement().Render(context);
        }
    }

    /// <summary>
    /// Wraps every element as a line/element index pair into the shared storage and sorts the
    /// wrappers by the requested dimension; the returned collection is the same instance on every
    /// call.
    /// </summary>
    internal ElementCollection GetSorted(PageElementSortDimensionEnum dimension, bool ascending)
    {
        if (this.currentLine != null)
        {
            this.currentLine.Clear();
            this.currentLine.Sort(dimension, ascending);
        }
        else
        {
            this.currentLine = new ElementCollection(dimension, ascending);
        }
        for (int i = 0; i < this.LineCount; i++)
        {
            for (int j = 0; j < this.BoundsProvider.GetLine(i).Count; j++)
            {
                this.currentLine.Add(new IElementWrapper(i, j, this.BoundsProvider));
            }
        }
        this.currentLine.Sort(dimension, ascending);
        return this.currentLine;
    }

    /// <summary>
    /// Unlike TryAdd, the whole list becomes one new line in the storage, and each element is
    /// reparented before the layout is invalidated.
    /// </summary>
    internal virtual void AddRange(ArrayList elements)
    {
        this.BoundsProvider.AddLine(elements);
        foreach (LayoutElement element in elements)
        {
            element.SetParent(this);
        }
        this.Invalidate();
    }

    /// <summary>
    /// Stops at the first InlineObjectElement found; an empty group returns false.
    /// </summary>
    internal bool ContainsInlineObject()
    {
        bool result = false;
        foreach (IElementWrapper item in (IEnumerable)this)
        {
            if (item.GetElement() is InlineObjectElement)
            {
                result = true;
                break;
            }
        }
        return result;
    }

    internal void Remove(LayoutElement element)
    {
        this.BoundsProvider.Remove(element);
        this.Invalidate();
    }

    /// <summary>
    /// Both reset methods rewind the same storage cursor; this one serves IElementCollection
    /// callers and Reset serves IEnumerator.
    /// </summary>
    void IElementCollection.ResetPosition()
    {
        this.BoundsProvider.Reset();
    }

    public override void Reset()
    {
        this.BoundsProvider.Reset();
    }

    bool IElementCollection.MoveNextLine()
    {
        return this.BoundsProvider.MoveNextLine();
    }

    bool IElementCollection.MoveNextElement()
    {
        return this.BoundsProvider.MoveNextElement();
    }

    /// <summary>
    /// Advances within the current line; when it runs out, moves to following lines until one
    /// yields an element, so empty lines are skipped and false comes only when no line remains.
    /// </summary>
    public override bool MoveNext()
    {
        bool result = this.BoundsProvider.MoveNextElement();
        while (!result && this.BoundsProvider.MoveNextLine())
        {
            result = this.BoundsProvider.MoveNextElement();
        }
        return result;
    }

    /// <summary>
    /// Returns this group itself, rewound, for callers that step line by line with MoveNextLine and
    /// MoveNextElement instead of flat MoveNext.
    /// </summary>
    internal IElementCollection GetCursor()
    {
        IElementCollection cursor = this;
        cursor.ResetPosition();
        return cursor;
    }

    /// <summary>
    /// No separate enumerator object exists: the group rewinds its own cursor and returns itself,
    /// so two enumerations of one group at the same time share one position.
    /// </summary>
    public override IEnumerator GetEnumerator()
    {
        IEnumerator enumerator = this;
        enumerator.Reset();
        return enumerator;
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return ((LayoutElement)this).GetEnumerator();
    }

    internal bool HasCurrent()
    {
        return this.BoundsProvider.HasCurrent();
    }

    /// <summary>
    /// Returns only elements that both overlap the area and lie inside it, per
    /// GeometryHelper.IsInside.
    /// </summary>
    internal ElementCollection GetContained(RectangleF area)
    {
        return this.GetIntersecting(area, true);
    }

    /// <summary>
    /// Selects children whose overlap with the area is more than 2 units in both width and height,
    /// moves them into a new collection group, then prunes nested groups left with no elements.
    /// </summary>
    internal ElementCollection2 ExtractRegion(RectangleF area)
    {
        ElementCollection found = this.FindElements(area, 2f, false);
        ElementCollection2 extracted = new ElementCollection2();
        foreach (IElementWrapper item in found)
        {
            ((ElementGroup)extracted).TryAdd(item.GetElement());
            item.Remove();
        }
        this.RemoveEmptyGroups();
        return extracted;
    }

    /// <summary>
    /// Returns null for an empty area rather than an empty collection; otherwise any element whose
    /// bounds intersect the area counts, e.g. bounds (5,5,10,10) against area (0,0,10,10) are kept
    /// unless requireInside also demands containment.
    /// </summary>
    internal ElementCollection GetIntersecting(RectangleF area, bool requireInside)
    {
        ElementCollection result = null;
        if (area.IsEmpty)
        {
            return null;
        }
        result = new ElementCollection();
        // The foreach below rewinds the shared cursor, so the caller's enumeration position is
        // saved here and restored afterwards.
        this.BoundsProvider.SavePosition();
        foreach (IElementWrapper item in (IEnumerable)this)
        {
            RectangleF rectangleF = RectangleF.Intersect(item.GetElement().Bounds, area);
            if (!rectangleF.IsEmpty && (!requireInside || GeometryHelper.IsInside(item.GetElement().Bounds, area)))
            {
                result.Add(item);
            }
        }
        this.BoundsProvider.RestorePosition();
        return result;
    }

    internal ElementCollection FindElements(RectangleF area, float threshold)
    {
        return this.FindElements(area, threshold, true);
    }

    /// <summary>
    /// Recurses into nested groups so the result holds only leaf elements that pass the coverage
    /// test at every level; groups themselves are never added.
    /// </summary>
    internal ElementCollection FindElementsDeep(RectangleF area, float threshold)
    {
        ElementCollection result = new ElementCollection();
        ElementCollection found = this.FindElements(area, threshold);
        foreach (IElementWrapper item in found)
        {
            if (item.GetElement() is ElementGroup)
            {
                result.AddRange(((ElementGroup)item.GetElement()).FindElementsDeep(area, threshold));
            }
            else
            {
                result.Add(item);
            }
        }
        return result;
    }

    /// <summary>
    /// Non-intersecting elements are always dropped; the remaining ones are tested either by
    /// coverage of the area (byCoverage) or by the overlap's own size against the threshold.
    /// </summary>
    internal ElementCollection FindElements(RectangleF area, float threshold, bool byCoverage)
    {
        ElementCollection result = null;
        if (area.IsEmpty)
        {
            return null;
        }
        result = new ElementCollection();
        this.BoundsProvider.SavePosition();
        foreach (IElementWrapper item in (IEnumerable)this)
        {
            RectangleF rectangleF = RectangleF.Intersect(item.GetElement().Bounds, area);
            if (rectangleF.IsEmpty)
            {
                continue;
            }
            if (byCoverage)
            {
                if (IsCovered(item, threshold, rectangleF, area))
                {
                    result.Add(item);
                }
            }
            else if (ExceedsSize(threshold, rectangleF))
            {
                result.Add(item);
            }
        }
        this.BoundsProvider.RestorePosition();
        return result;
    }

    /// <summary>
    /// Three ways to pass, tried in order: the overlap covers more than threshold of the area, e.g.
    /// a 6x5 overlap in a 10x10 area gives 0.3 &gt; 0.25; or the element-to-area overlap ratio is
    /// exactly 1 and the extent ratio exceeds the threshold; or the same pair of checks passes with
    /// area and element swapped.
    /// </summary>
    private static bool IsCovered(IElementWrapper item, float threshold, RectangleF overlap, RectangleF area)
    {
        // Dividing is defined here because callers reject an empty area, so it has positive width
        // and height.
        if (GeometryHelper.Area(overlap) / GeometryHelper.Area(area) > threshold)
        {
            return true;
        }
        if (GeometryHelper.OverlapRatio(item.GetElement().Bounds, area) == 1f && GeometryHelper.ExtentRatio(item.GetElement().Bounds, area) > threshold)
        {
            return true;
        }
        if (GeometryHelper.OverlapRatio(area, item.GetElement().Bounds) != 1f)
        {
            return false;
        }
        return GeometryHelper.ExtentRatio(area, item.GetElement().Bounds) > threshold;
    }

    /// <summary>
    /// Both sides must strictly exceed size: with size 2 a 3x3 overlap passes, but 3x1 or 2x5 fail.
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
    /// Returns every qualifying element from the nearest earlier line that has any, since
    /// stopAtFirstMatch ends the walk after the first line with a match.
    /// </summary>
    internal ElementCollection FindPrevious(IElementWrapper item, float horizontalTolerance, float verticalTolerance)
    {
        return this.FindVertical(item.GetLineIndex(), item.GetElementIndex(), horizontalTolerance, verticalTolerance, false, true);
    }

    /// <summary>
    /// Like FindPrevious, but the walk also stops at the first earlier line that does not overlap
    /// the item's line.
    /// </summary>
    internal ElementCollection FindPreviousAdjacent(IElementWrapper item, float horizontalTolerance, float verticalTolerance)
    {
        return this.FindVertical(item.GetLineIndex(), item.GetElementIndex(), horizontalTolerance, verticalTolerance, false, true, true);
    }

    internal ElementCollection FindNextAdjacent(IElementWrapper item, float horizontalTolerance, float verticalTolerance)
    {
        return this.FindVertical(item.GetLineIndex(), item.GetElementIndex(), horizontalTolerance, verticalTolerance, true, true, true);
    }

    internal ElementCollection FindNext(IElementWrapper item, float horizontalTolerance, float verticalTolerance)
    {
        return this.FindVertical(item.GetLineIndex(), item.GetElementIndex(), horizontalTolerance, verticalTolerance, true, true);
    }

    /// <summary>
    /// Collects matches from all following lines reached before the walk stops, then adds
    /// neighbours on the item's own line, excluding the item, with AddDistinct preventing
    /// duplicates.
    /// </summary>
    internal ElementCollection FindAllNext(IElementWrapper item, float horizontalTolerance, float verticalTolerance)
    {
        ElementCollection result = this.FindVertical(item.GetLineIndex(), item.GetElementIndex(), horizontalTolerance, verticalTolerance, true, false);
        ArrayList arrayList = this.FindNeighbours(item.GetElement(), this.GetPoint(item.GetLineIndex()), verticalTolerance, horizontalTolerance);
        foreach (int index in arrayList)
        {
            if (index != item.GetElementIndex())
            {
                result.AddDistinct(new IElementWrapper(item.GetLineIndex(), index, this.BoundsProvider));
            }
        }
        return result;
    }

    internal ElementCollection FindAllPrevious(IElementWrapper item, float horizontalTolerance, float verticalTolerance)
    {
        ElementCollection result = this.FindVertical(item.GetLineIndex(), item.GetElementIndex(), horizontalTolerance, verticalTolerance, false, false);
        ArrayList arrayList = this.FindNeighbours(item.GetElement(), this.GetPoint(item.GetLineIndex()), verticalTolerance, horizontalTolerance);
        foreach (int index in arrayList)
        {
            if (index != item.GetElementIndex())
            {
                result.AddDistinct(new IElementWrapper(item.GetLineIndex(), index, this.BoundsProvider));
            }
        }
        return result;
    }

    /// <summary>
    /// FindHorizontal is given stopAtFirstMatch false here, so every line is scanned and all
    /// matches are returned.
    /// </summary>
    internal ElementCollection FindLeft(IElementWrapper item, float horizontalTolerance, float verticalTolerance)
    {
        return this.FindHorizontal(item.GetLineIndex(), item.GetElementIndex(), horizontalTolerance, verticalTolerance, true, false);
    }

    internal ElementCollection FindRight(IElementWrapper item, float horizontalTolerance, float verticalTolerance)
    {
        return this.FindHorizontal(item.GetLineIndex(), item.GetElementIndex(), horizontalTolerance, verticalTolerance, false, false);
    }

    /// <summary>
    /// Prunes depth first: each nested group prunes its own children before its element count is
    /// checked, so a group that held only empty groups is removed too.
    /// </summary>
    internal virtual bool RemoveEmptyGroups()
    {
        foreach (IElementWrapper item in (IEnumerable)this)
        {
            if (item.GetElement() is ElementGroup)
            {
                ElementGroup group = (ElementGroup)item.GetElement();
                group.RemoveEmptyGroups();
                if (group.ElementCount == 0)
                {
                    item.Remove();
                }
            }
        }
        // Only the base invalidation runs here, so layoutDirty and the cached font style are left
        // unchanged by this call; the storage is then compacted and its result returned.
        base.Invalidate();
        return this.BoundsProvider.Compact();
    }

    /// <summary>
    /// The wrapper refers to a position by indices plus the storage, so it tracks whatever element
    /// occupies that slot.
    /// </summary>
    internal IElementWrapper CreateWrapper(int lineIndex, int elementIndex)
    {
        return new IElementWrapper(lineIndex, elementIndex, this.BoundsProvider);
    }

    internal void Normalize()
    {
        this.BoundsProvider.Normalize();
    }

    /// <summary>
    /// Returns true for a group with no lines as well as one whose lines are all empty.
    /// </summary>
    internal bool AllLinesEmpty()
    {
        for (int i = 0; i < this.BoundsProvider.GetLineCount(); i++)
        {
            if (this.GetPoint(i).PointCount != 0)
            {
                return false;
            }
        }
        return true;
    }

    internal void UpdateChild(LayoutElement element)
    {
        this.BoundsProvider.Update(element);
    }

    /// <summary>
    /// Recomputes this group's bounds and then has the parent refresh its stored entry for this
    /// group, so a change moves up one level; the parent must be an ElementGroup.
    /// </summary>
    private void PropagateBounds()
    {
        this.BoundsProvider.RecalculateBounds();
        if (this.GetParent() != null)
        {
            ((ElementGroup)this.GetParent()).UpdateChild(this);
        }
    }

    /// <summary>
    /// Returns the first item's style if all match, Mixed at the first difference (e.g. Bold, Bold,
    /// Italic gives Mixed), and Undefined when there are no items.
    /// </summary>
    internal static FontStyle GetCommonFontStyle(IEnumerable items)
    {
        FontStyle fontStyle = FontStyle.Undefined;
        bool first = true;
        foreach (IElementWrapper item in items)
        {
            if (first)
            {
                fontStyle = item.GetElement().FontStyle;
                first = false;
            }
            if (fontStyle != item.GetElement().FontStyle)
            {
                fontStyle = FontStyle.Mixed;
                break;
            }
        }
        return fontStyle;
    }

    /// <summary>
    /// Plain mean of child centroids, e.g. (0,0) and (4,2) give (2,1); with no items the float
    /// division yields NaN, which PerformLayout avoids by only calling it when some line has
    /// elements.
    /// </summary>
    internal static PointF ComputeCentroid(IEnumerable items)
    {
        float num = 0f;
        float num2 = 0f;
        float num3 = 0f;
        foreach (IElementWrapper item in items)
        {
            LayoutElement element = item.GetElement();
            num += element.Centroid.X;
            num2 += element.Centroid.Y;
            num3++;
        }
        return new PointF(num / num3, num2 / num3);
    }

    /// <summary>
    /// Mean of child average heights; an empty sequence gives 0/0, i.e. NaN, so callers check for
    /// elements first.
    /// </summary>
    internal static float ComputeAverageHeight(IEnumerable items)
    {
        float num = 0f;
        int num2 = 0;
        foreach (IElementWrapper item in items)
        {
            LayoutElement element = item.GetElement();
            num += element.AverageHeight;
            num2++;
        }
        return num / num2;
    }

    /// <summary>
    /// BlockElement children count their full bounds area while others are weighted by their own
    /// fill ratio; e.g. in a 10x10 group, a 5x4 block (20) and a 10x2 element with fill 0.5 (10)
    /// give 30/100 = 0.3. A zero-area box returns 0 instead of dividing.
    /// </summary>
    internal static float ComputeFillRatio(IEnumerable items, float width, float height)
    {
        float num = 0f;
        foreach (IElementWrapper item in items)
        {
            LayoutElement element = item.GetElement();
            if (element is BlockElement)
            {
                num += element.Bounds.Width * element.Bounds.Height;
            }
            else
            {
                num += element.FillRatio * element.Bounds.Width * element.Bounds.Height;
            }
        }
        if (width * height != 0f)
        {
            return num / (width * height);
        }
        return 0f;
    }

    /// <summary>
    /// Scans every line, skipping spacers and the item itself; the tolerances are passed through
    /// but the nearness test is GeometryHelper.IsNear.
    /// </summary>
    private ElementCollection FindHorizontal(int lineIndex, int elementIndex, float horizontalTolerance, float verticalTolerance, bool toLeft, bool stopAtFirstMatch)
    {
        ElementCollection result = new ElementCollection();
        LayoutElement element = this.GetPoint(lineIndex).GetPoint(elementIndex);
        bool found = false;
        for (int line = 0; line < this.LineCount; line++)
        {
            bool scanning = this.BoundsProvider.GetLine(line).Count != 0;
            for (int index = 0; scanning; index++)
            {
                if (lineIndex != line || elementIndex != index)
                {
                    LayoutElement candidate = this.GetPoint(line).GetPoint(index);
                    if (!(candidate is SpacerElement))
                    {
                        // Leftward, the first candidate whose right edge passes the item's right
                        // edge ends the scan of that line; rightward the scan always continues.
                        scanning = !toLeft || candidate.Bounds.Right <= element.Bounds.Right;
                        if (scanning)
                        {
                            bool near = GeometryHelper.IsNear(element, candidate);
                            // Rightward, a candidate also needs its left edge at or beyond the
                            // item's left edge; leftward only nearness is checked.
                            bool onSide = toLeft || candidate.Bounds.Left >= element.Bounds.Left;
                            if (near && onSide)
                            {
                                result.Add(new IElementWrapper(line, index, this.BoundsProvider));
                                found = true;
                                if (stopAtFirstMatch)
                                {
                                    break;
                                }
                            }
                        }
                    }
                }
                // Ends the inner loop after the line's last element, or earlier if a leftward
                // bound or a first match already cleared scanning.
                scanning = scanning && index + 1 < this.BoundsProvider.GetLine(line).Count;
            }
            if (found && stopAtFirstMatch)
            {
                return result;
            }
        }
        return result;
    }

    private ElementCollection FindVertical(int lineIndex, int elementIndex, float horizontalTolerance, float verticalTolerance, bool forward, bool stopAtFirstMatch)
    {
        return this.FindVertical(lineIndex, elementIndex, horizontalTolerance, verticalTolerance, forward, stopAtFirstMatch, false);
    }

    /// <summary>
    /// Walks one line at a time away from the item's line, skipping lines that are empty or have
    /// empty bounds; every candidate line is compared with the item's own line, not with the
    /// previous candidate.
    /// </summary>
    private ElementCollection FindVertical(int lineIndex, int elementIndex, float horizontalTolerance, float verticalTolerance, bool forward, bool stopAtFirstMatch, bool stopAtGap)
    {
        ElementCollection result = new ElementCollection();
        LayoutElement element = this.GetPoint(lineIndex).GetPoint(elementIndex);
        int line = lineIndex;
        ElementLine startLine = this.GetPoint(lineIndex);
        bool searching = true;
        while (searching)
        {
            if (forward)
            {
                line++;
                if (line >= this.LineCount)
                {
                    break;
                }
            }
            else
            {
                line--;
                if (line < 0)
                {
                    break;
                }
            }
            ElementLine candidateLine = this.GetPoint(line);
            if (candidateLine.PointCount == 0)
            {
                continue;
            }
            RectangleF rectangleF = candidateLine.Bounds;
            if (rectangleF.IsEmpty)
            {
                continue;
            }
            // A non-overlapping line ends a forward walk, or a backward walk when stopAtGap is
            // set; otherwise a backward walk just skips it and keeps looking further up.
            if (!GeometryHelper.LinesOverlap(startLine, candidateLine))
            {
                if (forward || stopAtGap)
                {
                    searching = false;
                }
                continue;
            }
            ArrayList arrayList = this.FindNeighbours(element, candidateLine, verticalTolerance, horizontalTolerance);
            if (arrayList.Count == 0)
            {
                continue;
            }
            foreach (int index in arrayList)
            {
                result.Add(new IElementWrapper(line, index, this.BoundsProvider));
            }
            // All matches on the line are kept before stopping, so a first match can still return
            // several elements.
            if (stopAtFirstMatch)
            {
                searching = false;
            }
        }
        return result;
    }

    /// <summary>
    /// Returns indices within the given line, not wrappers; spacers are ignored, and a candidate
    /// needs a horizontal gap below horizontalTolerance plus either alignment or a vertical gap
    /// below verticalTolerance.
    /// </summary>
    private ArrayList FindNeighbours(LayoutElement element, ElementLine line, float verticalTolerance, float horizontalTolerance)
    {
        ArrayList arrayList = new ArrayList();
        for (int i = 0; i < line.PointCount; i++)
        {
            LayoutElement candidate = line.GetPoint(i);
            if (candidate is SpacerElement)
            {
                continue;
            }
            // Written as a negated less-than so a NaN gap fails the test and the candidate is
            // skipped.
            if (!(GeometryHelper.HorizontalGap(element, candidate) < horizontalTolerance))
            {
                continue;
            }
            if (GeometryHelper.AreAligned(element, candidate) || GeometryHelper.VerticalGap(element, candidate) < verticalTolerance)
            {
                arrayList.Add(i);
            }
        }
        return arrayList;
    }

    /// <summary>
    /// Clears the dirty flag first because UpdateFillRatio reads Bounds, whose getter would
    /// otherwise call back into this method; the update steps enumerate the group, so the caller's
    /// cursor is saved around them.
    /// </summary>
    private void PerformLayout()
    {
        this.layoutDirty = false;
        if (!this.AllLinesEmpty())
        {
            this.BoundsProvider.SavePosition();
            // Runs before the other updates so that the Bounds read by UpdateFillRatio reflects
            // the recalculated box.
            this.PropagateBounds();
            this.UpdateCentroid();
            this.UpdateAverageHeight();
            this.UpdatePosition();
            this.UpdateFillRatio();
            this.UpdateFontStyle();
            this.BoundsProvider.RestorePosition();
            return;
        }
        // With no elements every cached value falls back to zero or Undefined instead of calling
        // the averaging helpers.
        this.centroid = default(PointF);
        this.averageHeight = 0f;
        this.position = default(PointF);
        this.fillRatio = 0f;
        this.dominantFontStyle = FontStyle.Undefined;
    }

    private void UpdateCentroid()
    {
        this.centroid = ElementGroup.ComputeCentroid(this);
    }

    private void UpdateAverageHeight()
    {
        this.averageHeight = ElementGroup.ComputeAverageHeight(this);
    }

    private void UpdatePosition()
    {
        if (this.BoundsProvider.GetLineCount() == 0 || this.BoundsProvider.GetLine(0).Count == 0)
        {
            throw new InvalidOperationException(PdfNamedAction.DecodeString("", 9));
        }
        this.position = ((LayoutElement)this.BoundsProvider.GetLine(0)[0]).Location;
    }

    private void UpdateFillRatio()
    {
        this.fillRatio = ElementGroup.ComputeFillRatio(this, this.Bounds.Width, this.Bounds.Height);
    }

    private void UpdateFontStyle()
    {
        this.dominantFontStyle = ElementGroup.GetCommonFontStyle(this);
    }

    internal int LineCount
    {
        get
        {
            return this.BoundsProvider.GetLineCount();
        }
    }

    /// <summary>
    /// Wraps the storage line at that index in an ElementLine for per-line queries.
    /// </summary>
    internal ElementLine GetPoint(int index)
    {
        return new ElementLine(this.BoundsProvider.GetLine(index));
    }

    /// <summary>
    /// Replaces the stored line at that index with the line's contents as a list.
    /// </summary>
    internal void SetPoint(int index, ElementLine line)
    {
        this.BoundsProvider.SetLine(index, line.ToArrayList());
    }

    /// <summary>
    /// Brings the cached layout up to date before returning the storage's bounds, which
    /// PropagateBounds recalculates during layout.
    /// </summary>
    internal override RectangleF Bounds
    {
        get
        {
            if (this.layoutDirty)
            {
                this.PerformLayout();
            }
            return this.BoundsProvider.GetBounds();
        }
    }

    /// <summary>
    /// Concatenates the texts of each line's elements and appends the same decoded separator after
    /// every line, including the last.
    /// </summary>
    internal override string Text
    {
        get
        {
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < this.BoundsProvider.GetLineCount(); i++)
            {
                foreach (LayoutElement element in this.BoundsProvider.GetLine(i))
                {
                    builder.Append(element.Text);
                }
                builder.Append(PdfNamedAction.DecodeString("", 8));
            }
            return builder.ToString();
        }
    }

    internal override PointF Centroid
    {
        get
        {
            if (this.layoutDirty)
            {
                this.PerformLayout();
            }
            return this.centroid;
        }
    }

    internal override float AverageHeight
    {
        get
        {
            if (this.layoutDirty)
            {
                this.PerformLayout();
            }
            return this.averageHeight;
        }
    }

    internal override PointF Location
    {
        get
        {
            if (this.layoutDirty)
            {
                this.PerformLayout();
            }
            return this.position;
        }
        // Writes the cached position without clearing the dirty flag, so a read while layout is
        // still stale replaces it with the first element's location.
        set
        {
            this.position = value;
        }
    }

    internal override float FillRatio
    {
        get
        {
            if (this.layoutDirty)
            {
                this.PerformLayout();
            }
            return this.fillRatio;
        }
    }

    internal override FontStyle FontStyle
    {
        get
        {
            if (this.layoutDirty)
            {
                this.PerformLayout();
            }
            return this.dominantFontStyle;
        }
    }

    internal double Metric
    {
        get
        {
            return this.BoundsProvider.GetMetric();
        }
    }

    IElementWrapper IElementCollection.CurrentElement
    {
        get
        {
            return this.BoundsProvider.GetCurrent();
        }
    }

    public override object Current
    {
        get
        {
            return this.BoundsProvider.GetCurrent();
        }
    }

    /// <summary>
    /// Counts elements across all lines; nested groups count as one element each.
    /// </summary>
    internal int ElementCount
    {
        get
        {
            int num = 0;
            for (int i = 0; i < this.BoundsProvider.GetLineCount(); i++)
            {
                num += this.BoundsProvider.GetLine(i).Count;
            }
            return num;
        }
    }

    internal override bool IsComposite
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// Compares each line's TotalLength by absolute value against the current pick, but stores the
    /// signed value; a group with no lines returns 0.
    /// </summary>
    internal override float TotalLength
    {
        get
        {
            float num = float.NegativeInfinity;
            for (int i = 0; i < this.LineCount; i++)
            {
                if (num < Math.Abs(this.GetPoint(i).TotalLength))
                {
                    num = this.GetPoint(i).TotalLength;
                }
            }
            if (num == float.NegativeInfinity)
            {
                return 0f;
            }
            return num;
        }
    }

    /// <summary>
    /// Returns an empty string when there are no elements, the first element's font name when all
    /// children agree, and a decoded string at the first disagreement.
    /// </summary>
    internal override string FontName
    {
        get
        {
            string text = "";
            if (this.AllLinesEmpty())
            {
                return text;
            }
            text = this.GetPoint(0).GetPoint(0).FontName;
            foreach (IElementWrapper item in (IEnumerable)this)
            {
                string text2 = item.GetElement().FontName;
                if (text != text2)
                {
                    text = PdfNamedAction.DecodeString("", 8);
                    break;
                }
            }
            return text;
        }
    }

    /// <summary>
    /// Averages line lengths over all lines, empty ones included, e.g. lengths 10, 20 and 0 give
    /// 30/3 = 10; returns 0 when no line has elements.
    /// </summary>
    internal override float Length
    {
        get
        {
            float num = 0f;
            for (int i = 0; i < this.LineCount; i++)
            {
                num += this.GetPoint(i).Length;
            }
            if (this.AllLinesEmpty())
            {
                return 0f;
            }
            return num / this.LineCount;
        }
    }

    internal override bool IsEmpty
    {
        get
        {
            return true;
        }
    }

    static ElementGroup()
    {
        ElementGroup.unsetIndex = -1;
        ElementGroup.infiniteDistance = float.PositiveInfinity;
    }
}
