/*
 * Manipulates rectangular cell ranges held in ArrayLists of CellRange7: it parses and formats
 * comma-separated range lists, merges a range into a list, clips and combines ranges, and splits a
 * range around a source block that moves by an offset. Going by how ranges are printed and how the
 * limits are applied, StartRow and StartColumn carry the first and last zero-based row index, and
 * EndRow and EndColumn the first and last zero-based column index. The split helpers cut target at
 * source's edges. They either return the pieces in a new list with a changed flag, or sort them
 * into unchanged and shifted lists that the caller owns. The list-level Shift methods just apply
 * one helper to each range in turn, appending to those same two lists.
 */
using System;
using System.Collections;
using System.Text;
using System.Text.RegularExpressions;

/// <summary>
/// Stateless: every member is static and works only on its arguments, so calls can be made in any
/// order.
/// </summary>
internal class RangeListOperations
{
    /// <summary>
    /// Adds mergeCell to the list unless an entry can absorb it. The loop stops at the first entry
    /// that overlaps mergeCell or that it can widen, and mergeCell is appended at the end only when
    /// no entry matches. The list is changed in place; on an empty list mergeCell is simply added.
    /// </summary>
    internal static void MergeIntoList(ArrayList ReArrangeCellRange, CellRange7 mergeCell)
    {
        CellRange7 replicateCell;
        object result;
        CellRange7 resultReplicateCell;

        // Set when the loop has used mergeCell, so that it is not appended afterwards.
        bool find = false;
        for (int i = 0; i < ReArrangeCellRange.Count; i++)
        {
            replicateCell = (CellRange7)ReArrangeCellRange[i];
            // GetOverlapRange yields null when the two rectangles share no cell, and otherwise
            // their common rectangle.
            result = GetOverlapRange(replicateCell, mergeCell);
            if (result != null)
            {
                resultReplicateCell = (CellRange7)result;
                // If the common part equals mergeCell, mergeCell already lies inside the entry, so
                // the entry stays. If it equals the entry, the entry lies inside mergeCell and is
                // replaced. On a partial overlap neither assignment runs, yet the loop still stops
                // and mergeCell is not appended.
                if (IsIdenticalRange(resultReplicateCell, mergeCell))
                    ReArrangeCellRange[i] = replicateCell;
                else if (IsIdenticalRange(resultReplicateCell, replicateCell))
                    ReArrangeCellRange[i] = mergeCell;
                find = true;
                break;
            }

            // When both share StartRow and StartColumn, the entry is widened in one of two cases.
            // If mergeCell's EndRow sits one past the entry's EndColumn, the entry takes
            // mergeCell's EndColumn. If mergeCell's EndColumn sits one past the entry's EndRow,
            // the entry takes mergeCell's EndRow.
            if (replicateCell.StartRow == mergeCell.StartRow && replicateCell.StartColumn == mergeCell.StartColumn)
            {
                if (mergeCell.EndRow == replicateCell.EndColumn + 1)
                {
                    replicateCell.EndColumn = mergeCell.EndColumn;
                    ReArrangeCellRange[i] = replicateCell;
                    find = true;
                    break;
                }

                if (mergeCell.EndColumn == replicateCell.EndRow + 1)
                {
                    replicateCell.EndRow = mergeCell.EndRow;
                    ReArrangeCellRange[i] = replicateCell;
                    find = true;
                    break;
                }
            }
            else if (replicateCell.EndRow == mergeCell.EndRow && replicateCell.EndColumn == mergeCell.EndColumn)
            {
                // The same tests mirrored for ranges that share EndRow and EndColumn; the matching
                // Start field of the entry is copied from mergeCell.
                if (mergeCell.StartRow == replicateCell.StartColumn + 1)
                {
                    replicateCell.StartColumn = mergeCell.StartColumn;
                    ReArrangeCellRange[i] = replicateCell;
                    find = true;
                    break;
                }

                if (mergeCell.StartColumn == replicateCell.StartRow + 1)
                {
                    replicateCell.StartRow = mergeCell.StartRow;
                    ReArrangeCellRange[i] = replicateCell;
                    find = true;
                    break;
                }
            }
        }
        // No entry overlapped mergeCell or could be widened by it, so mergeCell becomes a new
        // entry.
        if (find == false)
            ReArrangeCellRange.Add(mergeCell);
    }

    /// <summary>
    /// Adjusts the StartRow/StartColumn pair (the row extent) for count rows inserted when count is
    /// positive, or deleted when it is negative, at index. Example: rows 3 to 6 with index 5 and
    /// count -3 (rows 5 to 7 deleted) keep StartRow 3. StartColumn 6 falls to 3, which is below 5,
    /// so it becomes 4, giving rows 3 to 4. removed ends true when the range disappears and false
    /// otherwise; with count 0 it keeps the caller's value.
    /// </summary>
    internal static CellRange7 StretchRangeStart(CellRange7 range, int index, int count, ref bool removed)
    {
        if (count == 0)
            return range;

        // A deletion of rows index through index - count - 1 that contains the whole range removes
        // it; with index 5 and count -2 the deleted rows are 5 and 6.
        if (count < 0 && range.StartRow >= index && index - count - 1 >= range.StartColumn)
        {
            removed = true;
            return range;
        }

        if (range.StartRow >= index)
        {
            range.StartRow = range.StartRow + count;
            // A first row that falls inside the deleted block moves to index, which is where the
            // first surviving row after the block now sits.
            if (range.StartRow < index)
                range.StartRow = index;
            // If an insertion pushes the first row past the last row index 1048575, the range no
            // longer fits on the sheet.
            if (range.StartRow > 1048575)
            {
                removed = true;
                return range;
            }
        }

        if (range.StartColumn >= index)
        {
            range.StartColumn = range.StartColumn + count;
            // The last row is capped at 1048575, so an insertion only truncates the range. A last
            // row that lands inside the deleted block moves to index - 1, the row just before the
            // deletion.
            if (range.StartColumn > 1048575)
                range.StartColumn = 1048575;
            else if (range.StartColumn < index)
                range.StartColumn = index - 1;
        }

        removed = false;
        return range;
    }

    /// <summary>
    /// Applies the same adjustment as StretchRangeStart to the EndRow/EndColumn pair (the column
    /// extent), with 16383 as the highest column index.
    /// </summary>
    internal static CellRange7 StretchRangeEnd(CellRange7 range, int index, int count, ref bool removed)
    {
        if (count == 0)
            return range;

        if (count < 0 && range.EndRow >= index && index - count - 1 >= range.EndColumn)
        {
            removed = true;
            return range;
        }

        if (range.EndRow >= index)
        {
            range.EndRow = range.EndRow + count;
            if (range.EndRow < index)
                range.EndRow = index;
            if (range.EndRow > 16383)
            {
                removed = true;
                return range;
            }
        }

        // For integers, EndColumn > index - 1 is the same test as EndColumn >= index.
        if (range.EndColumn > index - 1)
        {
            range.EndColumn = range.EndColumn + count;
            if (range.EndColumn > 16383)
                range.EndColumn = 16383;
            else if (range.EndColumn < index)
                range.EndColumn = index - 1;
        }

        removed = false;
        return range;
    }

