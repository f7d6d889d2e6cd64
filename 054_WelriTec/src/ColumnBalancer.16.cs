/*
 * Carries out keep-with-next handling while a column or page is filled. It trims laid-out child
 * items off the end of a container so that paragraphs and tables flagged to stay together move on
 * as one group. ApplyKeepWithNext walks back from the current child through the preceding
 * keep-with-next items. It then calls SplitRowsAcrossPage to drop the trailing group, or
 * SplitTableAtRow to cut a table before its trailing KeepFollow rows. Removals decrement the
 * shared currentItemIndex, and a table split records its continuation in splitContent and
 * layoutStatus. Two further checks answer whether the current item sits alone at the top of a cell
 * and whether the outermost enclosing table's first paragraph has KeepFollow.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;

internal partial class ColumnBalancer
: LayoutBase2
{
    /// <summary>
    /// Returns the entity that layout should continue from, null when allowEmptyResult is set and
    /// the whole content would be pushed off, or splitContent after a table split; item's children
    /// and currentItemIndex may be shrunk as a side effect.
    /// </summary>
    private LayoutItem2 ApplyKeepWithNext(
    LayoutItem2 entity,
    LayoutItem item,
    int index,
    bool allowEmptyResult)
    {
        // Bounds of the starting child are kept for every later removal, so the height test in
        // SplitRowsAcrossPage always measures from this child's bottom.
        RectangleF bounds = item.GetChildItems().GetItem(index).GetBounds();
        int lastIndex = index;
        BaseDocumentFormatter formatter = entity.GetLayoutInfo() as BaseDocumentFormatter;

        // A first child that keeps with next, in a parent with more than two items whose first
        // item ends above this child, is removed by itself and handed back to floating-object
        // processing.
        if (index == 0 && formatter != null && formatter.IsKeepWithNext()
            && GetOwnerLayout().GetParentItem() != null
            && GetOwnerLayout().GetParentItem().GetItems().Count > 2
            && GetOwnerLayout().GetParentItem().GetItems().GetItem(0).GetBounds().Bottom < item.GetChildItems().GetFirst().GetBounds().Top)
        {
            LayoutItem firstItem = item.GetChildItems().GetItem(0);
            item.GetChildItems().RemoveAt(0);
            ProcessFloatingObjects(firstItem, true);
            currentItemIndex--;
            return entity;
        }

        // A paragraph-like entity without keep-with-next needs no trimming and is returned as it
        // was.
        if (formatter != null)
        {
            if (!formatter.IsKeepWithNext())
            {
                return entity;
            }
        }
        else if (entity is Table)
        {
            Table currentTbl = entity as Table;
            if (currentTbl.TableFormat != null && !currentTbl.TableFormat.WrapTextAround)
            {
                // The count of row items already laid out for this table is trimmed by
                // AdjustKeepFollowRows; for example 5 rows whose last two have KeepFollow gives
                // startPosition 3.
                int startPosition = item.GetChildItems().GetItem(index).GetChildItems().Count;
                int startRow = startPosition;
                AdjustKeepFollowRows(currentTbl, ref startPosition);
                // When some rows stay and some were trimmed, the table is cut after the staying
                // rows and the continuation is returned.
                if (startPosition != 0 && startRow > startPosition)
                {
                    SplitTableAtRow(bounds, item, item.GetChildItems().GetFirst(), index, lastIndex, startRow, startPosition);
                    return splitContent;
                }

                // When every laid-out row is KeepFollow, the table behaves like a keep-with-next
                // paragraph, and the item before it decides whether the group breaks here.
                if (startPosition == 0 && index > 0)
                {
                    formatter = item.GetChildItems().GetItem(index - 1).GetEntity().GetLayoutInfo() as BaseDocumentFormatter;
                    if (formatter != null && !formatter.IsKeepWithNext())
                    {
                        SplitRowsAcrossPage(bounds, item, index - 1, lastIndex);
                        return entity;
                    }

                    // If the previous item also keeps with next, the loop below continues with the
                    // formatter of the table's first paragraph, but only when that paragraph is
                    // KeepFollow; otherwise the previous item's formatter stays in place.
                    entity = item.GetChildItems().GetItem(index).GetEntity();
                    if (entity is Table)
                    {
                        TableRow firstRow = (entity as Table).Rows[0];
                        if (firstRow.Cells.Count > 0
                            && firstRow.Cells[0].Paragraphs.Count > 0
                            && firstRow.Cells[0].Paragraphs[0].Format.KeepFollow)
                        {
                            formatter = ((LayoutItem2)firstRow.Cells[0].Paragraphs[0]).GetLayoutInfo() as BaseDocumentFormatter;
                        }
                    }
                }
                else if (startPosition == 0 && index == 0
                    && GetOwnerLayout().GetParentItem() != null
                    && GetOwnerLayout().GetParentItem().GetItems().Count > 2
                    && GetOwnerLayout().GetParentItem().GetItems().GetItem(0).GetBounds().Bottom < item.GetChildItems().GetFirst().GetBounds().Top)
                {
                    // An all-KeepFollow table that is the first child is removed together with
                    // everything after it, using the inclusive form of the split.
                    entity = item.GetChildItems().GetItem(index).GetEntity();
                    SplitRowsAcrossPage(bounds, item, index, lastIndex, true);
                    ProcessFloatingObjects(CurrentSelection, true);
                }
            }
        }

        // walk back over the items that keep with the next one
        while (formatter != null && index > 0 && formatter.IsKeepWithNext())
        {
            // Each pass looks at the item just before index. A non-keep-with-next predecessor ends
            // the chain, and everything after it is removed.
            int previousIndex = index - 1;
            LayoutItem previousItem = item.GetChildItems().GetItem(previousIndex);
            RectangleF previousBounds = previousItem.GetBounds();
            LayoutItem2 previousEntity = previousItem.GetEntity();
            formatter = previousEntity.GetLayoutInfo() as BaseDocumentFormatter;

            if (formatter != null && !formatter.IsKeepWithNext())
            {
                SplitRowsAcrossPage(bounds, item, previousIndex, lastIndex);
                break;
            }

            // A table predecessor has no formatter. Unless a branch below reassigns formatter, the
            // loop ends after this pass.
            if (formatter == null && previousItem.GetEntity() is Table)
            {
                Table previousTable = previousItem.GetEntity() as Table;
                if (previousTable.TableFormat == null || previousTable.TableFormat.WrapTextAround)
                {
                    if (previousIndex > 0)
                    {
                        SplitRowsAcrossPage(bounds, GeometryHelper, previousIndex, lastIndex);
                    }
                }
                else
                {
                    // The same trailing KeepFollow row trimming as for the starting table, applied
                    // to the predecessor.
                    int keepRowCount = previousItem.GetChildItems().Count;
                    int rowCount = keepRowCount;
                    AdjustKeepFollowRows(previousTable, ref keepRowCount);
                    // A partial cut is made only if the table is not the first child or the parent
                    // holds more than two items.
                    if (keepRowCount != 0 && rowCount > keepRowCount
                        && ((GetOwnerLayout().GetParentItem() != null && GetOwnerLayout().GetParentItem().GetItems().Count > 2) || previousIndex > 0))
                    {
                        SplitTableAtRow(bounds, item, previousItem, previousIndex, lastIndex, rowCount, keepRowCount);
                        return splitContent;
                    }

                    // An all-KeepFollow predecessor table lets the chain go on through its first
                    // paragraph's formatter, or breaks before it when the item at that index does
                    // not keep with next.
                    if (keepRowCount == 0 && previousIndex > 0)
                    {
                        LayoutItem2 tableEntity = item.GetChildItems().GetItem(previousIndex).GetEntity();
                        formatter = tableEntity.GetLayoutInfo() as BaseDocumentFormatter;
                        if (formatter != null && !formatter.IsKeepWithNext())
                        {
                            SplitRowsAcrossPage(bounds, item, previousIndex, lastIndex);
                            break;
                        }

                        if (tableEntity is Table)
                        {
                            TableRow foodService = (tableEntity as Table).Rows[0];
                            if (foodService.Cells.Count > 0
                                && foodService.Cells[0].Paragraphs.Count > 0
                                && foodService.Cells[0].Paragraphs[0].Format.KeepFollow)
                            {
                                formatter = ((LayoutItem2)foodService.Cells[0].Paragraphs[0]).GetLayoutInfo() as BaseDocumentFormatter;
                            }
                        }
                    }
                    else if (previousIndex != 0)
                    {
                        // When no rows were trimmed, the table itself ends the chain and the items
                        // after it are moved.
                        if (keepRowCount == rowCount)
                        {
                            SplitRowsAcrossPage(bounds, item, previousIndex, lastIndex);
                            break;
                        }
                    }
                    else if (GetOwnerLayout().GetParentItem() != null
                        && GetOwnerLayout().GetParentItem().GetItems().Count > 2
                        && GetOwnerLayout().GetParentItem().GetItems().GetItem(0).GetBounds().Bottom < previousBounds.Top)
                    {
                        // The chain reached the first child. With the parent conditions met, the
                        // inclusive split removes child 0 as well.
                        SplitRowsAcrossPage(bounds, item, previousIndex, lastIndex, true);
                    }
                }
                entity = previousEntity;
            }
            else
            {
                entity = previousEntity;
                // Same first-child test as at the start. When it holds, every child from 0 to
                // lastIndex is removed.
                if (previousIndex == 0 && formatter != null && formatter.IsKeepWithNext()
                    && GetOwnerLayout().GetParentItem() != null
                    && GetOwnerLayout().GetParentItem().GetItems().Count > 2
                    && GetOwnerLayout().GetParentItem().GetItems().GetItem(0).GetBounds().Bottom < previousBounds.Top)
                {
                    SplitRowsAcrossPage(bounds, item, previousIndex, lastIndex, true);
                }
            }
            index--;
        }

        // With index at 0 and a parent of at most two items, the whole group could not stay here,
        // and null tells the caller so when allowEmptyResult is set.
        if (allowEmptyResult && index == 0
            && GetOwnerLayout().GetParentItem() != null
            && GetOwnerLayout().GetParentItem().GetItems().Count <= 2)
        {
            return null;
        }
        return entity;
    }

    /// <summary>
    /// Removes children lastIndex down to index+1, or down to index itself when isInclude is true.
    /// Removal runs from the highest index down so that lower indices stay valid. Example:
    /// lastIndex 5 and index 3 remove 5 and 4, or 5, 4 and 3 with isInclude.
    /// </summary>
    private void SplitRowsAcrossPage(RectangleF bounds, LayoutItem item, int index, int lastIndex, bool isInclude)
    {
        int firstIndex = isInclude ? index - 1 : index;
        // Distance from the bottom of the child at index to the bottom of the starting bounds.
        // Nothing moves unless this is less than the section's client height.
        float remainingHeight = bounds.Bottom - item.GetChildItems().GetItem(index).GetBounds().Bottom;

        Section currentSection;
        if (item.GetEntity() is Section)
        {
            currentSection = item.GetEntity() as Section;
        }
        else if (item.GetEntity() is LayoutNode && (item.GetEntity() as LayoutNode).GetOwnerEntity() is Section)
        {
            currentSection = (item.GetEntity() as LayoutNode).GetOwnerEntity() as Section;
        }
        else
        {
            currentSection = null;
        }

        // The section is sought first on the item's entity or its owner, then through
        // ResolveSection on the child, and last through the owner section of the item's entity.
        if (currentSection == null)
        {
            LayoutItem2 par = item.GetChildItems().GetItem(index).GetEntity();
            currentSection = ResolveSection(item, ref par);
            if (currentSection == null)
            {
                if (item.GetEntity() is LayoutNode)
                {
                    par = (item.GetEntity() as LayoutNode).GetOwnerEntity();
                }
                else
                {
                    par = item.GetEntity();
                }
                currentSection = (par as DocumentObject).GetOwnerSection();
            }
        }

        // No section, or a group at least as tall as the page client area, leaves the children in
        // place.
        if (currentSection == null || !(remainingHeight < currentSection.PageSetup.ClientHeight))
        {
            return;
        }

        for (int currentRowIndex = lastIndex; currentRowIndex > firstIndex; currentRowIndex--)
        {
            LayoutItem removedItem = item.GetChildItems().GetItem(currentRowIndex);
            item.GetChildItems().RemoveAt(currentRowIndex);
            // Each removed child goes through floating-object processing, and currentItemIndex is
            // decremented to match.
            ProcessFloatingObjects(removedItem, true);
            currentItemIndex--;
        }
    }

    private void SplitRowsAcrossPage(RectangleF bounds, LayoutItem item, int index, int lastIndex)
    {
        SplitRowsAcrossPage(bounds, item, index, lastIndex, false);
    }

    /// <summary>
    /// Removes the table and all items after it from item, cuts rows off the end of tableItem and
    /// adds it back. The cut keeps keepRowCount rows: for rowCount 5 and keepRowCount 3, two row
    /// items are dropped and the continuation starts at 4.
    /// </summary>
    private void SplitTableAtRow(RectangleF bounds, LayoutItem item, LayoutItem tableItem, int index, int lastIndex, int rowCount, int keepRowCount)
    {
        SplitRowsAcrossPage(bounds, item, index, lastIndex, true);
        if (rowCount <= keepRowCount)
        {
            return;
        }

        for (int removeCount = rowCount - keepRowCount; removeCount > 0; removeCount--)
        {
            tableItem.GetChildItems().RemoveAt(tableItem.GetChildItems().Count - 1);
        }

        item.GetChildItems().Add(tableItem);
        // splitContent and layoutStatus carry the split to the caller; ApplyKeepWithNext returns
        // splitContent right after this call.
        splitContent = new FieldContent(tableItem.GetEntity() as FloatingObject, keepRowCount + 1);
        (tableItem.GetEntity() as FloatingObject).GetFormat().IsSplitted = true;
        layoutStatus = LayoutStatus.Split;
    }

    /// <summary>
    /// Lowers rowCount by one for each trailing row, counted from rowCount-1 down, whose first
    /// cell's first paragraph has KeepFollow. It stops at the first row that lacks one, or has no
    /// cells or paragraphs, and gives 0 when all rows qualify.
    /// </summary>
    private void AdjustKeepFollowRows(Table table, ref int rowCount)
    {
        for (int currentRowIndex = rowCount - 1; currentRowIndex > -1; currentRowIndex--)
        {
            TableRow foodService = table.Rows[currentRowIndex];
            if (foodService.Cells.Count <= 0
                || foodService.Cells[0].Paragraphs.Count <= 0
                || !foodService.Cells[0].Paragraphs[0].Format.KeepFollow)
            {
                break;
            }
            rowCount = rowCount - 1;
        }
    }

    /// <summary>
    /// False when GeometryHelper holds more than one child. Otherwise true unless its entity is a
    /// TableCell whose top, less the top margin and padding, differs from currentTableCell's
    /// content area Y.
    /// </summary>
    private bool IsOnlyItemAtCellTop()
    {
        if (GeometryHelper.GetChildItems().Count != 1)
        {
            return false;
        }

        if (GeometryHelper.GetEntity() is TableCell
            || (GeometryHelper.GetEntity() is LayoutNode && (GeometryHelper.GetEntity() as LayoutNode).GetOwnerEntity() is TableCell))
        {
            double cellTop = (GeometryHelper.GetEntity().GetLayoutInfo() as CellContext).GetTop()
                - GeometryHelper.GetEntity().GetLayoutInfo().GetMargins().GetTop()
                - GeometryHelper.GetEntity().GetLayoutInfo().GetPaddings().GetTop();
            RectangleF contentArea = (currentTableCell as PageLayoutItem).GetContentArea();
            if (cellTop == contentArea.Y)
            {
                return true;
            }
        }

        // A LayoutNode owned by a cell, or any non-cell entity, counts as being at the top even
        // when the position test fails.
        return !(GeometryHelper.GetEntity() is TableCell);
    }

    /// <summary>
    /// Climbs from the current selection to the outermost table that is not itself in a cell. It
    /// reports whether the first child object of that table's first cell is a KeepFollow paragraph,
    /// and false when there is no table or that child is not a paragraph.
    /// </summary>
    private bool IsKeepFollowInTable()
    {
        Table currentTbl = null;
        bool isInCell;

        if (CurrentSelection.GetEntity() is Paragraph)
        {
            Paragraph tblShape = CurrentSelection.GetEntity() as Paragraph;
            isInCell = tblShape.IsInCell;
            // The table is reached three Owner steps up from the paragraph, and the loop repeats
            // that climb while the table is nested in a cell.
            currentTbl = isInCell ? tblShape.Owner.Owner.Owner as Table : null;
            if (currentTbl != null)
            {
                isInCell = currentTbl.IsInCell;
            }
            while (isInCell)
            {
                currentTbl = currentTbl.Owner.Owner.Owner as Table;
                isInCell = currentTbl != null && currentTbl.IsInCell;
            }
        }
        else if (CurrentSelection.GetEntity() is Table)
        {
            currentTbl = CurrentSelection.GetEntity() as Table;
            isInCell = currentTbl.IsInCell;
            while (isInCell)
            {
                currentTbl = currentTbl.Owner.Owner.Owner as Table;
                isInCell = currentTbl != null && currentTbl.IsInCell;
            }
        }

        if (currentTbl == null)
        {
            return false;
        }

        // Only the first row's first cell is checked, and the first child object must be a
        // paragraph for a true result.
        Paragraph val = currentTbl.Rows[0].Cells[0].ChildObjects[0] as Paragraph;
        if (val == null)
        {
            return false;
        }
        return val.Format.KeepFollow;
    }
}
