/*
 * Builds, for the cells now on screen, one entry per merged-span piece plus a per-visible-row,
 * per-visible-column lookup that points each covered cell at its entry. Update crosses the three
 * row regions with the three column regions, so a span crossing a region boundary yields one entry
 * per region, and later pieces are flagged as continuations. GetSpan, GetSpan2D and the
 * enumerators call UpdateLayout before reading spanCells or spanRows.
 */
using System;
using System.Linq;
using System.Windows;
using System.Collections;
using System.Collections.Generic;
using Spire.Spreadsheet.Scroll;
using Spire.Windows.GridCommon;

namespace Spire.Spreadsheet.Cells
{
    internal abstract partial class VirtualizingCellsControl : ScrollAxisControl
    {
        private partial class VisibleCellSpanLayout<T> : IEnumerable<T> where T : VisibleCellSpanInfo, new()
        {
            public void Update(Size finalSize, bool skipCellBackgrounds)
            {
                isDirty = false;
                spanCells.Clear();

                // When backgrounds are skipped the lookup is emptied too, so GetSpan and GetSpan2D
                // return null for every cell and enumeration yields nothing.
                if (skipCellBackgrounds == true)
                {
                    spanRows.Clear();
                    return;
                }

                RebuildSpans();

                VisibleLinesCollection visibleRows = ScrollRows.GetVisibleLines();
                VisibleLinesCollection visibleColumns = ScrollColumns.GetVisibleLines();

                for (int rowRegion = 0; rowRegion < 3; rowRegion++)
                {
                    int firstRow, lastRow;
                    ScrollRows.GetVisibleSection(rowRegion, out firstRow, out lastRow);

                    // row and column are visible indices; LineIndex on the visible line gives the
                    // sheet position used for span lookups.
                    for (int row = firstRow; row <= lastRow; row++)
                    {
                        VisibleLineInfo visibleRow = visibleRows[row];

                        for (int columnRegion = 0; columnRegion < 3; columnRegion++)
                        {
                            int firstColumn, lastColumn;
                            ScrollColumns.GetVisibleSection(columnRegion, out firstColumn, out lastColumn);

                            for (int column = firstColumn; column <= lastColumn; column++)
                            {
                                T existingSpan = spanRows[row][column];

                                if (existingSpan != null)
                                {
                                    // A cell already covered by an earlier entry is skipped by
                                    // jumping to that entry's last visible column, and the loop
                                    // increment moves past it. Example: a span shown at visible
                                    // columns 4..6 was built at column 4, so a later row finds
                                    // column 4 covered, jumps to 6 and next tests 7.
                                    column = existingSpan.Right;
                                    continue;
                                }

                                VisibleLineInfo visibleColumn = visibleColumns[column];

                                CellSpanInfo cellSpan = GetCellSpan(visibleRow.LineIndex, visibleColumn.LineIndex);

                                if (cellSpan == null)
                                    continue;

                                bool isContinuation = false;

                                // A piece that does not start on the span's top line checks the
                                // visible row above; the VisibleIndex guard avoids reading index
                                // -1. If that cell holds an equal span, this piece is a
                                // continuation, and a non-continuation piece above is marked as
                                // continuing below.
                                if ((visibleRow.VisibleIndex > 0) && (visibleRow.LineIndex != cellSpan.Top))
                                {
                                    T spanAbove = GetSpan(ScrollRows.GetVisibleLines()[visibleRow.VisibleIndex - 1], visibleColumn);

                                    if ((spanAbove != null) && (spanAbove.CellSpan.Equals(cellSpan) == true))
                                    {
                                        if (spanAbove.isContinuation == false)
                                        {
                                            spanAbove.continuesBelow = true;
                                        }

                                        isContinuation = true;
                                    }
                                }

                                // Same test toward the left, marking the first piece as continuing
                                // right.
                                if ((visibleColumn.VisibleIndex > 0) && (visibleColumn.LineIndex != cellSpan.Left))
                                {
                                    T spanLeft = GetSpan(visibleRow, ScrollColumns.GetVisibleLines()[visibleColumn.VisibleIndex - 1]);

                                    if ((spanLeft != null) && (spanLeft.CellSpan.Equals(cellSpan) == true))
                                    {
                                        if (spanLeft.isContinuation == false)
                                        {
                                            spanLeft.continuesRight = true;
                                        }

                                        isContinuation = true;
                                    }
                                }

                                T span2D = new T();

                                span2D.top = row;
                                span2D.left = column;
                                span2D.cellSpan = cellSpan;

                                spanCells.Add(span2D);

                                // bounds measure the span's full Top..Bottom and Left..Right in
                                // this region pair, whereas clipBounds below cover only the
                                // visible cells assigned to this entry.
                                span2D.bounds = GetBackgroundRectangle((ScrollAxisRegion)rowRegion, (ScrollAxisRegion)columnRegion, cellSpan);
                                span2D.isContinuation = isContinuation;

                                // Fills the lookup until the span's bottom or right sheet line is
                                // passed or the current region ends, whichever comes first; the
                                // rest of the span gets its own entry on a later region pass.
                                // bottom and right end as the last visible row and column filled.
                                for (int spanRow = row; spanRow <= lastRow; spanRow++)
                                {
                                    if (visibleRows[spanRow].LineIndex > cellSpan.Bottom)
                                        break;

                                    span2D.bottom = spanRow;

                                    for (int spanColumn = column; spanColumn <= lastColumn; spanColumn++)
                                    {
                                        if (visibleColumns[spanColumn].LineIndex > cellSpan.Right)
                                            break;

                                        spanRows[spanRow][spanColumn] = span2D;
                                        span2D.right = spanColumn;
                                    }
                                }

                                // Runs from the clipped origin of the first covered column and row
                                // to the clipped corner of the last ones.
                                span2D.clipBounds = CellRectMath.CreateRectFromBounds(visibleColumn.ClippedOrigin, visibleRow.ClippedOrigin, visibleColumns[span2D.Right].ClippedCorner, visibleRows[span2D.Bottom].ClippedCorner);
                            }
                        }
                    }
                }
            }

