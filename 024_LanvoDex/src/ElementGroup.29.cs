[System.Reflection.DefaultMember("Item")]
internal partial class ElementGroup : Element, System.Collections.IEnumerable, System.Collections.IEnumerator, IElementCursor
{
    // Methods.
    internal ElementGroup() 
    {
        // Starting dirty makes the first read of Bounds, Location, Spacing, Origin, FillRatio or
        // FontStyle run Recalculate before returning a value.
        isDirty = true;
        elementRows = new ElementRows();
    }

    internal ElementGroup(System.Collections.ArrayList elements) 
    {
        isDirty = true;
        elementRows = new ElementRows();
        // Each element goes through Add, so each one is stored, linked with kbb(this) and
        // invalidates the cache. An entry that is not an Element makes the foreach cast throw.
        foreach (Element element in elements)
        {
            Add(element);
        }
    }

    /// <summary>
    /// Stores the element with anko, links it to this group through kbb, then calls Invalidate so
    /// the cached centroid, spacing, origin, fill ratio and font style are recomputed on next read.
    /// This implementation always returns true.
    /// </summary>
    internal virtual bool Add(Element element) 
    {
        elementRows.anko(element);
        element.kbb(this);
        Invalidate();
        return true;
    }

    internal void AddGroup(ElementGroup group) 
    {
        // Every element of the other group is re-added through Add, which links it to this group
        // and invalidates once per element.
        foreach (ElementPosition position in group)
        {
            Add(position.mlq());
        }
    }

    /// <summary>
    /// Flattens the rows in row-major order: rows [[a, b], [c]] give [a, b, c].
    /// </summary>
    internal System.Collections.ArrayList ToArrayList() 
    {
        var list = new System.Collections.ArrayList();

        for (int i = 0; i < elementRows.ankw(); i++)
        {
            for (int j = 0; j < elementRows.ankn(i).Count; j++)
            {
                list.Add(elementRows.ankn(i)[j]);
            }
        }
        return list;
    }

    internal override void Invalidate()
    {
        // Resetting fontStyle and setting isDirty make the next property read run Recalculate;
        // base.Invalidate then runs the Element-level invalidation.
        fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
        isDirty = true;
        base.Invalidate();
    }

    internal override void Draw(RenderContext context)
    {
        float endX;
        // The segment runs from the point returned by __nd4735e3a265e16eee03f5971 to a point two
        // units further along X at the same Y: a start of (10, 5) gives an end of (12, 5).
        var start = __nd4735e3a265e16eee03f5971();
        var startX = start.X;
        endX = startX+((float) 2);
        var startPoint = __nd4735e3a265e16eee03f5971();
        var end = new System.Drawing.PointF(endX, startPoint.Y);
        {
            LineElement line = LineElement.__n29db0c6782dbd5000559ef4d(__nd4735e3a265e16eee03f5971(), end);
            line.hvg(new RenderTarget(LineStyles.xxi));
            context.hux(line);

            // After the segment, each child element draws itself through its own
            // __n5feceb66ffc86f38d952786c with the same context.
            foreach (ElementPosition position in this)
            {
                position.mlq().__n5feceb66ffc86f38d952786c(context);
            }
        }
    }

    internal PositionList GetSortedPositions(LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum dimension, bool sortFlag)
    {
        // The sortedPositions field is reused: the first call creates it, and later calls run agah
        // and then agaj on it. The returned list is that field, so a later call changes the list
        // an earlier caller still holds.
        if (sortedPositions == null)
        {
            sortedPositions = new PositionList(dimension, sortFlag);
        }
        else
        {
            sortedPositions.agah();
            sortedPositions.agaj(dimension, sortFlag);
        }

        {
			int i;
			int num = 0;
			// Adds one ElementPosition for each (row, column) pair in row-major order; empty rows
			// add nothing.
			for (; num < RowCount(); num++)
			{
				for (i = 0; i < elementRows.ankn(num).Count; i++)
				{
					sortedPositions.Add(new ElementPosition(num, i, elementRows));
				}
			}
		}
		// agaj is run again once every position has been added.
		sortedPositions.agaj(dimension, sortFlag);
        return sortedPositions;
    }