    /// <summary>
    /// Checks field-by-field equality of all four bounds; MergeIntoList uses it on the overlap
    /// rectangle to detect containment.
    /// </summary>
    internal static bool IsIdenticalRange(CellRange7 first, CellRange7 second)
    {
        return first.StartRow == second.StartRow
            && first.EndRow == second.EndRow
            && first.StartColumn == second.StartColumn
            && first.EndColumn == second.EndColumn;
    }

    /// <summary>
    /// Returns true for ranges that do not overlap. For overlapping ones it is true only when all
    /// of these hold: first's StartRow is not after second's, first's StartColumn is not before
    /// second's, first's EndRow is not after second's, and first's EndRow is at least second's
    /// EndColumn.
    /// </summary>
    internal static bool PrecedesRange(CellRange7 first, CellRange7 second)
    {
        if (GetOverlapRange(first, second) == null)
            return true;

        if (first.StartRow > second.StartRow || first.StartColumn < second.StartColumn || first.EndRow > second.EndRow)
            return false;

        return first.EndRow >= second.EndColumn;
    }

    /// <summary>
    /// Builds the smallest range that encloses both, taking the lower StartRow and EndRow and the
    /// higher StartColumn and EndColumn. Example: rows 0 to 1, columns 0 to 1 combined with rows 2
    /// to 3, columns 2 to 3 gives rows 0 to 3, columns 0 to 3.
    /// </summary>
    internal static CellRange7 IntersectRanges(CellRange7 first, CellRange7 second)
    {
        int startRow = first.StartRow < second.StartRow ? first.StartRow : second.StartRow;
        int endRow = first.EndRow < second.EndRow ? first.EndRow : second.EndRow;
        int startColumn = first.StartColumn > second.StartColumn ? first.StartColumn : second.StartColumn;
        int endColumn = first.EndColumn > second.EndColumn ? first.EndColumn : second.EndColumn;

        return new CellRange7 { StartRow = startRow, EndRow = endRow, StartColumn = startColumn, EndColumn = endColumn };
    }

    /// <summary>
    /// Computes the intersection, first pairing the later first row with the earlier last row, then
    /// the later first column with the earlier last column. It returns null as soon as either pair
    /// is empty. Example: rows 0 to 4, columns 0 to 2 against rows 3 to 9, columns 1 to 5 gives
    /// rows 3 to 4, columns 1 to 2. The result is typed object so that null can mean no overlap;
    /// callers cast it back.
    /// </summary>
    internal static object GetOverlapRange(CellRange7 first, CellRange7 second)
    {
        int startRow = first.StartRow < second.StartRow ? second.StartRow : first.StartRow;
        int startColumn = first.StartColumn > second.StartColumn ? second.StartColumn : first.StartColumn;
        if (startRow > startColumn)
            return null;

        int endRow = first.EndRow < second.EndRow ? second.EndRow : first.EndRow;
        int endColumn = first.EndColumn > second.EndColumn ? second.EndColumn : first.EndColumn;
        if (endRow > endColumn)
            return null;

        return new CellRange7 { StartRow = startRow, StartColumn = startColumn, EndRow = endRow, EndColumn = endColumn };
    }

    /// <summary>
    /// Clips the range's rows to the count rows beginning at start and keeps its columns, returning
    /// null when the two share no row. Example: rows 2 to 8 with start 5 and count 10 (rows 5 to
    /// 14) gives rows 5 to 8.
    /// </summary>
    internal static object SliceRows(CellRange7 range, int start, int count)
    {
        int last = start + count - 1;
        CellRange7 slice = new CellRange7();
        slice.EndRow = range.EndRow;
        slice.EndColumn = range.EndColumn;

        // A band that starts inside or below the range's first row begins at start. A band that
        // starts above it keeps the range's first row, provided its last row reaches the range.
        if (start >= range.StartRow)
        {
            if (start > range.StartColumn)
                return null;

            slice.StartRow = start;
            slice.StartColumn = last > range.StartColumn ? range.StartColumn : last;
        }
        else
        {
            if (last < range.StartRow)
                return null;

            slice.StartRow = range.StartRow;
            slice.StartColumn = last > range.StartColumn ? range.StartColumn : last;
        }

        return slice;
    }

    /// <summary>
    /// Column counterpart of SliceRows: it clips EndRow and EndColumn to the count columns from
    /// start and keeps the rows, or returns null when no column is shared.
    /// </summary>
    internal static object SliceColumns(CellRange7 range, int start, int count)
    {
        int last = start + count - 1;
        CellRange7 slice = new CellRange7();
        slice.StartRow = range.StartRow;
        slice.StartColumn = range.StartColumn;

        if (start >= range.EndRow)
        {
            if (start > range.EndColumn)
                return null;

            slice.EndRow = start;
            slice.EndColumn = last > range.EndColumn ? range.EndColumn : last;
        }
        else
        {
            if (last < range.EndRow)
                return null;

            slice.EndRow = range.EndRow;
            slice.EndColumn = last > range.EndColumn ? range.EndColumn : last;
        }

        return slice;
    }

    /// <summary>
    /// Parses a comma-separated list of ranges into a new ArrayList of CellRange7 values in input
    /// order. Text without a comma is parsed as one range, and so is the whole text when
    /// CellValueHelpers.SplitTopLevelList returns null.
    /// </summary>
    internal static ArrayList ParseRangeList(string mergeRange)
    {
        ArrayList mergedCellRange = new ArrayList();

        string[] StrTemp;

        if (mergeRange.IndexOf(',') == -1)
        {
            mergedCellRange.Add(ParseRange(mergeRange));
        }
        else
        {
            StrTemp = CellValueHelpers.SplitTopLevelList(mergeRange);
            if (StrTemp != null)
            {
                for (int i = 0; i < StrTemp.Length; i++)
                    mergedCellRange.Add(ParseRange(StrTemp[i]));
            }
            else
            {
                mergedCellRange.Add(ParseRange(mergeRange));
            }
        }

        return mergedCellRange;
    }

