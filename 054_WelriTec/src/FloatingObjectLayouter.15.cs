/*
 * Handles keep-with-next runs during floating-object layout: a laid-out child of a container whose
 * element must stay with what follows is traced back to the start of its run, and the children
 * from that point are taken out of the container and laid out again through LayoutFloatingObjects.
 * Every item taken back this way lowers the shared ProcessedCount by one. Tables that do not wrap
 * text are handled by their rows. Trailing rows whose first cell starts with a KeepFollow
 * paragraph are left off, and the table may be cut before them, which stores SplitMarker and sets
 * State to Splitted. Two further predicates test whether the current context holds a single item
 * at the top and whether the outermost table of the current range starts with a KeepFollow
 * paragraph.
 */
using System.Drawing;
using WelriTec;
using WelriTec.Documents;

internal partial class FloatingObjectLayouter : LayoutBase2
{
    /// <summary>
    /// Finds the element from which layout should resume for the child at index. It returns that
    /// element, SplitMarker after a table split, or null when allowEmpty is set, the walk ended at
    /// index 0 and the parent layout area has at most two children.
    /// </summary>
    private DocumentElement2 KeepWithNextContent(DocumentElement2 element, LayoutItem container, int index, bool allowEmpty)
    {
        RectangleF bounds = container.Children().GetItem(index).Box();
        int lastIndex = index;
        BoxMetrics metrics = element.GetLayoutInfo() as BoxMetrics;

        // The first child keeps with next, and the parent area has more than two children whose
        // first one ends above the container's last child, so the child is taken out and laid out
        // again.
        if (index == 0 && metrics != null && metrics.IsKeepWithNext()
            && GetParentLayouter().GetLayoutArea() != null
            && GetParentLayouter().GetLayoutArea().GetChildren().Count > 2
            && GetParentLayouter().GetLayoutArea().GetChildren().GetItem(0).Box().Bottom < container.Children().GetLast().Box().Top)
        {
            LayoutItem firstItem = container.Children().GetItem(0);
            container.Children().RemoveAt(0);
            LayoutFloatingObjects(firstItem, true);
            ProcessedCount--;
            return element;
        }

        if (metrics == null && element is Table)
        {
            Table table = element as Table;
            if (table.TableFormat != null && !table.TableFormat.WrapTextAround)
            {
                // The number of children under the container's last item is used as the table's
                // laid-out row count.
                int rowCount = container.Children().GetLast().Children().Count;
                int totalRowCount = rowCount;
                // For example, 5 rows whose last two are KeepFollow leave rowCount at 3, so rows 0
                // to 2 stay and the table is split before row 3.
                ExcludeKeptRows(table, ref rowCount);
                if (rowCount != 0 && totalRowCount > rowCount)
                {
                    SplitRows(bounds, container, container.Children().GetLast(), index, lastIndex, totalRowCount, rowCount);
                    return SplitMarker;
                }
                // All laid-out rows keep with the following content, or no rows were laid out, so
                // no split point exists in this table.
                if (rowCount == 0)
                {
                    if (index > 0)
                    {
                        // The owner of the container's last child decides this case: if it does
                        // not keep with next, the items after it are laid out again.
                        metrics = container.Children().GetItem(container.Children().Count - 1).Owner().GetLayoutInfo() as BoxMetrics;
                        if (metrics != null && !metrics.IsKeepWithNext())
                        {
                            RelayoutFollowingItems(bounds, container, container.Children().Count - 1, lastIndex);
                            return element;
                        }
                        element = container.Children().GetItem(index).Owner();
                        if (element is Table)
                        {
                            TableRow firstRow = (element as Table).Rows[0];
                            if (firstRow.Cells.Count > 0 && firstRow.Cells[0].Paragraphs.Count > 0
                                && firstRow.Cells[0].Paragraphs[0].Format.KeepFollow)
                            {
                                metrics = ((DocumentElement2)firstRow.Cells[0].Paragraphs[0]).GetLayoutInfo() as BoxMetrics;
                            }
                        }
                    }
                    else if (index == 0
                        && GetParentLayouter().GetLayoutArea() != null
                        && GetParentLayouter().GetLayoutArea().GetChildren().Count > 2
                        && GetParentLayouter().GetLayoutArea().GetChildren().GetItem(0).Box().Bottom < container.Children().GetLast().Box().Top)
                    {
                        element = container.Children().GetItem(index).Owner();
                        RelayoutFollowingItems(bounds, container, index, lastIndex, true);
                        LayoutFloatingObjects(RangeNavigator, true);
                    }
                }
            }
        }
        else if (metrics != null && !metrics.IsKeepWithNext())
        {
            return element;
        }

        // Walks back one child per pass while the previous element also keeps with next, moving
        // element and index to it. The walk stops when BoxMetrics is missing or a break ends the
        // run.
        while (metrics != null && index > 0)
        {
            if (!metrics.IsKeepWithNext())
                continue;

            int previousIndex = index - 1;
            LayoutItem previousItem = container.Children().GetItem(previousIndex);
            RectangleF previousBounds = previousItem.Box();
            DocumentElement2 previousElement = previousItem.Owner();
            metrics = previousElement.GetLayoutInfo() as BoxMetrics;
            if (metrics != null && !metrics.IsKeepWithNext())
            {
                RelayoutFollowingItems(bounds, container, previousIndex, lastIndex);
                break;
            }

            // A previous table carries no BoxMetrics, so its rows decide whether the run goes on
            // through it.
            if (metrics == null && previousItem.Owner() is Table)
            {
                Table previousTable = previousItem.Owner() as Table;
                if (previousTable.TableFormat == null || previousTable.TableFormat.WrapTextAround)
                {
                    // This call passes CurrentLayoutContext rather than container as the list to
                    // trim.
                    if (previousIndex > 0)
                        RelayoutFollowingItems(bounds, CurrentLayoutContext, previousIndex, lastIndex);
                }
                else
                {
                    int keptRowCount = previousItem.Children().Count;
                    int rowItemCount = keptRowCount;
                    ExcludeKeptRows(previousTable, ref keptRowCount);
                    // A split needs some rows before the kept tail, and either more than two
                    // children in the parent area or a table that is not the first child.
                    if (keptRowCount != 0 && rowItemCount > keptRowCount
                        && (GetParentLayouter().GetLayoutArea().GetChildren().Count > 2 || previousIndex > 0))
                    {
                        SplitRows(bounds, container, previousItem, previousIndex, lastIndex, rowItemCount, keptRowCount);
                        return SplitMarker;
                    }

                    if (keptRowCount == 0 && previousIndex > 0)
                    {
                        DocumentElement2 owner = container.Children().GetItem(previousIndex).Owner();
                        metrics = owner.GetLayoutInfo() as BoxMetrics;
                        if (metrics != null && !metrics.IsKeepWithNext())
                        {
                            RelayoutFollowingItems(bounds, container, previousIndex, lastIndex);
                            break;
                        }
                        if (owner is Table)
                        {
                            // The run goes on through this table only when its first row opens
                            // with a KeepFollow paragraph; otherwise metrics stays null and the
                            // walk ends after this step.
                            TableRow firstRow = (owner as Table).Rows[0];
                            if (firstRow.Cells.Count > 0 && firstRow.Cells[0].Paragraphs.Count > 0
                                && firstRow.Cells[0].Paragraphs[0].Format.KeepFollow)
                            {
                                metrics = ((DocumentElement2)firstRow.Cells[0].Paragraphs[0]).GetLayoutInfo() as BoxMetrics;
                            }
                        }
                    }
                    else if (previousIndex != 0)
                    {
                        // No trailing rows keep with next, so the run ends at this table and the
                        // items after it are laid out again.
                        if (keptRowCount == rowItemCount)
                        {
                            RelayoutFollowingItems(bounds, container, previousIndex, lastIndex);
                            break;
                        }
                    }
                    else if (GetParentLayouter().GetLayoutArea() != null
                        && GetParentLayouter().GetLayoutArea().GetChildren().Count > 2
                        && GetParentLayouter().GetLayoutArea().GetChildren().GetItem(0).Box().Bottom < previousBounds.Top)
                    {
                        RelayoutFollowingItems(bounds, container, previousIndex, lastIndex, true);
                    }
                }
                element = previousElement;
                index--;
                continue;
            }

            element = previousElement;
            if (previousIndex == 0 && metrics != null && metrics.IsKeepWithNext()
                && GetParentLayouter().GetLayoutArea() != null
                && GetParentLayouter().GetLayoutArea().GetChildren().Count > 2
                && GetParentLayouter().GetLayoutArea().GetChildren().GetItem(0).Box().Bottom < previousBounds.Top)
            {
                RelayoutFollowingItems(bounds, container, previousIndex, lastIndex, true);
            }
            index--;
        }

        // A null result is possible only when the caller allows it and the run reaches the first
        // child of a nearly empty parent area.
        if (!allowEmpty || index != 0
            || GetParentLayouter().GetLayoutArea() == null
            || GetParentLayouter().GetLayoutArea().GetChildren().Count > 2)
        {
            return element;
        }
        return null;
    }