    internal virtual void SetElements(System.Collections.ArrayList elements)
    {
        // The whole list is handed to ankp at once. Each element is then linked with kbb(this),
        // and Invalidate runs only once, at the end.
        elementRows.ankp(elements);
        foreach (Element element in elements)
        {
            element.kbb(this);
        }
        Invalidate();
    }

    internal bool ContainsLineBreak()
    {
        // Stops at the first LineBreakElement. Like every foreach over this group, it resets the
        // group's own enumerator.
        foreach (ElementPosition position in this)
        {
            if (position.mlq() is LineBreakElement)
                return true;
        }
        return false;
    }

    internal void RemoveElement(Element element)
    {
        // Invalidate marks the cached aggregates stale after the removal.
        elementRows.ankr(element);
        Invalidate();
    }

    void IElementCursor.__n6b86b273ff34fce19d6b804e()
    {
        // GetCursor calls this before handing the cursor out.
        elementRows.ankr();
    }

    public override void ClearElements()
    {
        elementRows.ankr();
    }

    bool IElementCursor.__nd4735e3a265e16eee03f5971()
    {
        // AdvanceToValid uses ankp as its step and ankq as its validity test.
        return elementRows.ankp();
    }

    bool IElementCursor.__n4e07408562bedb8b60ce05c1()
    {
        return elementRows.ankq();
    }

    public override bool AdvanceToValid()
    {
        // Checks the current entry with ankq. While it fails, steps with ankp and checks again,
        // and gives up when ankp returns false. If ankq fails twice and then passes, ankp runs
        // twice and the result is true.
        bool valid;
        valid = elementRows.ankq();
        while (!valid)
        {
            if (!elementRows.ankp())
            {
                break;
            }
            valid = elementRows.ankq();
        }
        return valid;
    }

    internal IElementCursor GetCursor()
    {
        // The cursor is this group itself rather than a new object, so every cursor and enumerator
        // taken from one group shares the same position.
        IElementCursor cursor = this;
        cursor.__n6b86b273ff34fce19d6b804e();
        return cursor;
    }

    public override System.Collections.IEnumerator GetEnumerator()
    {
        // Returns the group itself after Reset. A foreach nested inside another foreach over the
        // same group therefore restarts and moves the outer loop's position.
        System.Collections.IEnumerator enumerator = (System.Collections.IEnumerator) this;
        enumerator.Reset();
        return enumerator;
    }

    internal bool HasRows()
    {
        return elementRows.ankv();
    }

    internal PositionList GetContainedIn(System.Drawing.RectangleF area)
    {
        // Same overlap search, but an element must also pass RectangleGeometry.ajkx against the
        // area to be returned.
        return GetIntersectingElements(area, true);
    }

    internal ElementList ExtractSelection(System.Drawing.RectangleF area)
    {
        // Non-strict FindAligned with tolerance 2 keeps only overlaps that are more than 2 units
        // wide and more than 2 units tall, so a 3 by 1 overlap is skipped. A null result from an
        // empty area becomes an empty list.
        PositionList list = FindAligned(area, (float) 2, false) ?? new PositionList();

        ElementList b = new ElementList();

        foreach (ElementPosition position in list)
        {
            b.Add(position.mlq());
            // mlm is called on each selected position after its element is copied into the result.
            // RecalculateBounds then refreshes the nested groups.
            position.mlm();
        }
        RecalculateBounds();

        return b;
    }

