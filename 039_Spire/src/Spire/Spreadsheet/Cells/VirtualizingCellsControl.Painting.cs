/*
 * Builds the frame for each cell, arranges and draws cells through a renderer, collects border
 * runs, and finds the visible lines that show a given cell. CreateChildFrame derives the header
 * and footer flags from the cell's covered and overlapping spans before it asks
 * CreateCellContainer for the frame. BuildBorderRanges clears and refills horizontalBorderRanges
 * and verticalBorderRanges, and it resets bordersReady and gridLinesDirty. It gets each pen
 * through ResolveSharedBorderPen and GetBorderPen and joins neighbouring pens with
 * CanMergeBorders. FindVisibleLines falls back to a covered cell's span when the exact row or
 * column is scrolled out of view.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Linq.Expressions;
using Spire.Spreadsheet.Cells;
using Spire.Spreadsheet.Scroll;
using Spire.Windows.GridCommon;

namespace Spire.Spreadsheet.Cells
{
    internal abstract partial class VirtualizingCellsControl : ScrollAxisControl
    {
        #region method

        #region Private method

        /// <summary>
        /// Gets a frame for the cell, treating a merged span as if it reached both header sides
        /// along the axis it spans.
        /// </summary>
        private VirtualizingCellsControlChildFrame CreateChildFrame(CellArgs cellinfo, 
            VisualContainer container)
        {
            // Works on local copies so the flags can be forced true without changing cellinfo.
            bool isRowHeaderAtLeftSide = cellinfo.IsRowHeaderAtLeftSide;
            bool isColumnHeaderAtTop = cellinfo.IsColumnHeaderAtTop;
            bool isRowFooterAtRightSide = cellinfo.IsRowFooterAtRightSide;
            bool isColumnFooterAtBottom = cellinfo.IsColumnFooterAtBottom;

            // A span is merged across columns when it asks for it, or when its right column has no
            // visible line and the cell has a row header or footer flag. Rows follow the same rule
            // with its bottom row and the column flags.
            if (cellinfo.VisibleCoveredCellInfo != null)
            {
                VisibleLineInfo column =
                    ScrollColumns.ByIndex(cellinfo.VisibleCoveredCellInfo.CellSpan.Right);
                VisibleLineInfo row =
                    ScrollRows.ByIndex(cellinfo.VisibleCoveredCellInfo.CellSpan.Bottom);
                CellSpanInfo span = cellinfo.VisibleCoveredCellInfo.CellSpan;

                if (cellinfo.VisibleCoveredCellInfo.mergeColumns ||
                    column == null && (isRowHeaderAtLeftSide || isRowFooterAtRightSide))
                {
                    var spans = ScrollColumns.ByRange(span.Left, span.Right);

                    cellinfo.VisibleCoveredCellInfo.merged = true;
                    // Width is set from the Length of the range result for left to right, and
                    // merged is marked on the span.
                    cellinfo.VisibleCoveredCellInfo.Rect.Width = spans.Length;

                    // Both sides are forced true so the container is built as if it touched the
                    // left and the right edge.
                    isRowHeaderAtLeftSide = true;
                    isRowFooterAtRightSide = true;
                }

                if (cellinfo.VisibleCoveredCellInfo.mergeRows ||
                    row == null && (isColumnHeaderAtTop || isColumnFooterAtBottom))
                {
                    var spans = ScrollRows.ByRange(span.Top, span.Bottom);

                    cellinfo.VisibleCoveredCellInfo.merged = true;
                    cellinfo.VisibleCoveredCellInfo.Rect.Height = spans.Length;

                    isColumnHeaderAtTop = true;
                    isColumnFooterAtBottom = true;
                }
            }

            // Runs after the covered block, so flags that block forced true can trigger a merge
            // here. For example, a covered column merge sets isRowHeaderAtLeftSide, and an
            // overlapping span whose right column is not visible then merges too.
            if (cellinfo.VisibleoverlappingCellInfo != null)
            {
                VisibleLineInfo column =
                    ScrollColumns.ByIndex(cellinfo.VisibleoverlappingCellInfo.CellSpan.Right);
                VisibleLineInfo row = ScrollRows.ByIndex(cellinfo.VisibleoverlappingCellInfo.CellSpan.Bottom);
                CellSpanInfo span = cellinfo.VisibleoverlappingCellInfo.CellSpan;

                if (cellinfo.VisibleoverlappingCellInfo.mergeColumns ||
                    column == null && (isRowHeaderAtLeftSide || isRowFooterAtRightSide))
                {
                    var spans = ScrollColumns.ByRange(span.Left, span.Right);

                    cellinfo.VisibleoverlappingCellInfo.merged = true;
                    cellinfo.VisibleoverlappingCellInfo.Rect.Width = spans.Length;

                    isRowHeaderAtLeftSide = true;
                    isRowFooterAtRightSide = true;
                }

                if (cellinfo.VisibleoverlappingCellInfo.mergeRows ||
                    row == null && (isColumnHeaderAtTop || isColumnFooterAtBottom))
                {
                    var spans = ScrollRows.ByRange(span.Top, span.Bottom);

                    cellinfo.VisibleoverlappingCellInfo.merged = true;
                    cellinfo.VisibleoverlappingCellInfo.Rect.Height = spans.Length;

                    isColumnHeaderAtTop = true;
                    isColumnFooterAtBottom = true;
                }
            }

            // The cast throws if CreateCellContainer returns any other type.
            var cell = (VirtualizingCellsControlChildFrame)CreateCellContainer(isRowHeaderAtLeftSide, isColumnHeaderAtTop, isRowFooterAtRightSide, isColumnFooterAtBottom, container);
            return cell;
        }

        /// <summary>
        /// Should be overridden on instances of this class in order
        /// to specify custom cells.
        /// </summary>
        protected virtual void ArrangeCell(ArrangeCellArgs args)
        {
            // Zoom is applied first, and a rect that ends up empty skips the renderer entirely.
            args.CellRect = args.AdjustRectWithZoom(args.CellRect, args.CellInfo.Zoom());
            if (args.CellRect.IsEmpty)
                return;

            // No renderer means nothing is drawn for this cell.
            ICellRenderer cellRenderer = CreateCellRenderer(args.CellInfo);
            if (cellRenderer != null)
            {
                cellRenderer.UpdateDrawing(args);
            }
        }

        /// <summary>
        /// virtual method to create and arrange cell
        /// </summary>
        protected virtual void ArrangeCellChildren(ArrangeCellArgs args,
            List<UIElement> containers, ScrollControlChildFrame container)
        {
            // Unlike ArrangeCell, no zoom or empty check is applied before the renderer gets the
            // args.
            ICellRenderer cellRenderer = CreateCellRenderer(args.CellInfo);
            if (cellRenderer != null)
            {
                cellRenderer.ArrangeCell(args, containers, container);
            }
        }

        /// <summary>
        /// Collects the borders of the visible cells into runs of equal pens,
        /// per visible column (left and right sides) and per visible row
        /// (top and bottom sides), separately for each scroll section.
        /// </summary>
        protected virtual void BuildBorderRanges(Size finalSize)
        {
            bordersReady = false;
            gridLinesDirty = true;
            // Both lists are rebuilt from scratch on every call, so no runs from an earlier layout
            // survive.
            horizontalBorderRanges.Clear();
            verticalBorderRanges.Clear();

            VisibleLinesCollection rows = ScrollRows.GetVisibleLines();
            VisibleLinesCollection columns = ScrollColumns.GetVisibleLines();
            int first, last;

            // Each visible column gets two lists, Left then Right, and each list is filled by
            // walking the rows of every section.
            foreach (VisibleLineInfo column in columns)
            {
                for (int sideIndex = 0; sideIndex < 2; sideIndex++)
                {
                    CellBorderSide side = sideIndex == 0 ? CellBorderSide.Left : CellBorderSide.Right;
                    CellBorderRangeList ranges = new CellBorderRangeList(column, side);
                    horizontalBorderRanges.Add(ranges);

                    // The run state resets per section, so a run never crosses from one section
                    // into another.
                    for (int section = 0; section < 3; section++)
                    {
                        CellBorderRange range = null;
                        IRenderCellInfo previousInfo = null;
                        Pen previousPen = null;
                        ScrollRows.GetVisibleSection(section, out first, out last);

                        for (int index = first; index <= last; index++)
                        {
                            // first and last are positions in the visible rows collection, not
                            // line indexes.
                            VisibleLineInfo row = rows[index];
                            IRenderCellInfo cellInfo = CreateRenderCellInfo(row, column);
                            Pen pen = ResolveSharedBorderPen(row, column, cellInfo, side);

                            // Every entry is checked, and a match drops the right border. For key
                            // (row 3, column 2) with value 5, the right borders of columns 2, 3
                            // and 4 in row 3 get no pen, while column 5 keeps its pen.
                            foreach (KeyValuePair<RowColumnIndex, int> overlap in CellIndexes)
                            {
                                if (side == CellBorderSide.Right
                                    && row.LineIndex == overlap.Key.RowIndex
                                    && column.LineIndex >= overlap.Key.ColumnIndex
                                    && column.LineIndex < overlap.Value)
                                {
                                    pen = null;
                                }
                            }

                            // A range is only open when previousPen is not null, so
                            // CanMergeBorders gets a real pen. A null pen for this cell fails the
                            // Equals test and ends the run.
                            if (range != null && CanMergeBorders(previousInfo, cellInfo, previousPen, pen, side))
                            {
                                range.endIndex = index;
                                continue;
                            }

                            if (range != null)
                                ranges.Add(range);

                            // A null pen leaves a gap: no range is open until a later cell has a
                            // pen.
                            range = pen != null ? new CellBorderRange(pen, index) : null;
                            previousInfo = cellInfo;
                            previousPen = pen;
                        }

                        // An open range always reaches the section's last cell, because every cell
                        // either extended it or started it.
                        if (range != null)
                        {
                            range.endIndex = last;
                            ranges.Add(range);
                        }
                    }
                }
            }

            // Mirrors the column pass for the Top and Bottom sides by walking the columns, without
            // the CellIndexes suppression.
            foreach (VisibleLineInfo row in rows)
            {
                for (int sideIndex = 0; sideIndex < 2; sideIndex++)
                {
                    CellBorderSide side = sideIndex == 0 ? CellBorderSide.Top : CellBorderSide.Bottom;
                    CellBorderRangeList ranges = new CellBorderRangeList(row, side);
                    verticalBorderRanges.Add(ranges);

                    for (int section = 0; section < 3; section++)
                    {
                        CellBorderRange range = null;
                        IRenderCellInfo previousInfo = null;
                        Pen previousPen = null;
                        ScrollColumns.GetVisibleSection(section, out first, out last);

                        for (int index = first; index <= last; index++)
                        {
                            VisibleLineInfo column = columns[index];
                            IRenderCellInfo cellInfo = CreateRenderCellInfo(row, column);
                            Pen pen = ResolveSharedBorderPen(row, column, cellInfo, side);

                            if (range != null && CanMergeBorders(previousInfo, cellInfo, previousPen, pen, side))
                            {
                                range.endIndex = index;
                                continue;
                            }

                            if (range != null)
                                ranges.Add(range);

                            range = pen != null ? new CellBorderRange(pen, index) : null;
                            previousInfo = cellInfo;
                            previousPen = pen;
                        }

                        if (range != null)
                        {
                            range.endIndex = last;
                            ranges.Add(range);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// whether the borders of two neighbouring cells can be drawn as one line
        /// </summary>
        protected virtual bool CanMergeBorders(IRenderCellInfo cellInfo,
            IRenderCellInfo otherCellInfo, Pen pen, Pen otherPen, CellBorderSide position)
        {
            // The default compares only the pens with Equals, and the cell infos and side are
            // ignored. Overrides may use them.
            return pen.Equals(otherPen);
        }

        /// <summary>
        /// border pen between cells
        /// </summary>
        private Pen ResolveSharedBorderPen(VisibleLineInfo cell, VisibleLineInfo otherCell,
            IRenderCellInfo cellInfo, CellBorderSide position)
        {
            // The argument named cell is the row line and otherCell is the column line. Inside a
            // covered cell only its outer edges get a pen. For a cell covering rows 2–4, Top at
            // row 3 gives null, and Top at row 2 falls through to GetBorderPen.
            CoveredCellInfo coveredCell = FindCoveredCell(cell, otherCell);
            if (coveredCell !=  null)
            {
                switch (position)
                {
                    case CellBorderSide.Top:
                        if (coveredCell.Top != cell.LineIndex)
                            return null;
                        break;
                    case CellBorderSide.Left:
                        if (coveredCell.Left != otherCell.LineIndex)
                            return null;
                        break;
                    case CellBorderSide.Bottom:
                        if (coveredCell.Bottom != cell.LineIndex)
                            return null;
                        break;
                    case CellBorderSide.Right:
                        if (coveredCell.Right != otherCell.LineIndex)
                            return null;
                        break;
                }
            }
            return GetBorderPen(cellInfo, position);
        }

        #endregion PrivateMethod

        #region protected method

        /// <summary>
        /// Gets a pen for a specific cell border. The default is the
        /// border pen the cell gives for that side.
        /// </summary>
        protected virtual Pen GetBorderPen(IRenderCellInfo cellInfo, CellBorderSide borderSide)
        {
            // The as cast gives null when the side's border is not a Pen, which means no border.
            return cellInfo.BorderPenBySide(borderSide) as Pen;
        }

        #endregion Protected method

        #region public method

        /// <summary>
        /// Gives the row and column lines that show the cell. When a line is scrolled out but the
        /// cell is covered, it uses the first visible line inside the span. For a cell covering
        /// rows 5–8 with row 5 out of view, row becomes the line for row 6.
        /// </summary>
        public void FindVisibleLines(RowColumnIndex index, out VisibleLineInfo row,
            out VisibleLineInfo column)
        {
            row = ScrollRows.ByIndex(index.RowIndex);
            column = ScrollColumns.ByIndex(index.ColumnIndex);

            // Both lines were found directly, so the covered cell is not needed.
            if (row != null && column != null)
                return;

            CoveredCellInfo coveredCell = GetCoveredCell(index);
            // The cell is not covered, so any line that was not found stays null.
            if (coveredCell == null)
                return;

            if (row == null)
            {
                // Lines are checked in visible order, so the first one inside the span is used. If
                // none is inside it, row stays null.
                foreach (VisibleLineInfo limit in ScrollRows.GetVisibleLines())
                {
                    if (limit.LineIndex >= coveredCell.Top && limit.LineIndex <= coveredCell.Bottom)
                    {
                        row = limit; break;
                    }
                }
            }

            if (column == null)
            {
                foreach (VisibleLineInfo limit in ScrollColumns.GetVisibleLines())
                {
                    if (limit.LineIndex >= coveredCell.Left && limit.LineIndex <= coveredCell.Right)
                    {
                        column = limit; break;
                    }
                }
            }
        }
        #endregion Public method

        #endregion method
    }
}
