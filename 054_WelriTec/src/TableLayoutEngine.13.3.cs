/*
 * Lays out the cells of one table row in turn and folds each finished cell into the row being
 * built. The cell index xcw walks the row in xdh chosen by GetSelectedIndex(). GetNextCellLayout
 * advances xcw and builds a TableLayoutBase for that cell, and OnCellLayouted dispatches on the
 * state the cell ended in. The Process methods append xda to xcz's children and copy its pending
 * flag. They record per-cell entries in xde, xdb and xdc, all indexed by xcw, and set xdd.
 * ApplyCellMargins separately widens a cell box by values read from its container, less doubled
 * cell spacing.
 */
using System.Drawing;

internal partial class TableLayoutEngine : LayoutBase
{
    private void ApplyCellMargins(LayoutBox3 box)
    {
        // Works on a copy of the bounds; box.Bounds is assigned only at the end, so the early
        // return for text-box tables discards even the height change below.
        RectangleF a_procedure = box.Bounds;
        float contentHeight = MeasureHeight(box);
        // Height never shrinks below the measured content: bounds height 12 with content 20 gives
        // 20.
        a_procedure.Height = System.Math.Max(a_procedure.Height, contentHeight);
        WelriTec.TableCell tableCell;
        if (box.Container is WelriTec.TableCell)
        {
            tableCell = box.Container as WelriTec.TableCell;
        }
        else
        {
            tableCell = (box.Container as LayoutContainer).oyz() as WelriTec.TableCell;
        }
        if (tableCell.OwnerRow.OwnerTable.IsTextBox)
        {
            return;
        }
        // Spacing stays 0 unless CellSpacingEx is positive, and is then doubled: a CellSpacingEx
        // of 1.5 takes 3 off each of the four values below.
        float spacing = 0f;
        if (tableCell.OwnerRow.OwnerTable.TableFormat.CellSpacingEx > 0f)
        {
            spacing = tableCell.OwnerRow.OwnerTable.TableFormat.CellSpacingEx * 2f;
        }
        // Each side is applied only when its value exceeds the spacing. Top and left move the
        // origin and grow the size by the same amount, so the far edge stays put; right and bottom
        // only grow the size. For example, a top value of 5 with spacing 3 lowers Y by 2 and
        // raises Height by 2.
        float top = (float)box.Container.__n6b86b273ff34fce19d6b804e().__n535fa30d7e25dd8a49f15367().qeg() - spacing;
        if (top > 0f)
        {
            a_procedure.Y -= top;
            a_procedure.Height += top;
        }
        float left = (float)box.Container.__n6b86b273ff34fce19d6b804e().__n535fa30d7e25dd8a49f15367().qed() - spacing;
        if (left > 0f)
        {
            a_procedure.X -= left;
            a_procedure.Width += left;
        }
        float right = (float)box.Container.__n6b86b273ff34fce19d6b804e().__n535fa30d7e25dd8a49f15367().qei() - spacing;
        if (right > 0f)
        {
            a_procedure.Width += right;
        }
        // Unlike the other three sides, this value comes from __n785f3ec7eb32f30b90cd0fcf() rather
        // than __n535fa30d7e25dd8a49f15367().
        float bottom = (float)box.Container.__n6b86b273ff34fce19d6b804e().__n785f3ec7eb32f30b90cd0fcf().qej() - spacing;
        if (bottom > 0f)
        {
            a_procedure.Height += bottom;
        }
        int count = tableCell.ChildObjects.Count;
        // When cell spacing is in effect and the last child is a paragraph whose before-spacing is
        // nonzero and not auto, with Multiple line spacing, that before-spacing is taken back off
        // the height.
        if (count > 0 && spacing > 0f && tableCell.ChildObjects[count - 1] is WelriTec.Documents.Paragraph)
        {
            WelriTec.Documents.Paragraph paragraph = tableCell.ChildObjects[count - 1] as WelriTec.Documents.Paragraph;
            if (paragraph.Format.BeforeSpacing != 0f
                && !paragraph.Format.IsSpacingBeforeAuto
                && paragraph.Format.LineSpacingRule == WelriTec.LineSpacingRule.Multiple)
            {
                a_procedure.Height -= paragraph.Format.BeforeSpacing;
            }
        }
        box.Bounds = a_procedure;
    }

    /// <summary>
    /// Sums LayoutWidth over the cells directly right of xcw whose HorizontalMerge is Continue,
    /// stopping at the first other cell or the row end; cell xcw itself is not counted. Following
    /// widths 30 and 40, then a non-Continue cell, give 70; a last cell gives 0.
    /// </summary>
    private double GetMergedCellsWidth()
    {
        double width = 0d;
        WelriTec.TableCell currentCell = xdh.Rows[GetSelectedIndex()].Cells[xcw];
        WelriTec.TableCell nextCell = null;
        int index = xcw + 1;
        if (xcw < xdh.Rows[GetSelectedIndex()].Cells.Count - 1)
        {
            nextCell = xdh.Rows[GetSelectedIndex()].Cells[index];
        }
        while (nextCell != null && nextCell.CellFormat.HorizontalMerge == WelriTec.Documents.CellMerge.Continue)
        {
            width += nextCell.LayoutWidth;
            index++;
            if (index < xdh.Rows[GetSelectedIndex()].Cells.Count)
            {
                nextCell = xdh.Rows[GetSelectedIndex()].Cells[index];
            }
            else
            {
                nextCell = null;
            }
        }
        return width;
    }