    internal PositionList GetIntersectingElements(System.Drawing.RectangleF area, bool contained)
    {
        // RectangleF.IsEmpty is true when the width or height is zero or less, so a degenerate
        // area returns null rather than an empty list.
        if (area.IsEmpty)
        {
            return null;
        }
        PositionList list = new PositionList();

        // ankl and ankm bracket the enumeration, as they do in FindAligned and Recalculate.
        elementRows.ankl();
        foreach (ElementPosition position in this)
        {
            // Intersect yields an empty rectangle for disjoint bounds, and bounds that only touch
            // along an edge give zero width, so neither is collected.
            var intersection = System.Drawing.RectangleF.Intersect(position.mlq().__n7902699be42c8a8e46fbbb45(), area);
            if (!intersection.IsEmpty)
            {
                if (!contained || RectangleGeometry.ajkx(position.mlq().__n7902699be42c8a8e46fbbb45(), area))
                {
                    list.Add(position);
                }
            }
        }
        elementRows.ankm();

        return list;
    }

    internal PositionList GetElementsAligned(System.Drawing.RectangleF area, float tolerance)
    {
        return FindAligned(area, tolerance, true);
    }

    internal PositionList GetNestedIntersections(System.Drawing.RectangleF area, float tolerance)
    {
        PositionList list = new PositionList();
        // A null result from an empty area is treated as no matches.
        PositionList list2 = GetElementsAligned(area, tolerance) ?? new PositionList();
        foreach (ElementPosition position in list2)
        {
            // Child groups are searched recursively and their leaf positions are merged in through
            // agaj. Those positions index into the child's rows, not into this group's rows.
            if (position.mlq() is ElementGroup)
            {
                list.agaj(((ElementGroup)position.mlq()).GetNestedIntersections(area, tolerance));
            }
            else
            {
                list.Add(position);
            }
        }
        return list;
    }

    internal PositionList FindAligned(System.Drawing.RectangleF area, float tolerance, bool strict)
    {
        if (area.IsEmpty)
        {
            return null;
        }
        PositionList list = new PositionList();

        elementRows.ankl();
        foreach (ElementPosition position in this)
        {
            var intersection = System.Drawing.RectangleF.Intersect(position.mlq().__n7902699be42c8a8e46fbbb45(), area);
            if (!intersection.IsEmpty)
            {
                // Because && binds tighter than ||, strict mode tests IsAligned and non-strict
                // mode tests IsLargerThan on the overlap.
                if (strict && IsAligned(position, tolerance, intersection, area) || !strict && IsLargerThan(tolerance, intersection))
                {
                    list.Add(position);
                }
            }
        }
        elementRows.ankm();

        return list;
    }

    private static bool IsAligned(ElementPosition position, float tolerance, System.Drawing.RectangleF intersection, System.Drawing.RectangleF area)
    {
        // Passes at once when the ajkl ratio of the overlap to the area exceeds tolerance.
        // Otherwise it tries ajkv and ajkt with the element first, then with the area first, and
        // needs an ajkv result of 1 and an ajkt value above tolerance.
        if (!(RectangleGeometry.ajkl(intersection) / RectangleGeometry.ajkl(area) > tolerance))
        {
            if (RectangleGeometry.ajkv(position.mlq().__n7902699be42c8a8e46fbbb45(), area) == 1 && !(RectangleGeometry.ajkt(position.mlq().__n7902699be42c8a8e46fbbb45(), area) <= tolerance))
            {
                return true;
            }
            if (RectangleGeometry.ajkv(area, position.mlq().__n7902699be42c8a8e46fbbb45()) == 1 && RectangleGeometry.ajkt(area, position.mlq().__n7902699be42c8a8e46fbbb45()) > tolerance)
            {
                return true;
            }
            return false;
        }
        return true;
    }

    private static bool IsLargerThan(float size, System.Drawing.RectangleF rectangle)
    {
        // Both sides must be strictly larger than size: with size 2, a 3 by 2 rectangle fails.
        return rectangle.Width > size && rectangle.Height > size;
    }

    internal PositionList GetHorizontalNeighbors(ElementPosition position, float offsetLimit, float distanceLimit)
    {
        // Walks backwards to lower row indices. Rows that fail ajkq are skipped, and the search
        // stops at the first row with any aligned element.
        return FindInAdjacentRows(position.mlr(), position.mlt(), offsetLimit, distanceLimit, false, true);
    }

