/*
 * Groups page elements into rows of children held in one row-based store, and answers geometric
 * questions about them: which children lie in a rectangle, which lie in rows above or below a
 * given child, and which are aligned with it. The group is its own enumerator and cursor, so every
 * foreach over it moves the single shared cursor of the child store, and methods that loop inside
 * other work save and restore that cursor around the loop. Summary values such as location, font
 * height, origin, density and font style are cached and rebuilt only when read after a change has
 * marked the group dirty. Each rebuild first refreshes the child store and asks the parent group
 * to reposition this group, so changes spread upward through nested groups.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using LanvoDex.General;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

namespace LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement
{
    /// <summary>
    /// Represents group <see cref="PdfPageElement"/>.
    /// </summary>
    class PdfCompositePageElement : PdfPageElement, IPageElementCursor, IEnumerator, IEnumerable
    {
        internal static int s_noIndex = -1;
        internal static float s_noLimit = float.PositiveInfinity;

        /// <summary>
        /// Set by construction, Add, AddRow, Remove and Invalidate; the cached fields below are
        /// rebuilt by Recalculate on the next read of a cached property.
        /// </summary>
        private bool m_isDirty;
        private FontStyle m_fontStyle;
        private PointF m_location;
        private float m_fontHeight;
        private PointF m_origin;
        private float m_density;
        /// <summary>
        /// Kept between calls to Sort, so each Sort refills and returns the same list instance.
        /// </summary>
        private PageElementReferenceList m_sortedReferences;
        /// <summary>
        /// Row-based child storage that also holds the shared enumeration cursor used by this
        /// group.
        /// </summary>
        private DynamicArray m_children;

        internal PdfCompositePageElement()
        {
            m_isDirty = true;
            m_children = new DynamicArray();
        }

        /// <summary>
        /// Each item of children is cast to PdfPageElement by the foreach, so any other item type
        /// throws; each added child gets this group as its Parent.
        /// </summary>
        internal PdfCompositePageElement(ArrayList children)
        {
            m_isDirty = true;
            m_children = new DynamicArray();
            foreach (PdfPageElement child in children)
            {
                this.Add(child);
            }
        }

        /// <summary>
        /// This method adds page element to a group. Returns true if operation succeeds.
        /// </summary>
        /// <param name="child">The <see cref="PdfPageElement"/> to add.</param>
        internal virtual bool Add(PdfPageElement child)
        {
            // The child is placed by the store itself; Parent is set so that the child's later
            // changes can reach this group through ChildChanged.
            m_children.Add(child);
            child.Parent = this;
            Invalidate();
            return true;
        }

        ///<summary>Adds another <see cref="PdfCompositePageElement"/> to the end of list</summary>
        internal void Add(PdfCompositePageElement group)
        {
            // Iterates the other group's own shared cursor and adds each element here, reassigning
            // its Parent; the shown code does not remove the elements from the source group.
            foreach (PageElementReference reference in group)
            {
                Add(reference.Element);
            }
        }

        /// <summary>
        /// Gets all elements of all rows as a flat list.
        /// </summary>
        internal ArrayList ToArrayList()
        {
            // Elements come out row by row, and left to right within a row by column index, for
            // example rows [a, b] and [c] give a, b, c.
            ArrayList elements = new ArrayList();
            for (int i = 0; i < m_children.GetRowCount(); i++)
            {
                for (int j = 0; j < m_children.GetRow(i).Count; j++)
                {
                    elements.Add(m_children.GetRow(i)[j]);
                }
            }
            return elements;
        }

        internal override void Invalidate()
        {
            // Clears the cached style together with the dirty flag so a stale style is never
            // reported before the next recalculation.
            m_fontStyle = FontStyle.Undefined;
            m_isDirty = true;
            base.Invalidate();
        }

        internal override void Draw(PdfDrawingCanvas canvas)
        {
            // Reading Origin may trigger a recalculation; the short horizontal marker of 2 units
            // shows the group's origin before its children are drawn over it.
            PointF end = new PointF(Origin.X + 2f, Origin.Y);
            LineShape marker = LineShape.Create(Origin, end);
            marker.SetStroke(new StrokeStyle(MarkerColors.Origin));
            canvas.AddShape(marker);
            foreach (PageElementReference reference in this)
            {
                reference.Element.Draw(canvas);
            }
        }

        /// <summary>
        /// Sort the children of the page element by X/Y coordinates
        /// <param name="elementSortDimension">The sorting dimension, estimated by relationships between all page elements.
        /// This argument is designed to make sure the sort algorithm works.</param>
        /// <param name="adjustSortDimension">If true, adjust the page elements' positions when sorting dimension don't match.</param>
        /// </summary>
        internal PageElementReferenceList Sort(PageElementSortDimensionEnum elementSortDimension, bool adjustSortDimension)
        {
            // Reusing the list means any list returned by an earlier Sort is emptied and refilled
            // by this call.
            if (m_sortedReferences != null)
            {
                m_sortedReferences.Clear();
                m_sortedReferences.Sort(elementSortDimension, adjustSortDimension);
            }
            else
            {
                m_sortedReferences = new PageElementReferenceList(elementSortDimension, adjustSortDimension);
            }
            // One reference is created for every row and column pair, empty rows adding none, and
            // the references are then ordered by the chosen dimension.
            for (int i = 0; i < RowCount; ++i)
            {
                for (int j = 0; j < m_children.GetRow(i).Count; ++j)
                {
                    m_sortedReferences.Add(new PageElementReference(i, j, m_children));
                }
            }
            m_sortedReferences.Sort(elementSortDimension, adjustSortDimension);
            return m_sortedReferences;
        }

        /// <summary>
        /// Adds a row of page elements to the group.
        /// </summary>
        internal virtual void AddRow(ArrayList row)
        {
            // Unlike the indexer setter, adding a row sets Parent on every element and marks the
            // group dirty.
            m_children.AddRow(row);
            foreach (PdfPageElement element in row)
            {
                element.Parent = this;
            }
            Invalidate();
        }

        internal bool ContainsGraphic()
        {
            bool found = false;
            // Stops at the first graphic child; this check is shallow and does not look inside
            // nested groups.
            foreach (PageElementReference reference in this)
            {
                if (reference.Element is PdfGraphicPageElement)
                {
                    found = true;
                    break;
                }
            }
            return found;
        }

        internal void Remove(PdfPageElement child)
        {
            // The store removes the child and the group is marked dirty; Parent on the removed
            // child is left unchanged.
            m_children.Remove(child);
            Invalidate();
        }

        void IPageElementCursor.Reset()
        {
            m_children.ResetCursor();
        }

        public override void Reset()
        {
            m_children.ResetCursor();
        }

        bool IPageElementCursor.MoveNextRow()
        {
            return m_children.MoveNextRow();
        }

        bool IPageElementCursor.MoveNextColumn()
        {
            return m_children.MoveNextColumn();
        }

        /// <summary>
        /// Advances within the current row first; when that fails it moves to the next row and
        /// tries again, so rows without elements are stepped over, and it returns false only when
        /// no further row exists.
        /// </summary>
        public override bool MoveNext()
        {
            bool moved = m_children.MoveNextColumn();
            while (!moved)
            {
                if (!m_children.MoveNextRow())
                {
                    return false;
                }
                moved = m_children.MoveNextColumn();
            }
            return true;
        }

        /// <summary>
        /// The cursor is this object, so obtaining a cursor resets any enumeration already running
        /// over the same group.
        /// </summary>
        internal IPageElementCursor GetCursor()
        {
            IPageElementCursor cursor = this;
            cursor.Reset();
            return cursor;
        }

        public override IEnumerator GetEnumerator()
        {
            // Returns the group itself after a reset, which is why two loops over one group cannot
            // run independently.
            IEnumerator enumerator = this;
            enumerator.Reset();
            return enumerator;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Does not guarantee descendant nodes, other than immediate parent, are sorted
        /// </summary>
        internal bool CheckRegisteredElementsSorted()
        {
            return m_children.CheckRowsSorted();
        }

        /// <summary>
        /// Keeps only children whose bounds lie wholly inside rect; an empty rect gives null.
        /// </summary>
        internal PageElementReferenceList GetContainedElements(RectangleF rect)
        {
            return GetIntersectingElements(rect, true);
        }

        /// <summary>
        /// Moves the elements lying in the specified region into a new group.
        /// </summary>
        internal PdfExtractedPageElement ExtractRegion(RectangleF rect)
        {
            // Uses the non-strict test with threshold 2, so a child is taken when its overlap with
            // rect is more than 2 units wide and more than 2 units tall; a null result from an
            // empty rect becomes an empty list.
            PageElementReferenceList references = GetElementsInRegion(rect, 2f, false) ?? new PageElementReferenceList();
            PdfExtractedPageElement extracted = new PdfExtractedPageElement();
            foreach (PageElementReference reference in references)
            {
                // The element is first given to the new group, which sets its Parent, and then its
                // reference is removed from this group.
                extracted.Add(reference.Element);
                reference.Remove();
            }
            // Subgroups emptied by the extraction are pruned, from the deepest level upward.
            RemoveEmptyGroups();
            return extracted;
        }

        internal PageElementReferenceList GetIntersectingElements(RectangleF rect, bool requireContainment)
        {
            // An empty rectangle gives null, not an empty list, so callers must check for null.
            if (rect.IsEmpty)
            {
                return null;
            }
            PageElementReferenceList result = new PageElementReferenceList();
            // The loop below resets the shared cursor, so it is wrapped in SaveCursor and
            // RestoreCursor to keep the caller's position.
            m_children.SaveCursor();
            foreach (PageElementReference reference in this)
            {
                RectangleF intersection = RectangleF.Intersect(reference.Element.Bounds, rect);
                if (intersection.IsEmpty)
                {
                    continue;
                }
                if (requireContainment && !PdfPageObjectAnalyzer.IsContainedIn(reference.Element.Bounds, rect))
                {
                    continue;
                }
                result.Add(reference);
            }
            m_children.RestoreCursor();
            return result;
        }

        internal PageElementReferenceList GetElementsInRegion(RectangleF rect, float threshold)
        {
            return GetElementsInRegion(rect, threshold, true);
        }

        /// <summary>
        /// Descends into every matching composite child with the same rectangle and threshold under
        /// the strict test, so the result holds only leaf references and never the composite groups
        /// themselves.
        /// </summary>
        internal PageElementReferenceList GetLeafElementsInRegion(RectangleF rect, float threshold)
        {
            PageElementReferenceList result = new PageElementReferenceList();
            PageElementReferenceList references = GetElementsInRegion(rect, threshold) ?? new PageElementReferenceList();
            foreach (PageElementReference reference in references)
            {
                if (reference.Element is PdfCompositePageElement)
                {
                    result.AddRange(((PdfCompositePageElement)reference.Element).GetLeafElementsInRegion(rect, threshold));
                }
                else
                {
                    result.Add(reference);
                }
            }
            return result;
        }

        /// <summary>
        /// Only children whose bounds touch rect are tested; strict mode applies IsMostlyInside,
        /// while non-strict mode only asks that the overlap be larger than threshold in both width
        /// and height.
        /// </summary>
        internal PageElementReferenceList GetElementsInRegion(RectangleF rect, float threshold, bool strict)
        {
            if (rect.IsEmpty)
            {
                return null;
            }
            PageElementReferenceList result = new PageElementReferenceList();
            m_children.SaveCursor();
            foreach (PageElementReference reference in this)
            {
                RectangleF intersection = RectangleF.Intersect(reference.Element.Bounds, rect);
                if (intersection.IsEmpty)
                {
                    continue;
                }
                bool accepted = strict
                    ? IsMostlyInside(reference, threshold, intersection, rect)
                    : IsLargerThan(threshold, intersection);
                if (accepted)
                {
                    result.Add(reference);
                }
            }
            m_children.RestoreCursor();
            return result;
        }

        /// <summary>
        /// Accepts in three ways: the overlap covers more than threshold of the region's area, for
        /// example an overlap of 60 in a region of 100 passes a threshold of 0.5; or the element's
        /// coverage ratio against the region is exactly 1 and its extent ratio exceeds threshold;
        /// or the same two tests pass with region and element swapped.
        /// </summary>
        private static bool IsMostlyInside(PageElementReference reference, float threshold, RectangleF intersection, RectangleF region)
        {
            if (PdfPageObjectAnalyzer.Area(intersection) / PdfPageObjectAnalyzer.Area(region) > threshold)
            {
                return true;
            }
            if (PdfPageObjectAnalyzer.CoverageRatio(reference.Element.Bounds, region) == 1f
                && PdfPageObjectAnalyzer.ExtentRatio(reference.Element.Bounds, region) > threshold)
            {
                return true;
            }
            if (PdfPageObjectAnalyzer.CoverageRatio(region, reference.Element.Bounds) != 1f)
            {
                return false;
            }
            return PdfPageObjectAnalyzer.ExtentRatio(region, reference.Element.Bounds) > threshold;
        }

        /// <summary>
        /// Both sides must be strictly larger, so a 3 by 2 overlap with minSize 2 fails because its
        /// height is not above 2.
        /// </summary>
        private static bool IsLargerThan(float minSize, RectangleF rect)
        {
            if (rect.Width > minSize)
            {
                return rect.Height > minSize;
            }
            return false;
        }

        internal PageElementReferenceList FindNearestAbove(PageElementReference reference, float maxVerticalGap, float maxHorizontalGap)
        {
            // Searches upward and stops at the first row holding any neighbour; rows not connected
            // to the element's row are skipped rather than ending the search.
            return FindInAdjacentRows(reference.Row, reference.Column, maxVerticalGap, maxHorizontalGap, false, true);
        }

        internal PageElementReferenceList FindNearestAboveInBlock(PageElementReference reference, float maxVerticalGap, float maxHorizontalGap)
        {
            // Like FindNearestAbove, but the upward search also ends at the first row not
            // connected to the element's row.
            return FindInAdjacentRows(reference.Row, reference.Column, maxVerticalGap, maxHorizontalGap, false, true, true);
        }

        internal PageElementReferenceList FindNearestBelowInBlock(PageElementReference reference, float maxVerticalGap, float maxHorizontalGap)
        {
            return FindInAdjacentRows(reference.Row, reference.Column, maxVerticalGap, maxHorizontalGap, true, true, true);
        }

        internal PageElementReferenceList FindNearestBelow(PageElementReference reference, float maxVerticalGap, float maxHorizontalGap)
        {
            return FindInAdjacentRows(reference.Row, reference.Column, maxVerticalGap, maxHorizontalGap, true, true);
        }

        internal PageElementReferenceList FindAllBelow(PageElementReference reference, float maxVerticalGap, float maxHorizontalGap)
        {
            // Collects neighbours from every connected row below, then adds same-row neighbours
            // other than the element itself; AddDistinct keeps a reference from being listed
            // twice.
            PageElementReferenceList result = FindInAdjacentRows(reference.Row, reference.Column, maxVerticalGap, maxHorizontalGap, true, false);
            ArrayList indices = FindNeighbourIndices(reference.Element, this[reference.Row], maxHorizontalGap, maxVerticalGap);
            foreach (int index in indices)
            {
                if (index != reference.Column)
                {
                    result.AddDistinct(new PageElementReference(reference.Row, index, m_children));
                }
            }
            return result;
        }

        internal PageElementReferenceList FindAllAbove(PageElementReference reference, float maxVerticalGap, float maxHorizontalGap)
        {
            // Upward, rows not connected to the element's row are skipped rather than ending the
            // scan, so all connected rows above are collected before the same-row neighbours are
            // added.
            PageElementReferenceList result = FindInAdjacentRows(reference.Row, reference.Column, maxVerticalGap, maxHorizontalGap, false, false);
            ArrayList indices = FindNeighbourIndices(reference.Element, this[reference.Row], maxHorizontalGap, maxVerticalGap);
            foreach (int index in indices)
            {
                if (index != reference.Column)
                {
                    result.AddDistinct(new PageElementReference(reference.Row, index, m_children));
                }
            }
            return result;
        }

        internal PageElementReferenceList FindAlignedBefore(PageElementReference reference, float maxVerticalGap, float maxHorizontalGap)
        {
            return FindAlignedElements(reference.Row, reference.Column, maxVerticalGap, maxHorizontalGap, true, false);
        }

        internal PageElementReferenceList FindAlignedAfter(PageElementReference reference, float maxVerticalGap, float maxHorizontalGap)
        {
            return FindAlignedElements(reference.Row, reference.Column, maxVerticalGap, maxHorizontalGap, false, false);
        }

        /// <summary>
        /// Removes subgroups that have no elements left. Returns the result of removing empty rows.
        /// </summary>
        internal virtual bool RemoveEmptyGroups()
        {
            foreach (PageElementReference reference in this)
            {
                if (reference.Element is PdfCompositePageElement)
                {
                    PdfCompositePageElement group = (PdfCompositePageElement)reference.Element;
                    group.RemoveEmptyGroups();
                    if (group.ElementCount == 0)
                    {
                        reference.Remove();
                    }
                }
            }
            base.Invalidate();
            return m_children.RemoveEmptyRows();
        }

        internal PageElementReference GetReference(int row, int column)
        {
            return new PageElementReference(row, column, m_children);
        }

        internal void Normalize()
        {
            m_children.Normalize();
        }

        /// <summary>
        /// True when there are no rows or when every row has zero elements.
        /// </summary>
        internal bool IsEmpty()
        {
            for (int i = 0; i < m_children.GetRowCount(); i++)
            {
                if (this[i].Count != 0)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Lets the store reposition a child after that child's own summary values have changed.
        /// </summary>
        internal void ChildChanged(PdfPageElement child)
        {
            m_children.Relocate(child);
        }

        private void NotifyParent()
        {
            // Refreshes this group's storage first, so that its parent then relocates this group
            // using up-to-date data; Parent must be a composite group or the cast throws.
            m_children.Refresh();
            if (Parent != null)
            {
                ((PdfCompositePageElement)Parent).ChildChanged(this);
            }
        }

        /// <summary>
        /// The first reference sets the style and any later difference gives Mixed; no references
        /// at all give Undefined.
        /// </summary>
        internal static FontStyle GetCommonFontStyle(IEnumerable references)
        {
            FontStyle style = FontStyle.Undefined;
            bool first = true;
            foreach (PageElementReference reference in references)
            {
                if (first)
                {
                    style = reference.Element.FontStyleEx;
                    first = false;
                }
                else if (style != reference.Element.FontStyleEx)
                {
                    style = FontStyle.Mixed;
                    break;
                }
            }
            return style;
        }

        /// <summary>
        /// A plain mean of element locations, for example locations (0,0) and (10,4) give (5,2);
        /// with no references the float division 0/0 gives NaN, which is why Recalculate calls it
        /// only for a non-empty group.
        /// </summary>
        internal static PointF GetAverageLocation(IEnumerable references)
        {
            float sumX = 0f;
            float sumY = 0f;
            float count = 0f;
            foreach (PageElementReference reference in references)
            {
                PdfPageElement element = reference.Element;
                sumX += element.Location.X;
                sumY += element.Location.Y;
                count++;
            }
            return new PointF(sumX / count, sumY / count);
        }

        /// <summary>
        /// The integer count turns into a float in the division, so heights 10, 12 and 14 give 12,
        /// and an empty input gives NaN.
        /// </summary>
        internal static float GetAverageFontHeight(IEnumerable references)
        {
            float sum = 0f;
            int count = 0;
            foreach (PageElementReference reference in references)
            {
                PdfPageElement element = reference.Element;
                sum += element.FontHeight;
                count++;
            }
            return sum / count;
        }

        /// <summary>
        /// Images count their full area, other elements their area weighted by density; for
        /// example, in a 10 by 10 region, a 4 by 5 text element of density 0.5 adds 10 and a 2 by 5
        /// image adds 10, giving 20 / 100 = 0.2. A zero-area region gives 0.
        /// </summary>
        internal static float GetCoverage(IEnumerable references, float width, float height)
        {
            float coveredArea = 0f;
            foreach (PageElementReference reference in references)
            {
                PdfPageElement element = reference.Element;
                if (element is PdfImagePageElement)
                {
                    coveredArea += element.Bounds.Width * element.Bounds.Height;
                }
                else
                {
                    coveredArea += element.Density * element.Bounds.Width * element.Bounds.Height;
                }
            }
            if (width * height != 0f)
            {
                return coveredArea / (width * height);
            }
            return 0f;
        }

        /// <summary>
        /// Scans every row except the element's own slot, skipping whitespace; in before mode a
        /// row's scan ends at the first candidate whose right edge passes the element's right edge,
        /// and in after mode a candidate must start at or right of the element's left edge.
        /// </summary>
        private PageElementReferenceList FindAlignedElements(int row, int column, float maxVerticalGap, float maxHorizontalGap, bool before, bool stopAtFirstMatch)
        {
            PageElementReferenceList result = new PageElementReferenceList();
            PdfPageElement element = this[row][column];
            for (int r = 0; r < RowCount; r++)
            {
                // An empty row starts with hasMore false, so its loop body never runs and no index
                // is read.
                bool hasMore = m_children.GetRow(r).Count != 0;
                for (int col = 0; hasMore; col++)
                {
                    if (r != row || col != column)
                    {
                        PdfPageElement candidate = this[r][col];
                        if (!(candidate is PdfWhitespacePageElement))
                        {
                            hasMore = before ? candidate.Bounds.Right <= element.Bounds.Right : true;
                            if (hasMore)
                            {
                                bool aligned = PdfPageObjectAnalyzer.AreAligned(element, candidate);
                                bool onSide = before || candidate.Bounds.Left >= element.Bounds.Left;
                                if (aligned && onSide)
                                {
                                    result.Add(new PageElementReference(r, col, m_children));
                                    if (stopAtFirstMatch)
                                    {
                                        return result;
                                    }
                                }
                            }
                        }
                    }
                    // Moves on only while the current row still has a next column; a before-mode
                    // stop set above also ends the row.
                    hasMore = hasMore && col + 1 < m_children.GetRow(r).Count;
                }
            }
            return result;
        }

        private PageElementReferenceList FindInAdjacentRows(int row, int column, float maxVerticalGap, float maxHorizontalGap, bool downward, bool stopAtFirstMatch)
        {
            return FindInAdjacentRows(row, column, maxVerticalGap, maxHorizontalGap, downward, stopAtFirstMatch, false);
        }

        /// <summary>
        /// Walks one row at a time from the element's row, skipping empty rows and rows with empty
        /// bounds; for example, from row 3 downward, an empty row 4 is passed over and, if row 5 is
        /// connected and holds neighbours at columns 0 and 2, references (5,0) and (5,2) are added.
        /// </summary>
        private PageElementReferenceList FindInAdjacentRows(int row, int column, float maxVerticalGap, float maxHorizontalGap, bool downward, bool stopAtFirstMatch, bool stopAtUnrelatedRow)
        {
            PageElementReferenceList result = new PageElementReferenceList();
            PdfPageElement element = this[row][column];
            int current = row;
            PageElementRow elementRow = this[row];
            while (true)
            {
                if (downward)
                {
                    current++;
                }
                else
                {
                    current--;
                }
                if (downward ? current >= RowCount : current < 0)
                {
                    break;
                }
                PageElementRow candidateRow = this[current];
                if (candidateRow.Count == 0 || candidateRow.Bounds.IsEmpty)
                {
                    continue;
                }
                if (!PdfPageObjectAnalyzer.AreRowsConnected(elementRow, candidateRow))
                {
                    // An unconnected row ends a downward walk at once, but an upward walk only
                    // stops there when stopAtUnrelatedRow is set.
                    if (downward || stopAtUnrelatedRow)
                    {
                        break;
                    }
                    continue;
                }
                ArrayList indices = FindNeighbourIndices(element, candidateRow, maxHorizontalGap, maxVerticalGap);
                if (indices.Count == 0)
                {
                    continue;
                }
                foreach (int index in indices)
                {
                    result.Add(new PageElementReference(current, index, m_children));
                }
                // With stopAtFirstMatch only the first row that produced neighbours is returned.
                if (stopAtFirstMatch)
                {
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Returns candidate column indices in row order; a candidate must be within maxVerticalGap
        /// vertically and then either overlap the element or lie within maxHorizontalGap
        /// horizontally, and whitespace is ignored.
        /// </summary>
        private ArrayList FindNeighbourIndices(PdfPageElement element, PageElementRow row, float maxHorizontalGap, float maxVerticalGap)
        {
            ArrayList indices = new ArrayList();
            for (int i = 0; i < row.Count; i++)
            {
                PdfPageElement candidate = row[i];
                if (candidate is PdfWhitespacePageElement)
                {
                    continue;
                }
                // The negated comparison also rejects a distance that is NaN, not only one at or
                // above the limit.
                if (!(PdfPageObjectAnalyzer.VerticalDistance(element, candidate) < maxVerticalGap))
                {
                    continue;
                }
                if (PdfPageObjectAnalyzer.Overlaps(element, candidate)
                    || PdfPageObjectAnalyzer.HorizontalDistance(element, candidate) < maxHorizontalGap)
                {
                    indices.Add(i);
                }
            }
            return indices;
        }

        private void Recalculate()
        {
            // The flag is cleared before the updates so that reading Bounds inside UpdateDensity
            // does not start a second recalculation.
            m_isDirty = false;
            if (!IsEmpty())
            {
                // The Update steps enumerate this group, so the caller's cursor position is saved
                // and restored around them; NotifyParent runs first so the store is refreshed
                // before the averages are taken.
                m_children.SaveCursor();
                NotifyParent();
                UpdateLocation();
                UpdateFontHeight();
                UpdateOrigin();
                UpdateDensity();
                UpdateFontStyle();
                m_children.RestoreCursor();
                return;
            }
            // An empty group reports zero location, height, origin and density and an undefined
            // font style.
            m_location = default(PointF);
            m_fontHeight = 0f;
            m_origin = default(PointF);
            m_density = 0f;
            m_fontStyle = FontStyle.Undefined;
        }

        private void UpdateLocation()
        {
            m_location = GetAverageLocation(this);
        }

        private void UpdateFontHeight()
        {
            m_fontHeight = GetAverageFontHeight(this);
        }

        private void UpdateOrigin()
        {
            // The origin is taken from the first element of the first non-empty row; Recalculate
            // only calls this for a non-empty group, so the throw guards other use.
            int row = 0;
            while (row < m_children.GetRowCount() && m_children.GetRow(row).Count == 0)
            {
                row++;
            }
            if (row == m_children.GetRowCount())
            {
                throw new InvalidOperationException(PageElementConstants.NoElementsMessage);
            }
            m_origin = ((PdfPageElement)m_children.GetRow(row)[0]).Origin;
        }

        private void UpdateDensity()
        {
            // Density is the coverage of the children over this group's own bounds, computed by
            // GetCoverage.
            m_density = GetCoverage(this, Bounds.Width, Bounds.Height);
        }

        private void UpdateFontStyle()
        {
            m_fontStyle = GetCommonFontStyle(this);
        }

        internal int RowCount
        {
            get
            {
                return m_children.GetRowCount();
            }
        }

        /// <summary>
        /// Gets or sets the row located at the specified position.
        /// </summary>
        /// <param name="row">Position of the row.</param>
        internal PageElementRow this[int row]
        {
            // Each read wraps the stored row list in a new PageElementRow.
            get
            {
                return new PageElementRow(m_children.GetRow(row));
            }
            set
            {
                // Replaces the stored row without setting Parent on its elements or marking the
                // group dirty.
                m_children.SetRow(row, value.ToArrayList());
            }
        }

        internal override RectangleF Bounds
        {
            get
            {
                // Only the other cached values are rebuilt here; the rectangle itself is always
                // read fresh from the store.
                if (m_isDirty)
                {
                    Recalculate();
                }
                return m_children.GetBound();
            }
        }

        internal override string Name
        {
            get
            {
                StringBuilder buffer = new StringBuilder();
                // Element names are joined row by row, with the row separator appended after every
                // row, including empty ones.
                for (int i = 0; i < m_children.GetRowCount(); ++i)
                {
                    ArrayList row = m_children.GetRow(i);
                    foreach (PdfPageElement element in row)
                    {
                        buffer.Append(element.Name);
                    }
                    buffer.Append(PageElementConstants.RowName);
                }
                return buffer.ToString();
            }
        }

        internal override RectangleF RawBBox
        {
            get
            {
                // Reads the first element of row 0, so this needs that row to hold an element; the
                // setter discards its value.
                ArrayList firstRow = m_children.GetRow(0);
                return (firstRow[0] as PdfPageElement).RawBBox;
            }
            set
            {
            }
        }

        internal override PointF Location
        {
            get
            {
                if (m_isDirty)
                {
                    Recalculate();
                }
                return m_location;
            }
        }

        internal override float FontHeight
        {
            get
            {
                if (m_isDirty)
                {
                    Recalculate();
                }
                return this.m_fontHeight;
            }
        }

        internal override PointF Origin
        {
            get
            {
                if (m_isDirty)
                {
                    Recalculate();
                }
                return m_origin;
            }
            // Setting the origin does not clear the dirty flag, so a value set on a dirty group is
            // overwritten at the next read.
            set
            {
                m_origin = value;
            }
        }

        internal override float Density
        {
            get
            {
                if (m_isDirty)
                {
                    Recalculate();
                }
                return m_density;
            }
        }

        internal override FontStyle FontStyleEx
        {
            get
            {
                if (m_isDirty)
                {
                    Recalculate();
                }
                return m_fontStyle;
            }
        }

        internal double AverageFontHeight
        {
            get
            {
                // Taken straight from the store as a double, without the dirty check that
                // FontHeight uses.
                return m_children.GetAverageFontHeight();
            }
        }

        PageElementReference IPageElementCursor.CurrentReference
        {
            get
            {
                return m_children.GetCurrent();
            }
        }

        /// <summary>
        /// The value is the store's current reference, which is why loops over this group cast each
        /// item to PageElementReference.
        /// </summary>
        public override object Current
        {
            get
            {
                return m_children.GetCurrent();
            }
        }

        /// <summary>
        /// Gets the number of elements in all rows.
        /// </summary>
        internal int ElementCount
        {
            get
            {
                int count = 0;
                for (int i = 0; i < m_children.GetRowCount(); i++)
                {
                    count += m_children.GetRow(i).Count;
                }
                return count;
            }
        }

        internal override bool IsComposite
        {
            get
            {
                return true;
            }
        }

        internal override float Angle
        {
            get
            {
                // Compares the kept value against each row's absolute angle but stores the signed
                // angle, for example rows -5 and 3 give -5 after the first row and 3 after the
                // second; with no rows the result is 0.
                float angle = float.NegativeInfinity;
                for (int i = 0; i < RowCount; i++)
                {
                    if (angle < Math.Abs(this[i].Angle))
                    {
                        angle = this[i].Angle;
                    }
                }
                if (angle == float.NegativeInfinity)
                {
                    return 0f;
                }
                return angle;
            }
        }

        internal override string FontName
        {
            get
            {
                string fontName = "";
                // An empty group returns early, which also guarantees that the loop below finds a
                // non-empty row and ends.
                if (IsEmpty())
                {
                    return fontName;
                }
                int first = 0;
                while (this[first].Count == 0)
                {
                    first++;
                }
                // Starts from the first element of the first non-empty row; any other element with
                // a different font name makes the result the mixed marker.
                fontName = this[first][0].FontName;
                foreach (PageElementReference reference in this)
                {
                    if (fontName != reference.Element.FontName)
                    {
                        fontName = PageElementConstants.MixedFontName;
                        break;
                    }
                }
                return fontName;
            }
        }

        internal override float CharSpacing
        {
            get
            {
                // Averages over all rows, empty ones included, so rows of 1 and 3 give 2; the
                // empty check avoids dividing by a zero row count.
                float total = 0f;
                for (int i = 0; i < RowCount; i++)
                {
                    total += this[i].CharSpacing;
                }
                if (IsEmpty())
                {
                    return 0f;
                }
                return total / RowCount;
            }
        }

        internal override bool IsContainer
        {
            get
            {
                return true;
            }
        }
    }
}
