internal partial class FloatingObjectLayouter : LayoutBase2
{
    /// <summary>
    /// Moves RangeNavigator's box sideways to line it up with the tab stop of the last placed
    /// child. It stops early when there are no children, the last child's layout data is not a
    /// TabLayout, there is no navigator, or the tab is left-justified.
    /// </summary>
    private void FitLineToBounds()
    {
        if (CurrentLayoutContext.Children().Count <= 0)
        {
            return;
        }

        TabLayout tabs = CurrentLayoutContext.Children().ItemAt(CurrentLayoutContext.Children().Count - 1).Owner().GetLayoutData() as TabLayout;
        if (tabs == null || RangeNavigator == null)
        {
            return;
        }

        if (tabs.Justification() == ItemKind.Left)
        {
            return;
        }

        System.Drawing.RectangleF layoutArea = RangeNavigator.Box();
        // The value ResolvePosition returns for the box's X becomes the shift. For centre tabs
        // half the box width is subtracted, and for right and decimal tabs the whole width.
        // Example: 200 with width 80 gives 160 for centre and 120 for right.
        float clientWidth = (float)tabs.ResolvePosition((double)layoutArea.X, null);
        ItemKind tabStopStyle = tabs.Justification();
        switch (tabStopStyle)
        {
            case ItemKind.Center:
                clientWidth -= layoutArea.Width / 2f;
                break;
            case ItemKind.Right:
            case ItemKind.Decimal:
                clientWidth -= layoutArea.Width;
                break;
        }

        // A shift of zero or less leaves X unchanged, but the box is still written back.
        if (clientWidth > 0f)
        {
            layoutArea.X += clientWidth;
        }

        RangeNavigator.Box(layoutArea);
    }

    /// <summary>
    /// Returns how many rows of the table to place, starting from a ContentMarker's RowIndex when
    /// it lies inside the source's rows, or otherwise from the container's child count. Non-table
    /// targets return that count unchanged.
    /// </summary>
    private int MeasureTableRows(LayoutBase2 layout)
    {
        int count;
        ContentMarker marker = CurrentElement as ContentMarker;
        if (marker != null && marker.RowIndex() < marker.Source().RowCount())
        {
            count = marker.RowIndex();
        }
        else
        {
            count = layout.Container().Children().Count;
        }

        if (!(layout.Target() is WelriTec.Table))
        {
            return count;
        }

        int tableHeight = count;
        if (!(CurrentElement is ContentMarker))
        {
            // AdjustRowCount may lower count through ref. This only happens when the layout is not
            // resuming from a ContentMarker.
            AdjustRowCount(layout.Target() as WelriTec.Table, ref count);
        }

        // Nothing is trimmed when count did not drop or fell to zero or below.
        if (tableHeight <= count || count <= 0)
        {
            return count;
        }

        // Drops trailing container children so the container matches the reduced count. Example: 5
        // children adjusted to 3 removes the last two and returns 3.
        tableHeight -= count;
        while (tableHeight > 0)
        {
            layout.Container().Children().RemoveAt(layout.Container().Children().Count - 1);
            tableHeight--;
        }

        return count;
    }