    internal PositionList GetVerticalNeighbors(ElementPosition position, float offsetLimit, float distanceLimit)
    {
        // Walks backwards like GetHorizontalNeighbors, but the first row that fails ajkq ends the
        // search.
        return FindInAdjacentRows(position.mlr(), position.mlt(), offsetLimit, distanceLimit, false, true, true);
    }

    internal PositionList GetStrictVerticalNeighbors(ElementPosition position, float offsetLimit, float distanceLimit)
    {
        // Walks forward to higher row indices, stops at the first row that fails ajkq, and returns
        // only the first row with matches.
        return FindInAdjacentRows(position.mlr(), position.mlt(), offsetLimit, distanceLimit, true, true, true);
    }

    internal PositionList GetStrictHorizontalNeighbors(ElementPosition position, float offsetLimit, float distanceLimit)
    {
        // Forward walk returning the first matching row; any row failing ajkq ends the search.
        return FindInAdjacentRows(position.mlr(), position.mlt(), offsetLimit, distanceLimit, true, true);
    }

    internal PositionList GetRowSiblings(ElementPosition position, float offsetLimit, float distanceLimit)
    {
        // Gathers every matching row going forward until a row fails ajkq. It then adds the
        // aligned elements of the element's own row through agap, leaving out the element's own
        // column.
        PositionList list = FindInAdjacentRows(position.mlr(), position.mlt(), offsetLimit, distanceLimit, true, false);
        System.Collections.ArrayList indices = GetAlignedIndices(position.mlq(), GetRow(position.mlr()), distanceLimit, offsetLimit);
        foreach (int index in indices)
        {
            if (index != position.mlt())
            {
                list.agap(new ElementPosition(position.mlr(), index, elementRows));
            }
        }
        return list;
    }

    internal PositionList GetColumnSiblings(ElementPosition position, float offsetLimit, float distanceLimit)
    {
        // Gathers every matching row going backwards, skipping rows that fail ajkq down to row 0.
        // It then adds the aligned elements of the element's own row, leaving out its own column.
        PositionList list = FindInAdjacentRows(position.mlr(), position.mlt(), offsetLimit, distanceLimit, false, false);
        System.Collections.ArrayList indices = GetAlignedIndices(position.mlq(), GetRow(position.mlr()), distanceLimit, offsetLimit);
        foreach (int index in indices)
        {
            if (index != position.mlt())
            {
                list.agap(new ElementPosition(position.mlr(), index, elementRows));
            }
        }
        return list;
    }

    internal PositionList GetLeadingNeighbors(ElementPosition position, float offsetLimit, float distanceLimit)
    {
        // Leading mode: candidates whose right edge is not past the element's right edge and that
        // pass ajkp. Every row is scanned, and all matches are returned.
        PositionList list = FindHorizontalCandidates(position.mlr(), position.mlt(), offsetLimit, distanceLimit, true, false);
        return list;
    }

    internal PositionList GetTrailingNeighbors(ElementPosition position, float offsetLimit, float distanceLimit)
    {
        // Trailing mode: candidates whose left edge is not before the element's left edge and that
        // pass ajkp.
        PositionList list = FindHorizontalCandidates(position.mlr(), position.mlt(), offsetLimit, distanceLimit, false, false);
        return list;
    }

    internal virtual bool RecalculateBounds()
    {
        // Works bottom-up. Each child group recalculates first, and mlm is called on the position
        // of any child group left with zero elements.
        foreach (ElementPosition position in this)
        {
            if (!(position.mlq() is ElementGroup))
                continue;

            ElementGroup group = (ElementGroup)position.mlq();
            group.RecalculateBounds();
            if (group.CountElements() == 0)
            {
                position.mlm();
            }
        }
        // Calls base.Invalidate rather than this class's Invalidate, so isDirty and fontStyle stay
        // as they are.
        base.Invalidate();
        return elementRows.ankk();
    }

    internal ElementPosition GetElementAt(int row, int column)
    {
        // No range check is made; the indices are passed straight to ElementPosition.
        return new ElementPosition(row, column, elementRows);
    }

    internal void TrimRows()
    {
        elementRows.anks();
    }