    /// <summary>
    /// Joins the ranges with commas, without a trailing comma, and returns an empty string for an
    /// empty list. A -1 in either column field prints a whole-row span such as $3:$5. A -1 in
    /// either row field prints a whole-column span such as $A:$C. Any other range prints both
    /// corners.
    /// </summary>
    internal static string FormatRangeList(ArrayList arrayListCellRange, bool ispreserved)
    {
        CellRange7 range;
        StringBuilder str = new StringBuilder();
        for (int j = 0; j < arrayListCellRange.Count; j++)
        {
            range = (CellRange7)arrayListCellRange[j];

            if (-1 == range.EndRow || -1 == range.EndColumn)
            {
                str.Append('$');
                // Row indexes are zero-based internally and printed one-based, so StartRow 2 is
                // written as 3.
                str.Append(range.StartRow + 1);
                str.Append(':');
                str.Append('$');
                str.Append(range.StartColumn + 1);
            }
            else if (-1 == range.StartRow || -1 == range.StartColumn)
            {
                str.Append('$');
                str.Append(DateConverter.CellIndexToString(range.EndRow));
                str.Append(':');
                str.Append('$');
                str.Append(DateConverter.CellIndexToString(range.EndColumn));
            }
            else
            {
                if (ispreserved)//if true,$A$1:$A$2,else,A1:A2
                {
                    // Each corner is written column letters first: EndRow then StartRow for the
                    // top-left corner, and EndColumn then StartColumn for the bottom-right corner.
                    str.Append('$');
                    str.Append(DateConverter.CellIndexToString(range.EndRow));
                    str.Append('$');
                    str.Append(range.StartRow + 1);
                    str.Append(':');
                    str.Append('$');
                    str.Append(DateConverter.CellIndexToString(range.EndColumn));
                    str.Append('$');
                    str.Append(range.StartColumn + 1);
                }
                else
                {
                    // DateConverter.GetCellName receives each corner as row index first, then
                    // column index.
                    str.Append(DateConverter.GetCellName(range.StartRow, range.EndRow));
                    str.Append(':');
                    str.Append(DateConverter.GetCellName(range.StartColumn, range.EndColumn));
                }
            }
            if (j != arrayListCellRange.Count - 1)
                str.Append(',');

        }

        return str.ToString();
    }

    /// <summary>
    /// Removes every dollar sign, then reads the text with DateConverter.ParseCellName. The row
    /// goes into both StartRow and StartColumn and the column into both EndRow and EndColumn,
    /// giving a one-cell range.
    /// </summary>
    internal static CellRange7 ParseRange(String mergeSingle)
    {
        mergeSingle = mergeSingle.Replace("$", String.Empty);

        Regex re = new Regex("[$]");
        Match ma = re.Match(mergeSingle);

        CellRange7 singleRange = new CellRange7();

        string fir = null;
        string last = null;
        int row;
        int column;

        if (!ma.Success)
        {
            DateConverter.ParseCellName(mergeSingle, out row, out column);
            singleRange.StartColumn = singleRange.StartRow = row;
            singleRange.EndColumn = singleRange.EndRow = column;
            return singleRange;
        }

        fir = mergeSingle.Substring(0, ma.Index).Trim();
        last = mergeSingle.Substring(ma.Index + 1).Trim();

        if (Char.IsDigit(fir[0]))
        {
            singleRange.StartRow = int.Parse(fir) - 1;
            singleRange.EndColumn = singleRange.EndRow = -1;
            singleRange.StartColumn = int.Parse(last) - 1;
        }
        else if (Char.IsLetter(fir[fir.Length - 1]))
        {
            singleRange.StartColumn = singleRange.StartRow = -1;
            singleRange.EndRow = DateConverter.CellStringToIndex(fir);
            singleRange.EndColumn = DateConverter.CellStringToIndex(last);
        }
        else
        {
            DateConverter.ParseCellName(fir, out row, out column);
            singleRange.StartRow = row;
            singleRange.EndRow = column;
            DateConverter.ParseCellName(last, out row, out column);
            singleRange.StartColumn = row;
            singleRange.EndColumn = column;
        }

        return singleRange;
    }

    /// <summary>
    /// Writes each range as column letters taken from EndRow and EndColumn, comma-separated. The
    /// row fields are not printed, and the dollar prefixes appear only when ispreserved is set.
    /// </summary>
    internal static string FormatColumnRangeList(ArrayList arrayListCellRange, bool ispreserved)
    {
        CellRange7 range;
        StringBuilder str = new StringBuilder();
        for (int j = 0; j < arrayListCellRange.Count; j++)
        {
            range = (CellRange7)arrayListCellRange[j];
            if (ispreserved)//if true,$H:$H
            {
                str.Append('$');
                str.Append(DateConverter.CellIndexToString(range.EndRow));
                str.Append(':');
                str.Append('$');
                str.Append(DateConverter.CellIndexToString(range.EndColumn));
            }
            else
            {
                str.Append(DateConverter.CellIndexToString(range.EndRow));
                str.Append(':');
                str.Append(DateConverter.CellIndexToString(range.EndColumn));
            }
            if (j != arrayListCellRange.Count - 1)
                str.Append(',');
        }
        return str.ToString();
    }

    /// <summary>
    /// Parses comma-separated column spans such as A:C, or a lone B, into CellRange7 values whose
    /// EndRow and EndColumn hold the indexes from DateConverter.CellStringToIndex. A lone letter
    /// sets both to the same column. With more than one colon, only the first two parts are used.
    /// </summary>
    internal static ArrayList ParseColumnRangeList(string mergeRange)
    {
        ArrayList mergedCellRange = new ArrayList();
        CellRange7 ran;
        string[] temp;
        // Every dollar sign is removed before splitting on commas, so $A:$C and A:C parse alike.
        String[] mergeTem = mergeRange.Replace("$", String.Empty).Split(',');

        for (int i = 0; i < mergeTem.Length; i++)
        {
            if (mergeTem[i] == null)
                continue;
            ran = new CellRange7();
            // Every entry gets the fixed values 0 and 16383 for StartRow and StartColumn.
            ran.StartRow = 0;
            ran.StartColumn = 16383;
            if (mergeTem[i].IndexOf(':') != -1)
            {
                temp = mergeTem[i].Split(':');

                ran.EndRow = DateConverter.CellStringToIndex(temp[0]);
                ran.EndColumn = DateConverter.CellStringToIndex(temp[1]);
            }
            else
            {
                ran.EndRow = ran.EndColumn = DateConverter.CellStringToIndex(mergeTem[i]);
            }
            mergedCellRange.Add(ran);
        }

        return mergedCellRange;
    }

    /// <summary>
    /// Prints StartRow and StartColumn one-based as row spans, so StartRow 2 and StartColumn 4
    /// become 3:5, or $3:$5 when ispreserved is set. The column fields are ignored.
    /// </summary>
    internal static string FormatRowRangeList(ArrayList arrayListCellRange, bool ispreserved)
    {
        CellRange7 range;
        StringBuilder str = new StringBuilder();
        for (int j = 0; j < arrayListCellRange.Count; j++)
        {
            range = (CellRange7)arrayListCellRange[j];
            if (ispreserved)
            {
                str.Append('$');
                str.Append(range.StartRow + 1);
                str.Append(':');
                str.Append('$');
                str.Append(range.StartColumn + 1);
            }
            else
            {
                str.Append(range.StartRow + 1);
                str.Append(':');
                str.Append(range.StartColumn + 1);
            }
            if (j != arrayListCellRange.Count - 1)
                str.Append(',');
        }
        return str.ToString();
    }