    private void RelayoutFollowingItems(RectangleF bounds, LayoutItem container, int index, int lastIndex, bool includeCurrent)
    {
        // With index 3 and lastIndex 5, items 5 and 4 are laid out again; with includeCurrent set,
        // item 3 is also taken.
        int firstKeptIndex = includeCurrent ? index - 1 : index;
        // The height from the bottom of the item at index down to the bottom of bounds, which is
        // the box of the child the caller started from.
        float remainingHeight = bounds.Bottom - container.Children().GetItem(index).Box().Bottom;

        Section section;
        // The section is needed for its page height. It comes from the container's owner, directly
        // or through a wrapper, then from GetFirstSection, then from the owner's own section.
        if (container.Owner() is Section)
            section = container.Owner() as Section;
        else if (container.Owner() is ElementWrapper && (container.Owner() as ElementWrapper).GetWrappedObject() is Section)
            section = (container.Owner() as ElementWrapper).GetWrappedObject() as Section;
        else
            section = null;

        if (section == null)
        {
            DocumentElement2 element = container.Children().GetItem(index).Owner();
            section = GetFirstSection(container, ref element);
            if (section == null)
            {
                if (container.Owner() is ElementWrapper)
                    element = (container.Owner() as ElementWrapper).GetWrappedObject();
                else
                    element = container.Owner();
                section = (element as DocumentObject).GetOwnerSection();
            }
        }

        // Nothing moves when no section is found or the span is at least one page's client height
        // tall, so a run taller than a page stays where it is.
        if (section == null || !(remainingHeight < section.PageSetup.ClientHeight))
            return;

        // Removing from the highest index down keeps the lower indexes in place while RemoveAt
        // shifts the list.
        for (int i = lastIndex; i > firstKeptIndex; i--)
        {
            LayoutItem item = container.Children().GetItem(i);
            container.Children().RemoveAt(i);
            LayoutFloatingObjects(item, true);
            ProcessedCount--;
        }
    }