    internal bool HasNoElements()
    {
        // True when every row has a vpc of zero, and also when there are no rows at all.
        bool noElements = true;
        for (int i = 0; i < elementRows.ankw(); i++)
        {
            if (GetRow(i).vpc() != 0)
            {
                noElements = false;
                break;
            }
        }
        return noElements;
    }

    internal void AppendElement(Element element)
    {
        elementRows.ankt(element);
    }

    private void RegisterWithParent()
    {
        // Recalculate calls this on every recompute, so each recompute passes this group to the
        // parent's AppendElement again. The cast needs kba() to be an ElementGroup.
        elementRows.anku();

        if (kba() != null)
        {
            ((ElementGroup)kba()).AppendElement((Element)this);
        }
    }

    internal static LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle GetCommonFontStyle(System.Collections.IEnumerable positions)
    {
        var style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
        bool first = true;
        // The first element sets the style, and any later difference returns Mixed at once. Styles
        // A, A give A; A, B give Mixed; no positions give Undefined.
        foreach (ElementPosition position in positions)
        {
            if (first)
            {
                style = position.mlq().FontStyle();
                first = false;
            }

            if (style != position.mlq().FontStyle())
            {
                return LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Mixed;
            }
        }
        return style;
    }

    internal static System.Drawing.PointF GetCentroid(System.Collections.IEnumerable positions)
    {
        float sumX = 0;
        float sumY = 0;
        float count = 0;
        // The arithmetic mean of the element locations: (0, 0) and (4, 2) give (2, 1). With no
        // positions, 0/0 gives NaN coordinates, which is why Recalculate only calls this when
        // elements exist.
        foreach (ElementPosition position in positions)
        {
            var element = position.mlq();
            sumX += element.Location().X;
            sumY += element.Location().Y;
            count++;
        }
        return new System.Drawing.PointF(sumX / count, sumY / count);
    }

    internal static float GetAverageSpacing(System.Collections.IEnumerable positions)
    {
        float total = 0;
        int count = 0;
        // Float division, so an empty sequence yields NaN rather than throwing.
        foreach (ElementPosition position in positions)
        {
            Element element = position.mlq();
            total += element.Spacing();
            count++;
        }
        return total / count;
    }

    internal static float GetFillRatio(System.Collections.IEnumerable positions, float width, float height)
    {
        float total, previous;
        total = 0;
        // An image counts its full bounds area; any other element counts its FillRatio times its
        // bounds area. For example, a 2 by 3 image gives 6 and a 4 by 2 element with ratio 0.5
        // gives 4, so against a 10 by 5 box the result is 10 / 50 = 0.2.
        foreach (ElementPosition position in positions)
        {
            var element = position.mlq();
            if (element is ImageElement)
            {
                previous = total;
                total = previous + (element.__n7902699be42c8a8e46fbbb45().Width * element.__n7902699be42c8a8e46fbbb45().Height);
            }
            else
            {
                previous = total;
                total = previous + (((element.FillRatio()*element.__n7902699be42c8a8e46fbbb45().Width) * element.__n7902699be42c8a8e46fbbb45().Height));
            }
        }
        // A zero-area box returns 0 to avoid division by zero.
        if (width * height == 0)
        {
            return 0;
        }
        return total / (width * height);
    }

