/*
 * Arranges table cells during table layout. ArrangeCell widens and lengthens an element's
 * rectangle from values in its layout info, less twice the table's cell spacing. FindNextElement
 * and GetCurrentElement use the index `qat` to pick cells in the row given by qbt().
 * DispatchLayout routes each cell element by its LayoutState to HandleSplit, LayoutCellContent,
 * HandleNotFitted or HandleBreak. These handlers share `qaw`, `qax` and the per-cell arrays `qbb`,
 * `qay` and `qaz`, and set `qba` once `qax` has been added to `qaw`.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using Spire.Layouting;

internal partial class TableLayoutEngine : LayoutBase
{
    private void ArrangeCell(LayoutElement A_0)
    {
        // Starts from the element's rectangle and keeps the larger of its height and
        // MeasureContentHeight, so this step never shrinks the rectangle below its measured
        // content.
        RectangleF rectangleF = A_0.sli();
        float num = this.MeasureContentHeight(A_0);
        rectangleF.Height = Math.Max(rectangleF.Height, num);
        // The cell is either the element's own object or the parent of a LayoutSlice; anything
        // else leaves tableCell null and the next access throws.
        TableCell tableCell;
        if (A_0.skh() is TableCell)
        {
            tableCell = A_0.skh() as TableCell;
        }
        else
        {
            tableCell = (A_0.skh() as LayoutSlice).Parent as TableCell;
        }
        // num2 is twice a positive cell spacing, else 0. With spacing 1.5 it is 3, so a value of 5
        // below extends the rectangle by only 2, and values of 3 or less extend it by nothing.
        float num2 = 0f;
        if (tableCell.OwnerRow.OwnerTable.TableFormat.CellSpacing > 0f)
        {
            num2 = tableCell.OwnerRow.OwnerTable.TableFormat.CellSpacing * 2f;
        }
        // Extends upward: Y falls and Height grows by the same amount, so the bottom edge stays
        // put; e.g. ucr() 5 minus 3 moves Y up 2 and adds 2 to Height.
        float num5 = (float)(A_0.skh().GetLayoutInfo() as LayoutInfo).__n4fc82b26aecb47d2868c4efb().ucr() - num2;
        if (num5 > 0f)
        {
            rectangleF.Y = rectangleF.Y - num5;
            rectangleF.Height = rectangleF.Height + num5;
        }
        // Extends leftward the same way, keeping the right edge fixed.
        float num3 = (float)(A_0.skh().GetLayoutInfo() as LayoutInfo).__n4fc82b26aecb47d2868c4efb().ucp() - num2;
        if (num3 > 0f)
        {
            rectangleF.X = rectangleF.X - num3;
            rectangleF.Width = rectangleF.Width + num3;
        }
        // Adds only to Width, so the extra goes to the right side.
        float num4 = (float)(A_0.skh().GetLayoutInfo() as LayoutInfo).__n4fc82b26aecb47d2868c4efb().ucq() - num2;
        if (num4 > 0f)
        {
            rectangleF.Width = rectangleF.Width + num4;
        }
        // Adds only to Height, so the extra goes to the bottom; this value comes from the second
        // object, unlike the three above.
        float num6 = (float)(A_0.skh().GetLayoutInfo() as LayoutInfo).__n4a44dc15364204a80fe80e90().ucs() - num2;
        if (num6 > 0f)
        {
            rectangleF.Height = rectangleF.Height + num6;
        }
        // With positive spacing, a last child that is a Multiple-spaced paragraph has its
        // BeforeSpacing taken back off the height.
        int count = tableCell.ChildObjects.Count;
        if (count > 0 && num2 > 0f)
        {
            if (tableCell.ChildObjects[count - 1] is WelriTec.Documents.Paragraph)
            {
                WelriTec.Documents.Paragraph paragraph = (WelriTec.Documents.Paragraph)tableCell.ChildObjects[count - 1];
                if (paragraph.Format.LineSpacingRule == WelriTec.LineSpacingRule.Multiple)
                {
                    rectangleF.Height -= paragraph.Format.BeforeSpacing;
                }
            }
        }
        // Shifts the element's contents by the left and top extensions actually applied; Math.Max
        // clamps an unapplied negative amount to zero, so it causes no move.
        if (num3 > 0f || num5 > 0f)
        {
            num3 = Math.Max(num3, 0f);
            num5 = Math.Max(num5, 0f);
            A_0.Move(-num3, -num5, true);
        }
        // The adjusted rectangle is assigned last, after Move.
        A_0.skf(rectangleF);
    }

    /// <summary>
    /// Sums LayoutWidth of the cells after `qat` in the current row while their HorizontalMerge is
    /// Continue, stopping at the first other cell. The cell at `qat` is excluded; with following
    /// Continue cells of 40 and 60, the result is 100.
    /// </summary>
    private double MeasureMergedWidth()
    {
        double num = 0.0;
        TableCell tableCell = this.qbe.Rows[this.qbt()].Cells[this.qat];
        TableCell tableCell2 = null;
        for (int i = this.qat + 1; i < this.qbe.Rows[this.qbt()].Cells.Count; i++)
        {
            tableCell2 = this.qbe.Rows[this.qbt()].Cells[i];
            if (tableCell2.CellFormat.HorizontalMerge != CellMerge.Continue)
            {
                break;
            }
            num += tableCell2.LayoutWidth;
        }
        return num;
    }

    /// <summary>
    /// Returns null and leaves `qat` unchanged at the row's last cell; otherwise advances `qat`
    /// before building the element.
    /// </summary>
    private LayoutBase FindNextElement()
    {
        if (this.qat + 1 >= this.qbe.Rows[this.qbt()].Cells.Count)
        {
            return null;
        }
        this.qat++;
        IIndexedCollection cellLayout = null;
        // Only when `qbd` and its mln() exist and qbt() equals mll() - 1 is the stored entry at
        // `qat` used. A null entry is replaced by a new LayoutSlice over the cell.
        if (this.qbd != null && this.qbd.mln() != null && this.qbt() == this.qbd.mll() - 1)
        {
            cellLayout = this.qbd.mln()[this.qat];
            if (cellLayout == null)
            {
                cellLayout = new LayoutSlice(this.qbs().GetCell(this.qbt(), this.qat));
            }
        }
        // In every other case the cell from qbs().GetCell is used directly.
        if (cellLayout == null)
        {
            cellLayout = this.qbs().GetCell(this.qbt(), this.qat);
        }
        return LayoutBase.ejl(cellLayout, this.eij, (float)this.eii.hus());
    }

    /// <summary>
    /// Same lookup without advancing and without the stored entries; out-of-range `qat`, such as
    /// -1, gives null.
    /// </summary>
    private LayoutBase GetCurrentElement()
    {
        if (this.qat > -1 && this.qat < this.qbe.Rows[this.qbt()].Cells.Count)
        {
            IIndexedCollection cellLayout = this.qbs().GetCell(this.qbt(), this.qat);
            return LayoutBase.ejl(cellLayout, this.eij, (float)this.eii.hus());
        }
        return null;
    }

    private void DispatchLayout(LayoutBase A_0)
    {
        switch (A_0.ejb())
        {
            case LayoutState.Splitted:
            {
                this.HandleSplit(A_0);
                return;
            }
            case LayoutState.Fitted:
            {
                this.LayoutCellContent(A_0);
                return;
            }
            case LayoutState.NotFitted:
            {
                this.HandleNotFitted(A_0);
                return;
            }
            case LayoutState.Breaked:
            {
                this.HandleBreak(A_0);
                return;
            }
            // An Unknown result is added to `qaw` with no split, merge or frame handling. Any
            // other state falls to default and does nothing.
            case LayoutState.Unknown:
            {
                this.qaw.slk().Add(this.qax);
                this.qaw.SetParent(this.qax.Parent());
                this.qba = true;
                return;
            }
            default:
            {
                return;
            }
        }
    }

    protected virtual void HandleBreak(LayoutBase A_0)
    {
        CellLayout cellLayout = this.qax.skh().GetLayoutInfo() as CellLayout;
        // When `qaw`'s CellLayoutInfo is split, the remainder from eja(), or a new slice over
        // jfg(), is stored at qbb[qat] and marked split.
        if (((CellLayoutInfo)this.qaw.skh().GetLayoutInfo()).IsSplit())
        {
            LayoutSlice slice = A_0.eja() as LayoutSlice;
            if (slice == null)
            {
                slice = new LayoutSlice(A_0.jfg() as IIndexedCollection);
            }
            this.qbb[this.qat] = slice;
            ((CellLayout)this.qbb[this.qat].Children).SetIsSplit(true);
        }
        this.qaw.slk().Add(this.qax);
        this.qaw.SetParent(this.qax.Parent());
        // A vertical-merge start records its height plus three extra values in qay[qat] and its
        // row in qaz[qat]. The row is offset by mll() - 1 when `qbd` exists, e.g. qbt() 7 and
        // mll() 3 give 5. Continue cells skip ApplyCellFrameLayout.
        if (cellLayout.IsVerticalMergeStart)
        {
            this.qay[this.qat] = this.qax.sli().Height + cellLayout.__n4fc82b26aecb47d2868c4efb().ucs() + cellLayout.__n4a44dc15364204a80fe80e90().ucs() + cellLayout.__n4a44dc15364204a80fe80e90().ucr();
            if (this.qbd == null)
            {
                this.qaz[this.qat] = this.qbt();
            }
            else
            {
                this.qaz[this.qat] = this.qbt() - (this.qbd.mll() - 1);
            }
        }
        else if (!cellLayout.IsVerticalMergeContinue)
        {
            this.ApplyCellFrameLayout(A_0);
        }
        this.qba = true;
        // Unlike LayoutCellContent, this also sets `qbc` to Breaked.
        this.qbc = LayoutState.Breaked;
    }

    private void HandleSplit(LayoutBase A_0)
    {
        CellLayoutInfo cellLayout = this.qaw.skh().GetLayoutInfo() as CellLayoutInfo;
        // On the first split, unless the text is vertical, both layout infos are marked split.
        // `qbc` and qbr().IsSplitted change only if `qbc` is still Unknown, so an earlier Breaked
        // is kept.
        if (!cellLayout.IsSplit() && !A_0.eio().verticalParagraphText)
        {
            ((CellLayout)this.qax.skh().GetLayoutInfo()).SetIsSplit(true);
            cellLayout.SetIsSplit(true);
            this.LayoutCellContent(A_0);
            if (this.qbc == LayoutState.Unknown)
            {
                this.qbc = LayoutState.Splitted;
                this.qbr().IsSplitted = true;
            }
            return;
        }
        // An already split cell, or vertical text, is laid out and `eib` is reset to Unknown.
        this.LayoutCellContent(A_0);
        this.eib = LayoutState.Unknown;
    }

    private void HandleNotFitted(LayoutBase A_0)
    {
        // When eiv() is false, the cell goes through HandleSplit only if qbt() is not the last
        // row, and `eib` becomes NotFitted either way.
        if (!A_0.eiv())
        {
            if (this.qbt() < this.qbs().RowCount() - 1)
            {
                this.HandleSplit(A_0);
            }
            this.eib = LayoutState.NotFitted;
            return;
        }
        CellLayoutInfo cellLayout = this.qaw.skh().GetLayoutInfo() as CellLayoutInfo;
        // An unsplit `qaw` ends as NotFitted without adding the cell.
        if (!cellLayout.IsSplit())
        {
            this.eib = LayoutState.NotFitted;
            return;
        }
        // A zero-height cell takes the absolute Size() as its height before layout.
        if (this.qax.sli().Height == 0f)
        {
            RectangleF rectangleF = this.qax.sli();
            rectangleF.Height = (float)Math.Abs(cellLayout.Size());
            this.qax.skf(rectangleF);
        }
        this.LayoutCellContent(A_0);
    }

    private void LayoutCellContent(LayoutBase A_0)
    {
        // As in HandleBreak, a cell's remainder is kept once the row is split, so the split cell
        // and the cells after it continue on the next page.
        if (((CellLayoutInfo)this.qaw.skh().GetLayoutInfo()).IsSplit())
        {
            LayoutSlice slice = A_0.eja() as LayoutSlice;
            if (slice == null)
            {
                slice = new LayoutSlice(A_0.jfg() as IIndexedCollection);
            }
            this.qbb[this.qat] = slice;
            ((CellLayout)this.qbb[this.qat].Children).SetIsSplit(true);
        }
        this.qaw.slk().Add(this.qax);
        this.qaw.SetParent(this.qax.Parent());
        CellLayout cellLayout = this.qax.skh().GetLayoutInfo() as CellLayout;
        // Only a TableCell gets a qay entry here: width for the four listed directions, height for
        // all others. qaz is set for every merge start.
        if (cellLayout.IsVerticalMergeStart)
        {
            if (this.qax.skh() is TableCell)
            {
                switch ((this.qax.skh() as TableCell).CellFormat.TextDirection)
                {
                    case TextDirection.LeftToRight:
                    case TextDirection.LeftToRightRotated:
                    case TextDirection.RightToLeft:
                    case TextDirection.RightToLeftRotated:
                    {
                        this.qay[this.qat] = this.qax.sli().Width + cellLayout.__n4fc82b26aecb47d2868c4efb().ucs() + cellLayout.__n4a44dc15364204a80fe80e90().ucs() + cellLayout.__n4a44dc15364204a80fe80e90().ucr();
                        break;
                    }
                    default:
                    {
                        this.qay[this.qat] = this.qax.sli().Height + cellLayout.__n4fc82b26aecb47d2868c4efb().ucs() + cellLayout.__n4a44dc15364204a80fe80e90().ucs() + cellLayout.__n4a44dc15364204a80fe80e90().ucr();
                        break;
                    }
                }
            }
            if (this.qbd == null)
            {
                this.qaz[this.qat] = this.qbt();
            }
            else
            {
                this.qaz[this.qat] = this.qbt() - (this.qbd.mll() - 1);
            }
        }
        else if (!cellLayout.IsVerticalMergeContinue)
        {
            // Cells outside any vertical merge get their frame laid out.
            this.ApplyCellFrameLayout(A_0);
        }
        this.qba = true;
    }

    private void UpdateBottomHeight()
    {
        // Passes the bottom edge of `qaw`'s rectangle to eii.hvc.
        this.eii.hvc(this.qaw.sli().Bottom);
    }
}
