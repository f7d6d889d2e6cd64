/*
 * Keeps layout elements in a line-and-index grid, caches summary values for the group, and answers
 * spatial queries about its children. Adding or removing elements marks the cache dirty, and the
 * next read of Bounds, Center, FontSize, Location, Density or FontStyle recomputes every cached
 * value in one pass. The group is its own enumerator: each foreach resets a single cursor held by
 * the grid, so queries that loop over children save and restore that cursor to leave an outer loop
 * undisturbed. Neighbour searches walk lines away from a starting element and match candidates by
 * horizontal and vertical distance against caller-given tolerances.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using ElementFontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;
using SortDimension = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum;

/// <summary>
/// A group of layout elements arranged in lines.
/// </summary>
internal class LayoutElementGroup : LayoutElement, IGridEnumerator, IEnumerator, IEnumerable
{
    internal static int NoIndex = -1;
    internal static float NoDistance = float.PositiveInfinity;

    /// <summary>
    /// When true, the cached center, fontSize, location, density and fontStyle are stale and are
    /// rebuilt on the next read of any of the lazy properties.
    /// </summary>
    private bool isDirty;
    private ElementFontStyle fontStyle;
    private PointF center;
    private float fontSize;
    private PointF location;
    private float density;
    private ElementPositionCollection sortedPositions;
    private ElementGrid grid;

    internal LayoutElementGroup()
    {
        // A new group starts dirty so the first property read computes its values rather than
        // returning defaults.
        isDirty = true;
        grid = new ElementGrid();
    }

    internal LayoutElementGroup(ArrayList elements)
        : this()
    {
        foreach (LayoutElement element in elements)
        {
            Add(element);
        }
    }

    /// <summary>
    /// Each call invalidates the cache, so adding n elements one by one marks the group dirty n
    /// times, but the recalculation still happens only once, on the next read.
    /// </summary>
    internal virtual bool Add(LayoutElement element)
    {
        grid.Add(element);
        element.Parent = this;
        Invalidate();
        return true;
    }

    /// <summary>
    /// Walks the other group through its shared enumerator, which resets that group's cursor; each
    /// element is re-parented to this group by Add.
    /// </summary>
    internal void AddRange(LayoutElementGroup group)
    {
        foreach (ElementPosition position in group)
        {
            Add(position.Element);
        }
    }

    /// <summary>
    /// Flattens the grid in line order, then index order within each line, into a new list;
    /// changing the list does not change the grid.
    /// </summary>
    internal ArrayList GetElements()
    {
        ArrayList elements = new ArrayList();
        for (int line = 0; line < grid.LineCount; line++)
        {
            for (int index = 0; index < grid.GetLine(line).Count; index++)
            {
                elements.Add(grid.GetLine(line)[index]);
            }
        }
        return elements;
    }

    /// <summary>
    /// The font style is reset immediately, while the other cached fields keep their old values
    /// until a read triggers recalculation.
    /// </summary>
    internal override void Invalidate()
    {
        fontStyle = ElementFontStyle.Undefined;
        isDirty = true;
        base.Invalidate();
    }

    internal override void Draw(DrawingCanvas canvas)
    {
        // Reading Location may trigger a full recalculation; the marker is a short horizontal
        // stroke two units long starting at the group's location, drawn before the children.
        PointF markerEnd = new PointF(Location.X + 2f, Location.Y);
        LineShape marker = LineShape.Create(Location, markerEnd);
        marker.SetStroke(new StrokeStyle(ColorPalette.Marker));
        canvas.Add((DrawingShape)marker);
        foreach (ElementPosition position in this)
        {
            position.Element.Draw(canvas);
        }
    }

    /// <summary>
    /// The same collection instance is reused across calls, so a collection returned earlier is
    /// emptied and refilled by the next call.
    /// </summary>
    internal ElementPositionCollection GetSortedPositions(SortDimension dimension, bool ascending)
    {
        if (sortedPositions != null)
        {
            sortedPositions.Clear();
            sortedPositions.Sort(dimension, ascending);
        }
        else
        {
            sortedPositions = new ElementPositionCollection(dimension, ascending);
        }
        // One position is created for every element, line by line, and the final sort orders them
        // by the requested dimension and direction.
        for (int line = 0; line < Count; line++)
        {
            for (int index = 0; index < grid.GetLine(line).Count; index++)
            {
                sortedPositions.Add(new ElementPosition(line, index, grid));
            }
        }
        sortedPositions.Sort(dimension, ascending);
        return sortedPositions;
    }

    /// <summary>
    /// Unlike Add, the elements go into the grid in one bulk call and the cache is invalidated once
    /// for the whole list.
    /// </summary>
    internal virtual void AddRange(ArrayList elements)
    {
        grid.AddRange(elements);
        foreach (LayoutElement element in elements)
        {
            element.Parent = this;
        }
        Invalidate();
    }

    /// <summary>
    /// Stops at the first FigureElement found; an empty group yields false.
    /// </summary>
    internal bool ContainsFigure()
    {
        bool found = false;
        foreach (ElementPosition position in this)
        {
            if (position.Element is FigureElement)
            {
                found = true;
                break;
            }
        }
        return found;
    }

    internal void Remove(LayoutElement element)
    {
        grid.Remove(element);
        Invalidate();
    }

    /// <summary>
    /// All three Reset implementations rewind the same grid cursor, so resetting through any
    /// interface affects every loop over this group.
    /// </summary>
    void IGridEnumerator.Reset()
    {
        grid.Reset();
    }

    public override void Reset()
    {
        grid.Reset();
    }

    void IEnumerator.Reset()
    {
        Reset();
    }

    bool IGridEnumerator.MoveNextLine()
    {
        return grid.MoveNextLine();
    }

    bool IGridEnumerator.MoveNextElement()
    {
        return grid.MoveNextElement();
    }

    /// <summary>
    /// Advances within the current line first; when that line is exhausted it moves to following
    /// lines until one yields an element, so empty lines are skipped and false means the last line
    /// is done.
    /// </summary>
    public override bool MoveNext()
    {
        bool moved = grid.MoveNextElement();
        while (!moved && grid.MoveNextLine())
        {
            moved = grid.MoveNextElement();
        }
        return moved;
    }

    /// <summary>
    /// Returns this object after rewinding, not a separate enumerator, so two enumerators obtained
    /// from the same group share one position.
    /// </summary>
    internal IGridEnumerator GetGridEnumerator()
    {
        IGridEnumerator enumerator = this;
        enumerator.Reset();
        return enumerator;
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

    internal bool HasCurrent()
    {
        return grid.HasCurrent;
    }

    /// <summary>
    /// Returns only elements that intersect the area and also pass the containment test; an empty
    /// area gives null instead of an empty collection.
    /// </summary>
    internal ElementPositionCollection FindContained(RectangleF area)
    {
        return FindIntersecting(area, true);
    }

    internal ElementCluster Extract(RectangleF area)
    {
        // Uses an absolute threshold: an element is taken when its intersection with the area is
        // wider and taller than 2 units.
        ElementPositionCollection positions = FindOverlapping(area, 2f, false);
        ElementCluster cluster = new ElementCluster();
        foreach (ElementPosition position in positions)
        {
            ((LayoutElementGroup)cluster).Add(position.Element);
            // Each extracted element is removed from its place in this grid after being added to
            // the cluster, so it ends up in only one group.
            position.Remove();
        }
        // Pruning afterwards drops nested groups that the extraction left empty and compacts the
        // grid.
        Prune();
        return cluster;
    }

    /// <summary>
    /// With containedOnly false this returns every element whose bounds share a non-empty
    /// intersection with the area.
    /// </summary>
    internal ElementPositionCollection FindIntersecting(RectangleF area, bool containedOnly)
    {
        if (area.IsEmpty)
        {
            return null;
        }
        ElementPositionCollection result = new ElementPositionCollection();
        // The loop below resets the shared cursor, so the position is saved first and restored at
        // the end for a caller that is itself iterating this group.
        grid.SavePosition();
        foreach (ElementPosition position in this)
        {
            RectangleF intersection = RectangleF.Intersect(position.Element.Bounds, area);
            if (intersection.IsEmpty)
            {
                continue;
            }
            if (containedOnly && !LayoutGeometry.Contains(position.Element.Bounds, area))
            {
                continue;
            }
            result.Add(position);
        }
        grid.RestorePosition();
        return result;
    }

    internal ElementPositionCollection FindOverlapping(RectangleF area, float threshold)
    {
        return FindOverlapping(area, threshold, true);
    }

    /// <summary>
    /// Descends into nested groups and returns their matching leaf positions in place of the group
    /// itself; positions found in a nested group refer to that group's grid, not this one.
    /// </summary>
    internal ElementPositionCollection FindOverlappingRecursive(RectangleF area, float threshold)
    {
        ElementPositionCollection result = new ElementPositionCollection();
        ElementPositionCollection positions = FindOverlapping(area, threshold);
        foreach (ElementPosition position in positions)
        {
            if (position.Element is LayoutElementGroup)
            {
                result.AddRange(((LayoutElementGroup)position.Element).FindOverlappingRecursive(area, threshold));
            }
            else
            {
                result.Add(position);
            }
        }
        return result;
    }

    /// <summary>
    /// byRatio selects between the relative test in IsSignificantOverlap and the absolute
    /// width-and-height test in IsLargerThan; elements with no intersection are never tested.
    /// </summary>
    internal ElementPositionCollection FindOverlapping(RectangleF area, float threshold, bool byRatio)
    {
        if (area.IsEmpty)
        {
            return null;
        }
        ElementPositionCollection result = new ElementPositionCollection();
        grid.SavePosition();
        foreach (ElementPosition position in this)
        {
            RectangleF intersection = RectangleF.Intersect(position.Element.Bounds, area);
            if (intersection.IsEmpty)
            {
                continue;
            }
            if (byRatio)
            {
                if (IsSignificantOverlap(position, threshold, intersection, area))
                {
                    result.Add(position);
                }
            }
            else if (IsLargerThan(threshold, intersection))
            {
                result.Add(position);
            }
        }
        grid.RestorePosition();
        return result;
    }

    /// <summary>
    /// Three ways to qualify, tried in order: the intersection covers more than threshold of the
    /// area, or the element's coverage against the area is exactly 1 and its overlap ratio exceeds
    /// threshold, or the same pair of checks holds with the arguments swapped.
    /// </summary>
    private static bool IsSignificantOverlap(ElementPosition position, float threshold, RectangleF intersection, RectangleF area)
    {
        // Example: a 10 by 10 area whose intersection with the element is 30 gives 30 / 100 = 0.3,
        // which passes a threshold of 0.25.
        if (LayoutGeometry.Area(intersection) / LayoutGeometry.Area(area) > threshold)
        {
            return true;
        }
        if (LayoutGeometry.CoverageRatio(position.Element.Bounds, area) == 1f && LayoutGeometry.OverlapRatio(position.Element.Bounds, area) > threshold)
        {
            return true;
        }
        if (LayoutGeometry.CoverageRatio(area, position.Element.Bounds) == 1f)
        {
            return LayoutGeometry.OverlapRatio(area, position.Element.Bounds) > threshold;
        }
        return false;
    }

    /// <summary>
    /// Both sides must strictly exceed size: with size 2, a 3 by 1 intersection fails and a 3 by 3
    /// one passes.
    /// </summary>
    private static bool IsLargerThan(float size, RectangleF area)
    {
        if (area.Width > size)
        {
            return area.Height > size;
        }
        return false;
    }

    /// <summary>
    /// Searches backward only to the nearest earlier line that yields any match; a line that is too
    /// far away vertically is skipped and the search keeps going back.
    /// </summary>
    internal ElementPositionCollection FindPreviousNeighbour(ElementPosition position, float verticalTolerance, float horizontalTolerance)
    {
        bool forward = false;
        bool stopAtFirst = true;
        return FindInAdjacentLines(position.Line, position.Index, verticalTolerance, horizontalTolerance, forward, stopAtFirst);
    }

    /// <summary>
    /// Same as FindPreviousNeighbour except the backward search ends at the first line that is too
    /// far away vertically instead of skipping past it.
    /// </summary>
    internal ElementPositionCollection FindPreviousContiguousNeighbour(ElementPosition position, float verticalTolerance, float horizontalTolerance)
    {
        bool forward = false;
        bool stopAtFirst = true;
        return FindInAdjacentLines(position.Line, position.Index, verticalTolerance, horizontalTolerance, forward, stopAtFirst, true);
    }

    /// <summary>
    /// The gap flag has no effect going forward, because a forward search always stops at the first
    /// line that is not near, so this matches FindNextNeighbour.
    /// </summary>
    internal ElementPositionCollection FindNextContiguousNeighbour(ElementPosition position, float verticalTolerance, float horizontalTolerance)
    {
        bool forward = true;
        bool stopAtFirst = true;
        return FindInAdjacentLines(position.Line, position.Index, verticalTolerance, horizontalTolerance, forward, stopAtFirst, true);
    }

    internal ElementPositionCollection FindNextNeighbour(ElementPosition position, float verticalTolerance, float horizontalTolerance)
    {
        bool forward = true;
        bool stopAtFirst = true;
        return FindInAdjacentLines(position.Line, position.Index, verticalTolerance, horizontalTolerance, forward, stopAtFirst);
    }

    /// <summary>
    /// Collects matches from every following line up to the first vertical gap, then adds near
    /// elements from the element's own line; AddDistinct avoids duplicates and the element itself
    /// is excluded.
    /// </summary>
    internal ElementPositionCollection FindFollowingNeighbours(ElementPosition position, float verticalTolerance, float horizontalTolerance)
    {
        bool forward = true;
        bool stopAtFirst = false;
        ElementPositionCollection result = FindInAdjacentLines(position.Line, position.Index, verticalTolerance, horizontalTolerance, forward, stopAtFirst);
        ArrayList indices = FindNearElements(position.Element, this[position.Line], horizontalTolerance, verticalTolerance);
        foreach (int index in indices)
        {
            if (index != position.Index)
            {
                result.AddDistinct(new ElementPosition(position.Line, index, grid));
            }
        }
        return result;
    }

    /// <summary>
    /// Scans all earlier lines without stopping at gaps, then adds near elements from the same line
    /// on either side of the element, excluding the element itself.
    /// </summary>
    internal ElementPositionCollection FindPrecedingNeighbours(ElementPosition position, float verticalTolerance, float horizontalTolerance)
    {
        bool forward = false;
        bool stopAtFirst = false;
        ElementPositionCollection result = FindInAdjacentLines(position.Line, position.Index, verticalTolerance, horizontalTolerance, forward, stopAtFirst);
        ArrayList indices = FindNearElements(position.Element, this[position.Line], horizontalTolerance, verticalTolerance);
        foreach (int index in indices)
        {
            if (index != position.Index)
            {
                result.AddDistinct(new ElementPosition(position.Line, index, grid));
            }
        }
        return result;
    }

    /// <summary>
    /// Scans every line of the group, not just adjacent ones, for candidates to the left of the
    /// element.
    /// </summary>
    internal ElementPositionCollection FindLeftNeighbours(ElementPosition position, float verticalTolerance, float horizontalTolerance)
    {
        bool leftward = true;
        bool stopAtFirst = false;
        ElementPositionCollection result = FindInAllLines(position.Line, position.Index, verticalTolerance, horizontalTolerance, leftward, stopAtFirst);
        return result;
    }

    internal ElementPositionCollection FindRightNeighbours(ElementPosition position, float verticalTolerance, float horizontalTolerance)
    {
        bool leftward = false;
        bool stopAtFirst = false;
        ElementPositionCollection result = FindInAllLines(position.Line, position.Index, verticalTolerance, horizontalTolerance, leftward, stopAtFirst);
        return result;
    }

    /// <summary>
    /// Nested groups are pruned first, depth first, so a group that becomes empty only after its
    /// own children are pruned is also removed.
    /// </summary>
    internal virtual bool Prune()
    {
        foreach (ElementPosition position in this)
        {
            if (position.Element is LayoutElementGroup)
            {
                LayoutElementGroup group = (LayoutElementGroup)position.Element;
                group.Prune();
                if (group.ElementCount == 0)
                {
                    position.Remove();
                }
            }
        }
        // Only the base invalidation runs here, so isDirty and the cached fields are not reset by
        // pruning itself.
        base.Invalidate();
        return grid.Compact();
    }

    internal ElementPosition CreatePosition(int line, int index)
    {
        return new ElementPosition(line, index, grid);
    }

    internal void RebuildGrid()
    {
        grid.Rebuild();
    }

    /// <summary>
    /// A group whose lines are all empty counts as empty, so IsEmpty can be true while Count is
    /// greater than zero.
    /// </summary>
    internal bool IsEmpty()
    {
        bool empty = true;
        for (int line = 0; line < grid.LineCount; line++)
        {
            if (this[line].Count != 0)
            {
                empty = false;
                break;
            }
        }
        return empty;
    }

    /// <summary>
    /// Called by a child's RefreshInParent so this grid can take in the child's new bounds.
    /// </summary>
    internal void ChildChanged(LayoutElement element)
    {
        grid.Update(element);
    }

    /// <summary>
    /// Bounds are recomputed from the grid before the parent is told, so the parent reads the
    /// updated bounds of this group.
    /// </summary>
    private void RefreshInParent()
    {
        grid.RecalculateBounds();
        if (Parent != null)
        {
            ((LayoutElementGroup)Parent).ChildChanged(this);
        }
    }

    /// <summary>
    /// The first element sets the style and any different style makes the result Mixed; an empty
    /// sequence leaves it Undefined.
    /// </summary>
    internal static ElementFontStyle ComputeFontStyle(IEnumerable positions)
    {
        ElementFontStyle style = ElementFontStyle.Undefined;
        bool first = true;
        foreach (ElementPosition position in positions)
        {
            if (first)
            {
                style = position.Element.FontStyle;
                first = false;
            }
            if (style != position.Element.FontStyle)
            {
                style = ElementFontStyle.Mixed;
                break;
            }
        }
        return style;
    }

    /// <summary>
    /// Plain average of child centers, with every element weighted equally whatever its size.
    /// </summary>
    internal static PointF ComputeCenter(IEnumerable positions)
    {
        float sumX = 0f;
        float sumY = 0f;
        float count = 0f;
        foreach (ElementPosition position in positions)
        {
            LayoutElement element = position.Element;
            sumX += element.Center.X;
            sumY += element.Center.Y;
            count++;
        }
        return new PointF(sumX / count, sumY / count);
    }

    internal static float ComputeFontSize(IEnumerable positions)
    {
        float total = 0f;
        int count = 0;
        foreach (ElementPosition position in positions)
        {
            LayoutElement element = position.Element;
            total += element.FontSize;
            count++;
        }
        return total / count;
    }

    /// <summary>
    /// Images count their full area while other elements count area times their own density;
    /// example: two 10 by 10 text elements of density 0.5 and one 5 by 4 image in a 20 by 10 box
    /// give (50 + 50 + 20) / 200 = 0.6.
    /// </summary>
    internal static float ComputeDensity(IEnumerable positions, float width, float height)
    {
        float covered = 0f;
        foreach (ElementPosition position in positions)
        {
            LayoutElement element = position.Element;
            if (element is ImageElement)
            {
                covered += element.Bounds.Width * element.Bounds.Height;
            }
            else
            {
                covered += element.Density * element.Bounds.Width * element.Bounds.Height;
            }
        }
        // A zero width or height returns 0 instead of dividing by zero.
        if (width * height != 0f)
        {
            return covered / (width * height);
        }
        return 0f;
    }

    /// <summary>
    /// Separators and the element itself are ignored; a candidate qualifies when it is horizontally
    /// within tolerance and vertically within tolerance, and when searching rightward its left edge
    /// must not lie left of the element's left edge.
    /// </summary>
    private ElementPositionCollection FindInAllLines(int lineIndex, int elementIndex, float verticalTolerance, float horizontalTolerance, bool leftward, bool stopAtFirst)
    {
        ElementPositionCollection result = new ElementPositionCollection();
        LayoutElement element = this[lineIndex][elementIndex];
        for (int line = 0; line < Count; line++)
        {
            for (int index = 0; index < grid.GetLine(line).Count; index++)
            {
                if (line == lineIndex && index == elementIndex)
                {
                    continue;
                }
                LayoutElement candidate = this[line][index];
                if (candidate is SeparatorElement)
                {
                    continue;
                }
                // This break ends only the scan of the current line; later lines are still
                // examined.
                if (leftward && candidate.Bounds.Right > element.Bounds.Right)
                {
                    break;
                }
                // The horizontal tolerance is a strict comparison here while the vertical one
                // below includes the tolerance itself.
                bool horizontalMatch = LayoutGeometry.IntersectsHorizontally(element, candidate) || LayoutGeometry.HorizontalDistance(element, candidate) < horizontalTolerance;
                bool verticalMatch = LayoutGeometry.IntersectsVertically(element, candidate) || LayoutGeometry.VerticalDistance(element, candidate) <= verticalTolerance;
                bool sideMatch = leftward || candidate.Bounds.Left >= element.Bounds.Left;
                if (horizontalMatch && verticalMatch && sideMatch)
                {
                    result.Add(new ElementPosition(line, index, grid));
                    if (stopAtFirst)
                    {
                        return result;
                    }
                }
            }
        }
        return result;
    }

    private ElementPositionCollection FindInAdjacentLines(int lineIndex, int elementIndex, float verticalTolerance, float horizontalTolerance, bool forward, bool stopAtFirst)
    {
        return FindInAdjacentLines(lineIndex, elementIndex, verticalTolerance, horizontalTolerance, forward, stopAtFirst, false);
    }

    /// <summary>
    /// Steps one line at a time away from the starting line in the chosen direction, until it runs
    /// past the first or last line or a stop condition below is met.
    /// </summary>
    private ElementPositionCollection FindInAdjacentLines(int lineIndex, int elementIndex, float verticalTolerance, float horizontalTolerance, bool forward, bool stopAtFirst, bool stopAtGap)
    {
        ElementPositionCollection result = new ElementPositionCollection();
        LayoutElement element = this[lineIndex][elementIndex];
        int current = lineIndex;
        ElementLine line = this[lineIndex];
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
            if (forward ? current >= Count : current < 0)
            {
                break;
            }
            ElementLine other = this[current];
            // Lines with no elements or with empty bounds are passed over without counting as a
            // gap.
            if (other.Count == 0)
            {
                continue;
            }
            if (other.Bounds.IsEmpty)
            {
                continue;
            }
            // Nearness is measured between whole lines, not between the element and the other
            // line, so a line can count as near even if none of its elements is.
            bool isNear = LayoutGeometry.VerticalDistance(line, other) <= verticalTolerance || LayoutGeometry.IntersectsVertically((LayoutElement)line, (LayoutElement)other);
            if (!isNear)
            {
                // Moving forward, the first distant line always ends the search; moving backward
                // it does so only when stopAtGap is set, otherwise the search goes on to earlier
                // lines.
                if (forward || stopAtGap)
                {
                    break;
                }
                continue;
            }
            ArrayList indices = FindNearElements(element, other, horizontalTolerance, verticalTolerance);
            // A near line without matching elements does not end the search, even when stopAtFirst
            // is set.
            if (indices.Count == 0)
            {
                continue;
            }
            foreach (int index in indices)
            {
                result.Add(new ElementPosition(current, index, grid));
            }
            // With stopAtFirst, only the first line that produced matches contributes, though all
            // matches in that line are kept.
            if (stopAtFirst)
            {
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// Returns indices rather than elements; separators are skipped, and both tolerances are strict
    /// here, so a candidate exactly at the vertical tolerance is rejected.
    /// </summary>
    private ArrayList FindNearElements(LayoutElement element, ElementLine line, float horizontalTolerance, float verticalTolerance)
    {
        ArrayList indices = new ArrayList();
        for (int index = 0; index < line.Count; index++)
        {
            LayoutElement candidate = line[index];
            if (candidate is SeparatorElement)
            {
                continue;
            }
            if (!(LayoutGeometry.VerticalDistance(element, candidate) < verticalTolerance))
            {
                continue;
            }
            if (LayoutGeometry.IntersectsHorizontally(element, candidate) || LayoutGeometry.HorizontalDistance(element, candidate) < horizontalTolerance)
            {
                indices.Add(index);
            }
        }
        return indices;
    }

    private void Recalculate()
    {
        // The flag is cleared before the updates because UpdateDensity reads Bounds, which would
        // otherwise call Recalculate again without end.
        isDirty = false;
        if (!IsEmpty())
        {
            // The updates below enumerate this group and reset the shared cursor, so the caller's
            // position is saved and restored around them.
            grid.SavePosition();
            // Grid bounds must be current before UpdateDensity divides by the bounds width and
            // height.
            RefreshInParent();
            UpdateCenter();
            UpdateFontSize();
            UpdateLocation();
            UpdateDensity();
            UpdateFontStyle();
            grid.RestorePosition();
            return;
        }
        // An empty group gets zero or default values for every cached field and is not reported to
        // its parent.
        center = default(PointF);
        fontSize = 0f;
        location = default(PointF);
        density = 0f;
        fontStyle = ElementFontStyle.Undefined;
    }

    private void UpdateCenter()
    {
        center = ComputeCenter(this);
    }

    private void UpdateFontSize()
    {
        fontSize = ComputeFontSize(this);
    }

    /// <summary>
    /// Takes the location of the first element of the first line; Recalculate calls this only when
    /// some line has elements, but a group whose first line is empty still reaches the throw.
    /// </summary>
    private void UpdateLocation()
    {
        if (grid.LineCount != 0 && grid.GetLine(0).Count != 0)
        {
            location = ((LayoutElement)grid.GetLine(0)[0]).Location;
            return;
        }
        throw new InvalidOperationException("");
    }

    private void UpdateDensity()
    {
        density = ComputeDensity(this, Bounds.Width, Bounds.Height);
    }

    private void UpdateFontStyle()
    {
        fontStyle = ComputeFontStyle(this);
    }

    internal int Count
    {
        get { return grid.LineCount; }
    }

    /// <summary>
    /// Each read wraps the grid line in a new ElementLine, while the setter replaces the grid line
    /// with the given line's elements.
    /// </summary>
    internal ElementLine this[int index]
    {
        get { return new ElementLine(grid.GetLine(index)); }
        set { grid.SetLine(index, value.GetElements()); }
    }

    /// <summary>
    /// Reading Bounds may run a full recalculation, which also notifies the parent through
    /// RefreshInParent.
    /// </summary>
    internal override RectangleF Bounds
    {
        get
        {
            if (isDirty)
            {
                Recalculate();
            }
            return grid.Bounds;
        }
    }

    /// <summary>
    /// Element texts are appended line by line in grid order.
    /// </summary>
    internal override string Text
    {
        get
        {
            StringBuilder builder = new StringBuilder();
            for (int line = 0; line < grid.LineCount; line++)
            {
                foreach (LayoutElement element in grid.GetLine(line))
                {
                    builder.Append(element.Text);
                }
                builder.Append("");
            }
            return builder.ToString();
        }
    }

    internal override PointF Center
    {
        get
        {
            if (isDirty)
            {
                Recalculate();
            }
            return center;
        }
    }

    internal override float FontSize
    {
        get
        {
            if (isDirty)
            {
                Recalculate();
            }
            return fontSize;
        }
    }

    internal override PointF Location
    {
        get
        {
            if (isDirty)
            {
                Recalculate();
            }
            return location;
        }
        // A value set here lasts only until the next recalculation, which takes the location from
        // the first element again.
        set
        {
            location = value;
        }
    }

    internal override float Density
    {
        get
        {
            if (isDirty)
            {
                Recalculate();
            }
            return density;
        }
    }

    internal override ElementFontStyle FontStyle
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

    internal double Measure
    {
        get { return grid.Measure; }
    }

    ElementPosition IGridEnumerator.Current
    {
        get { return grid.CurrentPosition; }
    }

    public override object Current
    {
        get { return grid.CurrentPosition; }
    }

    /// <summary>
    /// Counts elements across all lines, whereas Count gives the number of lines.
    /// </summary>
    internal int ElementCount
    {
        get
        {
            int count = 0;
            for (int line = 0; line < grid.LineCount; line++)
            {
                count += grid.GetLine(line).Count;
            }
            return count;
        }
    }

    internal override bool IsGroup
    {
        get { return true; }
    }

    /// <summary>
    /// Starting from negative infinity, the first line's rotation is always taken; a group with no
    /// lines keeps the start value and reports 0.
    /// </summary>
    internal override float Rotation
    {
        get
        {
            float rotation = float.NegativeInfinity;
            for (int line = 0; line < Count; line++)
            {
                if (rotation < Math.Abs(this[line].Rotation))
                {
                    rotation = this[line].Rotation;
                }
            }
            if (rotation == float.NegativeInfinity)
            {
                return 0f;
            }
            return rotation;
        }
    }

    internal override string FontName
    {
        get
        {
            string name = "";
            if (IsEmpty())
            {
                return name;
            }
            // The first element's font name is kept only if every element shares it; a single
            // difference resets it to the initial value that an empty group returns.
            name = this[0][0].FontName;
            foreach (ElementPosition position in this)
            {
                string other = position.Element.FontName;
                if (name != other)
                {
                    name = "";
                    break;
                }
            }
            return name;
        }
    }

    /// <summary>
    /// Averages per-line spacing over all lines, empty lines included, and returns 0 when no line
    /// has elements.
    /// </summary>
    internal override float LineSpacing
    {
        get
        {
            float total = 0f;
            for (int line = 0; line < Count; line++)
            {
                total += this[line].LineSpacing;
            }
            if (IsEmpty())
            {
                return 0f;
            }
            return total / Count;
        }
    }

    internal override bool IsComposite
    {
        get { return true; }
    }
}
