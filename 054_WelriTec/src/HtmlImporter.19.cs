/*
 * Helpers for the HTML importer: a space-only trim, a Roman numeral parser and a reset of the
 * bold, italic and list state, plus two nested contexts. ImportContext keeps a stack of width
 * dictionaries of the same type that CellContext.LayoutNestedTables pops. CellContext records
 * column widths in ColumnWidths and queues row spans. At layout time it turns each vertical-merge
 * start cell into continuation copies in the rows below, merges the per-row width lists and
 * assigns cell widths. It then pads rows to the grid and stretches a caption row across all
 * columns. Every span queued by EnqueueRowSpan must be in place before LayoutNestedTables runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;

internal partial class HtmlImporter : FormatterBase, IDisposable
{
    /// <summary>
    /// Strips only the ' ' character, not tabs or newlines, so "  a b " gives "a b". The end index
    /// never drops below startIndex, so an all-space or empty string gives Substring(Length, 0),
    /// which is "".
    /// </summary>
    string TrimWhitespace(string text)
    {
        char[] charArray = text.ToCharArray();
        int startIndex = 0;
        while (startIndex < charArray.Length)
        {
            if (charArray[startIndex] != ' ')
            {
                break;
            }
            startIndex++;
        }
        int index = charArray.Length - 1;
        while (index >= startIndex)
        {
            if (charArray[index] != ' ')
            {
                break;
            }
            index--;
        }
        return text.Substring(startIndex, (index - startIndex) + 1);
    }

    int ParseRomanNumeral(string text)
    {
        text = text.ToUpper();
        char[] chArray = text.ToCharArray();
        int value = 0;
        int previous = 0;
        int total = 0;
        int index = chArray.Length - 1;
        while (index >= 0)
        {
            switch (chArray[index])
            {
                case 'I':
                    value = 1;
                    break;

                case 'L':
                    value = 50;
                    break;

                case 'M':
                    value = 1000;
                    break;

                case 'X':
                    value = 10;
                    break;

                case 'C':
                    value = 100;
                    break;

                case 'D':
                    value = 500;
                    break;

                case 'V':
                    value = 5;
                    break;

                default:
                    value = 0;
                    break;
            }
            if (previous <= value)
            {
                total += value;
            }
            else
            {
                total -= value;
            }
            previous = value;
            index--;
        }

        return total;
    }

    /// <summary>
    /// Returns the formatting and list state to its starting values. ListStyleStack is left null,
    /// so it must be created again before use.
    /// </summary>
    void Reset()
    {
        IsItalicActive = false;
        IsBoldActive = false;
        listLevel = -1;
        ListStyleStack = null;
    }

    /// <summary>
    /// Holds a stack of dictionaries mapping an int key to a list of widths.
    /// </summary>
    internal class ImportContext
    {
        internal Stack<Dictionary<int, ArrayList>> SpanStack
        {
            get { return spanStack; }
            set { spanStack = value; }
        }

        Stack<Dictionary<int, ArrayList>> spanStack = new Stack<Dictionary<int, ArrayList>>();
    }

    internal partial class CellContext
    {
        /// <summary>
        /// Sets the width the specified column,
        /// </summary>      
        internal void RecordCellWidth(TableCell cell)
        {
            //Get the width of table cell.
            float cellWidth = cell.Width;
            //Defalt value is zero.
            float value = 0.0f;
            if (cellWidth == 0)
            {
                cellWidth = value;
            }
            // Existing columns keep the larger of the stored and new width. Stored entries are
            // unboxed as float, so only floats may be added to ColumnWidths.
            if (cell.HTMLColIndex < ColumnWidths.Count)
            {
                if (cellWidth > (float)ColumnWidths[cell.HTMLColIndex])
                {
                    ColumnWidths[cell.HTMLColIndex] = cellWidth;
                }
            }
            else
            {
                // Pads missing columns with the 3f width that layout later treats as unset. For
                // example, Count 2 and index 4 add entries 2, 3 and 4, then entry 4 is
                // overwritten.
                while (cell.HTMLColIndex >= ColumnWidths.Count)
                {
                    ColumnWidths.Add(3f);
                }
                ColumnWidths[cell.HTMLColIndex] = cellWidth;
            }
        }

        #region NCol

        internal void ResetRowCount()
        {
            rowCount = 0;
        }

        internal void IncrementRowCount()
        {
            ++rowCount;
        }

        #endregion

        #region ColSpan

        /// <summary>
        /// Spans are dequeued first in, first out by LayoutNestedTables, one for each cell whose
        /// VerticalMerge is Start, in row and then cell order. The enqueue order must match that
        /// order, and a missing span makes Dequeue throw.
        /// </summary>
        internal void EnqueueRowSpan(int span)
        {
            pendingRowSpans.Enqueue(span);
        }

        #endregion

        /// <summary>
        /// The column count comes from the longest list in WidthsByLevel. Each column then takes
        /// the widest value among the lists that reach it, or 0 if none do. For example, [10,20]
        /// and [15] give [15,20]. Keys must run from 0 to Count-1 without gaps.
        /// </summary>
        ArrayList MergeLevelWidths(Dictionary<int, ArrayList> widthsByLevel)
        {
            int maxCount = 0;
            ArrayList result = new ArrayList();
            for (int level = 0; level < WidthsByLevel.Count; level++)
            {
                if (maxCount < WidthsByLevel[level].Count)
                {
                    maxCount = WidthsByLevel[level].Count;
                }
            }
            for (int column = 0; column < maxCount; column++)
            {
                float width = 0f;
                for (int key = 0; key < widthsByLevel.Count; key++)
                {
                    ArrayList arrayList = widthsByLevel[key];
                    if (column < arrayList.Count && width < (float)arrayList[column])
                    {
                        width = (float)arrayList[column];
                    }
                }
                result.Add(width);
            }
            return result;
        }

        internal void LayoutNestedTables(Table table, Stack<Dictionary<int, ArrayList>> widthStack)
        {
            // The popped dictionary is keyed by row index, so every row needs an entry.
            levelWidths = widthStack.Pop();
            int num = 0;
            foreach (TableRow row3 in table.Rows)
            {
                // ColumnWidths now refers to the same list stored in the dictionary, so the 3f
                // entries added below change that row's list and later reach MergeLevelWidths.
                ColumnWidths = levelWidths[num];
                int index = 0;
                // The count is taken before the loop, but copies are inserted only into later
                // rows, so this row's count stays valid.
                int count = row3.Cells.Count;
                while (index < count)
                {
                    TableCell cell = row3.Cells[index];
                    if (cell.CellFormat.VerticalMerge == CellMerge.Start)
                    {
                        int from = cell.GetCellIndex();
                        int rowIdx = cell.OwnerRow.GetRowIndex() + 1;
                        int rowSpan = pendingRowSpans.Dequeue();
                        // cell.alg is used as the number of column copies inserted into each
                        // spanned row.
                        int colSpan = cell.alg;
                        int num9 = 1;
                        // Fills at most rowSpan-1 rows below the start cell and stops at the last
                        // row. For example, a span of 3 on row 1 fills rows 2 and 3.
                        while (num9 < rowSpan && rowIdx < table.Rows.Count)
                        {
                            for (int k = 0; k < colSpan; k++)
                            {
                                int to = from + k;
                                TableCell item = (TableCell)cell.Clone();
                                item.Items.Clear();
                                int position = 0;
                                // Inserts before the first cell whose HTMLColIndex is greater than
                                // the target column, keeping cells in column order.
                                while (position < table.Rows[rowIdx].Cells.Count
                                    && to >= table.Rows[rowIdx].Cells[position].HTMLColIndex)
                                {
                                    position++;
                                }
                                table.Rows[rowIdx].Cells.Insert(position, item);
                                // Copies are marked Continue, so when the outer loop reaches these
                                // rows it does not treat them as new merge starts.
                                item.CellFormat.VerticalMerge = CellMerge.Continue;
                                if (colSpan > 1)
                                {
                                    if (k != 0)
                                    {
                                        item.CellFormat.HorizontalMerge = CellMerge.Continue;
                                    }
                                    else
                                    {
                                        item.CellFormat.HorizontalMerge = CellMerge.Start;
                                    }
                                }
                                if (table.Rows[rowIdx].Cells.Count > ColumnWidths.Count)
                                {
                                    ColumnWidths.Add(3f);
                                }
                            }
                            rowIdx++;
                            num9++;
                        }
                    }
                    index++;
                }
                num++;
            }

            ColumnWidths = MergeLevelWidths(levelWidths);
            int rowsCount = table.Rows.Count;
            for (int i = 0; i < rowsCount; i++)
            {
                mergedColumns.Clear();
                int cellCount = table.Rows[i].Cells.Count;
                for (int k = 0; k < cellCount; k++)
                {
                    TableCell current = table.Rows[i].Cells[k];
                    // Widths of 0, and the 3f placeholder within the merged column range, are
                    // treated as unassigned.
                    if (current.Width == 0 || (current.Width == 3f && k < ColumnWidths.Count))
                    {
                        // A cell for which CellHasContent returns true, in the table's only row,
                        // keeps the placeholder width. Its column is recorded for
                        // DistributeCellWidths.
                        if (CellHasContent(current)
                            && current.OwnerRow.PreviousSibling == null
                            && current.OwnerRow.NextSibling == null)
                        {
                            current.Width = 3f;
                            mergedColumns.Add(k);
                        }
                        else
                        {
                            current.Width = (float)ColumnWidths[k];
                        }
                    }
                    // Nested tables are scaled to the width their cell has just been given.
                    foreach (Table nested in current.Tables)
                    {
                        ScaleTableGrid(nested, current.Width);
                    }
                }
                DistributeCellWidths(mergedColumns, table.Rows[i], ColumnWidths);
            }

            if (table.Rows.Count > 1)
            {
                foreach (TableRow row in table.Rows)
                {
                    // This check runs for each row. Rows that are too short get cells appended
                    // until they cover every column, and each cell then takes its column width.
                    if (table.TableGrid.Count - 1 > ColumnWidths.Count)
                    {
                        int widthCount = ColumnWidths.Count;
                        for (int end = 0; end < widthCount; end++)
                        {
                            if (row.Cells.Count < end + 1)
                            {
                                row.AddCell(true);
                            }
                            TableCell gridCell = row.Cells[end];
                            gridCell.Width = (float)ColumnWidths[end];
                            if (gridCell.Width == 3f)
                            {
                                // Cells that still have only the placeholder width get WidthUnit
                                // 1.
                                gridCell.WidthUnit = 1;
                            }
                        }
                    }
                }
            }

            // Rows[0] is read unconditionally, so the table must have at least one row here.
            if (table.Rows[0].IsHtmlCaption && ColumnWidths.Count > 1)
            {
                TableRow captionRow = table.Rows[0];
                TableCell firstCell = captionRow.Cells[0];
                captionRow.Cells[0].CellFormat.HorizontalMerge = CellMerge.Start;
                // The caption's first cell starts a horizontal merge, and one Continue cell is
                // appended per remaining column. For widths [100,0,50], the first cell gets 100pt,
                // the middle added cell gets no width and the last gets 50pt.
                for (int key = 0; key < ColumnWidths.Count; key++)
                {
                    float width = (float)ColumnWidths[key];
                    if (key == 0)
                    {
                        if (width > 0f)
                        {
                            firstCell.Width = width;
                            firstCell.WidthType = FtsWidth.Point;
                        }
                    }
                    else
                    {
                        TableCell added = captionRow.AddCell();
                        added.CellFormat.HorizontalMerge = CellMerge.Continue;
                        if (width > 0f)
                        {
                            added.Width = width;
                            added.WidthType = FtsWidth.Point;
                        }
                    }
                }
            }

            // Runs only after all spans, widths and merges have been set.
            ApplyTableLayout(table);
        }

        internal float startWidth;
        internal float endWidth;

        /// <summary>
        /// Holds boxed floats. It is reassigned to each row's list during span expansion and then
        /// to the merged list.
        /// </summary>
        internal ArrayList ColumnWidths = new ArrayList();

        int rowCount;

        Queue<int> pendingRowSpans = new Queue<int>();

        /// <summary>
        /// Cleared and refilled for each row during width assignment.
        /// </summary>
        ArrayList mergedColumns = new ArrayList();

        BitRangeMap bitMap = new BitRangeMap();

        Dictionary<int, ArrayList> levelWidths = new Dictionary<int, ArrayList>();

        internal CellContext()
        {
        }

        /// <summary>
        /// Gives access to the same dictionary that LayoutNestedTables replaces with the popped
        /// one.
        /// </summary>
        internal Dictionary<int, ArrayList> WidthsByLevel
        {
            get { return this.levelWidths; }
            set { this.levelWidths = value; }
        }
    }
}