    /// <summary>
    /// Parses comma-separated row spans such as 3:5, or a lone 7, into zero-based StartRow and
    /// StartColumn; a lone 7 gives 6 for both. Convert.ToInt32 throws FormatException on a part
    /// that is not a number, so one bad entry fails the whole call.
    /// </summary>
    internal static ArrayList ParseRowRangeList(string mergeRange)
    {
        ArrayList mergedCellRange = new ArrayList();
        CellRange7 ran;
        string[] temp;
        String[] mergeTem = mergeRange.Replace("$", String.Empty).Split(',');

        for (int i = 0; i < mergeTem.Length; i++)
        {
            if (mergeTem[i] == null)
                continue;
            ran = new CellRange7();
            // Every entry gets the fixed values 0 and 1048575 for EndRow and EndColumn.
            ran.EndRow = 0;
            ran.EndColumn = 1048575;
            if (mergeTem[i].IndexOf(':') != -1)
            {
                temp = mergeTem[i].Split(':');

                ran.StartRow = Convert.ToInt32(temp[0]) - 1;
                ran.StartColumn = Convert.ToInt32(temp[1]) - 1;
            }
            else
            {
                ran.StartRow = ran.StartColumn = Convert.ToInt32(mergeTem[i]) - 1;
            }
            mergedCellRange.Add(ran);
        }

        return mergedCellRange;
    }

    /// <summary>
    /// Splits target around a block that moves down by offset rows. source supplies the block's
    /// columns (EndRow to EndColumn) and the row where the move begins (StartRow). If source's
    /// columns miss target's, or source starts below target's last row, changed is false and the
    /// list is empty. Example: target rows 2 to 9, columns 0 to 5, with source from row 4 in
    /// columns 2 to 3 and offset 3, yields four pieces. These are columns 0 to 1 and 4 to 5 at rows
    /// 2 to 9, columns 2 to 3 at rows 2 to 3, and columns 2 to 3 at rows 7 to 12.
    /// </summary>
    internal static ArrayList SplitRangeByRowOffset(CellRange7 source, int offset, CellRange7 target, out bool changed)
    {
        ArrayList list = new ArrayList();

        if (source.EndRow > target.EndColumn || source.EndColumn < target.EndRow || source.StartRow > target.StartColumn)
        {
            changed = false;
            return list;
        }

        // Target has columns to the left of source, so that strip is added first, ending one
        // column before source.EndRow.
        if (source.EndRow > target.EndRow)
        {
            list.Add(new CellRange7 { StartRow = target.StartRow, StartColumn = target.StartColumn, EndRow = target.EndRow, EndColumn = source.EndRow - 1 });
            // Target also extends to the right of source, so the right strip is added and the
            // middle pieces are limited to source's columns.
            if (source.EndColumn < target.EndColumn)
            {
                list.Add(new CellRange7 { StartRow = target.StartRow, StartColumn = target.StartColumn, EndRow = source.EndColumn + 1, EndColumn = target.EndColumn });
                // source begins below target's first row, so the rows above it stay in place. The
                // rows from source.StartRow on move down, with both their first and last row
                // gaining offset.
                if (source.StartRow > target.StartRow)
                {
                    list.Add(new CellRange7 { EndRow = source.EndRow, EndColumn = source.EndColumn, StartRow = target.StartRow, StartColumn = source.StartRow - 1 });
                    list.Add(new CellRange7 { EndRow = source.EndRow, EndColumn = source.EndColumn, StartRow = source.StartRow + offset, StartColumn = target.StartColumn + offset });
                }
                else
                {
                    list.Add(new CellRange7 { EndRow = source.EndRow, EndColumn = source.EndColumn, StartRow = target.StartRow + offset, StartColumn = target.StartColumn + offset });
                }
            }
            else if (source.StartRow > target.StartRow)
            {
                list.Add(new CellRange7 { EndRow = source.EndRow, EndColumn = target.EndColumn, StartRow = target.StartRow, StartColumn = source.StartRow - 1 });
                list.Add(new CellRange7 { EndRow = source.EndRow, EndColumn = target.EndColumn, StartRow = source.StartRow + offset, StartColumn = target.StartColumn + offset });
            }
            else
            {
                list.Add(new CellRange7 { EndRow = source.EndRow, EndColumn = target.EndColumn, StartRow = target.StartRow + offset, StartColumn = target.StartColumn + offset });
            }
        }
        else if (source.EndColumn < target.EndColumn)
        {
            if (source.StartRow > target.StartColumn)
            {
                list.Add(new CellRange7 { StartRow = target.StartRow, StartColumn = source.StartRow - 1, EndRow = target.EndRow, EndColumn = source.EndColumn });
                list.Add(new CellRange7 { EndRow = target.EndRow, EndColumn = source.EndColumn, StartRow = source.StartRow + offset, StartColumn = target.StartColumn + offset });
            }
            else
            {
                list.Add(new CellRange7 { EndRow = target.EndRow, EndColumn = source.EndColumn, StartRow = target.StartRow + offset, StartColumn = target.StartColumn + offset });
            }
            list.Add(new CellRange7 { StartRow = target.StartRow, StartColumn = target.StartColumn, EndRow = source.EndColumn + 1, EndColumn = target.EndColumn });
        }
        else if (source.StartRow > target.StartRow)
        {
            list.Add(new CellRange7 { EndRow = target.EndRow, EndColumn = target.EndColumn, StartRow = target.StartRow, StartColumn = source.StartRow - 1 });
            list.Add(new CellRange7 { EndRow = target.EndRow, EndColumn = target.EndColumn, StartRow = source.StartRow + offset, StartColumn = target.StartColumn + offset });
        }
        else
        {
            // Source covers every column of target and starts at or above it, so the whole target
            // moves; the passed-in target is modified and added as the only piece.
            target.StartRow = target.StartRow + offset;
            target.StartColumn = target.StartColumn + offset;
            list.Add(target);
        }

        changed = true;
        return list;
    }