    private TableLayoutBase GetNextCellLayout()
    {
        // Returns null with xcw unchanged when no cell follows; otherwise xcw moves forward before
        // the context lookup.
        if (xcw + 1 >= xdh.Rows[GetSelectedIndex()].Cells.Count)
        {
            return null;
        }
        xcw++;
        DocumentContext2 cellContext = null;
        // Only when the selected row index equals xdg.crt() - 1 is the stored entry of xdg.crv()
        // at xcw reused. An empty slot is replaced by a LayoutContainer wrapping the host's
        // context for that cell.
        if (xdg != null && xdg.crv() != null && GetSelectedIndex() == xdg.crt() - 1)
        {
            cellContext = xdg.crv()[xcw];
            if (cellContext == null)
            {
                cellContext = new LayoutContainer(GetHost().__n5feceb66ffc86f38d952786c(GetSelectedIndex(), xcw));
            }
        }
        // In every other case the host's context for (row, cell) is used as is.
        if (cellContext == null)
        {
            cellContext = GetHost().__n5feceb66ffc86f38d952786c(GetSelectedIndex(), xcw);
        }
        return TableLayoutBase.csu((LayoutItem)cellContext, cse, (float)csd.xmu());
    }

    private TableLayoutBase GetCurrentCellLayout()
    {
        // Same as GetNextCellLayout without advancing; gives null when xcw is -1 or past the row
        // end.
        if (xcw <= -1 || xcw >= xdh.Rows[GetSelectedIndex()].Cells.Count)
        {
            return null;
        }
        DocumentContext2 cellContext = GetHost().__n5feceb66ffc86f38d952786c(GetSelectedIndex(), xcw);
        return TableLayoutBase.csu((LayoutItem)cellContext, cse, (float)csd.xmu());
    }

    private void OnCellLayouted(TableLayoutBase cellLayout)
    {
        switch (cellLayout.csk())
        {
            case global::LayoutState.Splitted:
                ProcessSplittedCell(cellLayout);
                return;
            case global::LayoutState.NotFitted:
                ProcessNotFittedCell(cellLayout);
                return;
            case global::LayoutState.Fitted:
                ProcessFittedCell(cellLayout);
                return;
            // Unknown appends xda and sets xdd but stores nothing in xde, xdb or xdc; states
            // without a case are ignored.
            case global::LayoutState.Unknown:
                xcz.Children.cxf(xda);
                xcz.IsLayoutPending = xda.IsLayoutPending;
                xdd = true;
                return;
            case global::LayoutState.Breaked:
                ProcessBreakedCell(cellLayout);
                return;
            default:
                return;
        }
    }

    protected virtual void ProcessBreakedCell(TableLayoutBase cellLayout)
    {
        // Here xde[xcw] is filled when jvj() is true, the reverse of ProcessFittedCell. The
        // existing LayoutContainer from csj() is used, or a new one wrapping csr(), and its format
        // gets jvm(true).
        CellFormat3 cellFormat = xcz.Container.__n6b86b273ff34fce19d6b804e() as CellFormat3;
        if (cellFormat.jvj())
        {
            xde[xcw] = cellLayout.csj() is LayoutContainer
                ? cellLayout.csj() as LayoutContainer
                : new LayoutContainer(cellLayout.csr() as DocumentContext2);
            (xde[xcw].__n6b86b273ff34fce19d6b804e() as CellFormat3).jvm(true);
        }
        xcz.Children.cxf(xda);
        xcz.IsLayoutPending = xda.IsLayoutPending;
        if (cellFormat.jvn())
        {
            // The stored extent is xda's height plus three format values. xdc[xcw] is the selected
            // row, made relative to xdg.crt() - 1 when xdg exists: row 7 with crt() 5 gives 3.
            xdb[xcw] = xda.Bounds.Height + cellFormat.__n535fa30d7e25dd8a49f15367().qej() + cellFormat.__n785f3ec7eb32f30b90cd0fcf().qej() + cellFormat.__n785f3ec7eb32f30b90cd0fcf().qeg();
            if (xdg == null)
            {
                xdc[xcw] = GetSelectedIndex();
            }
            else
            {
                xdc[xcw] = GetSelectedIndex() - (xdg.crt() - 1);
            }
        }
        else if (!cellFormat.jvp())
        {
            // Bounds are arranged only when both jvn() and jvp() are false.
            ArrangeCellBounds(cellLayout);
        }
        xdd = true;
        // Breaked is set unconditionally, replacing any earlier xdf value.
        xdf = global::LayoutState.Breaked;
    }