    private PositionList FindHorizontalCandidates(int rowIndex, int columnIndex, float offsetLimit, float distanceLimit, bool leading, bool firstOnly)
    {
        PositionList list = new PositionList();
        Element element = GetRow(rowIndex).__n5feceb66ffc86f38d952786c(columnIndex);
        bool found = false;
        for (int i = 0; i < RowCount(); i++)
        {
            Element candidate;
            System.Drawing.RectangleF candidateBounds;
            System.Drawing.RectangleF elementBounds;
            int column;
            // An empty row starts with searching false, so its column loop never runs.
            bool searching = !(elementRows.ankn(i).Count == 0);
            for (column = 0; searching; column++)
            {
                // The element itself is passed over, but the bound check still runs so the scan
                // can continue or end correctly.
                if (rowIndex == i && columnIndex == column)
                {
                    searching = searching && column + 1 < elementRows.ankn(i).Count;
                    continue;
                }
                candidate = GetRow(i).__n5feceb66ffc86f38d952786c(column);
                // PlaceholderElements are never candidates.
                if (!(candidate is PlaceholderElement))
                {
                    bool beforeRight;
                    if (!leading)
                    {
                        beforeRight = true;
                    }
                    else
                    {
                        candidateBounds = candidate.__n7902699be42c8a8e46fbbb45();
                        float candidateRight = candidateBounds.Right;
                        elementBounds = element.__n7902699be42c8a8e46fbbb45();
                        beforeRight = candidateRight <= elementBounds.Right;
                    }

                    // In leading mode, the first candidate whose right edge is past the element's
                    // right edge ends the scan of that row. In trailing mode, searching stays true
                    // and only the column count ends it.
                    searching = beforeRight;
                    if (beforeRight)
                    {
                        System.Drawing.RectangleF candidateLeftBounds, elementLeftBounds;
                        bool afterLeft;
                        bool overlapping = RectangleGeometry.ajkp(element, candidate);
                        if (!leading)
                        {
                            candidateLeftBounds = candidate.__n7902699be42c8a8e46fbbb45();
                            float candidateLeft = candidateLeftBounds.Left;
                            elementLeftBounds = element.__n7902699be42c8a8e46fbbb45();
                            afterLeft = candidateLeft >= elementLeftBounds.Left;
                        }
                        else
                        {
                            afterLeft = true;
                        }
                        bool onSide = afterLeft;

                        // A candidate is collected only when it passes ajkp against the element
                        // and lies on the requested side.
                        if (overlapping)
                        {
                            if (onSide)
                            {
                                list.Add(new ElementPosition(i, column, elementRows));
                                found = true;
                                if (firstOnly)
                                {
                                    break;
                                }
                            }
                        }
                    }
                }
                searching = searching && column + 1 < elementRows.ankn(i).Count;
            }
            // firstOnly stops the row loop too, once a row yields a match.
            if (found)
            {
                if (firstOnly)
                {
                    break;
                }
            }
        }
        return list;
    }

    private PositionList FindInAdjacentRows(int rowIndex, int columnIndex, float offsetLimit, float distanceLimit, bool forward, bool firstOnly)
    {
        // Overload in which a row that fails ajkq ends only a forward search.
        return FindInAdjacentRows(rowIndex, columnIndex, offsetLimit, distanceLimit, forward, firstOnly, false);
    }

    private PositionList FindInAdjacentRows(int rowIndex, int columnIndex, float offsetLimit, float distanceLimit, bool forward, bool firstOnly, bool stopOnMismatch)
    {
        PositionList list = new PositionList();
        Element element = GetRow(rowIndex).__n5feceb66ffc86f38d952786c(columnIndex);
        int i = rowIndex;
        ElementRow startRow = GetRow(rowIndex);
        bool flag = true;
        while (flag)
        {
            if (forward)
            {
                // Moves one row per pass, starting from the row next to rowIndex in the chosen
                // direction.
                i++;
            }
            else
            {
                i--;
            }
            if (forward && i >= RowCount() || !forward && i < 0)
            {
                flag = false;
                continue;
            }
            ElementRow candidateRow = GetRow(i);
            // Rows with no elements or with empty bounds are skipped and do not end the search.
            if (candidateRow.vpc() == 0)
            {
                continue;
            }
            if (candidateRow.__n7902699be42c8a8e46fbbb45().IsEmpty)
            {
                continue;
            }
            // A row that fails ajkq against the start row ends a forward search, or any search
            // when stopOnMismatch is set; otherwise it is skipped. For example, going backwards
            // from row 5 without stopOnMismatch, a failing row 4 is skipped and row 3 is tested.
            if (!RectangleGeometry.ajkq(startRow, candidateRow))
            {
                if (forward || stopOnMismatch)
                {
                    flag = false;
                }
                continue;
            }
            var indices = GetAlignedIndices(element, candidateRow, distanceLimit, offsetLimit);
            if (indices.Count == 0)
            {
                continue;
            }
            foreach (int index in indices)
            {
                list.Add(new ElementPosition(i, index, elementRows));
            }
            // With firstOnly, the first row that adds any positions ends the walk; all matching
            // columns of that row are kept.
            if (firstOnly)
            {
                flag = false;
            }
        }

        return list;
    }

