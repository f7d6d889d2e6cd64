/*
 * Keeps page elements in a grid of rows and columns and acts as its own enumerator, walking the
 * grid's single cursor row by row, column by column. Add, AddRow and Remove update the grid and
 * mark cached metadata stale. The Bounds, Center, FontSize, FirstCharUpperLeft, Density and
 * FontStyle getters then rebuild all of that metadata at once through CalculateMetaData. The
 * spatial queries return ElementPositionList results that point back into the same grid. Every
 * foreach over the instance resets the shared cursor, so the queries save and restore it around
 * their own loops.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;

namespace LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement
{
    internal class PageElementCollection : PageElementBase, IColumnGroup, IEnumerator, IEnumerable
    {
        internal static int s_invalidIndex;
        internal static float s_unlimited;

        private bool m_bHasChanged;
        private FontStyle m_fontstyle;
        private PointF m_ptCenter;
        private float m_fltAvgFontSize;
        private PointF m_ptTxtBlkFirstTxtUL;
        private float m_fltDensity;
        private ElementPositionList m_sortedPositions;
        private ElementGrid m_cols;

        /// <summary>
        /// Sets the sentinel statics once per type, before any instance is built.
        /// </summary>
        static PageElementCollection()
        {
            s_invalidIndex = -1;
            s_unlimited = float.PositiveInfinity;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PageElementCollection"/> class.
        /// </summary>
        internal PageElementCollection()
        {
            // A new collection starts stale, so the first metadata getter computes values instead
            // of returning defaults.
            m_bHasChanged = true;
            // The grid stores the elements and also holds the enumeration cursor used by foreach,
            // MoveNext and Current.
            m_cols = new ElementGrid();
        }

        /// <summary>
        /// Initializes a new instance of the PageElementCollection class that contains elements copied from the specified ArrayList.
        /// </summary>
        /// <param name="c">A ArrayList whose elements are copied to the new Collection.</param>
        internal PageElementCollection(ArrayList c)
        {
            m_bHasChanged = true;
            m_cols = new ElementGrid();
            // Each entry is cast to PageElementBase, so an entry of any other type throws
            // InvalidCastException. Each entry goes through Add, so it gets this collection as
            // owner.
            foreach (PageElementBase p in c)
            {
                Add(p);
            }
        }

        /// <summary>
        /// Adds the specified pageElement.
        /// </summary>
        /// <param name="pageElement">The page element.</param>
        /// <returns>true if pageElement was added.</returns>
        internal virtual bool Add(PageElementBase pageElement)
        {
            // Adds to the grid, makes this collection the element's owner, and marks metadata
            // stale; it returns true in every case shown.
            m_cols.Add(pageElement);
            pageElement.SetOwner(this);
            InValidate();
            return true;
        }

        /// <summary>
        /// Adds every element of the specified collection.
        /// </summary>
        internal void AddAll(PageElementCollection collection)
        {
            // Enumerating the source resets that collection's cursor, and each element is re-owned
            // by this collection through Add.
            foreach (ElementPosition position in collection)
            {
                Add(position.Element);
            }
        }

        /// <summary>
        /// Returns all elements of all rows as a flat list.
        /// </summary>
        internal ArrayList GetAllElements()
        {
            // Reads the rows directly instead of using foreach, so the shared cursor is left where
            // it was; the result is in row-major order.
            ArrayList elements = new ArrayList();
            for (int row = 0; row < m_cols.RowCount; row++)
            {
                for (int column = 0; column < m_cols.GetRow(row).Count; column++)
                {
                    elements.Add(m_cols.GetRow(row)[column]);
                }
            }
            return elements;
        }

        internal override void InValidate()
        {
            // Clears the cached style and raises the stale flag so the next metadata getter
            // recomputes everything, then lets the base class invalidate its own state.
            m_fontstyle = FontStyle.Undefined;
            m_bHasChanged = true;
            base.InValidate();
        }

        internal override void Draw(PageCanvas canvas)
        {
            PointF end = new PointF(FirstCharUpperLeft.X + 2f, FirstCharUpperLeft.Y);
            LineShape marker = LineShape.Create(FirstCharUpperLeft, end);
            marker.SetStroke(new StrokeStyle(DebugColors.Highlight));
            canvas.AddShape(marker);
            // Each child draws itself after the marker, in grid order; this loop resets the
            // cursor.
            foreach (ElementPosition position in this)
            {
                position.Element.Draw(canvas);
            }
        }

        /// <summary>
        /// Returns the positions of all elements, sorted along the specified dimension.
        /// </summary>
        internal ElementPositionList GetSortedPositions(PageElementSortDimensionEnum dimension, bool ascending)
        {
            // One list is kept and reused, so a list returned by an earlier call is cleared and
            // refilled by the next call.
            if (m_sortedPositions == null)
            {
                m_sortedPositions = new ElementPositionList(dimension, ascending);
            }
            else
            {
                m_sortedPositions.Clear();
                m_sortedPositions.Sort(dimension, ascending);
            }
            // Positions are created for every cell in row-major order and then sorted by the
            // requested dimension and direction.
            for (int row = 0; row < RowCount; row++)
            {
                for (int column = 0; column < m_cols.GetRow(row).Count; column++)
                {
                    m_sortedPositions.Add(new ElementPosition(row, column, m_cols));
                }
            }
            m_sortedPositions.Sort(dimension, ascending);
            return m_sortedPositions;
        }

        /// <summary>
        /// Adds the specified elements as a new row.
        /// </summary>
        internal virtual void AddRow(ArrayList elements)
        {
            // Every element in the new row is re-owned, and metadata is invalidated once after the
            // whole row is in place.
            m_cols.AddRow(elements);
            foreach (PageElementBase element in elements)
            {
                element.SetOwner(this);
            }
            InValidate();
        }

        internal bool ContainsFigure()
        {
            // Stops at the first FigureElement found; an empty collection yields false.
            foreach (ElementPosition position in this)
            {
                if (position.Element is FigureElement)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Removes the specified element.
        /// </summary>
        /// <param name="element">The element.</param>
        internal void Remove(PageElementBase element)
        {
            // Only the grid entry is removed and metadata invalidated; the element's owner is not
            // changed here.
            m_cols.Remove(element);
            InValidate();
        }

        void IColumnGroup.Reset()
        {
            m_cols.Reset();
        }

        /// <summary>
        /// Resets this instance.
        /// </summary>
        public override void Reset()
        {
            m_cols.Reset();
        }

        bool IColumnGroup.NextRow()
        {
            return m_cols.NextRow();
        }

        bool IColumnGroup.NextColumn()
        {
            return m_cols.NextColumn();
        }

        /// <summary>
        /// Moves to the next element, continuing with the next row when the current row is exhausted.
        /// </summary>
        public override bool MoveNext()
        {
            // Tries the next column in the current row; when the row is used up, it moves to later
            // rows until one supplies a column. With rows of sizes 2, 0, 1 this yields (0,0),
            // (0,1), then skips row 1 and yields (2,0) before returning false.
            bool moved = m_cols.NextColumn();
            while (!moved && m_cols.NextRow())
            {
                moved = m_cols.NextColumn();
            }
            return moved;
        }

        internal IColumnGroup GetColumnGroup()
        {
            // The group is this same instance seen through IColumnGroup, so resetting it also
            // resets any foreach running over the collection.
            IColumnGroup group = this;
            group.Reset();
            return group;
        }

        /// <summary>
        /// Gets the enumerator to enumerator this instance.
        /// </summary>
        public override IEnumerator GetEnumerator()
        {
            // Returning this instead of a fresh enumerator means two loops over one instance share
            // one cursor; the inner loop restarts the outer.
            Reset();
            return this;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        internal bool HasCurrent()
        {
            return m_cols.HasCurrent();
        }

        /// <summary>
        /// Returns the positions of the elements that intersect and are contained in the specified area.
        /// </summary>
        internal ElementPositionList GetElementsWithin(RectangleF area)
        {
            // Requires full containment as well as a non-empty intersection.
            return GetElementsWithin(area, true);
        }

        /// <summary>
        /// Moves all elements intersecting the specified area into a new group.
        /// </summary>
        internal ElementGroup ExtractElements(RectangleF area)
        {
            // Uses the non-strict test with tolerance 2, so the overlap must be more than 2 units
            // in both width and height; an empty area returns null, which is turned into an empty
            // list.
            ElementPositionList positions = Intersects(area, 2f, false) ?? new ElementPositionList();
            ElementGroup group = new ElementGroup();
            foreach (ElementPosition position in positions)
            {
                ((PageElementCollection)group).Add(position.Element);
                position.Remove();
            }
            // Nested collections emptied by the move are pruned, and empty rows are dropped.
            RemoveEmptyElements();
            return group;
        }

        internal ElementPositionList GetElementsWithin(RectangleF area, bool requireContainment)
        {
            // An empty area returns null rather than an empty list, so callers must check for
            // null.
            if (area.IsEmpty)
            {
                return null;
            }
            ElementPositionList result = new ElementPositionList();
            // Saves the cursor so that calling this during an outer enumeration does not lose the
            // caller's place; the foreach below resets it.
            m_cols.SavePosition();
            foreach (ElementPosition position in this)
            {
                // RectangleF.IsEmpty is true when width or height is zero or less, so elements
                // that only touch the area along an edge are skipped.
                RectangleF intersection = RectangleF.Intersect(position.Element.Bounds, area);
                if (intersection.IsEmpty)
                {
                    continue;
                }
                // With requireContainment false, any element with a non-empty intersection is
                // kept.
                if (!requireContainment || RectangleHelper.IsContainedIn(position.Element.Bounds, area))
                {
                    result.Add(position);
                }
            }
            m_cols.RestorePosition();
            return result;
        }

        /// <summary>
        /// Intersectses the specified bounding box.
        /// </summary>
        /// <param name="boundingBox">The bounding box.</param>
        /// <param name="tolerance">The tolerance.</param>
        internal ElementPositionList Intersects(RectangleF boundingBox, float tolerance)
        {
            // The strict test is the default for this overload.
            return Intersects(boundingBox, tolerance, true);
        }

        /// <summary>
        /// Intersects the specified bounding box, descending into nested collections.
        /// </summary>
        internal ElementPositionList IntersectsRecursive(RectangleF boundingBox, float tolerance)
        {
            ElementPositionList result = new ElementPositionList();
            // Strict matching is used at every level; a null from an empty box becomes an empty
            // list.
            ElementPositionList matches = Intersects(boundingBox, tolerance) ?? new ElementPositionList();
            foreach (ElementPosition position in matches)
            {
                // A matching nested collection is replaced by its own matches found with the same
                // box and tolerance, so only leaf elements reach the result.
                if (position.Element is PageElementCollection)
                {
                    result.AddRange(((PageElementCollection)position.Element).IntersectsRecursive(boundingBox, tolerance));
                }
                else
                {
                    result.Add(position);
                }
            }
            return result;
        }

        /// <summary>
        /// Intersectses the specified bounding box.
        /// </summary>
        /// <param name="boundingBox">The bounding box.</param>
        /// <param name="tolerance">The tolerance.</param>
        /// <param name="strict">if set to <c>true</c> [strict].</param>
        internal ElementPositionList Intersects(RectangleF boundingBox, float tolerance, bool strict)
        {
            // An empty box returns null, which IntersectsRecursive and ExtractElements turn into
            // an empty list.
            if (boundingBox.IsEmpty)
            {
                return null;
            }
            ElementPositionList result = new ElementPositionList();
            m_cols.SavePosition();
            foreach (ElementPosition position in this)
            {
                RectangleF intersection = RectangleF.Intersect(position.Element.Bounds, boundingBox);
                if (intersection.IsEmpty)
                {
                    continue;
                }
                // Strict mode compares overlap ratios with the tolerance; non-strict mode treats
                // the tolerance as a minimum width and height of the overlap.
                if (strict)
                {
                    if (IsSignificantOverlap(position, tolerance, intersection, boundingBox))
                    {
                        result.Add(position);
                    }
                }
                else if (IsLargerThan(tolerance, intersection))
                {
                    result.Add(position);
                }
            }
            m_cols.RestorePosition();
            return result;
        }

        private static bool IsSignificantOverlap(ElementPosition position, float tolerance, RectangleF intersection, RectangleF area)
        {
            // First case: the overlap covers more than the tolerance as a share of the query area.
            // For example, an overlap area of 30 against a query area of 100 with tolerance 0.25
            // gives 0.3, so it passes.
            if (RectangleHelper.Area(intersection) / RectangleHelper.Area(area) > tolerance)
            {
                return true;
            }
            // Second case: OverlapFraction of the element against the area is exactly 1 and their
            // ExtentRatio exceeds the tolerance.
            if (RectangleHelper.OverlapFraction(position.Element.Bounds, area) == 1f
                && RectangleHelper.ExtentRatio(position.Element.Bounds, area) > tolerance)
            {
                return true;
            }
            // Third case: the same test with the two rectangles swapped; if OverlapFraction is not
            // exactly 1, the element is rejected.
            if (RectangleHelper.OverlapFraction(area, position.Element.Bounds) != 1f)
            {
                return false;
            }
            return RectangleHelper.ExtentRatio(area, position.Element.Bounds) > tolerance;
        }

        private static bool IsLargerThan(float tolerance, RectangleF rectangle)
        {
            // Both sides must exceed the tolerance. An overlap of 3 by 1 with tolerance 2 fails
            // because of its height.
            if (rectangle.Width > tolerance)
            {
                return rectangle.Height > tolerance;
            }
            return false;
        }

        internal ElementPositionList FindAbove(ElementPosition position, float verticalTolerance, float horizontalTolerance)
        {
            // Searches upward and stops after the first row that has aligned elements; rows that
            // are not adjacent are skipped, and the search goes on above them.
            return FindInRows(position.Row, position.Column, verticalTolerance, horizontalTolerance, false, true);
        }

        internal ElementPositionList FindAdjacentAbove(ElementPosition position, float verticalTolerance, float horizontalTolerance)
        {
            // Like FindAbove, but the first non-adjacent row ends the search.
            return FindInRows(position.Row, position.Column, verticalTolerance, horizontalTolerance, false, true, true);
        }

        internal ElementPositionList FindAdjacentBelow(ElementPosition position, float verticalTolerance, float horizontalTolerance)
        {
            // Searches downward and stops at the first matching row or at the first non-adjacent
            // row.
            return FindInRows(position.Row, position.Column, verticalTolerance, horizontalTolerance, true, true, true);
        }

        internal ElementPositionList FindBelow(ElementPosition position, float verticalTolerance, float horizontalTolerance)
        {
            // Downward searches already stop at a non-adjacent row, so this gives the same rows as
            // FindAdjacentBelow.
            return FindInRows(position.Row, position.Column, verticalTolerance, horizontalTolerance, true, true);
        }

        internal ElementPositionList FindBelowAndBeside(ElementPosition position, float verticalTolerance, float horizontalTolerance)
        {
            // Collects every aligned match in the following adjacent rows instead of only the
            // first row, then adds aligned elements from the element's own row.
            ElementPositionList result = FindInRows(position.Row, position.Column, verticalTolerance, horizontalTolerance, true, false);
            ArrayList columns = FindAlignedColumns(position.Element, this[position.Row], horizontalTolerance, verticalTolerance);
            foreach (int column in columns)
            {
                // The element itself is excluded from its own row's matches.
                if (column == position.Column)
                {
                    continue;
                }
                result.Prepend(new ElementPosition(position.Row, column, m_cols));
            }
            return result;
        }

        internal ElementPositionList FindAboveAndBeside(ElementPosition position, float verticalTolerance, float horizontalTolerance)
        {
            // Collects matches in all rows above, skipping past non-adjacent rows, then adds
            // aligned elements from the same row except the element itself.
            ElementPositionList result = FindInRows(position.Row, position.Column, verticalTolerance, horizontalTolerance, false, false);
            ArrayList columns = FindAlignedColumns(position.Element, this[position.Row], horizontalTolerance, verticalTolerance);
            foreach (int column in columns)
            {
                if (column == position.Column)
                {
                    continue;
                }
                result.Prepend(new ElementPosition(position.Row, column, m_cols));
            }
            return result;
        }

        internal ElementPositionList FindToLeft(ElementPosition position, float verticalTolerance, float horizontalTolerance)
        {
            // Both line searches pass firstOnly false, so every qualifying element in every row is
            // returned.
            ElementPositionList result = FindOnLine(position.Row, position.Column, verticalTolerance, horizontalTolerance, true, false);
            return result;
        }

        internal ElementPositionList FindToRight(ElementPosition position, float verticalTolerance, float horizontalTolerance)
        {
            ElementPositionList result = FindOnLine(position.Row, position.Column, verticalTolerance, horizontalTolerance, false, false);
            return result;
        }

        /// <summary>
        /// Removes nested collections that became empty and drops empty rows.
        /// </summary>
        internal virtual bool RemoveEmptyElements()
        {
            // Children are pruned first, bottom-up, so a child that becomes empty only after its
            // own pruning is removed in the same pass.
            foreach (ElementPosition position in this)
            {
                if (position.Element is PageElementCollection)
                {
                    PageElementCollection child = (PageElementCollection)position.Element;
                    child.RemoveEmptyElements();
                    if (child.ElementCount == 0)
                    {
                        position.Remove();
                    }
                }
            }
            // Calls the base invalidation directly, so this class's stale flag and cached font
            // style are not touched here; the result comes from the grid's removal of empty rows.
            base.InValidate();
            return m_cols.RemoveEmptyRows();
        }

        internal ElementPosition GetPosition(int row, int column)
        {
            // Builds a position over this grid without checking that the row and column exist.
            return new ElementPosition(row, column, m_cols);
        }

        internal void Normalize()
        {
            m_cols.Normalize();
        }

        internal bool IsEmpty()
        {
            // True when there are no rows or when every row has zero elements.
            bool empty = true;
            for (int row = 0; row < m_cols.RowCount; row++)
            {
                if (this[row].Count != 0)
                {
                    empty = false;
                    break;
                }
            }
            return empty;
        }

        internal void UpdateElement(PageElementBase element)
        {
            m_cols.UpdateElement(element);
        }

        private void UpdateLayout()
        {
            // Recomputes the grid's bounds and then asks the owner to refresh its record of this
            // collection. The owner is cast to PageElementCollection, so an owner of another type
            // throws InvalidCastException.
            m_cols.UpdateBounds();
            if (Owner != null)
            {
                ((PageElementCollection)Owner).UpdateElement(this);
            }
        }

        internal static FontStyle CombinedFontStyle(IEnumerable elements)
        {
            // An empty sequence returns Undefined. The first element sets the style, and the first
            // element that differs changes the result to Mixed and ends the loop.
            FontStyle style = FontStyle.Undefined;
            bool first = true;
            foreach (ElementPosition position in elements)
            {
                if (first)
                {
                    style = position.Element.FontStyle;
                    first = false;
                }
                if (style != position.Element.FontStyle)
                {
                    style = FontStyle.Mixed;
                    break;
                }
            }
            return style;
        }

        internal static PointF AverageCenter(IEnumerable elements)
        {
            // The count is a float, so an empty sequence gives 0/0, which is NaN for both
            // coordinates. In this class it is only called through CalculateMetaData after a
            // non-empty check.
            float sumX = 0f;
            float sumY = 0f;
            float count = 0f;
            foreach (ElementPosition position in elements)
            {
                PageElementBase element = position.Element;
                sumX += element.Center.X;
                sumY += element.Center.Y;
                count++;
            }
            return new PointF(sumX / count, sumY / count);
        }

        internal static float AverageFontSize(IEnumerable elements)
        {
            // Integer count with a float total: an empty sequence divides 0 by 0 and returns NaN.
            float total = 0f;
            int count = 0;
            foreach (ElementPosition position in elements)
            {
                PageElementBase element = position.Element;
                total += element.FontSize;
                count++;
            }
            return total / count;
        }

        internal static float ComputeDensity(IEnumerable elements, float width, float height)
        {
            float total = 0f;
            foreach (ElementPosition position in elements)
            {
                PageElementBase element = position.Element;
                // Images add their full area. Other elements add their area scaled by their own
                // density. For example, a 10 by 4 text element with density 0.5 adds 20, and in a
                // 10 by 8 container the result is 20 / 80 = 0.25.
                if (element is ImageElement)
                {
                    total += element.Bounds.Width * element.Bounds.Height;
                }
                else
                {
                    total += element.Density * element.Bounds.Width * element.Bounds.Height;
                }
            }
            // A zero container area returns 0 instead of dividing.
            if (width * height != 0f)
            {
                return total / (width * height);
            }
            return 0f;
        }

        private ElementPositionList FindOnLine(int row, int column, float verticalTolerance, float horizontalTolerance, bool leftward, bool firstOnly)
        {
            ElementPositionList result = new ElementPositionList();
            // Scans every row of the grid, not only the element's own row, and leaves out the
            // element itself and whitespace.
            PageElementBase element = this[row].GetElement(column);
            bool found = false;
            for (int rowIndex = 0; rowIndex < RowCount; rowIndex++)
            {
                bool more = m_cols.GetRow(rowIndex).Count != 0;
                int columnIndex = 0;
                while (more)
                {
                    if (rowIndex == row && columnIndex == column)
                    {
                        // The element's own cell is stepped over without testing it.
                        more = columnIndex + 1 < m_cols.GetRow(rowIndex).Count;
                        columnIndex++;
                        continue;
                    }
                    PageElementBase candidate = this[rowIndex].GetElement(columnIndex);
                    if (!(candidate is WhitespaceElement))
                    {
                        if (leftward)
                        {
                            // Going left, a candidate whose right edge passes the element's right
                            // edge ends the scan of that row, so later cells in the row are not
                            // examined.
                            more = candidate.Bounds.Right <= element.Bounds.Right;
                        }
                        else
                        {
                            more = true;
                        }
                        if (more)
                        {
                            bool sameLine = RectangleHelper.AreOnSameLine(element, candidate);
                            // Going right, the candidate must start at or right of the element's
                            // left edge. Going left, only the right-edge test above applies.
                            bool inRange = leftward || candidate.Bounds.Left >= element.Bounds.Left;
                            if (sameLine && inRange)
                            {
                                result.Add(new ElementPosition(rowIndex, columnIndex, m_cols));
                                found = true;
                                if (firstOnly)
                                {
                                    break;
                                }
                            }
                        }
                    }
                    // Continues only while the row has more cells and the leftward edge test has
                    // not ended the scan.
                    more = more && columnIndex + 1 < m_cols.GetRow(rowIndex).Count;
                    columnIndex++;
                }
                // With firstOnly, the break above only leaves the row; this return ends the search
                // across rows.
                if (found && firstOnly)
                {
                    return result;
                }
            }
            return result;
        }

        private ElementPositionList FindInRows(int row, int column, float verticalTolerance, float horizontalTolerance, bool downward, bool firstOnly)
        {
            return FindInRows(row, column, verticalTolerance, horizontalTolerance, downward, firstOnly, false);
        }

        private ElementPositionList FindInRows(int row, int column, float verticalTolerance, float horizontalTolerance, bool downward, bool firstOnly, bool stopAtGap)
        {
            ElementPositionList result = new ElementPositionList();
            // The start element and its row are fixed; the rows after or before it are then
            // examined one at a time.
            PageElementBase element = this[row].GetElement(column);
            int current = row;
            ElementRow startRow = this[row];
            bool searching = true;
            while (searching)
            {
                if (downward)
                {
                    current++;
                    if (current >= RowCount)
                    {
                        searching = false;
                        continue;
                    }
                }
                else
                {
                    current--;
                    if (current < 0)
                    {
                        searching = false;
                        continue;
                    }
                }

                ElementRow candidate = this[current];
                // Empty rows and rows with empty bounds are passed over and do not end the search.
                if (candidate.Count == 0)
                {
                    continue;
                }
                if (candidate.Bounds.IsEmpty)
                {
                    continue;
                }
                // A row that is not adjacent to the start row ends the search when going down, or
                // when stopAtGap is set. Otherwise, going up, it is skipped and rows above it are
                // still examined.
                if (!RectangleHelper.AreRowsAdjacent(startRow, candidate))
                {
                    if (downward || stopAtGap)
                    {
                        searching = false;
                    }
                    continue;
                }
                // Rows with no aligned elements are skipped without ending the search.
                ArrayList columns = FindAlignedColumns(element, candidate, horizontalTolerance, verticalTolerance);
                if (columns.Count == 0)
                {
                    continue;
                }
                foreach (int index in columns)
                {
                    result.Add(new ElementPosition(current, index, m_cols));
                }
                // With firstOnly, the first row that gives any aligned columns is the only row
                // returned.
                if (firstOnly)
                {
                    searching = false;
                }
            }
            return result;
        }

        private ArrayList FindAlignedColumns(PageElementBase element, ElementRow row, float horizontalTolerance, float verticalTolerance)
        {
            ArrayList columns = new ArrayList();
            for (int index = 0; index < row.Count; index++)
            {
                PageElementBase candidate = row.GetElement(index);
                if (candidate is WhitespaceElement)
                {
                    continue;
                }
                // The negated test also rejects a NaN distance. A candidate must be vertically
                // closer than the tolerance before alignment is checked.
                if (!(RectangleHelper.VerticalDistance(element, candidate) < verticalTolerance))
                {
                    continue;
                }
                // The candidate is accepted if RectangleHelper.AreAligned holds or the horizontal
                // distance is under the horizontal tolerance. Indexes are kept in row order.
                if (RectangleHelper.AreAligned(element, candidate)
                    || RectangleHelper.HorizontalDistance(element, candidate) < horizontalTolerance)
                {
                    columns.Add(index);
                }
            }
            return columns;
        }

        private void CalculateMetaData()
        {
            // The flag is cleared first because UpdateDensity reads Bounds, which would call this
            // method again while the flag is still set.
            m_bHasChanged = false;
            if (!IsEmpty())
            {
                // UpdateLayout must run before the density step, since density divides by the
                // grid's updated Bounds. The cursor is saved because the averaging helpers
                // enumerate this instance.
                m_cols.SavePosition();
                UpdateLayout();
                UpdateCenter();
                UpdateFontSize();
                UpdateFirstCharUpperLeft();
                UpdateDensity();
                UpdateFontStyle();
                m_cols.RestorePosition();
                return;
            }
            // An empty collection resets every cached value instead of averaging over nothing,
            // which would give NaN.
            m_ptCenter = default(PointF);
            m_fltAvgFontSize = 0f;
            m_ptTxtBlkFirstTxtUL = default(PointF);
            m_fltDensity = 0f;
            m_fontstyle = FontStyle.Undefined;
        }

        private void UpdateCenter()
        {
            m_ptCenter = AverageCenter(this);
        }

        private void UpdateFontSize()
        {
            m_fltAvgFontSize = AverageFontSize(this);
        }

        private void UpdateFirstCharUpperLeft()
        {
            int row = 0;
            // Skips leading empty rows; only the first element of the first non-empty row gives
            // the point.
            while (row < m_cols.RowCount && m_cols.GetRow(row).Count == 0)
            {
                row++;
            }
            // CalculateMetaData calls this only when the collection is not empty, so this
            // exception is reached only if that order is bypassed.
            if (row == m_cols.RowCount)
            {
                throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 14));
            }
            m_ptTxtBlkFirstTxtUL = ((PageElementBase)m_cols.GetRow(row)[0]).FirstCharUpperLeft;
        }

        private void UpdateDensity()
        {
            m_fltDensity = ComputeDensity(this, Bounds.Width, Bounds.Height);
        }

        private void UpdateFontStyle()
        {
            m_fontstyle = CombinedFontStyle(this);
        }

        internal int RowCount
        {
            get
            {
                return m_cols.RowCount;
            }
        }

        internal ElementRow this[int index]
        {
            get
            {
                // Each get wraps the grid row in a new ElementRow. Neither accessor calls
                // InValidate, so after a set the cached metadata stays as it was until something
                // else invalidates it.
                return new ElementRow(m_cols.GetRow(index));
            }
            set
            {
                m_cols.SetRow(index, value.ToArrayList());
            }
        }

        internal override RectangleF Bounds
        {
            get
            {
                // Computed lazily: when stale, all cached metadata is rebuilt at once and the
                // grid's bounds are returned.
                if (m_bHasChanged)
                {
                    CalculateMetaData();
                }
                return m_cols.Bounds;
            }
        }

        internal override string Text
        {
            get
            {
                StringBuilder str = new StringBuilder();
                // Each row's element texts are joined with no separator and followed by a newline,
                // so an empty row still adds a blank line.
                for (int intRowIn = 0; intRowIn < m_cols.RowCount; intRowIn++)
                {
                    ArrayList columnGroup = m_cols.GetRow(intRowIn);
                    foreach (PageElementBase pageElement in columnGroup)
                    {
                        str.Append(pageElement.Text);
                    }
                    str.Append(Environment.NewLine);
                }
                return str.ToString();
            }
        }

        internal override RectangleF ClipBounds
        {
            get
            {
                // Takes the clip bounds of the first element in row 0 only.
                ArrayList firstRow = m_cols.GetRow(0);
                return (firstRow[0] as PageElementBase).ClipBounds;
            }
            set
            {
            }
        }

        internal override PointF Center
        {
            get
            {
                if (m_bHasChanged)
                {
                    CalculateMetaData();
                }
                return m_ptCenter;
            }
        }

        internal override float FontSize
        {
            get
            {
                if (m_bHasChanged)
                {
                    CalculateMetaData();
                }
                return m_fltAvgFontSize;
            }
        }

        internal override PointF FirstCharUpperLeft
        {
            get
            {
                // A value stored by the setter is overwritten the next time this getter runs while
                // the collection is stale.
                if (m_bHasChanged)
                {
                    CalculateMetaData();
                }
                return m_ptTxtBlkFirstTxtUL;
            }
            set
            {
                m_ptTxtBlkFirstTxtUL = value;
            }
        }

        internal override float Density
        {
            get
            {
                if (m_bHasChanged)
                {
                    CalculateMetaData();
                }
                return m_fltDensity;
            }
        }

        internal override FontStyle FontStyle
        {
            get
            {
                if (m_bHasChanged)
                {
                    CalculateMetaData();
                }
                return m_fontstyle;
            }
        }

        internal double Weight
        {
            get
            {
                return m_cols.Weight;
            }
        }

        ElementPosition IColumnGroup.Current
        {
            get
            {
                return m_cols.Current;
            }
        }

        public override object Current
        {
            get
            {
                return m_cols.Current;
            }
        }

        internal int ElementCount
        {
            get
            {
                // Counts elements across all rows without moving the cursor.
                int count = 0;
                for (int row = 0; row < m_cols.RowCount; row++)
                {
                    count += m_cols.GetRow(row).Count;
                }
                return count;
            }
        }

        internal override bool IsGroup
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
                // Starts at negative infinity so any row replaces it; with no rows, 0 is returned.
                float angle = float.NegativeInfinity;
                for (int row = 0; row < RowCount; row++)
                {
                    if (angle < Math.Abs(this[row].Angle))
                    {
                        angle = this[row].Angle;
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
                // An empty collection gives an empty string. Otherwise the first element of the
                // first non-empty row sets the name, and any differing name replaces it with the
                // string returned by the call below.
                string name = "";
                if (IsEmpty())
                {
                    return name;
                }
                int first = 0;
                while (this[first].Count == 0)
                {
                    first++;
                }
                name = this[first].GetElement(0).FontName;
                foreach (ElementPosition position in this)
                {
                    string other = position.Element.FontName;
                    if (name != other)
                    {
                        name = LanvoDex.Actions.PdfNamedAction.b("", 19);
                        break;
                    }
                }
                return name;
            }
        }

        internal override float Spacing
        {
            get
            {
                // Averages row spacing over all rows, empty rows included. Rows with spacing 2 and
                // 4 give 3. An empty collection returns 0 before any division.
                float total = 0f;
                for (int row = 0; row < RowCount; row++)
                {
                    total += this[row].Spacing;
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