    /// <summary>
    /// Works like SplitRangeByRowOffset, but when source starts below target's first row the
    /// block's columns are not split. They keep their first row while their last row grows by
    /// offset, so the piece stretches. maxRow is the last row index: 1048575 for xlsx and 65535
    /// otherwise. A target running from row 0 to that limit or beyond is treated as full-column,
    /// returned untouched with changed false.
    /// </summary>
    internal static ArrayList ShiftRangeWithResult(bool isXlsx, CellRange7 source, int offset, CellRange7 target, out bool changed)
    {
        ArrayList list = new ArrayList();

        if (source.EndRow > target.EndColumn || source.EndColumn < target.EndRow || source.StartRow > target.StartColumn)
        {
            changed = false;
            return list;
        }

        int maxRow = isXlsx ? 1048575 : 65535;
        if (target.StartRow == 0 && target.StartColumn >= maxRow)
        {
            changed = false;
            return list;
        }

        if (source.EndRow > target.EndRow)
        {
            list.Add(new CellRange7 { StartRow = target.StartRow, StartColumn = target.StartColumn, EndRow = target.EndRow, EndColumn = source.EndRow - 1 });
            if (source.EndColumn < target.EndColumn)
            {
                if (source.StartRow > target.StartRow)
                {
                    list.Add(new CellRange7 { EndRow = source.EndRow, EndColumn = source.EndColumn, StartRow = target.StartRow, StartColumn = target.StartColumn + offset });
                }
                else
                {
                    CellRange7 moved = new CellRange7 { EndRow = source.EndRow, EndColumn = source.EndColumn, StartRow = target.StartRow + offset, StartColumn = target.StartColumn + offset };
                    // Outside xlsx, the last row of this moved piece is capped at 65535.
                    if (!isXlsx && moved.StartColumn > 65535)
                        moved.StartColumn = 65535;
                    list.Add(moved);
                }
                list.Add(new CellRange7 { StartRow = target.StartRow, StartColumn = target.StartColumn, EndRow = source.EndColumn + 1, EndColumn = target.EndColumn });
            }
            else if (source.StartRow > target.StartRow)
            {
                list.Add(new CellRange7 { EndRow = source.EndRow, EndColumn = target.EndColumn, StartRow = target.StartRow, StartColumn = target.StartColumn + offset });
            }
            else
            {
                list.Add(new CellRange7 { EndRow = source.EndRow, EndColumn = target.EndColumn, StartRow = target.StartRow + offset, StartColumn = target.StartColumn + offset });
            }
        }
        else if (source.EndColumn < target.EndColumn)
        {
            if (source.StartRow > target.StartColumn)
            {
                list.Add(new CellRange7 { EndRow = target.EndRow, EndColumn = source.EndColumn, StartRow = target.StartRow, StartColumn = target.StartColumn + offset });
            }
            else
            {
                list.Add(new CellRange7 { EndRow = target.EndRow, EndColumn = source.EndColumn, StartRow = target.StartRow + offset, StartColumn = target.StartColumn + offset });
            }
            list.Add(new CellRange7 { StartRow = target.StartRow, StartColumn = target.StartColumn, EndRow = source.EndColumn + 1, EndColumn = target.EndColumn });
        }
        else if (source.StartRow > target.StartRow)
        {
            // source starts inside target and covers all of its columns, so target keeps its first
            // row and only its last row grows by offset.
            target.StartColumn = target.StartColumn + offset;
            list.Add(target);
        }
        else
        {
            target.StartRow = target.StartRow + offset;
            target.StartColumn = target.StartColumn + offset;
            // If the whole moved target's last row passes maxRow, it is truncated to maxRow rather
            // than dropped.
            if (target.StartColumn > maxRow)
                target.StartColumn = maxRow;
            list.Add(target);
        }

        changed = true;
        return list;
    }

    /// <summary>
    /// Applies ShiftRangeSegments to each range, appending the pieces to the caller's unchanged and
    /// shifted lists; neither list is cleared first.
    /// </summary>
    internal static void ShiftRangeList(ArrayList ranges, bool isXlsx, CellRange7 source, int offset, ArrayList unchanged, ArrayList shifted)
    {
        for (int i = 0; i < ranges.Count; i++)
            ShiftRangeSegments(isXlsx, source, offset, (CellRange7)ranges[i], unchanged, shifted);
    }

    /// <summary>
    /// Runs the same loop, using ShiftRangeColumns for each range.
    /// </summary>
    internal static void ShiftRangeListInverse(ArrayList ranges, bool isXlsx, CellRange7 source, int offset, ArrayList unchanged, ArrayList shifted)
    {
        for (int i = 0; i < ranges.Count; i++)
            ShiftRangeColumns(isXlsx, source, offset, (CellRange7)ranges[i], unchanged, shifted);
    }

    /// <summary>
    /// Splits target the same way as ShiftRangeWithResult, without the last-row caps, but routes
    /// each piece into a list instead of returning it. Pieces whose first row is kept, including a
    /// block stretched by offset, go to unchanged. Pieces whose first row moves down go to shifted.
    /// A target that source does not touch, or a full-column target reaching maxRow, is added whole
    /// to unchanged.
    /// </summary>
    internal static void ShiftRangeSegments(bool isXlsx, CellRange7 source, int offset, CellRange7 target, ArrayList unchanged, ArrayList shifted)
    {
        if (source.EndRow > target.EndColumn || source.EndColumn < target.EndRow || source.StartRow > target.StartColumn)
        {
            unchanged.Add(target);
            return;
        }

        int maxRow = isXlsx ? 1048575 : 65535;
        if (target.StartRow == 0 && target.StartColumn >= maxRow)
        {
            unchanged.Add(target);
            return;
        }

        if (source.EndRow > target.EndRow)
        {
            // The columns of target to the left of source stay where they are.
            unchanged.Add(new CellRange7 { StartRow = target.StartRow, StartColumn = target.StartColumn, EndRow = target.EndRow, EndColumn = source.EndRow - 1 });
            if (source.EndColumn < target.EndColumn)
            {
                if (source.StartRow > target.StartRow)
                    unchanged.Add(new CellRange7 { EndRow = source.EndRow, EndColumn = source.EndColumn, StartRow = target.StartRow, StartColumn = target.StartColumn + offset });
                else
                    shifted.Add(new CellRange7 { EndRow = source.EndRow, EndColumn = source.EndColumn, StartRow = target.StartRow + offset, StartColumn = target.StartColumn + offset });
                unchanged.Add(new CellRange7 { StartRow = target.StartRow, StartColumn = target.StartColumn, EndRow = source.EndColumn + 1, EndColumn = target.EndColumn });
            }
            else if (source.StartRow > target.StartRow)
            {
                unchanged.Add(new CellRange7 { EndRow = source.EndRow, EndColumn = target.EndColumn, StartRow = target.StartRow, StartColumn = target.StartColumn + offset });
            }
            else
            {
                shifted.Add(new CellRange7 { EndRow = source.EndRow, EndColumn = target.EndColumn, StartRow = target.StartRow + offset, StartColumn = target.StartColumn + offset });
            }
        }
        else if (source.EndColumn < target.EndColumn)
        {
            if (source.StartRow > target.StartColumn)
                unchanged.Add(new CellRange7 { EndRow = target.EndRow, EndColumn = source.EndColumn, StartRow = target.StartRow, StartColumn = target.StartColumn + offset });
            else
                shifted.Add(new CellRange7 { EndRow = target.EndRow, EndColumn = source.EndColumn, StartRow = target.StartRow + offset, StartColumn = target.StartColumn + offset });
            unchanged.Add(new CellRange7 { StartRow = target.StartRow, StartColumn = target.StartColumn, EndRow = source.EndColumn + 1, EndColumn = target.EndColumn });
        }
        else if (source.StartRow > target.StartRow)
        {
            target.StartColumn = target.StartColumn + offset;
            unchanged.Add(target);
        }
        else
        {
            target.StartRow = target.StartRow + offset;
            target.StartColumn = target.StartColumn + offset;
            shifted.Add(target);
        }
    }