    private void RelayoutFollowingItems(RectangleF bounds, LayoutItem container, int index, int lastIndex)
    {
        RelayoutFollowingItems(bounds, container, index, lastIndex, false);
    }

    private void SplitRows(RectangleF bounds, LayoutItem container, LayoutItem tableItem, int index, int lastIndex, int rowCount, int keptRowCount)
    {
        // The items from index on may be taken out first, including tableItem itself, which is why
        // it is added back to the container below.
        RelayoutFollowingItems(bounds, container, index, lastIndex, true);
        if (rowCount <= keptRowCount)
            return;

        // With rowCount 5 and keptRowCount 3, the last 2 row items are removed and the marker is
        // built with 4.
        for (int i = rowCount - keptRowCount; i > 0; i--)
        {
            tableItem.Children().RemoveAt(tableItem.Children().Count - 1);
        }
        container.Children().Add(tableItem);
        SplitMarker = new ContentMarker(tableItem.Owner() as PositionedObject, keptRowCount + 1);
        (tableItem.Owner() as PositionedObject).GetSource().IsSplitted = true;
        State = LayoutState.Splitted;
    }

    private void ExcludeKeptRows(Table table, ref int rowCount)
    {
        // Counts down from the last laid-out row and stops at the first row that does not start
        // with a KeepFollow paragraph. A row with no cells or an empty first cell also stops the
        // count.
        for (int i = rowCount - 1; i > -1; i--)
        {
            TableRow row = table.Rows[i];
            if (row.Cells.Count <= 0 || row.Cells[0].Paragraphs.Count <= 0
                || !row.Cells[0].Paragraphs[0].Format.KeepFollow)
            {
                break;
            }
            rowCount = rowCount - 1;
        }
    }

    private bool IsSingleItemAtTop()
    {
        if (CurrentLayoutContext.Children().Count != 1)
            return false;

        if (CurrentLayoutContext.Owner() is TableCell
            || (CurrentLayoutContext.Owner() is ElementWrapper
                && (CurrentLayoutContext.Owner() as ElementWrapper).GetWrappedObject() is TableCell))
        {
            // The cell's content top is its top minus the top margin and top padding. It is
            // compared exactly with the Y of the page's content bounds.
            double contentTop = (CurrentLayoutContext.Owner().GetLayoutInfo() as CellLayout).GetTop()
                - CurrentLayoutContext.Owner().GetLayoutInfo().GetMargins().GetTop()
                - CurrentLayoutContext.Owner().GetLayoutInfo().GetPaddings().GetTop();
            RectangleF contentBounds = (CurrentArea as LayoutPage).ContentBounds2();
            if (contentTop == contentBounds.Y)
                return true;
        }
        // Only a direct TableCell owner gives false here, so a cell reached through a wrapper that
        // is not at the top still gives true.
        return !(CurrentLayoutContext.Owner() is TableCell);
    }

    private bool IsTopTableKeptWithNext()
    {
        Table table = null;
        if (RangeNavigator.Owner() is Paragraph)
        {
            Paragraph paragraph = RangeNavigator.Owner() as Paragraph;
            bool inCell = paragraph.IsInCell;
            // Three Owner steps lead from a paragraph in a cell to the table holding it. The loop
            // keeps climbing while that table is itself in a cell, ending at the outermost table.
            table = inCell ? paragraph.Owner.Owner.Owner as Table : null;
            inCell = table != null ? table.IsInCell : inCell;
            while (inCell)
            {
                table = table.Owner.Owner.Owner as Table;
                inCell = table != null && table.IsInCell;
            }
        }
        else if (RangeNavigator.Owner() is Table)
        {
            table = RangeNavigator.Owner() as Table;
            bool inCell = table.IsInCell;
            while (inCell)
            {
                table = table.Owner.Owner.Owner as Table;
                inCell = table != null && table.IsInCell;
            }
        }

        if (table == null)
            return false;
        // Only the first child object of the first row's first cell is checked. If it is not a
        // paragraph, the result is false.
        Paragraph firstParagraph = table.Rows[0].Cells[0].ChildObjects[0] as Paragraph;
        if (firstParagraph == null)
            return false;
        return firstParagraph.Format.KeepFollow;
    }
}
