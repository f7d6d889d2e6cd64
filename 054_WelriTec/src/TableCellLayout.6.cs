/*
 * Post-processes the layout blocks of table rows in two ways: it clips a nested table that runs
 * past its cell, and it stretches vertically merged cells down through the rows they span.
 * FormatMergedCells walks upward from the row above the current one. At each row it uses
 * FindMatchingColumn to map the column by cumulative cell width, because rows may hold different
 * cell counts. At the merge start it extends that cell's block to the bottom of rowLayout and
 * records each row's piece in BoundsList and SplitCells. On the merge's last row it calls
 * ApplyFloatingWrap and then ResetCellLayout.
 */
using LanvoDex.General.Find;
using System;
using System.Collections.Generic;

internal partial class TableCellLayout : LayoutBase
{
    /// <summary>
    /// Clips a table nested as the last block of the cell's first child so it ends at the cell's
    /// bottom edge; cells of tables with a TextBoxFormat are skipped.
    /// </summary>
    private void AdjustCellHeights(LayoutBlock A_0)
    {
        if (A_0.Owner() is WelriTec.TableCell && (A_0.Owner() as WelriTec.TableCell).OwnerRow.OwnerTable.TextBoxFormat != null)
        {
            return;
        }
        if (!(A_0.Children()[0].Children()[A_0.Children()[0].Children().Count - 1].Owner() is WelriTec.Table))
        {
            return;
        }
        LayoutBlock fragment = A_0.Children()[0].Children()[A_0.Children()[0].Children().Count - 1];
        System.Drawing.RectangleF rect = fragment.Bounds();
        if (rect.Bottom < A_0.Bounds().Bottom)
        {
            return;
        }
        for (int j = 0; j < fragment.Children().Count; j++)
        {
            LayoutBlock line = fragment.Children()[j];
            for (int k = 0; k < line.Children().Count; k++)
            {
                // The test uses the line's bounds, not the child's, so a line ending above the
                // cell bottom keeps all its children.
                System.Drawing.RectangleF rc = line.Bounds();
                if (rc.Bottom < A_0.Bounds().Bottom)
                {
                    break;
                }
                if (rc.Top >= A_0.Bounds().Bottom)
                {
                    // Children lying wholly below the cell bottom are dropped, and k steps back so
                    // the child that moves into index k is not skipped.
                    line.Children().RemoveAt(k);
                    k--;
                }
                else
                {
                    (line.Children()[k].Owner().GetLayoutInfo() as WelriTec.TableCell.LayoutState).SetClipped(true);
                    // Target bottom is the cell bottom minus its bottom padding and bottom border,
                    // e.g. 300 - 5 - 1 = 294; the line is arranged by the gap between that and the
                    // child's Y.
                    float newheight = (float)(A_0.Bounds().Bottom - (A_0.Owner().GetLayoutInfo().GetSpacing().BottomPadding() + A_0.Owner().GetLayoutInfo().GetSpacing().BottomBorder()));
                    line.Arrange(0, newheight - line.Children()[k].Bounds().Y, 0, newheight - line.Children()[k].Bounds().Y);
                }
            }
        }
    }
    /// <summary>
    /// Maps column A_1 of the current row to row A_0 by comparing cumulative LayoutWidth rounded to
    /// one decimal. Example: widths 100 and 50 give 150, and row widths 80 and 70 reach 150 at i =
    /// 1, so 2 is returned. If the sum overshoots to 150.4, the ceilings 151 and 150 differ, so i
    /// is returned; matching ceilings return i + 1. If the target is never reached, A_1 comes back
    /// unchanged.
    /// </summary>
    private int FindMatchingColumn(int A_0, int A_1)
    {
        float width = 0;
        float rowwdith = 0;
        if (A_1 == 0)
        {
            return A_1;
        }
        for (int i = 0; i < A_1; i++)
        {
            rowwdith += ownerTable.Rows[CurrentRowIndex()].Cells[i].LayoutWidth;
        }
        for (int i = 0; i < ownerTable.Rows[A_0].Cells.Count; i++)
        {
            width += ownerTable.Rows[A_0].Cells[i].LayoutWidth;
            if (Math.Round(width, 1) == Math.Round(rowwdith, 1))
            {
                A_1 = i + 1;
                break;
            }
            if (Math.Round(width, 1) <= Math.Round(rowwdith, 1))
            {
                continue;
            }
            if (Math.Ceiling(width) == Math.Ceiling(rowwdith))
            {
                A_1 = i + 1;
            }
            else
            {
                A_1 = i;
            }
            break;
        }
        return A_1;
    }
    /// <summary>
    /// Stretches the vertically merged cell that column A_0 of the current row belongs to, walking
    /// rows upward until the merge start or an unmerged cell is found.
    /// </summary>
    private void FormatMergedCells(int A_0)
    {
        // Holds the current row's column, since A_0 is remapped for each earlier row.
        int originalpageindex = A_0;
        int pageindex = CurrentRowIndex() - 1;
        int sourcefragmentindex = 0;
        System.Drawing.RectangleF frameLocation = rowLayout.Bounds();
        bool headerRow = (rowLayout.Owner() as WelriTec.TableRow).IsHeader;
        for (; pageindex > -1; pageindex--)
        {
            A_0 = FindMatchingColumn(pageindex, originalpageindex); // if relaout accour for table ,row and cell index get changed

            CellLayoutInfo parentFragment = ((LayoutItem)CellGrid().GetCell(pageindex, A_0)).GetLayoutInfo() as CellLayoutInfo;
            if (!parentFragment.IsMergeStart() && !parentFragment.IsMergeContinue())
            {
                return;
            }
            // A continue cell whose upper neighbour is unmerged is treated as the merge start.
            if (pageindex > 0 && parentFragment.IsMergeContinue())
            {
                DocumentSource previousCell = CellGrid().GetCell(pageindex - 1, A_0);
                if (previousCell != null)
                {
                    CellLayoutInfo previousFragment = ((LayoutItem)previousCell).GetLayoutInfo() as CellLayoutInfo;
                    if (!previousFragment.IsMergeStart() && !previousFragment.IsMergeContinue())
                    {
                        parentFragment.SetMergeStart(true);
                    }
                }
            }

            // On relayout, or when this merge row is the one being split, the start depends on
            // PageBounds holding exactly the rows up to the current one, and fragments are then
            // indexed from the end of PageBounds.
            if (isRelayout || (mergeRowIndex == pageindex && isRowSplit))
            {
                if (parentFragment.IsMergeContinue())
                {
                    parentFragment.SetMergeStart(PageBounds.Children().Count == CurrentRowIndex() - pageindex);
                }
                sourcefragmentindex = CurrentRowIndex();
                mergeRowIndex = pageindex;
            }

            if (parentFragment.IsMergeStart() && PageBounds.Children().Count + sourcefragmentindex > pageindex)
            {
                if (PageBounds.Children().Count == 0)
                {
                    return;
                }
                LayoutBlock sourcefragment;
                if (sourcefragmentindex == 0)
                {
                    sourcefragment = PageBounds.Children()[pageindex].Children()[A_0];
                }
                else
                {
                    // Counts back from the last laid-out row: with CurrentRowIndex 5, pageindex 3
                    // and four children, index 2 is taken.
                    sourcefragment = PageBounds.Children()[PageBounds.Children().Count - (CurrentRowIndex() - pageindex)].Children()[A_0];
                }

                bool sourceheaderRow = false;
                if (sourcefragment.Owner() is WelriTec.TableCell)
                {
                    sourceheaderRow = ((sourcefragment.Owner() as WelriTec.TableCell).Owner as WelriTec.TableRow).IsHeader;
                }
                else if (sourcefragment.Owner() is ChildWindow && (sourcefragment.Owner() as ChildWindow).Parent is WelriTec.TableCell sourcecell)
                {
                    sourceheaderRow = (sourcecell.Owner as WelriTec.TableRow).IsHeader;
                }
                // A merge that crosses between header and body rows is not stretched.
                if (sourceheaderRow != headerRow)
                {
                    return;
                }

                System.Drawing.RectangleF rect = sourcefragment.Bounds();
                // The first entry keeps the cell's original bounds before the current row's piece
                // is appended.
                if (sourcefragment.BoundsList().Count == 0)
                {
                    sourcefragment.BoundsList().Add(sourcefragment.Bounds());
                }
                rect.Height = frameLocation.Bottom - sourcefragment.Bounds().Top;
                sourcefragment.BoundsList().Add(new System.Drawing.RectangleF(rect.X, frameLocation.Y, rect.Width, frameLocation.Height));
                sourcefragment.Bounds(rect);
                if (!SplitCells().ContainsKey(sourcefragment.Owner()))
                {
                    SplitCells().Add(sourcefragment.Owner(), sourcefragment);
                }

                // Only a current cell that continues the merge can end it.
                if (!(rowLayout.Children()[originalpageindex].Owner().GetLayoutInfo() as CellLayoutInfo).IsMergeContinue())
                {
                    return;
                }
                // The merge ends on the last table row, or when the next row's cell at the
                // resolved column does not continue vertically; only then is the content laid out
                // again.
                if (CurrentRowIndex() == ownerTable.Rows.Count - 1
                    || (CurrentRowIndex() < ownerTable.Rows.Count - 1
                        && ownerTable.Rows[CurrentRowIndex() + 1].Cells[ResolveMergedColumnEnd(CurrentRowIndex(), originalpageindex)].CellFormat.VerticalMerge != WelriTec.Documents.CellMerge.Continue))
                {
                    ApplyFloatingWrap(sourcefragment);
                    ResetCellLayout(sourcefragment);
                }
                return;
            }

            // Keep walking up while this row is not the start or its block already sits in
            // PageBounds.
            if (!parentFragment.IsMergeStart() || PageBounds.Children().Count > pageindex)
            {
                continue;
            }

            // The start row has no block in PageBounds yet, so a fresh block is built from the
            // grid cell and sized to the current row's bottom, less bottom padding.
            LayoutBlock newfragment = new LayoutBlock((LayoutItem)CellGrid().GetCell(pageindex, A_0));
            bool newheaderRow = false;
            if (newfragment.Owner() is WelriTec.TableCell)
            {
                newheaderRow = ((newfragment.Owner() as WelriTec.TableCell).Owner as WelriTec.TableRow).IsHeader;
            }
            else if (newfragment.Owner() is ChildWindow && (newfragment.Owner() as ChildWindow).Parent is WelriTec.TableCell cell)
            {
                newheaderRow = (cell.Owner as WelriTec.TableRow).IsHeader;
            }
            if (newheaderRow != headerRow)
            {
                return;
            }
            System.Drawing.RectangleF newRect = newfragment.Bounds();
            newRect.Height = frameLocation.Bottom - newfragment.Bounds().Top;
            newRect.Height -= (float)newfragment.Owner().GetLayoutInfo().GetSpacing().BottomPadding();
            newfragment.Bounds(newRect);
            return;
        }
    }
    /// <summary>
    /// Lays the merged cell's content out again into its stretched bounds and stores the result as
    /// the block's first child.
    /// </summary>
    private void ResetCellLayout(LayoutBlock A_0)
    {
        System.Drawing.RectangleF bounds = A_0.Bounds();
        WelriTec.Documents.TextDirection textDirection = WelriTec.Documents.TextDirection.LeftToRight;
        WelriTec.TableCell tableCell = null;
        if (A_0.Owner() is WelriTec.TableCell)
        {
            tableCell = A_0.Owner() as WelriTec.TableCell;
        }
        else if (A_0.Owner() is ChildWindow tableRow)
        {
            tableCell = tableRow.Parent as WelriTec.TableCell;
        }
        if (tableCell != null)
        {
            textDirection = tableCell.CellFormat.TextDirection;
        }
        // For vertical or rotated text the box is turned: the height becomes the width and the
        // section's page client height becomes the height. tableCell is non-null here, because
        // these directions come only from a cell.
        switch (textDirection)
        {
            case WelriTec.Documents.TextDirection.TopToBottom:
            case WelriTec.Documents.TextDirection.LeftToRightRotated:
            case WelriTec.Documents.TextDirection.RightToLeft:
            case WelriTec.Documents.TextDirection.RightToLeftRotated:
                float pageheight = tableCell.GetOwnerSection().PageSetup.ClientHeight;
                bounds = new System.Drawing.RectangleF(bounds.Location, new System.Drawing.SizeF(bounds.Height, pageheight));
                break;
            default:
                break;
        }
        // With cell spacing, the box grows by twice the spacing and shifts left by the same
        // amount.
        if (tableCell != null && tableCell.OwnerRow.OwnerTable.TableFormat.CellSpacing > 0)
        {
            bounds.Width += tableCell.OwnerRow.OwnerTable.TableFormat.CellSpacing * 2;
            bounds.X -= tableCell.OwnerRow.OwnerTable.TableFormat.CellSpacing * 2;
        }
        LayoutBase jl = LayoutBase.Create(A_0.Owner(), ClientArea, (float)LayoutGeometry.ClientWidth());
        LayoutBlock t = jl.Layout(bounds) as LayoutBlock;
        A_0.Children()[0] = t;
        // Removing the owner from SplitCells lets a later merge register the cell again.
        SplitCells().Remove(A_0.Owner());
    }
}