    /// <summary>
    /// Adjusts one piece for a row block moving up by offset and adds the result only to shifted;
    /// unchanged and isXlsx are not read. source.StartRow and source.StartColumn give the removed
    /// rows.
    /// </summary>
    internal static void ShiftRangeRows(bool isXlsx, CellRange7 source, int offset, CellRange7 target, ArrayList unchanged, ArrayList shifted)
    {
        if (source.StartRow <= target.StartRow)
        {
            // A piece whose rows lie wholly after source's last row moves up by offset.
            if (source.StartColumn < target.StartRow)
            {
                target.StartRow = target.StartRow - offset;
                target.StartColumn = target.StartColumn - offset;
                shifted.Add(target);
            }
            else if (source.StartColumn < target.StartColumn)
            {
                // A piece that starts inside source keeps only its rows from source.StartColumn +
                // 1 on, moved up by offset. If the piece also ends within source, neither branch
                // runs and the piece is added to no list.
                CellRange7 rest = CellRange7.Create(source.StartColumn + 1, target.EndRow, target.StartColumn, target.EndColumn);
                rest.StartRow = rest.StartRow - offset;
                rest.StartColumn = rest.StartColumn - offset;
                shifted.Add(rest);
            }
        }
        else if (source.EndColumn >= target.EndColumn)
        {
            target.EndColumn = source.EndRow - 1;
            shifted.Add(target);
        }
        else
        {
            target.EndColumn = target.EndColumn - offset;
            shifted.Add(target);
        }
    }

    /// <summary>
    /// Cuts target at source's column edges, source.EndRow - 1 and source.EndColumn + 1. Pieces
    /// outside source's columns go to unchanged, and the piece within them goes to ShiftRangeRows,
    /// which moves or drops it by rows. The same no-overlap and full-column checks as
    /// ShiftRangeSegments send target whole to unchanged.
    /// </summary>
    internal static void ShiftRangeColumns(bool isXlsx, CellRange7 source, int offset, CellRange7 target, ArrayList unchanged, ArrayList shifted)
    {
        if (source.EndRow > target.EndColumn || source.EndColumn < target.EndRow || source.StartRow > target.StartColumn)
        {
            unchanged.Add(target);
            return;
        }

        int maxRow = isXlsx ? 1048575 : 65535;
        if (target.StartRow == 0 && target.StartColumn >= maxRow)
        {
            unchanged.Add(target);
            return;
        }

        if (source.EndRow > target.EndRow)
        {
            unchanged.Add(CellRange7.Create(target.StartRow, target.EndRow, target.StartColumn, source.EndRow - 1));
            // rest starts at source's first column. When target also extends past source's last
            // column, rest is reused as the right-hand strip by moving its EndRow to
            // source.EndColumn + 1.
            CellRange7 rest = CellRange7.Create(target.StartRow, source.EndRow, target.StartColumn, target.EndColumn);
            if (source.EndColumn < target.EndColumn)
            {
                ShiftRangeRows(isXlsx, source, offset, CellRange7.Create(target.StartRow, source.EndRow, target.StartColumn, source.EndColumn), unchanged, shifted);
                rest.EndRow = source.EndColumn + 1;
                unchanged.Add(rest);
            }
            else
            {
                ShiftRangeRows(isXlsx, source, offset, rest, unchanged, shifted);
            }
        }
        else if (source.EndColumn < target.EndColumn)
        {
            ShiftRangeRows(isXlsx, source, offset, CellRange7.Create(target.StartRow, target.EndRow, target.StartColumn, source.EndColumn), unchanged, shifted);
            unchanged.Add(CellRange7.Create(target.StartRow, source.EndColumn + 1, target.StartColumn, target.EndColumn));
        }
        else
        {
            ShiftRangeRows(isXlsx, source, offset, target, unchanged, shifted);
        }
    }

    /// <summary>
    /// Cuts target into horizontal bands at source's first and last rows, keeping target's columns
    /// in every band; the band that covers source's rows is included. Example: target rows 0 to 9
    /// with source rows 3 to 5 gives rows 0 to 2, 3 to 5 and 6 to 9. changed is false and the list
    /// is empty in three cases: source shares no row with target, source starts right of target, or
    /// source covers all of target's rows.
    /// </summary>
    internal static ArrayList ExcludeRange(CellRange7 source, CellRange7 target, out bool changed)
    {
        ArrayList list = new ArrayList();

        if (source.StartRow > target.StartColumn || source.StartColumn < target.StartRow || source.EndRow > target.EndColumn)
        {
            changed = false;
            return list;
        }

        if (source.StartRow > target.StartRow)
        {
            list.Add(new CellRange7 { EndRow = target.EndRow, EndColumn = target.EndColumn, StartRow = target.StartRow, StartColumn = source.StartRow - 1 });
            if (source.StartColumn < target.StartColumn)
            {
                list.Add(new CellRange7 { StartRow = source.StartRow, StartColumn = source.StartColumn, EndRow = target.EndRow, EndColumn = target.EndColumn });
                list.Add(new CellRange7 { EndRow = target.EndRow, EndColumn = target.EndColumn, StartRow = source.StartColumn + 1, StartColumn = target.StartColumn });
            }
            else
            {
                list.Add(new CellRange7 { StartRow = source.StartRow, StartColumn = target.StartColumn, EndRow = target.EndRow, EndColumn = target.EndColumn });
            }
            changed = true;
            return list;
        }

        // source starts at or above target's first row, so only the cut after source's last row
        // applies.
        if (source.StartColumn < target.StartColumn)
        {
            list.Add(new CellRange7 { StartRow = target.StartRow, StartColumn = source.StartColumn, EndRow = target.EndRow, EndColumn = target.EndColumn });
            list.Add(new CellRange7 { StartRow = source.StartColumn + 1, StartColumn = target.StartColumn, EndRow = target.EndRow, EndColumn = target.EndColumn });
            changed = true;
            return list;
        }

        changed = false;
        return list;
    }