    private System.Collections.ArrayList GetAlignedIndices(Element element, ElementRow row, float distanceLimit, float offsetLimit)
    {
        var indices = new System.Collections.ArrayList();

        for (int i = 0; i < row.vpc(); i++)
        {
            Element candidate = row.__n5feceb66ffc86f38d952786c(i);
            // A candidate needs an ajko value below offsetLimit and then either a true ajkv or an
            // ajkn value below distanceLimit. The element itself can match when the row is its
            // own, which is why GetRowSiblings and GetColumnSiblings filter out its column.
            if (!(candidate is PlaceholderElement) && RectangleGeometry.ajko(element, candidate) < offsetLimit)
            {
                if (RectangleGeometry.ajkv(element, candidate))
                {
                    indices.Add(i);
                }
                else if (RectangleGeometry.ajkn(element, candidate) < distanceLimit)
                {
                    indices.Add(i);
                }
            }
        }
        return indices;
    }

    private void Recalculate()
    {
        // Clearing the flag first means any of this group's own properties read during the
        // computation return the current field values instead of starting Recalculate again.
        isDirty = false;
        if (!HasNoElements())
        {
            elementRows.ankl();
            RegisterWithParent();
            CalculateCentroid();
            CalculateAverageSpacing();
            // This must follow the empty check, because it throws when every row is empty.
            CalculateOrigin();
            CalculateFillRatio();
            CalculateFontStyle();
            elementRows.ankm();
        }
        else
        {
            // With no elements, every cached aggregate is reset to zero or Undefined instead of
            // being computed.
            centroid = new System.Drawing.PointF(0, 0);
            averageSpacing = 0;
            origin = new System.Drawing.PointF(0, 0);
            fillRatio = 0;
            fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
        }
    }

    private void CalculateCentroid()
    {
        centroid = GetCentroid(this);
    }

    private void CalculateAverageSpacing()
    {
        averageSpacing = GetAverageSpacing(this);
    }

    private void CalculateOrigin()
    {
        int row = 0;
        // Skips leading empty rows, so rows [[], [x, y]] take x's point.
        while (row < elementRows.ankw() && elementRows.ankn(row).Count == 0)
        {
            row++;
        }
        if (row == elementRows.ankw())
        {
            throw new System.InvalidOperationException(" Null reference while calculating Origin.");
        }
        origin = ((Element)elementRows.ankn(row)[0]).__nd4735e3a265e16eee03f5971();
    }

    private void CalculateFillRatio()
    {
        // The ratio is measured against this group's own __n7902699be42c8a8e46fbbb45 width and
        // height, which may recurse into child groups through their FillRatio.
        fillRatio = GetFillRatio(this, __n7902699be42c8a8e46fbbb45().Width, __n7902699be42c8a8e46fbbb45().Height);
    }

    private void CalculateFontStyle()
    {
        fontStyle = GetCommonFontStyle(this);
    }