    /// <summary>
    /// Returns true when it has dealt with the current element, usually by committing something and
    /// setting State to Completed. Returning false lets the caller carry on.
    /// </summary>
    private bool ArrangeTableCells(LayoutBase2 layout)
    {
        if (layout.Container() != null && layout.Container().Owner() is WelriTec.Table)
        {
            // A table container is laid out and committed whole at the start of a two-column
            // section body, or inside a table cell.
            bool twoColumnStart = IsInSection()
                && CurrentLayoutContext.Children().Count == 0
                && GetPage().Body().Columns().Count == 2;
            if (twoColumnStart || CurrentLayoutContext.Owner() is WelriTec.TableCell)
            {
                LayoutBody(layout);
                CommitElement(layout.Element());
                State = LayoutState.Completed;
                return true;
            }
        }

        if (CurrentLayoutContext.Children().Count <= 0)
        {
            return false;
        }

        // With pending content and at most two body columns, it continues only when the navigator
        // belongs to a table.
        if (HasPendingContent() && GetPage().Body().Columns().Count <= 2)
        {
            if (RangeNavigator == null || !(RangeNavigator.Owner() is WelriTec.Table))
            {
                return false;
            }
        }

        // The owner of the last placed child, and its layout data, select which of the branches
        // below applies.
        DocumentElement2 row = CurrentLayoutContext.Children().ItemAt(CurrentLayoutContext.Children().Count - 1).Owner();
        BoxMetrics paragraphColumn = row.GetLayoutData() as BoxMetrics;

        if (RangeNavigator != null
            && RangeNavigator.Owner() is WelriTec.Table
            && RangeNavigator.Children().Count > 0
            && IsInSection())
        {
            WelriTec.Table table = RangeNavigator.Owner() as WelriTec.Table;
            if (table.TableFormat != null)
            {
                if (table.TableFormat.WrapTextAround)
                {
                    LayoutBody(layout);
                    CommitElement(layout.Element());
                    State = LayoutState.Completed;
                    return true;
                }

                // If every row fits, the element is committed. If only some fit, a ContentMarker
                // holding fittedRows is committed so layout can resume there. Example: 5 rows with
                // 3 fitting commits a marker at 3.
                int rowCount = layout.Container().Children().Count;
                int fittedRows = MeasureTableRows(layout);
                if (fittedRows > 0)
                {
                    LayoutBody(layout);
                    if (fittedRows == rowCount)
                    {
                        CommitElement(layout.Element());
                    }
                    else
                    {
                        DocumentElement2 remainder = new ContentMarker((PositionedObject)table, fittedRows);
                        CommitElement(remainder);
                    }

                    State = LayoutState.Completed;
                    return true;
                }

                // A negative result returns true without committing anything or changing State.
                if (fittedRows != 0)
                {
                    return true;
                }

                // The saved count shows whether ResolveNestedRow removed children. If none were
                // removed and no ContentMarker came back, the pending element is committed
                // instead.
                int count = CurrentLayoutContext.Children().Count;
                row = ResolveNestedRow(row, CurrentLayoutContext, CurrentLayoutContext.Children().Count - 1);
                if (CurrentLayoutContext.Children().Count == count && !(row is ContentMarker))
                {
                    CommitElement(GetPendingElement());
                }
                else
                {
                    CommitElement(row);
                }

                State = LayoutState.Completed;
                return true;
            }
        }

        // Without BoxMetrics, the only case handled is a table in a section whose last row is
        // complete. If DontBreakWrappedTables is set, it also needs a format that does not wrap
        // text.
        if (paragraphColumn == null)
        {
            if (!(row is WelriTec.Table) || !IsInSection())
            {
                return false;
            }

            WelriTec.Table table2 = row as WelriTec.Table;
            if (!table2.IsRowComplete(table2.Rows.Count - 1))
            {
                return false;
            }

            if (table2.DontBreakWrappedTables)
            {
                if (table2.TableFormat == null || table2.TableFormat.WrapTextAround)
                {
                    return false;
                }
            }

            // This call passes true and may return null, in which case the element is left to the
            // caller.
            row = ResolveNestedRow(row, CurrentLayoutContext, CurrentLayoutContext.Children().Count - 1, true);
            if (row == null)
            {
                return false;
            }

            CommitElement(row);
            State = LayoutState.Completed;
            return true;
        }

        // If the resolved row is the first child's owner, the last child's owner is committed
        // instead. The result is true only when the resolved row is a ContentMarker, even though
        // State is Completed either way.
        if (paragraphColumn.IsSplit() && IsInSection())
        {
            row = ResolveNestedRow(row, CurrentLayoutContext, CurrentLayoutContext.Children().Count - 1);
            if (CurrentLayoutContext.Children().Count <= 0)
            {
                CommitElement(row);
            }
            else if (ReferenceEquals(row, CurrentLayoutContext.Children().ItemAt(0).Owner()))
            {
                CommitElement(CurrentLayoutContext.Children().ItemAt(CurrentLayoutContext.Children().Count - 1).Owner());
            }
            else
            {
                CommitElement(row);
            }

            State = LayoutState.Completed;
            return row is ContentMarker;
        }

        if (paragraphColumn.IsLastFragment() && !IsNested)
        {
            // Removes the last placed child and decrements PlacedCount so the fragment is placed
            // again. Negative remaining space resets the metrics first.
            CurrentLayoutContext.Children().RemoveAt(CurrentLayoutContext.Children().Count - 1);
            PlacedCount--;
            if (paragraphColumn.RemainingSpace() < 0f)
            {
                paragraphColumn.Reset();
            }

            CommitElement(row);
            State = LayoutState.Completed;
            return true;
        }

        // The remaining path needs a split paragraph, a nested layout and CanSplitRow.
        if (!paragraphColumn.IsSplit() || !IsNested || !CanSplitRow())
        {
            return false;
        }

        if (CurrentLayoutContext.Children().Count > 0)
        {
            row = ResolveNestedRow(row, CurrentLayoutContext, CurrentLayoutContext.Children().Count - 1);
        }

        // A pending element that differs from the resolved row takes its place.
        DocumentElement2 pending = GetPendingElement();
        if (pending != null && !ReferenceEquals(pending, row))
        {
            row = pending;
        }

        if (paragraphColumn.RemainingSpace() < 0f)
        {
            paragraphColumn.Reset();
        }

        CommitElement(row);
        State = LayoutState.Completed;
        return true;
    }

    /// <summary>
    /// Convenience overload that passes false as the fourth argument.
    /// </summary>
    private DocumentElement2 ResolveNestedRow(DocumentElement2 element, LayoutItem context, int index)
    {
        return ResolveNestedRow(element, context, index, false);
    }
}