    /// <summary>
    /// Column counterpart of ExcludeRange: it cuts target into vertical strips at source's first
    /// and last columns, keeping target's rows in each strip. Unlike ExcludeRange, when source
    /// spans all of target's columns the list is empty yet changed is true.
    /// </summary>
    internal static ArrayList ExcludeRangeRows(CellRange7 source, CellRange7 target, out bool changed)
    {
        ArrayList list = new ArrayList();

        if (source.EndRow > target.EndColumn || source.EndColumn < target.EndRow || source.StartRow > target.StartColumn)
        {
            changed = false;
            return list;
        }

        if (source.EndRow > target.EndRow)
        {
            list.Add(new CellRange7 { StartRow = target.StartRow, StartColumn = target.StartColumn, EndRow = target.EndRow, EndColumn = source.EndRow - 1 });
            if (source.EndColumn < target.EndColumn)
            {
                list.Add(new CellRange7 { EndRow = source.EndRow, EndColumn = source.EndColumn, StartRow = target.StartRow, StartColumn = target.StartColumn });
                list.Add(new CellRange7 { StartRow = target.StartRow, StartColumn = target.StartColumn, EndRow = source.EndColumn + 1, EndColumn = target.EndColumn });
            }
            else
            {
                list.Add(new CellRange7 { EndRow = source.EndRow, EndColumn = target.EndColumn, StartRow = target.StartRow, StartColumn = target.StartColumn });
            }
            changed = true;
            return list;
        }

        if (source.EndColumn < target.EndColumn)
        {
            list.Add(new CellRange7 { EndRow = target.EndRow, EndColumn = source.EndColumn, StartRow = target.StartRow, StartColumn = target.StartColumn });
            list.Add(new CellRange7 { StartRow = target.StartRow, StartColumn = target.StartColumn, EndRow = source.EndColumn + 1, EndColumn = target.EndColumn });
            changed = true;
            return list;
        }

        changed = true;
        return list;
    }

    /// <summary>
    /// Splits target around a block that moves right by offset columns. source supplies the block's
    /// rows (StartRow to StartColumn) and the column where the move begins (EndRow). Without
    /// overlap, target is returned alone with changed false. Example: target rows 0 to 9, columns 0
    /// to 5, with source rows 2 to 4 from column 3 and offset 2, yields four pieces. These are rows
    /// 0 to 1 and 5 to 9 in columns 0 to 5, rows 2 to 4 in columns 0 to 2, and rows 2 to 4 in
    /// columns 5 to 7.
    /// </summary>
    internal static ArrayList SplitRangeByOffset(CellRange7 source, int offset, CellRange7 target, out bool changed)
    {
        ArrayList list = new ArrayList();

        if (source.StartRow > target.StartColumn || source.StartColumn < target.StartRow || source.EndRow > target.EndColumn)
        {
            list.Add(target);
            changed = false;
            return list;
        }

        if (source.StartRow > target.StartRow)
        {
            list.Add(new CellRange7 { EndRow = target.EndRow, EndColumn = target.EndColumn, StartRow = target.StartRow, StartColumn = source.StartRow - 1 });
            // Target extends below source, so the lower band is added and the middle pieces are
            // limited to source's rows.
            if (source.StartColumn < target.StartColumn)
            {
                list.Add(new CellRange7 { EndRow = target.EndRow, EndColumn = target.EndColumn, StartRow = source.StartColumn + 1, StartColumn = target.StartColumn });
                if (source.EndRow > target.EndRow)
                {
                    list.Add(new CellRange7 { StartRow = source.StartRow, StartColumn = source.StartColumn, EndRow = target.EndRow, EndColumn = source.EndRow - 1 });
                    list.Add(new CellRange7 { StartRow = source.StartRow, StartColumn = source.StartColumn, EndRow = source.EndRow + offset, EndColumn = target.EndColumn + offset });
                }
                else
                {
                    list.Add(new CellRange7 { StartRow = source.StartRow, StartColumn = source.StartColumn, EndRow = target.EndRow + offset, EndColumn = target.EndColumn + offset });
                }
            }
            else if (source.EndRow > target.EndRow)
            {
                list.Add(new CellRange7 { StartRow = source.StartRow, StartColumn = target.StartColumn, EndRow = target.EndRow, EndColumn = source.EndRow - 1 });
                list.Add(new CellRange7 { StartRow = source.StartRow, StartColumn = target.StartColumn, EndRow = source.EndRow + offset, EndColumn = target.EndColumn + offset });
            }
            else
            {
                list.Add(new CellRange7 { StartRow = source.StartRow, StartColumn = target.StartColumn, EndRow = target.EndRow + offset, EndColumn = target.EndColumn + offset });
            }
        }
        else if (source.StartColumn < target.StartColumn)
        {
            if (source.EndRow > target.EndRow)
            {
                list.Add(new CellRange7 { StartRow = target.StartRow, StartColumn = source.StartColumn, EndRow = target.EndRow, EndColumn = source.EndRow - 1 });
                list.Add(new CellRange7 { StartRow = target.StartRow, StartColumn = source.StartColumn, EndRow = source.EndRow + offset, EndColumn = target.EndColumn + offset });
            }
            else
            {
                list.Add(new CellRange7 { StartRow = target.StartRow, StartColumn = source.StartColumn, EndRow = target.EndRow + offset, EndColumn = target.EndColumn + offset });
            }
            list.Add(new CellRange7 { StartRow = source.StartColumn + 1, StartColumn = target.StartColumn, EndRow = target.EndRow, EndColumn = target.EndColumn });
        }
        else if (source.EndRow > target.EndRow)
        {
            list.Add(new CellRange7 { StartRow = target.StartRow, StartColumn = target.StartColumn, EndRow = target.EndRow, EndColumn = source.EndRow - 1 });
            list.Add(new CellRange7 { StartRow = target.StartRow, StartColumn = target.StartColumn, EndRow = source.EndRow + offset, EndColumn = target.EndColumn + offset });
        }
        else
        {
            // Source covers all of target's rows and starts at or before its first column, so the
            // whole passed-in target moves right.
            target.EndRow = target.EndRow + offset;
            target.EndColumn = target.EndColumn + offset;
            list.Add(target);
        }

        changed = true;
        return list;
    }

    /// <summary>
    /// Applies ShiftRangeBlocks to each range, appending to the caller's lists.
    /// </summary>
    internal static void ShiftRangeListAll(ArrayList ranges, bool isXlsx, CellRange7 source, int offset, ArrayList unchanged, ArrayList shifted)
    {
        for (int i = 0; i < ranges.Count; i++)
            ShiftRangeBlocks(isXlsx, source, offset, (CellRange7)ranges[i], unchanged, shifted);
    }

    /// <summary>
    /// Applies ShiftRangeTiles to each range, appending to the caller's lists.
    /// </summary>
    internal static void ShiftRangeListBlocks(ArrayList ranges, bool isXlsx, CellRange7 source, int offset, ArrayList unchanged, ArrayList shifted)
    {
        for (int i = 0; i < ranges.Count; i++)
            ShiftRangeTiles(isXlsx, source, offset, (CellRange7)ranges[i], unchanged, shifted);
    }