    // Properties.
    [System.Runtime.CompilerServices.SpecialName]
    internal int RowCount()
    {
        return elementRows.ankw();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal ElementRow GetRow(int index)
    {
        // Each call wraps the stored row in a new ElementRow.
        return new ElementRow(elementRows.ankn(index));
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetRow(int index, ElementRow row)
    {
        elementRows.ankn(index, row.kbn());
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override System.Drawing.RectangleF Bounds()
    {
        // Recomputes the cached aggregates if they are stale; the rectangle itself comes from
        // ankx.
        if (isDirty)
        {
            Recalculate();
        }
        return elementRows.ankx();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override string GetText()
    {
        var builder = new System.Text.StringBuilder();
        for (int i = 0; i < elementRows.ankw(); i++)
        {
            // Each row's texts are joined and followed by "\n", including the last row: rows ["a",
            // "b"] and ["c"] give "ab\nc\n".
            System.Collections.ArrayList row = elementRows.ankn(i);
            foreach (Element element in row)
            {
                builder.Append(element.GetText());
            }
            builder.Append("\n");
        }
        return builder.ToString();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override System.Drawing.RectangleF FirstElementBounds()
    {
        // Reads the first element of row 0 directly, so it expects row 0 to hold at least one
        // element.
        System.Collections.ArrayList row = elementRows.ankn(0);
        return (row[0] as Element).__n4e07408562bedb8b60ce05c1();
    }

    /// <summary>
    /// The body is empty; Bounds always comes from elementRows.ankx.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal override void SetBounds(System.Drawing.RectangleF bounds)
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override System.Drawing.PointF Location()
    {
        if (isDirty)
        {
            Recalculate();
        }
        return centroid;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override float Spacing()
    {
        if (isDirty)
        {
            Recalculate();
        }
        return averageSpacing;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override System.Drawing.PointF Origin()
    {
        if (isDirty)
        {
            Recalculate();
        }
        return origin;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override void SetOrigin(System.Drawing.PointF value)
    {
        // Only the cached field changes, so the next Recalculate replaces this value with the
        // computed origin.
        origin = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override float FillRatio()
    {
        if (isDirty)
        {
            Recalculate();
        }
        return fillRatio;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle FontStyle()
    {
        if (isDirty)
        {
            Recalculate();
        }
        return fontStyle;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal double GetTotalWidth()
    {
        return elementRows.ankt();
    }

    [System.Runtime.CompilerServices.SpecialName]
    ElementPosition IElementCursor.__n4b227777d4dd1fc61c6f884f()
    {
        return elementRows.anko();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override object __n0b918943df0962bc7a1824c0()
    {
        return elementRows.anko();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int CountElements()
    {
        int count = 0;
        for (int i = 0; i < elementRows.ankw(); i++)
        {
            // Sums the raw list counts of all rows.
            count += elementRows.ankn(i).Count;
        }
        return count;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override bool IsContainer()
    {
        return true;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override float MaxScale()
    {
        float maxScale = float.NegativeInfinity;
        for (int i = 0; i < RowCount(); i++)
        {
            // The test compares against an absolute value but stores the signed value, so rows
            // with 3 then -5 give -5. With no rows, the NegativeInfinity start is replaced by 0.
            if (maxScale < System.Math.Abs(GetRow(i).__nb17ef6d19c7a5b1ee83b907c()))
            {
                maxScale = GetRow(i).__nb17ef6d19c7a5b1ee83b907c();
            }
        }
        if (maxScale != float.NegativeInfinity)
        {
            return maxScale;
        }
        return 0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override string GetCommonName()
    {
        string name = "";
        if (!HasNoElements())
        {
            // The first element's name is taken from the first element of the first non-empty row.
            int first = 0;
            while (GetRow(first).vpc() == 0)
            {
                first++;
            }
            name = GetRow(first).__n5feceb66ffc86f38d952786c(0).GetCommonName();
            // The first element is also compared with itself, which is harmless. Any differing
            // name gives "Mixed", and an empty group gives "".
            foreach (ElementPosition position in this)
            {
                var otherName = position.mlq().GetCommonName();
                if (name != otherName)
                {
                    name = "Mixed";
                    break;
                }
            }
        }
        return name;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override float AverageWidth()
    {
        float total = 0;
        for (int i = 0; i < RowCount(); i++)
        {
            // Adds every row's value, and divides by the row count, not the element count: two
            // rows with 10 and 20 give 15.
            total += GetRow(i).__ne7f6c011776e8db7cd330b54();
        }
        if (!HasNoElements())
        {
            float average = total/RowCount();
            return average;
        }
        return 0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override bool IsBlock()
    {
        return true;
    }

    static ElementGroup()
    {
        NoIndex = -1;
        UnboundedLimit = float.PositiveInfinity;
    }
}