    private void ProcessSplittedCell(TableLayoutBase cellLayout)
    {
        CellFormat3 cellFormat = xcz.Container.__n6b86b273ff34fce19d6b804e() as CellFormat3;
        // If either test holds, the cell goes through fitted handling and crw is reset to Unknown;
        // nothing is marked split.
        if (cellFormat.jvj() || cellLayout.csl().__ne629fa6598d732768f7c726b())
        {
            ProcessFittedCell(cellLayout);
            crw = global::LayoutState.Unknown;
            return;
        }
        (xda.Container.__n6b86b273ff34fce19d6b804e() as CellFormat3).jvm(true);
        cellFormat.jvm(true);
        ProcessFittedCell(cellLayout);
        // xdf becomes Splitted only while it still holds its default, so an earlier recorded state
        // is kept.
        if (xdf == default(global::LayoutState))
        {
            xdf = global::LayoutState.Splitted;
            GetItemState().IsSplitted = true;
        }
    }

    private void ProcessNotFittedCell(TableLayoutBase cellLayout)
    {
        // When css() is false, split handling runs only if the selected index is below
        // __n4e07408562bedb8b60ce05c1() minus one; crw becomes NotFitted either way.
        if (!cellLayout.css())
        {
            if (GetSelectedIndex() < GetHost().__n4e07408562bedb8b60ce05c1() - 1)
            {
                ProcessSplittedCell(cellLayout);
            }
            crw = global::LayoutState.NotFitted;
            return;
        }
        CellFormat3 cellFormat = xcz.Container.__n6b86b273ff34fce19d6b804e() as CellFormat3;
        if (!cellFormat.jvj())
        {
            crw = global::LayoutState.NotFitted;
            return;
        }
        // A zero-height xda is given the absolute value of jvw() as its height before fitted
        // handling: jvw() of -14 gives 14.
        if (xda.Bounds.Height == 0f)
        {
            RectangleF bounds = xda.Bounds;
            bounds.Height = (float)System.Math.Abs(cellFormat.jvw());
            xda.Bounds = bounds;
        }
        ProcessFittedCell(cellLayout);
    }

    private void ProcessFittedCell(TableLayoutBase cellLayout)
    {
        if (!(xcz.Container.__n6b86b273ff34fce19d6b804e() as CellFormat3).jvj())
        {
            xde[xcw] = cellLayout.csj() is LayoutContainer
                ? cellLayout.csj() as LayoutContainer
                : new LayoutContainer(cellLayout.csr() as DocumentContext2);
            (xde[xcw].__n6b86b273ff34fce19d6b804e() as CellFormat3).jvm(true);
        }
        xcz.Children.cxf(xda);
        xcz.IsLayoutPending = xda.IsLayoutPending;
        CellFormat3 cellFormat = xda.Container.__n6b86b273ff34fce19d6b804e() as CellFormat3;
        // Without jvn(), bounds are arranged unless jvp() holds, and the method returns without
        // touching xdb or xdc.
        if (!cellFormat.jvn())
        {
            if (!cellFormat.jvp())
            {
                ArrangeCellBounds(cellLayout);
            }
            xdd = true;
            return;
        }
        bool isTableCell = xda.Container is WelriTec.TableCell
            || (xda.Container is LayoutContainer && (xda.Container as LayoutContainer).oyz() is WelriTec.TableCell);
        if (isTableCell)
        {
            WelriTec.TableCell tableCell;
            if (xda.Container is LayoutContainer)
            {
                tableCell = (xda.Container as LayoutContainer).oyz() as WelriTec.TableCell;
            }
            else
            {
                tableCell = xda.Container as WelriTec.TableCell;
            }
            // For these four directions the stored extent starts from xda's width; any other
            // direction uses its height. Both add the same three format values.
            switch (tableCell.CellFormat.TextDirection)
            {
                case WelriTec.Documents.TextDirection.RightToLeft:
                case WelriTec.Documents.TextDirection.LeftToRightRotated:
                case WelriTec.Documents.TextDirection.LeftToRight:
                case WelriTec.Documents.TextDirection.RightToLeftRotated:
                    xdb[xcw] = xda.Bounds.Width + cellFormat.__n535fa30d7e25dd8a49f15367().qej() + cellFormat.__n785f3ec7eb32f30b90cd0fcf().qej() + cellFormat.__n785f3ec7eb32f30b90cd0fcf().qeg();
                    break;
                default:
                    xdb[xcw] = xda.Bounds.Height + cellFormat.__n535fa30d7e25dd8a49f15367().qej() + cellFormat.__n785f3ec7eb32f30b90cd0fcf().qej() + cellFormat.__n785f3ec7eb32f30b90cd0fcf().qeg();
                    break;
            }
        }
        // xdc[xcw] is recorded whenever jvn() holds, even when the container is not a table cell
        // and xdb was skipped.
        if (xdg == null)
        {
            xdc[xcw] = GetSelectedIndex();
        }
        else
        {
            xdc[xcw] = GetSelectedIndex() - (xdg.crt() - 1);
        }
        xdd = true;
    }

    private void UpdatePageBottom()
    {
        // Hands xcz's bottom edge to csd.xnd.
        csd.xnd(xcz.Bounds.Bottom);
    }
}