    /// <summary>
    /// Column version of ShiftRangeSegments. The bands of target above and below source's rows go
    /// to unchanged. Within source's rows, a block that starts left of source.EndRow keeps its
    /// first column, widens by offset and goes to unchanged. A block that starts at or after it
    /// moves right by offset and goes to shifted. maxColumn is 16383 for xlsx and 255 otherwise; a
    /// target spanning exactly columns 0 to maxColumn is treated as full-row and added whole to
    /// unchanged.
    /// </summary>
    internal static void ShiftRangeTiles(bool isXlsx, CellRange7 source, int offset, CellRange7 target, ArrayList unchanged, ArrayList shifted)
    {
        if (source.StartRow > target.StartColumn || source.StartColumn < target.StartRow || source.EndRow > target.EndColumn)
        {
            unchanged.Add(target);
            return;
        }

        int maxColumn = isXlsx ? 16383 : 255;
        if (target.EndRow == 0 && target.EndColumn == maxColumn)
        {
            unchanged.Add(target);
            return;
        }

        if (source.StartRow > target.StartRow)
        {
            unchanged.Add(new CellRange7 { EndRow = target.EndRow, EndColumn = target.EndColumn, StartRow = target.StartRow, StartColumn = source.StartRow - 1 });
            if (source.StartColumn < target.StartColumn)
            {
                if (source.EndRow > target.EndRow)
                    unchanged.Add(new CellRange7 { StartRow = source.StartRow, StartColumn = source.StartColumn, EndRow = target.EndRow, EndColumn = target.EndColumn + offset });
                else
                    shifted.Add(new CellRange7 { StartRow = source.StartRow, StartColumn = source.StartColumn, EndRow = target.EndRow + offset, EndColumn = target.EndColumn + offset });
                unchanged.Add(new CellRange7 { EndRow = target.EndRow, EndColumn = target.EndColumn, StartRow = source.StartColumn + 1, StartColumn = target.StartColumn });
            }
            else if (source.EndRow > target.EndRow)
            {
                unchanged.Add(new CellRange7 { StartRow = source.StartRow, StartColumn = target.StartColumn, EndRow = target.EndRow, EndColumn = target.EndColumn + offset });
            }
            else
            {
                shifted.Add(new CellRange7 { StartRow = source.StartRow, StartColumn = target.StartColumn, EndRow = target.EndRow + offset, EndColumn = target.EndColumn + offset });
            }
        }
        else if (source.StartColumn < target.StartColumn)
        {
            if (source.EndRow > target.EndRow)
                unchanged.Add(new CellRange7 { StartRow = target.StartRow, StartColumn = source.StartColumn, EndRow = target.EndRow, EndColumn = target.EndColumn + offset });
            else
                shifted.Add(new CellRange7 { StartRow = target.StartRow, StartColumn = source.StartColumn, EndRow = target.EndRow + offset, EndColumn = target.EndColumn + offset });
            unchanged.Add(new CellRange7 { StartRow = source.StartColumn + 1, StartColumn = target.StartColumn, EndRow = target.EndRow, EndColumn = target.EndColumn });
        }
        else if (source.EndRow > target.EndRow)
        {
            target.EndColumn = target.EndColumn + offset;
            unchanged.Add(target);
        }
        else
        {
            target.EndRow = target.EndRow + offset;
            target.EndColumn = target.EndColumn + offset;
            shifted.Add(target);
        }
    }

    /// <summary>
    /// Adjusts one piece for a column block moving left by offset, adding results only to shifted;
    /// source.EndRow and source.EndColumn give the removed columns. A piece that starts at or after
    /// source's first column moves left whole if it lies after source. If it starts inside source,
    /// it keeps only its columns after source.EndColumn, and if it also ends inside source it is
    /// dropped.
    /// </summary>
    internal static void ShiftRangeSpans(bool isXlsx, CellRange7 source, int offset, CellRange7 target, ArrayList unchanged, ArrayList shifted)
    {
        if (source.EndRow <= target.EndRow)
        {
            if (source.EndColumn < target.EndRow)
            {
                target.EndRow = target.EndRow - offset;
                target.EndColumn = target.EndColumn - offset;
                shifted.Add(target);
            }
            else if (source.EndColumn < target.EndColumn)
            {
                CellRange7 rest = CellRange7.Create(target.StartRow, source.EndColumn + 1, target.StartColumn, target.EndColumn);
                rest.EndRow = rest.EndRow - offset;
                rest.EndColumn = rest.EndColumn - offset;
                shifted.Add(rest);
            }
        }
        else if (source.EndColumn >= target.EndColumn)
        {
            // A piece that starts before source and ends inside it, or at its end, is cut to end
            // one column before source.EndRow.
            target.EndColumn = source.EndRow - 1;
            shifted.Add(target);
        }
        else
        {
            // A piece that extends past source on both sides keeps its first column while its last
            // column moves left by offset.
            target.EndColumn = target.EndColumn - offset;
            shifted.Add(target);
        }
    }

    /// <summary>
    /// Cuts target at source's row edges, source.StartRow - 1 and source.StartColumn + 1. Bands
    /// outside source's rows go to unchanged, and the band within them goes to ShiftRangeSpans for
    /// the column move. No-overlap and full-row targets go whole to unchanged, as in
    /// ShiftRangeTiles.
    /// </summary>
    internal static void ShiftRangeBlocks(bool isXlsx, CellRange7 source, int offset, CellRange7 target, ArrayList unchanged, ArrayList shifted)
    {
        if (source.StartRow > target.StartColumn || source.StartColumn < target.StartRow || source.EndRow > target.EndColumn)
        {
            unchanged.Add(target);
            return;
        }

        int maxColumn = isXlsx ? 16383 : 255;
        if (target.EndRow == 0 && target.EndColumn == maxColumn)
        {
            unchanged.Add(target);
            return;
        }

        if (source.StartRow > target.StartRow)
        {
            unchanged.Add(CellRange7.Create(target.StartRow, target.EndRow, source.StartRow - 1, target.EndColumn));
            // rest starts at source's first row. When target continues below source, rest is
            // reused as the lower band by moving its StartRow to source.StartColumn + 1.
            CellRange7 rest = CellRange7.Create(source.StartRow, target.EndRow, target.StartColumn, target.EndColumn);
            if (source.StartColumn < target.StartColumn)
            {
                ShiftRangeSpans(isXlsx, source, offset, CellRange7.Create(source.StartRow, target.EndRow, source.StartColumn, target.EndColumn), unchanged, shifted);
                rest.StartRow = source.StartColumn + 1;
                unchanged.Add(rest);
            }
            else
            {
                ShiftRangeSpans(isXlsx, source, offset, rest, unchanged, shifted);
            }
        }
        else if (source.StartColumn < target.StartColumn)
        {
            ShiftRangeSpans(isXlsx, source, offset, CellRange7.Create(target.StartRow, target.EndRow, source.StartColumn, target.EndColumn), unchanged, shifted);
            unchanged.Add(CellRange7.Create(source.StartColumn + 1, target.EndRow, target.StartColumn, target.EndColumn));
        }
        else
        {
            ShiftRangeSpans(isXlsx, source, offset, target, unchanged, shifted);
        }
    }
}