            public CellSpanInfo GetCellSpan(int row, int column)
            {
                return getCellSpan(row, column);
            }

            public Rect GetBackgroundRectangle(ScrollAxisRegion rowRegion, ScrollAxisRegion columnRegion, CellSpanInfo info)
            {
                DoubleSpan verticalSpan = ScrollRows.GetLineSpan(rowRegion, info.Top, info.Bottom, info.ClipRows);
                DoubleSpan horizontalSpan = ScrollColumns.GetLineSpan(columnRegion, info.Left, info.Right, info.ClipColumns);

                // An empty span on either axis means no drawable area, so Rect.Empty is returned
                // rather than a zero-sized rectangle.
                if ((verticalSpan.IsEmpty == true) || (horizontalSpan.IsEmpty == true))
                    return Rect.Empty;

                return new Rect(horizontalSpan.Start, verticalSpan.Start, horizontalSpan.Length, verticalSpan.Length);
            }

            public T GetSpan(VisibleLineInfo row, VisibleLineInfo column)
            {
                UpdateLayout();

                // Lookup is by visible index; indices past the built rows or columns give null.
                if (row.VisibleIndex >= spanRows.Count)
                    return null;
                if (column.VisibleIndex >= spanRows[row.VisibleIndex].Count)
                    return null;

                return spanRows[row.VisibleIndex][column.VisibleIndex];
            }

            /// <summary>
            /// Every cell covered by one entry reports that entry's CellSpanInfo; uncovered or
            /// out-of-range cells give null.
            /// </summary>
            public CellSpanInfo GetSpan2D(VisibleLineInfo row, VisibleLineInfo column)
            {
                UpdateLayout();

                T span2D = null;

                if (row.VisibleIndex < spanRows.Count)
                {
                    if (column.VisibleIndex < spanRows[row.VisibleIndex].Count)
                    {
                        span2D = spanRows[row.VisibleIndex][column.VisibleIndex];
                    }
                }

                if (span2D == null)
                {
                    return null;
                }

                return span2D.CellSpan;
            }

            /// <summary>
            /// Both enumerators yield spanCells, one entry per span piece in the order Update
            /// created them.
            /// </summary>
            public IEnumerator GetEnumerator()
            {
                UpdateLayout();
                return ((IEnumerable)spanCells).GetEnumerator();
            }

            IEnumerator<T> IEnumerable<T>.GetEnumerator()
            {
                UpdateLayout();
                return spanCells.GetEnumerator();
            }
        }

        /// <summary>
        /// Maps a background description to its visible background entry; adds no members to
        /// Dictionary.
        /// </summary>
        private class BackgroundSpanDictionary : Dictionary<CellSpanBackgroundInfo, VisibleCellSpanBackgroundInfo>
        { }

        private delegate CellSpanInfo GetCellSpanDelegate(int row, int column);
    }
}
