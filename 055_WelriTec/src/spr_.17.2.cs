/*
 * Converts Roman numerals to integers, resets list-tracking fields, and keeps table records that
 * gather column widths while rows are read and apply them once the table is complete.
 * UpdateColumnWidth keeps a running maximum per HTML column, and AddRowSpan queues row-span counts
 * that ApplyColumnWidths later takes in the order it meets vertical-merge start cells.
 * ApplyColumnWidths pops one per-row width history off a shared stack and inserts continuation
 * cells for row spans. It then merges the rows' widths by taking each column's maximum, writes
 * those widths into cells and nested tables, and stretches a caption row across the columns.
 * ColumnWidths is reassigned several times along the way, so what it holds depends on the phase.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using WelriTec.Documents;
using WelriTec;

/// <summary>
/// Represents a HTML file parser
/// </summary>
internal partial class sprឺ : spr᠒, IDisposable
{
    #region Helper Functions
    /// <summary>
    /// Roman to digits 
    /// </summary>
    /// <param name="stringRoman"></param>
    /// <returns></returns>
    private int RomanToArabic(String stringRoman)
    {
        stringRoman = stringRoman.ToUpper();
        char[] charArray = stringRoman.ToCharArray();
        int RomanValue;
        int ArabicValue = 0;
        int DigitValue = 0;
        int lastindex = charArray.Length - 1;
        // convert to integers and add or subtract 
        for (int x = lastindex; x >= 0; x--)
        {
            switch (charArray[x])
            {
                case 'M':
                    RomanValue = 1000;
                    break;
                case 'D':
                    RomanValue = 500;
                    break;
                case 'C':
                    RomanValue = 100;
                    break;
                case 'L':
                    RomanValue = 50;
                    break;
                case 'X':
                    RomanValue = 10;
                    break;
                case 'V':
                    RomanValue = 5;
                    break;
                case 'I':
                    RomanValue = 1;
                    break;
                // Characters outside MDCLXVI add nothing but reset the comparison value to 0, so
                // the next symbol to their left is always added.
                default:
                    RomanValue = 0;
                    break;
            }
            if (RomanValue < ArabicValue)
                DigitValue -= RomanValue;
            else
                DigitValue += RomanValue;
            ArabicValue = RomanValue;
        } // return numbers 
        return DigitValue;
    }
    #endregion

    private void ResetListState()
    {
        ᜡ = false;
        ᜠ = false;
        flx = -1;
        flz = null;
    }

    #region Class: ListRecord
    /// <summary>
    /// Holds a stack of dictionaries mapping an integer key to a list; the setter replaces the
    /// whole stack rather than its contents.
    /// </summary>
    internal class ListRecord
    {
        /// <summary>
        /// Gets or sets the stack of list levels.
        /// </summary>
        internal Stack<Dictionary<int, ArrayList>> ListLevels
        {
            get { return levelStack; }
            set { levelStack = value; }
        }
        private Stack<Dictionary<int, ArrayList>> levelStack = new Stack<Dictionary<int, ArrayList>>();
    }

    #endregion

    #region Class: TableRecord
    internal partial class gr
    {
        private int rowCount;
        internal float TotalWidth;
        internal float TableWidth;
        /// <summary>
        /// Boxed float widths indexed by column; UpdateColumnWidth fills it by HTML column index,
        /// while ApplyColumnWidths reuses the field first for each row's history list and then for
        /// the merged maxima. 3f is the filler width for padded columns.
        /// </summary>
        internal ArrayList ColumnWidths = new ArrayList();
        /// <summary>
        /// Read first-in first-out by ApplyColumnWidths, one entry per vertical-merge start cell in
        /// row-then-cell order, so AddRowSpan calls must follow that same order; a missing entry
        /// makes Dequeue throw.
        /// </summary>
        private Queue<int> rowSpans = new Queue<int>();
        private ArrayList zeroWidthCells = new ArrayList();
        private gs gridInfo = new gs();
        /// <summary>
        /// Maps a row index to that row's width list; the loops that read it index keys 0 to
        /// Count-1, so the keys must run contiguously from 0.
        /// </summary>
        private Dictionary<int, ArrayList> historyCells = new Dictionary<int, ArrayList>();

        internal gr()
        {
        }

        /// <summary>
        /// Gets or sets the column widths recorded per row.
        /// </summary>
        internal Dictionary<int, ArrayList> HistCells
        {
            get { return historyCells; }
            set { historyCells = value; }
        }

        internal void ResetRowCount()
        {
            rowCount = 0;
        }
        /// <summary>
        /// Widens the column to the largest width seen. Example: with [50], a cell at HTML column 2
        /// of width 80 pads to [50, 3, 3] and then sets [50, 3, 80]; a later width 40 at column 0
        /// leaves 50. A zero width is stored when it creates the slot but does not replace an
        /// existing positive one.
        /// </summary>
        internal void UpdateColumnWidth(TableCell val)
        {
            float tempWidth = val.Width;
            float nextTempWidth = 0;
            if (val.Width == 0)
                tempWidth = nextTempWidth;
            if (ColumnWidths.Count <= val.HTMLColIndex)
            {
                while (ColumnWidths.Count <= val.HTMLColIndex)
                    ColumnWidths.Add(3f);
                ColumnWidths[val.HTMLColIndex] = tempWidth;
            }
            else if ((float)ColumnWidths[val.HTMLColIndex] < tempWidth)
            {
                ColumnWidths[val.HTMLColIndex] = tempWidth;
            }
        }
        internal void IncreaseRowCount()
        {
            this.rowCount += 1;
        }
        internal void AddRowSpan(int val)
        {
            this.rowSpans.Enqueue(val);
        }
        /// <summary>
        /// Builds one width per column as the maximum over all rows; the column count comes from
        /// the longest row, rows too short for a column are skipped, and a column with no positive
        /// width gets 0. Example: rows [30, 40] and [50] give [50, 40].
        /// </summary>
        private ArrayList MergeColumnWidths(Dictionary<int, ArrayList> histCells)
        {
            int i = 0;
            float width2;
            ArrayList value;
            ArrayList list = new ArrayList();
            // Reads the HistCells property while the loop below reads the parameter;
            // ApplyColumnWidths passes historyCells, the same dictionary.
            for (int j = 0; j < HistCells.Count; j++)
            {
                if (i < HistCells[j].Count)
                {
                    i = HistCells[j].Count;
                }
            }
            for (int k = 0; k < i; k++)
            {
                width2 = 0f;
                for (int l = 0; l < histCells.Count; l++)
                {
                    value = histCells[l];
                    if (k < value.Count && width2 < (float)value[k])
                        width2 = (float)value[k];
                }
                list.Add(width2);
            }
            return list;

        }
        /// <summary>
        /// Must be called once per table with that table's per-row width history on top of hCells,
        /// because the first step pops it.
        /// </summary>
        internal void ApplyColumnWidths(Table table, Stack<Dictionary<int, ArrayList>> hCells)
        {
            historyCells = hCells.Pop();
            int i = 0;
            //Copy the row-spanned cells into the rows below
            foreach (TableRow row in table.Rows)
            {
                // Takes row i's own history list, so 3f padding added below goes into that stored
                // list and later counts in the merge. Every row index needs a key or the lookup
                // throws.
                ColumnWidths = historyCells[i];
                // Read once; continuation cells go only into later rows, so this row's cell count
                // does not change during the loop.
                int count = row.Cells.Count;
                for (int index = 0; index < count; index++)
                {
                    TableCell item = row.Cells[index];
                    // Inserted continuation cells are set to Continue, so they are skipped here
                    // and never take an entry from the span queue.
                    if (item.CellFormat.VerticalMerge != CellMerge.Start)
                        continue;
                    // HTML column index of the start cell; the inserted continuation cells are
                    // placed by comparing this against HTMLColIndex in the rows below.
                    int ed = item.HTMLColIndex;
                    int j2 = item.OwnerRow.GetRowIndex() + 1;
                    int j2Count = this.rowSpans.Dequeue();
                    // item.tq sets how many adjacent continuation cells each spanned row receives.
                    int htmlSpans = item.tq;
                    for (int j3 = 1; j3 < j2Count; j3++, j2++)
                    {
                        if (table.Rows.Count <= j2)
                            break;
                        for (int j4 = 0; j4 < htmlSpans; j4++)
                        {
                            int colIndex = ed + j4;
                            TableCell ec = (TableCell)item.Clone();
                            ec.Items.Clear();
                            int k = 0;
                            // Finds the first cell whose HTML column index is above colIndex.
                            // Example: a start cell at column 1 over a row holding columns 0 and 2
                            // stops at k = 1, so the copy goes between them.
                            while (k < table.Rows[j2].Cells.Count && colIndex >= table.Rows[j2].Cells[k].HTMLColIndex)
                            {
                                k += 1;
                            }
                            table.Rows[j2].Cells.Insert(k, ec);
                            // Set on the copy so it no longer counts as a start when its own row
                            // is scanned.
                            ec.CellFormat.VerticalMerge = CellMerge.Continue;
                            // When more than one copy goes into a row, the first starts a
                            // horizontal merge and the rest continue it, joining them into one
                            // cell.
                            if (htmlSpans > 1)
                            {
                                if (j4 == 0)
                                    ec.CellFormat.HorizontalMerge = CellMerge.Start;
                                else
                                    ec.CellFormat.HorizontalMerge = CellMerge.Continue;
                            }
                            if (table.Rows[j2].Cells.Count > ColumnWidths.Count)
                            {
                                ColumnWidths.Add(3f);
                            }
                        }
                    }
                }
                i += 1;
            }

            //Apply the merged widths to the cells
            ColumnWidths = MergeColumnWidths(historyCells);
            int rowTotal = table.Rows.Count;
            for (int rowIndex = 0; rowIndex < rowTotal; rowIndex++)
            {
                zeroWidthCells.Clear();
                TableRow row = table.Rows[rowIndex];
                int cellTotal = row.Cells.Count;
                for (int cellIndex = 0; cellIndex < cellTotal; cellIndex++)
                {
                    TableCell cell = row.Cells[cellIndex];
                    // Only cells still at 0 or at the 3f filler take the merged width, and they
                    // take it by their position in the row, not by HTML column.
                    if ((cell.Width == 0 || cell.Width == 3f) && cellIndex < ColumnWidths.Count)
                    {
                        // Cells that pass ᜀ in a table of a single row stay at 3f, and their
                        // positions are collected for the row-level ᜀ call after the loop.
                        if (ᜀ(cell) && cell.OwnerRow.PreviousSibling == null && cell.OwnerRow.NextSibling == null)
                        {
                            cell.Width = 3f;
                            zeroWidthCells.Add(cellIndex);
                        }
                        else
                        {
                            cell.Width = (float)ColumnWidths[cellIndex];
                        }
                    }
                    // Nested tables are handled after this cell's width is settled, so they
                    // receive its final value.
                    foreach (Table nestTable in cell.Tables)
                    {
                        ᜀ(nestTable, cell.Width);
                    }
                }
                ᜀ(zeroWidthCells, row, ColumnWidths);
            }

            // Runs only with more than one row and when the grid has at least two more entries
            // than merged widths; a grid of 5 with 3 widths passes, since 4 is not at most 3. Rows
            // are padded with new cells up to the width count and each cell gets its column's
            // merged width, with 3f cells marked by WidthUnit 1.
            if (table.Rows.Count > 1)
            {
                foreach (TableRow row in table.Rows)
                {
                    if (table.TableGrid.Count - 1 <= ColumnWidths.Count)
                        continue;
                    int widthCount = ColumnWidths.Count;
                    for (int col = 0; col < widthCount; col++)
                    {
                        if (row.Cells.Count < col + 1)
                            row.AddCell(true);
                        TableCell cell = row.Cells[col];
                        cell.Width = (float)ColumnWidths[col];
                        if (cell.Width == 3f)
                            cell.WidthUnit = 1;
                    }
                }
            }

            // A caption row becomes one cell merged across the columns: its first cell starts the
            // merge and a new continuing cell is appended for each further column, each given its
            // width in points when positive. The row must already hold a cell at index 0.
            if (table.Rows[0].IsHtmlCaption && ColumnWidths.Count > 1)
            {
                TableRow captionRow = table.Rows[0];
                TableCell last = captionRow.Cells[0];
                captionRow.Cells[0].CellFormat.HorizontalMerge = CellMerge.Start;
                for (int col = 0; col < ColumnWidths.Count; col++)
                {
                    float width = (float)ColumnWidths[col];
                    if (col == 0)
                    {
                        if (width > 0)
                        {
                            last.Width = width;
                            last.WidthType = FtsWidth.Point;
                        }
                    }
                    else
                    {
                        TableCell blank = captionRow.AddCell();
                        blank.CellFormat.HorizontalMerge = CellMerge.Continue;
                        if (width > 0)
                        {
                            blank.Width = width;
                            blank.WidthType = FtsWidth.Point;
                        }
                    }
                }
            }
            ᜀ(table);
        }
    }
    #endregion
}
