/// <summary>
/// Keeps lists of rectangular cell blocks as RangeBounds values and updates them when rows or
/// columns change. X is the zero-based row and Y the zero-based column, as the formatting code
/// shows by writing X+1 as the row number and Y as column letters. Text is parsed into ArrayLists
/// of these values and written back the same way. Other helpers compare, merge, intersect and bound
/// blocks, and move a block when rows or columns are inserted or removed at an index. The remaining
/// helpers cut a target block around an affected block, shift the cut pieces by count, and either
/// return them or sort them into caller-owned kept and moved lists. No state is held between calls.
/// </summary>
internal class RangeUtilities
{
    /// <summary>
    /// Adds range to the list unless an existing entry can absorb it. The first entry that overlaps
    /// or touches range ends the search, so at most one entry changes per call. Entries already in
    /// the list are never combined with each other.
    /// </summary>
    internal static void MergeRange(System.Collections.ArrayList ranges, RangeBounds range)
    {
        bool merged = false;
        for (int i = 0; i < ranges.Count; i++)
        {
            RangeBounds current = (RangeBounds)ranges[i];
            // Overlap is checked before adjacency. If range lies inside current, the entry stays.
            // If current lies inside range, range replaces it. For a partial overlap nothing is
            // written, but the search still stops and range is not appended.
            object intersection = IntersectRanges(current, range);
            if (intersection != null)
            {
                RangeBounds common = (RangeBounds)intersection;
                if (SameBounds(common, range))
                {
                    ranges[i] = current;
                }
                else if (SameBounds(common, current))
                {
                    ranges[i] = range;
                }
                merged = true;
                break;
            }

            // Same rows, and range starts in the column right after current ends, so current is
            // widened to range's last column. Example: rows 0..9 with columns 2..4, plus columns
            // 5..7 on the same rows, gives columns 2..7.
            if (current.FirstX == range.FirstX && current.LastX == range.LastX)
            {
                if (range.FirstY == current.LastY + 1)
                {
                    current.LastY = range.LastY;
                    ranges[i] = current;
                    merged = true;
                    break;
                }
                // Mirror case: range ends in the column just before current starts, so current's
                // first column moves left to range's first column.
                if (range.LastY + 1 == current.FirstY)
                {
                    current.FirstY = range.FirstY;
                    ranges[i] = current;
                    merged = true;
                    break;
                }
            }
            else if (current.FirstY == range.FirstY && current.LastY == range.LastY)
            {
                if (range.FirstX == current.LastX + 1)
                {
                    current.LastX = range.LastX;
                    ranges[i] = current;
                    merged = true;
                    break;
                }
                if (range.LastX + 1 == current.FirstX)
                {
                    current.FirstX = range.FirstX;
                    ranges[i] = current;
                    merged = true;
                    break;
                }
            }
        }

        // Reached only when no entry overlapped or touched range. An empty list therefore ends up
        // holding range as its only entry.
        if (!merged)
        {
            ranges.Add(range);
        }
    }

    /// <summary>
    /// Moves a block's rows when count rows are inserted at index (positive count) or -count rows
    /// starting at index are removed (negative count). It sets removed when nothing of the block
    /// survives. Rows above index never move. With count 0 the block comes back unchanged and
    /// removed keeps whatever value the caller gave it.
    /// </summary>
    internal static RangeBounds AdjustRowSpan(RangeBounds range, int index, int count, ref bool removed)
    {
        if (count == 0)
        {
            return range;
        }

        // Every row of the block lies inside the removed rows, index through index-count-1.
        // Example: index 5 with count -3 removes rows 5..7, so a block on rows 5..7 or 6..7 is
        // reported removed.
        if (count < 0 && range.FirstX >= index && index - count - 1 >= range.LastX)
        {
            removed = true;
            return range;
        }

        // A first row at or past index shifts by count. If the shift lands above index, the block
        // started inside the removed rows, so it restarts at index. Example: block 6..10, index 5,
        // count -3 gives first row 3, which is raised to 5.
        if (range.FirstX >= index)
        {
            range.FirstX = range.FirstX + count;
            if (range.FirstX < index)
            {
                range.FirstX = index;
            }
            // An insertion pushed the first row beyond 1048575, the largest row index kept here,
            // so the whole block has left the grid.
            if (range.FirstX > 1048575)
            {
                removed = true;
                return range;
            }
        }

        // The last row shifts the same way. It is clamped to 1048575, or set to index-1 when the
        // block's tail was removed. Example: block 3..6, index 5, count -3: first row 3 is above
        // index and stays, last row 6 becomes 3 and is raised to 4, leaving 3..4.
        if (range.LastX >= index)
        {
            range.LastX = range.LastX + count;
            if (range.LastX > 1048575)
            {
                range.LastX = 1048575;
            }
            else if (range.LastX < index)
            {
                range.LastX = index - 1;
            }
        }

        // Cleared only on the path where the block survives, overriding any value the caller
        // passed in.
        removed = false;
        return range;
    }

    /// <summary>
    /// Runs the same steps as AdjustRowSpan on FirstY and LastY, with 16383 as the largest column
    /// index.
    /// </summary>
    internal static RangeBounds AdjustColumnSpan(RangeBounds range, int index, int count, ref bool removed)
    {
        if (count == 0)
        {
            return range;
        }

        // The block lies wholly inside the removed columns index..index-count-1, so it is reported
        // removed unchanged.
        if (count < 0 && range.FirstY >= index && index - count - 1 >= range.LastY)
        {
            removed = true;
            return range;
        }

        if (range.FirstY >= index)
        {
            // A first column at or past index shifts. It is raised back to index if it landed
            // inside the removed span, and the block is dropped if an insertion pushed it past
            // 16383.
            range.FirstY = range.FirstY + count;
            if (range.FirstY < index)
            {
                range.FirstY = index;
            }
            if (range.FirstY > 16383)
            {
                removed = true;
                return range;
            }
        }

        // The last column shifts too, clamped to 16383, or to index-1 when the block's right end
        // was removed.
        if (range.LastY >= index)
        {
            range.LastY = range.LastY + count;
            if (range.LastY > 16383)
            {
                range.LastY = 16383;
            }
            else if (range.LastY < index)
            {
                range.LastY = index - 1;
            }
        }

        removed = false;
        return range;
    }

    /// <summary>
    /// Exact equality of all four bounds. MergeRange uses it to tell which of two blocks equals
    /// their intersection, that is, which one sits inside the other.
    /// </summary>
    internal static bool SameBounds(RangeBounds first, RangeBounds second)
    {
        if (first.FirstX != second.FirstX)
        {
            return false;
        }
        if (first.FirstY != second.FirstY)
        {
            return false;
        }
        if (first.LastX != second.LastX)
        {
            return false;
        }
        return first.LastY == second.LastY;
    }

    internal static bool ContainsRange(RangeBounds outer, RangeBounds inner)
    {
        object intersection = IntersectRanges(outer, inner);
        if (intersection == null)
        {
            return true;
        }
        // With an overlap present, inner counts as contained only when each of its four bounds
        // sits within outer's. A single bound sticking out returns false.
        if (outer.FirstX > inner.FirstX)
        {
            return false;
        }
        if (outer.LastX < inner.LastX)
        {
            return false;
        }
        if (outer.FirstY > inner.FirstY)
        {
            return false;
        }
        return outer.LastY >= inner.LastY;
    }

    /// <summary>
    /// Builds the smallest block covering both inputs, taking the lower first and the higher last
    /// bound on each axis. Cells between two separated blocks are included. Example: rows 0..1 and
    /// 5..6 give rows 0..6.
    /// </summary>
    internal static RangeBounds UnionBounds(RangeBounds first, RangeBounds second)
    {
        int firstX = first.FirstX < second.FirstX ? first.FirstX : second.FirstX;
        int firstY = first.FirstY < second.FirstY ? first.FirstY : second.FirstY;
        int lastX = first.LastX > second.LastX ? first.LastX : second.LastX;
        int lastY = first.LastY > second.LastY ? first.LastY : second.LastY;
        return new RangeBounds
        {
            FirstX = firstX,
            FirstY = firstY,
            LastX = lastX,
            LastY = lastY
        };
    }

    /// <summary>
    /// Returns the shared block as an object, or null when there is none, so callers test for null
    /// before casting back to RangeBounds.
    /// </summary>
    internal static object IntersectRanges(RangeBounds first, RangeBounds second)
    {
        // Shared rows run from the larger first row to the smaller last row. An empty row span
        // returns null before columns are looked at. Example: rows 2..8 and 5..12 share rows 5..8.
        int firstX = first.FirstX < second.FirstX ? second.FirstX : first.FirstX;
        int lastX = first.LastX > second.LastX ? second.LastX : first.LastX;
        if (firstX > lastX)
        {
            return null;
        }

        int firstY = first.FirstY < second.FirstY ? second.FirstY : first.FirstY;
        int lastY = first.LastY > second.LastY ? second.LastY : first.LastY;
        if (firstY > lastY)
        {
            return null;
        }

        return new RangeBounds { FirstX = firstX, LastX = lastX, FirstY = firstY, LastY = lastY };
    }

    /// <summary>
    /// Takes the rows start..start+count-1 and returns the part of range they cover, keeping
    /// range's columns. Returns null when they cover none of it.
    /// </summary>
    internal static object CutRowSlice(RangeBounds range, int start, int count)
    {
        int last = start + count - 1;
        RangeBounds slice = default(RangeBounds);
        slice.FirstY = range.FirstY;
        slice.LastY = range.LastY;

        // The requested rows begin above the block. The slice starts at the block's first row and
        // ends at whichever is lower, the request's last row or the block's. Example: block rows
        // 4..9, start 2, count 5 gives last 6 and slice 4..6.
        if (start < range.FirstX)
        {
            if (last < range.FirstX)
            {
                return null;
            }
            slice.FirstX = range.FirstX;
            slice.LastX = last > range.LastX ? range.LastX : last;
            return slice;
        }

        // The request starts below the block's last row, so nothing is shared. Otherwise the slice
        // starts exactly at start.
        if (start > range.LastX)
        {
            return null;
        }
        slice.FirstX = start;
        slice.LastX = last > range.LastX ? range.LastX : last;
        return slice;
    }

    /// <summary>
    /// Same as CutRowSlice with rows and columns swapped: keeps range's rows and cuts its columns
    /// to start..start+count-1.
    /// </summary>
    internal static object CutColumnSlice(RangeBounds range, int start, int count)
    {
        int last = start + count - 1;
        RangeBounds slice = default(RangeBounds);
        slice.FirstX = range.FirstX;
        slice.LastX = range.LastX;

        if (start < range.FirstY)
        {
            if (last < range.FirstY)
            {
                return null;
            }
            slice.FirstY = range.FirstY;
            slice.LastY = last > range.LastY ? range.LastY : last;
            return slice;
        }

        if (start > range.LastY)
        {
            return null;
        }
        slice.FirstY = start;
        slice.LastY = last > range.LastY ? range.LastY : last;
        return slice;
    }

    /// <summary>
    /// Reads a list of blocks into an ArrayList, one RangeBounds per item, in text order.
    /// </summary>
    internal static System.Collections.ArrayList ParseRangeList(string text)
    {
        System.Collections.ArrayList result = new System.Collections.ArrayList();
        // Without a comma the whole text is one block, so the split step is skipped.
        if (text.IndexOf(',') == -1)
        {
            result.Add(ParseRange(text));
            return result;
        }

        // FormulaHelper.SplitTopLevel produces the parts. A null from it makes the whole text
        // parse as a single block.
        string[] parts = FormulaHelper.SplitTopLevel(text);
        if (parts == null)
        {
            result.Add(ParseRange(text));
            return result;
        }

        for (int i = 0; i < parts.Length; i++)
        {
            result.Add(ParseRange(parts[i]));
        }
        return result;
    }

    /// <summary>
    /// Writes blocks back as text, separated by commas with no trailing comma. The absolute flag
    /// only affects blocks that have both rows and columns.
    /// </summary>
    internal static string FormatRanges(System.Collections.ArrayList ranges, bool absolute)
    {
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        for (int i = 0; i < ranges.Count; i++)
        {
            RangeBounds range = (RangeBounds)ranges[i];
            // A column of -1, as ParseRange sets it, marks a span of whole rows. It is written as
            // one-based row numbers with $ signs. Example: FirstX 2 and LastX 4 give $3:$5.
            if (range.FirstY == -1 || range.LastY == -1)
            {
                builder.Append('$');
                builder.Append(range.FirstX + 1);
                builder.Append(':');
                builder.Append('$');
                builder.Append(range.LastX + 1);
            }
            else if (range.FirstX == -1 || range.LastX == -1)
            {
                builder.Append('$');
                builder.Append(FormatDetector.ColumnNumberToLetters(range.FirstY));
                builder.Append(':');
                builder.Append('$');
                builder.Append(FormatDetector.ColumnNumberToLetters(range.LastY));
            }
            else if (absolute)
            {
                builder.Append('$');
                builder.Append(FormatDetector.ColumnNumberToLetters(range.FirstY));
                builder.Append('$');
                builder.Append(range.FirstX + 1);
                builder.Append(':');
                builder.Append('$');
                builder.Append(FormatDetector.ColumnNumberToLetters(range.LastY));
                builder.Append('$');
                builder.Append(range.LastX + 1);
            }
            else
            {
                // The relative form leaves both corners to FormatDetector.FormatCellAddress,
                // passing row then column.
                builder.Append(FormatDetector.FormatCellAddress(range.FirstX, range.FirstY));
                builder.Append(':');
                builder.Append(FormatDetector.FormatCellAddress(range.LastX, range.LastY));
            }

            if (i != ranges.Count - 1)
            {
                builder.Append(',');
            }
        }
        return builder.ToString();
    }

    /// <summary>
    /// Turns one block's text into a RangeBounds: a single cell, a pair of cell addresses, a span
    /// of whole rows, or a span of whole columns. The axis that a whole-row or whole-column span
    /// does not use is set to -1.
    /// </summary>
    internal static RangeBounds ParseRange(string text)
    {
        // Text returned by RecordTableEnumerator.b is stripped out first. A second string from the
        // same call becomes the pattern that finds the divider between the two ends.
        text = text.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), "");
        System.Text.RegularExpressions.Regex separator = new System.Text.RegularExpressions.Regex(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
        System.Text.RegularExpressions.Match match = separator.Match(text);
        RangeBounds result = default(RangeBounds);
        int row;
        int column;

        // No divider means a single cell, so both corners take the one parsed address.
        if (!match.Success)
        {
            FormatDetector.ParseCellAddress(text, out row, out column);
            result.FirstX = row;
            result.LastX = row;
            result.FirstY = column;
            result.LastY = column;
            return result;
        }

        string start = text.Substring(0, match.Index).Trim();
        // The end part is read from one character past the match start, so the divider is treated
        // as exactly one character.
        string end = text.Substring(match.Index + 1).Trim();

        // A leading digit means row numbers, converted from one-based to zero-based, with columns
        // set to -1. Example: 3 and 5 become FirstX 2 and LastX 4.
        if (char.IsDigit(start[0]))
        {
            result.FirstX = int.Parse(start) - 1;
            result.FirstY = -1;
            result.LastY = -1;
            result.LastX = int.Parse(end) - 1;
        }
        else if (char.IsLetter(start[start.Length - 1]))
        {
            result.FirstX = -1;
            result.LastX = -1;
            result.FirstY = FormatDetector.ColumnLettersToIndex(start);
            result.LastY = FormatDetector.ColumnLettersToIndex(end);
        }
        else
        {
            FormatDetector.ParseCellAddress(start, out row, out column);
            result.FirstX = row;
            result.FirstY = column;
            FormatDetector.ParseCellAddress(end, out row, out column);
            result.LastX = row;
            result.LastY = column;
        }
        return result;
    }

    /// <summary>
    /// Writes only each block's column span as letters, with $ signs when absolute is set, joined
    /// by commas. Rows are ignored.
    /// </summary>
    internal static string FormatColumnRanges(System.Collections.ArrayList ranges, bool absolute)
    {
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        for (int i = 0; i < ranges.Count; i++)
        {
            RangeBounds range = (RangeBounds)ranges[i];
            if (absolute)
            {
                builder.Append('$');
                builder.Append(FormatDetector.ColumnNumberToLetters(range.FirstY));
                builder.Append(':');
                builder.Append('$');
                builder.Append(FormatDetector.ColumnNumberToLetters(range.LastY));
            }
            else
            {
                builder.Append(FormatDetector.ColumnNumberToLetters(range.FirstY));
                builder.Append(':');
                builder.Append(FormatDetector.ColumnNumberToLetters(range.LastY));
            }

            if (i != ranges.Count - 1)
            {
                builder.Append(',');
            }
        }
        return builder.ToString();
    }

    /// <summary>
    /// Reads a comma-separated list of columns or column spans into blocks, after removing the text
    /// returned by RecordTableEnumerator.b.
    /// </summary>
    internal static System.Collections.ArrayList ParseColumnRanges(string text)
    {
        System.Collections.ArrayList result = new System.Collections.ArrayList();
        text = text.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), "");
        string[] parts = text.Split(',');
        for (int i = 0; i < parts.Length; i++)
        {
            if (parts[i] == null)
            {
                continue;
            }

            RangeBounds range = default(RangeBounds);
            range.FirstX = 0;
            range.LastX = 16383;
            // A part containing ':' supplies its first two pieces as the first and last column. A
            // single column fills both ends.
            if (parts[i].IndexOf(':') != -1)
            {
                string[] bounds = parts[i].Split(':');
                range.FirstY = FormatDetector.ColumnLettersToIndex(bounds[0]);
                range.LastY = FormatDetector.ColumnLettersToIndex(bounds[1]);
            }
            else
            {
                int column = FormatDetector.ColumnLettersToIndex(parts[i]);
                range.LastY = column;
                range.FirstY = column;
            }
            result.Add(range);
        }
        return result;
    }

    /// <summary>
    /// Writes each block's rows one-based, so FirstX 0 and LastX 9 give 1:10, or $1:$10 when
    /// absolute. Columns are ignored.
    /// </summary>
    internal static string FormatRowRanges(System.Collections.ArrayList ranges, bool absolute)
    {
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        for (int i = 0; i < ranges.Count; i++)
        {
            RangeBounds range = (RangeBounds)ranges[i];
            if (absolute)
            {
                builder.Append('$');
                builder.Append(range.FirstX + 1);
                builder.Append(':');
                builder.Append('$');
                builder.Append(range.LastX + 1);
            }
            else
            {
                builder.Append(range.FirstX + 1);
                builder.Append(':');
                builder.Append(range.LastX + 1);
            }

            if (i != ranges.Count - 1)
            {
                builder.Append(',');
            }
        }
        return builder.ToString();
    }

    /// <summary>
    /// Reads a comma-separated list of one-based rows or row spans into zero-based blocks.
    /// int.Parse throws on any part that is not a number.
    /// </summary>
    internal static System.Collections.ArrayList ParseRowRanges(string text)
    {
        System.Collections.ArrayList result = new System.Collections.ArrayList();
        text = text.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6), "");
        string[] parts = text.Split(',');
        for (int i = 0; i < parts.Length; i++)
        {
            if (parts[i] == null)
            {
                continue;
            }

            RangeBounds range = default(RangeBounds);
            range.FirstY = 0;
            range.LastY = 1048575;
            // Example: the part 3:5 gives FirstX 2 and LastX 4, and a single 7 gives 6 for both.
            if (parts[i].IndexOf(':') != -1)
            {
                string[] bounds = parts[i].Split(':');
                range.FirstX = int.Parse(bounds[0]) - 1;
                range.LastX = int.Parse(bounds[1]) - 1;
            }
            else
            {
                int row = int.Parse(parts[i]) - 1;
                range.LastX = row;
                range.FirstX = row;
            }
            result.Add(range);
        }
        return result;
    }

    /// <summary>
    /// Cuts target for an insertion of count rows at range.FirstX within range's columns. In those
    /// columns, cells from range.FirstX downward move down by count, and everything else stays.
    /// Returns target's pieces after the move with changed true, or an empty list with changed
    /// false.
    /// </summary>
    internal static System.Collections.ArrayList ExcludeRange(RangeBounds range, int count, RangeBounds target, out bool changed)
    {
        System.Collections.ArrayList result = new System.Collections.ArrayList();
        // Target is untouched when it lies wholly left or right of range's columns, or wholly
        // above range's first row. A target below range still counts here and is moved.
        if (range.FirstY > target.LastY || range.LastY < target.FirstY || range.FirstX > target.LastX)
        {
            changed = false;
            return result;
        }

        // range starts right of target's first column, so the columns to its left are kept whole
        // as the first piece.
        if (range.FirstY > target.FirstY)
        {
            result.Add(new RangeBounds { FirstX = target.FirstX, LastX = target.LastX, FirstY = target.FirstY, LastY = range.FirstY - 1 });
            // range also ends before target's last column. The columns to its right are kept
            // whole, and only the middle columns are affected.
            if (range.LastY < target.LastY)
            {
                result.Add(new RangeBounds { FirstX = target.FirstX, LastX = target.LastX, FirstY = range.LastY + 1, LastY = target.LastY });
                // Within the middle columns, rows above range.FirstX stay and the rest shift down.
                // Example: target rows 2..9, columns 0..5, range from row 4 in columns 2..3, count
                // 3 gives columns 0..1 rows 2..9, columns 4..5 rows 2..9, columns 2..3 rows 2..3,
                // and columns 2..3 rows 7..12.
                if (range.FirstX > target.FirstX)
                {
                    result.Add(new RangeBounds { FirstY = range.FirstY, LastY = range.LastY, FirstX = target.FirstX, LastX = range.FirstX - 1 });
                    result.Add(new RangeBounds { FirstY = range.FirstY, LastY = range.LastY, FirstX = range.FirstX + count, LastX = target.LastX + count });
                }
                else
                {
                    result.Add(new RangeBounds { FirstY = range.FirstY, LastY = range.LastY, FirstX = target.FirstX + count, LastX = target.LastX + count });
                }
                changed = true;
                return result;
            }

            // range reaches or passes target's right edge, so the affected part spans columns
            // range.FirstY through target.LastY.
            if (range.FirstX > target.FirstX)
            {
                result.Add(new RangeBounds { FirstY = range.FirstY, LastY = target.LastY, FirstX = target.FirstX, LastX = range.FirstX - 1 });
                result.Add(new RangeBounds { FirstY = range.FirstY, LastY = target.LastY, FirstX = range.FirstX + count, LastX = target.LastX + count });
            }
            else
            {
                result.Add(new RangeBounds { FirstY = range.FirstY, LastY = target.LastY, FirstX = target.FirstX + count, LastX = target.LastX + count });
            }
            changed = true;
            return result;
        }

        // range starts at or left of target's first column and ends inside it. The left columns
        // are split or moved as above, and the right columns are kept.
        if (range.LastY < target.LastY)
        {
            if (range.FirstX > target.FirstX)
            {
                result.Add(new RangeBounds { FirstX = target.FirstX, LastX = range.FirstX - 1, FirstY = target.FirstY, LastY = range.LastY });
                result.Add(new RangeBounds { FirstY = target.FirstY, LastY = range.LastY, FirstX = range.FirstX + count, LastX = target.LastX + count });
            }
            else
            {
                result.Add(new RangeBounds { FirstY = target.FirstY, LastY = range.LastY, FirstX = target.FirstX + count, LastX = target.LastX + count });
            }
            result.Add(new RangeBounds { FirstX = target.FirstX, LastX = target.LastX, FirstY = range.LastY + 1, LastY = target.LastY });
            changed = true;
            return result;
        }

        // range covers all of target's columns and starts inside it. Target splits at range.FirstX
        // into a kept top and a moved bottom.
        if (range.FirstX > target.FirstX)
        {
            result.Add(new RangeBounds { FirstY = target.FirstY, LastY = target.LastY, FirstX = target.FirstX, LastX = range.FirstX - 1 });
            result.Add(new RangeBounds { FirstY = target.FirstY, LastY = target.LastY, FirstX = range.FirstX + count, LastX = target.LastX + count });
            changed = true;
            return result;
        }

        // range covers all of target's columns and starts at or above its first row, so the whole
        // block moves down by count.
        target.FirstX = target.FirstX + count;
        target.LastX = target.LastX + count;
        result.Add(target);
        changed = true;
        return result;
    }

    /// <summary>
    /// Variant of ExcludeRange with a row limit chosen by largeGrid: 1048575 when set, 65535
    /// otherwise. Where range's first row falls inside target, the affected columns grow by count
    /// instead of splitting. A block that moves whole is clamped to the limit.
    /// </summary>
    internal static System.Collections.ArrayList ExcludeRangeWithSpan(bool largeGrid, RangeBounds range, int count, RangeBounds target, out bool changed)
    {
        System.Collections.ArrayList result = new System.Collections.ArrayList();
        if (range.FirstY > target.LastY || range.LastY < target.FirstY || range.FirstX > target.LastX)
        {
            changed = false;
            return result;
        }

        int lastRow = largeGrid ? 1048575 : 65535;
        // A target running from row 0 to the limit covers every row. It is left as is, with
        // changed false and no pieces.
        if (target.FirstX == 0 && target.LastX >= lastRow)
        {
            changed = false;
            return result;
        }

        if (range.FirstY > target.FirstY)
        {
            result.Add(new RangeBounds { FirstX = target.FirstX, LastX = target.LastX, FirstY = target.FirstY, LastY = range.FirstY - 1 });
            if (range.LastY < target.LastY)
            {
                // range starts below target's first row, so the middle columns stay in place and
                // grow by count rows.
                if (range.FirstX > target.FirstX)
                {
                    result.Add(new RangeBounds { FirstY = range.FirstY, LastY = range.LastY, FirstX = target.FirstX, LastX = target.LastX + count });
                }
                else
                {
                    RangeBounds middle = new RangeBounds { FirstY = range.FirstY, LastY = range.LastY, FirstX = target.FirstX + count, LastX = target.LastX + count };
                    // Only the smaller grid clamps the moved middle's last row, to 65535.
                    if (!largeGrid && middle.LastX > 65535)
                    {
                        middle.LastX = 65535;
                    }
                    result.Add(middle);
                }
                result.Add(new RangeBounds { FirstX = target.FirstX, LastX = target.LastX, FirstY = range.LastY + 1, LastY = target.LastY });
                changed = true;
                return result;
            }

            // range reaches target's right edge. Its columns either grow in place or move down,
            // depending on where range's first row falls.
            if (range.FirstX > target.FirstX)
            {
                result.Add(new RangeBounds { FirstY = range.FirstY, LastY = target.LastY, FirstX = target.FirstX, LastX = target.LastX + count });
            }
            else
            {
                result.Add(new RangeBounds { FirstY = range.FirstY, LastY = target.LastY, FirstX = target.FirstX + count, LastX = target.LastX + count });
            }
            changed = true;
            return result;
        }

        // range covers target's left edge and ends inside it. The left columns grow or move, and
        // the right columns are kept unchanged.
        if (range.LastY < target.LastY)
        {
            if (range.FirstX > target.FirstX)
            {
                result.Add(new RangeBounds { FirstY = target.FirstY, LastY = range.LastY, FirstX = target.FirstX, LastX = target.LastX + count });
            }
            else
            {
                result.Add(new RangeBounds { FirstY = target.FirstY, LastY = range.LastY, FirstX = target.FirstX + count, LastX = target.LastX + count });
            }
            result.Add(new RangeBounds { FirstX = target.FirstX, LastX = target.LastX, FirstY = range.LastY + 1, LastY = target.LastY });
            changed = true;
            return result;
        }

        // range covers all of target's columns and starts inside it, so target keeps its first row
        // and grows by count.
        if (range.FirstX > target.FirstX)
        {
            target.LastX = target.LastX + count;
            result.Add(target);
            changed = true;
            return result;
        }

        // The whole target moves down by count. Only the last row is clamped to the limit.
        target.FirstX = target.FirstX + count;
        target.LastX = target.LastX + count;
        if (target.LastX > lastRow)
        {
            target.LastX = lastRow;
        }
        result.Add(target);
        changed = true;
        return result;
    }

    /// <summary>
    /// Runs SplitRangeByBounds on each entry of ranges. The pieces are appended to the two
    /// caller-owned lists, which are not cleared first.
    /// </summary>
    internal static void ForEachSplitRange(System.Collections.ArrayList ranges, bool largeGrid, RangeBounds range, int count, System.Collections.ArrayList keptRanges, System.Collections.ArrayList movedRanges)
    {
        for (int i = 0; i < ranges.Count; i++)
        {
            SplitRangeByBounds(largeGrid, range, count, (RangeBounds)ranges[i], keptRanges, movedRanges);
        }
    }

    /// <summary>
    /// Same loop, calling SplitRangeWithRows for each entry.
    /// </summary>
    internal static void ForEachSplitRangeBlock(System.Collections.ArrayList ranges, bool largeGrid, RangeBounds range, int count, System.Collections.ArrayList keptRanges, System.Collections.ArrayList movedRanges)
    {
        for (int i = 0; i < ranges.Count; i++)
        {
            SplitRangeWithRows(largeGrid, range, count, (RangeBounds)ranges[i], keptRanges, movedRanges);
        }
    }

    /// <summary>
    /// Same cuts as ExcludeRangeWithSpan, without clamping. Pieces that stay or grow go to
    /// keptRanges, and pieces shifted down by count go to movedRanges.
    /// </summary>
    internal static void SplitRangeByBounds(bool largeGrid, RangeBounds range, int count, RangeBounds target, System.Collections.ArrayList keptRanges, System.Collections.ArrayList movedRanges)
    {
        // A target outside range's columns, or wholly above its first row, goes to keptRanges
        // whole.
        if (range.FirstY > target.LastY || range.LastY < target.FirstY || range.FirstX > target.LastX)
        {
            keptRanges.Add(target);
            return;
        }

        // A target spanning row 0 through the row limit chosen by largeGrid is also kept whole.
        int lastRow = largeGrid ? 1048575 : 65535;
        if (target.FirstX == 0 && target.LastX >= lastRow)
        {
            keptRanges.Add(target);
            return;
        }

        if (range.FirstY > target.FirstY)
        {
            keptRanges.Add(new RangeBounds { FirstX = target.FirstX, LastX = target.LastX, FirstY = target.FirstY, LastY = range.FirstY - 1 });
            if (range.LastY < target.LastY)
            {
                if (range.FirstX > target.FirstX)
                {
                    keptRanges.Add(new RangeBounds { FirstY = range.FirstY, LastY = range.LastY, FirstX = target.FirstX, LastX = target.LastX + count });
                }
                else
                {
                    // Middle columns whose rows start at or below range.FirstX move down as one
                    // piece.
                    movedRanges.Add(new RangeBounds { FirstY = range.FirstY, LastY = range.LastY, FirstX = target.FirstX + count, LastX = target.LastX + count });
                }
                keptRanges.Add(new RangeBounds { FirstX = target.FirstX, LastX = target.LastX, FirstY = range.LastY + 1, LastY = target.LastY });
                return;
            }

            if (range.FirstX > target.FirstX)
            {
                keptRanges.Add(new RangeBounds { FirstY = range.FirstY, LastY = target.LastY, FirstX = target.FirstX, LastX = target.LastX + count });
            }
            else
            {
                movedRanges.Add(new RangeBounds { FirstY = range.FirstY, LastY = target.LastY, FirstX = target.FirstX + count, LastX = target.LastX + count });
            }
            return;
        }

        // range covers target's left edge and ends inside it. The left columns are stretched or
        // moved, and the right columns are kept.
        if (range.LastY < target.LastY)
        {
            if (range.FirstX > target.FirstX)
            {
                keptRanges.Add(new RangeBounds { FirstY = target.FirstY, LastY = range.LastY, FirstX = target.FirstX, LastX = target.LastX + count });
            }
            else
            {
                movedRanges.Add(new RangeBounds { FirstY = target.FirstY, LastY = range.LastY, FirstX = target.FirstX + count, LastX = target.LastX + count });
            }
            keptRanges.Add(new RangeBounds { FirstX = target.FirstX, LastX = target.LastX, FirstY = range.LastY + 1, LastY = target.LastY });
            return;
        }

        // range covers all of target's columns. Target is stretched when range starts inside it,
        // and moved whole otherwise.
        if (range.FirstX > target.FirstX)
        {
            target.LastX = target.LastX + count;
            keptRanges.Add(target);
            return;
        }

        target.FirstX = target.FirstX + count;
        target.LastX = target.LastX + count;
        movedRanges.Add(target);
    }

    /// <summary>
    /// Applies a removal of count rows starting at range.FirstX to a target strip that the caller
    /// has already cut to lie within range's columns. Whatever survives is shifted up and added to
    /// movedRanges. A target wholly inside the removed rows adds nothing.
    /// </summary>
    internal static void ClipRangeToBounds(bool largeGrid, RangeBounds range, int count, RangeBounds target, System.Collections.ArrayList keptRanges, System.Collections.ArrayList movedRanges)
    {
        if (range.FirstX <= target.FirstX)
        {
            // The removed rows all lie above target, so it shifts up by count without changing
            // size.
            if (range.LastX < target.FirstX)
            {
                target.FirstX = target.FirstX - count;
                target.LastX = target.LastX - count;
                movedRanges.Add(target);
                return;
            }
            // The removed rows reach target's last row, so nothing of target survives.
            if (range.LastX >= target.LastX)
            {
                return;
            }

            // The removal covers target's top. Rows after range.LastX survive and shift up.
            // Example: target rows 10..20, range rows 5..12, count 8 leaves rows 13..20, stored as
            // 5..12.
            RangeBounds rest = RangeBounds.Create(range.LastX + 1, target.FirstY, target.LastX, target.LastY);
            rest.FirstX = rest.FirstX - count;
            rest.LastX = rest.LastX - count;
            movedRanges.Add(rest);
            return;
        }

        // The removal starts inside target. If it runs past target's end, target is cut to end
        // just above range; otherwise target loses count rows from its end.
        if (range.LastX >= target.LastX)
        {
            target.LastX = range.FirstX - 1;
        }
        else
        {
            target.LastX = target.LastX - count;
        }
        movedRanges.Add(target);
    }

    /// <summary>
    /// Row-removal counterpart of SplitRangeByBounds. Target is cut by columns; columns outside
    /// range's go to keptRanges unchanged, and the overlapping column strip goes to
    /// ClipRangeToBounds. Untouched and all-row targets are kept whole.
    /// </summary>
    internal static void SplitRangeWithRows(bool largeGrid, RangeBounds range, int count, RangeBounds target, System.Collections.ArrayList keptRanges, System.Collections.ArrayList movedRanges)
    {
        if (range.FirstY > target.LastY || range.LastY < target.FirstY || range.FirstX > target.LastX)
        {
            keptRanges.Add(target);
            return;
        }

        int lastRow = largeGrid ? 1048575 : 65535;
        if (target.FirstX == 0 && target.LastX >= lastRow)
        {
            keptRanges.Add(target);
            return;
        }

        // Columns left of range are kept. The remainder starts at range's first column.
        if (range.FirstY > target.FirstY)
        {
            RangeBounds before = RangeBounds.Create(target.FirstX, target.FirstY, target.LastX, range.FirstY - 1);
            keptRanges.Add(before);
            RangeBounds remainder = RangeBounds.Create(target.FirstX, range.FirstY, target.LastX, target.LastY);
            // range ends inside target, so only the middle strip is clipped and the columns right
            // of range are kept.
            if (range.LastY < target.LastY)
            {
                RangeBounds middle = RangeBounds.Create(target.FirstX, range.FirstY, target.LastX, range.LastY);
                ClipRangeToBounds(largeGrid, range, count, middle, keptRanges, movedRanges);
                remainder.FirstY = range.LastY + 1;
                keptRanges.Add(remainder);
                return;
            }

            ClipRangeToBounds(largeGrid, range, count, remainder, keptRanges, movedRanges);
            return;
        }

        // range covers target's left edge and ends inside it. The overlapping left strip is
        // clipped and the rest kept.
        if (range.LastY < target.LastY)
        {
            RangeBounds inside = RangeBounds.Create(target.FirstX, target.FirstY, target.LastX, range.LastY);
            ClipRangeToBounds(largeGrid, range, count, inside, keptRanges, movedRanges);
            RangeBounds after = RangeBounds.Create(target.FirstX, range.LastY + 1, target.LastX, target.LastY);
            keptRanges.Add(after);
            return;
        }

        // range spans all of target's columns, so the whole target is clipped.
        ClipRangeToBounds(largeGrid, range, count, target, keptRanges, movedRanges);
    }

    /// <summary>
    /// Splits target into row bands at range's first and last rows without moving anything; the
    /// bands together cover target exactly. When the early test finds the blocks apart, or range
    /// covers all of target's rows, it returns an empty list with changed false.
    /// </summary>
    internal static System.Collections.ArrayList DifferenceByRows(RangeBounds range, RangeBounds target, out bool changed)
    {
        System.Collections.ArrayList result = new System.Collections.ArrayList();
        if (range.FirstX > target.LastX || range.LastX < target.FirstX || range.FirstY > target.LastY)
        {
            changed = false;
            return result;
        }

        // range starts inside target. The band above it comes first, then either the band range
        // covers plus the band below it, or the rest down to target's end. Example: target rows
        // 0..9, range rows 3..5 gives 0..2, 3..5 and 6..9.
        if (range.FirstX > target.FirstX)
        {
            result.Add(new RangeBounds { FirstY = target.FirstY, LastY = target.LastY, FirstX = target.FirstX, LastX = range.FirstX - 1 });
            if (range.LastX < target.LastX)
            {
                result.Add(new RangeBounds { FirstX = range.FirstX, LastX = range.LastX, FirstY = target.FirstY, LastY = target.LastY });
                result.Add(new RangeBounds { FirstY = target.FirstY, LastY = target.LastY, FirstX = range.LastX + 1, LastX = target.LastX });
                changed = true;
                return result;
            }

            result.Add(new RangeBounds { FirstX = range.FirstX, LastX = target.LastX, FirstY = target.FirstY, LastY = target.LastY });
            changed = true;
            return result;
        }

        // range covers target's top rows and ends inside, giving two bands split after
        // range.LastX.
        if (range.LastX < target.LastX)
        {
            result.Add(new RangeBounds { FirstX = target.FirstX, LastX = range.LastX, FirstY = target.FirstY, LastY = target.LastY });
            result.Add(new RangeBounds { FirstX = range.LastX + 1, LastX = target.LastX, FirstY = target.FirstY, LastY = target.LastY });
            changed = true;
            return result;
        }

        changed = false;
        return result;
    }

    /// <summary>
    /// Column version of DifferenceByRows: splits target into column bands at range's first and
    /// last columns, without moving anything.
    /// </summary>
    internal static System.Collections.ArrayList DifferenceByColumns(RangeBounds range, RangeBounds target, out bool changed)
    {
        System.Collections.ArrayList result = new System.Collections.ArrayList();
        if (range.FirstY > target.LastY || range.LastY < target.FirstY || range.FirstX > target.LastX)
        {
            changed = false;
            return result;
        }

        // Example: target columns 0..9, range columns 3..5 gives columns 0..2, 3..5 and 6..9, all
        // on target's rows.
        if (range.FirstY > target.FirstY)
        {
            result.Add(new RangeBounds { FirstX = target.FirstX, LastX = target.LastX, FirstY = target.FirstY, LastY = range.FirstY - 1 });
            if (range.LastY < target.LastY)
            {
                result.Add(new RangeBounds { FirstY = range.FirstY, LastY = range.LastY, FirstX = target.FirstX, LastX = target.LastX });
                result.Add(new RangeBounds { FirstX = target.FirstX, LastX = target.LastX, FirstY = range.LastY + 1, LastY = target.LastY });
                changed = true;
                return result;
            }

            result.Add(new RangeBounds { FirstY = range.FirstY, LastY = target.LastY, FirstX = target.FirstX, LastX = target.LastX });
            changed = true;
            return result;
        }

        if (range.LastY < target.LastY)
        {
            result.Add(new RangeBounds { FirstY = target.FirstY, LastY = range.LastY, FirstX = target.FirstX, LastX = target.LastX });
            result.Add(new RangeBounds { FirstX = target.FirstX, LastX = target.LastX, FirstY = range.LastY + 1, LastY = target.LastY });
            changed = true;
            return result;
        }

        changed = true;
        return result;
    }

    /// <summary>
    /// Column counterpart of ExcludeRange: for an insertion of count columns at range.FirstY within
    /// range's rows, cells at or right of range.FirstY move right by count. Unlike ExcludeRange, an
    /// untouched target comes back as the only item, with changed false.
    /// </summary>
    internal static System.Collections.ArrayList SplitAndShiftRange(RangeBounds range, int count, RangeBounds target, out bool changed)
    {
        System.Collections.ArrayList result = new System.Collections.ArrayList();
        if (range.FirstX > target.LastX || range.LastX < target.FirstX || range.FirstY > target.LastY)
        {
            result.Add(target);
            changed = false;
            return result;
        }

        // Rows above range are kept whole. If range ends inside target, rows below it are kept
        // whole too, and only the middle rows are affected.
        if (range.FirstX > target.FirstX)
        {
            result.Add(new RangeBounds { FirstY = target.FirstY, LastY = target.LastY, FirstX = target.FirstX, LastX = range.FirstX - 1 });
            if (range.LastX < target.LastX)
            {
                result.Add(new RangeBounds { FirstY = target.FirstY, LastY = target.LastY, FirstX = range.LastX + 1, LastX = target.LastX });
                // Within the middle rows, columns left of range.FirstY stay and the rest shift
                // right. Example: target rows 0..9, columns 1..6, range rows 3..5 from column 4,
                // count 2 gives rows 0..2, rows 6..9, rows 3..5 columns 1..3, and rows 3..5
                // columns 6..8.
                if (range.FirstY > target.FirstY)
                {
                    result.Add(new RangeBounds { FirstX = range.FirstX, LastX = range.LastX, FirstY = target.FirstY, LastY = range.FirstY - 1 });
                    result.Add(new RangeBounds { FirstX = range.FirstX, LastX = range.LastX, FirstY = range.FirstY + count, LastY = target.LastY + count });
                }
                else
                {
                    result.Add(new RangeBounds { FirstX = range.FirstX, LastX = range.LastX, FirstY = target.FirstY + count, LastY = target.LastY + count });
                }
                changed = true;
                return result;
            }

            if (range.FirstY > target.FirstY)
            {
                result.Add(new RangeBounds { FirstX = range.FirstX, LastX = target.LastX, FirstY = target.FirstY, LastY = range.FirstY - 1 });
                result.Add(new RangeBounds { FirstX = range.FirstX, LastX = target.LastX, FirstY = range.FirstY + count, LastY = target.LastY + count });
            }
            else
            {
                result.Add(new RangeBounds { FirstX = range.FirstX, LastX = target.LastX, FirstY = target.FirstY + count, LastY = target.LastY + count });
            }
            changed = true;
            return result;
        }

        // range covers target's top rows and ends inside. Those rows are split or moved, and the
        // rows below range are kept.
        if (range.LastX < target.LastX)
        {
            if (range.FirstY > target.FirstY)
            {
                result.Add(new RangeBounds { FirstX = target.FirstX, LastX = range.LastX, FirstY = target.FirstY, LastY = range.FirstY - 1 });
                result.Add(new RangeBounds { FirstX = target.FirstX, LastX = range.LastX, FirstY = range.FirstY + count, LastY = target.LastY + count });
                result.Add(new RangeBounds { FirstX = range.LastX + 1, LastX = target.LastX, FirstY = target.FirstY, LastY = target.LastY });
            }
            else
            {
                result.Add(new RangeBounds { FirstX = target.FirstX, LastX = range.LastX, FirstY = target.FirstY + count, LastY = target.LastY + count });
                result.Add(new RangeBounds { FirstX = range.LastX + 1, LastX = target.LastX, FirstY = target.FirstY, LastY = target.LastY });
            }
            changed = true;
            return result;
        }

        // range covers all of target's rows and starts inside it, so target splits at range.FirstY
        // into kept left and shifted right columns.
        if (range.FirstY > target.FirstY)
        {
            result.Add(new RangeBounds { FirstX = target.FirstX, LastX = target.LastX, FirstY = target.FirstY, LastY = range.FirstY - 1 });
            result.Add(new RangeBounds { FirstX = target.FirstX, LastX = target.LastX, FirstY = range.FirstY + count, LastY = target.LastY + count });
            changed = true;
            return result;
        }

        // range covers all rows and starts at or left of target, so the whole block moves right by
        // count.
        target.FirstY = target.FirstY + count;
        target.LastY = target.LastY + count;
        result.Add(target);
        changed = true;
        return result;
    }

    /// <summary>
    /// Runs SplitRowsWithBounds on each entry, appending to the caller-owned kept and moved lists.
    /// </summary>
    internal static void ForEachShiftedRange(System.Collections.ArrayList ranges, bool largeGrid, RangeBounds range, int count, System.Collections.ArrayList keptRanges, System.Collections.ArrayList movedRanges)
    {
        for (int i = 0; i < ranges.Count; i++)
        {
            SplitRowsWithBounds(largeGrid, range, count, (RangeBounds)ranges[i], keptRanges, movedRanges);
        }
    }

    /// <summary>
    /// Runs SplitRowsAroundRange on each entry, appending to the same two lists.
    /// </summary>
    internal static void ForEachShiftedRowRange(System.Collections.ArrayList ranges, bool largeGrid, RangeBounds range, int count, System.Collections.ArrayList keptRanges, System.Collections.ArrayList movedRanges)
    {
        for (int i = 0; i < ranges.Count; i++)
        {
            SplitRowsAroundRange(largeGrid, range, count, (RangeBounds)ranges[i], keptRanges, movedRanges);
        }
    }

    /// <summary>
    /// Column counterpart of SplitRangeByBounds for an insertion of count columns at range.FirstY
    /// within range's rows. Pieces that stay or widen go to keptRanges, and pieces shifted right go
    /// to movedRanges.
    /// </summary>
    internal static void SplitRowsAroundRange(bool largeGrid, RangeBounds range, int count, RangeBounds target, System.Collections.ArrayList keptRanges, System.Collections.ArrayList movedRanges)
    {
        if (range.FirstX > target.LastX || range.LastX < target.FirstX || range.FirstY > target.LastY)
        {
            keptRanges.Add(target);
            return;
        }

        // The column limit is 16383 with largeGrid and 255 without. A target running from column 0
        // to exactly the limit is kept whole.
        int lastColumn = largeGrid ? 16383 : 255;
        if (target.FirstY == 0 && target.LastY == lastColumn)
        {
            keptRanges.Add(target);
            return;
        }

        if (range.FirstX > target.FirstX)
        {
            keptRanges.Add(new RangeBounds { FirstY = target.FirstY, LastY = target.LastY, FirstX = target.FirstX, LastX = range.FirstX - 1 });
            if (range.LastX < target.LastX)
            {
                // range starts right of target's first column, so the middle rows stay in place
                // and widen by count.
                if (range.FirstY > target.FirstY)
                {
                    keptRanges.Add(new RangeBounds { FirstX = range.FirstX, LastX = range.LastX, FirstY = target.FirstY, LastY = target.LastY + count });
                }
                else
                {
                    movedRanges.Add(new RangeBounds { FirstX = range.FirstX, LastX = range.LastX, FirstY = target.FirstY + count, LastY = target.LastY + count });
                }
                keptRanges.Add(new RangeBounds { FirstY = target.FirstY, LastY = target.LastY, FirstX = range.LastX + 1, LastX = target.LastX });
                return;
            }

            if (range.FirstY > target.FirstY)
            {
                keptRanges.Add(new RangeBounds { FirstX = range.FirstX, LastX = target.LastX, FirstY = target.FirstY, LastY = target.LastY + count });
            }
            else
            {
                movedRanges.Add(new RangeBounds { FirstX = range.FirstX, LastX = target.LastX, FirstY = target.FirstY + count, LastY = target.LastY + count });
            }
            return;
        }

        // range covers target's top rows and ends inside. Those rows widen or move, and the rows
        // below range are kept.
        if (range.LastX < target.LastX)
        {
            if (range.FirstY > target.FirstY)
            {
                keptRanges.Add(new RangeBounds { FirstX = target.FirstX, LastX = range.LastX, FirstY = target.FirstY, LastY = target.LastY + count });
            }
            else
            {
                movedRanges.Add(new RangeBounds { FirstX = target.FirstX, LastX = range.LastX, FirstY = target.FirstY + count, LastY = target.LastY + count });
            }
            keptRanges.Add(new RangeBounds { FirstX = range.LastX + 1, LastX = target.LastX, FirstY = target.FirstY, LastY = target.LastY });
            return;
        }

        // range covers all of target's rows. Target widens when range starts inside it, and moves
        // right whole otherwise.
        if (range.FirstY > target.FirstY)
        {
            target.LastY = target.LastY + count;
            keptRanges.Add(target);
            return;
        }

        target.FirstY = target.FirstY + count;
        target.LastY = target.LastY + count;
        movedRanges.Add(target);
    }

    /// <summary>
    /// Column counterpart of ClipRangeToBounds: removes count columns starting at range.FirstY from
    /// a target lying within range's rows. What remains is shifted left and added to movedRanges.
    /// </summary>
    internal static void SplitRowsTail(bool largeGrid, RangeBounds range, int count, RangeBounds target, System.Collections.ArrayList keptRanges, System.Collections.ArrayList movedRanges)
    {
        if (range.FirstY <= target.FirstY)
        {
            // The removed columns lie wholly left of target, so it shifts left by count unchanged
            // in size.
            if (range.LastY < target.FirstY)
            {
                target.FirstY = target.FirstY - count;
                target.LastY = target.LastY - count;
                movedRanges.Add(target);
                return;
            }
            // The removed columns reach target's last column, so nothing is added.
            if (range.LastY >= target.LastY)
            {
                return;
            }

            // Columns after range.LastY survive and shift left by count. Example: target columns
            // 10..20, range columns 5..12, count 8 gives columns 5..12.
            RangeBounds rest = RangeBounds.Create(target.FirstX, range.LastY + 1, target.LastX, target.LastY);
            rest.FirstY = rest.FirstY - count;
            rest.LastY = rest.LastY - count;
            movedRanges.Add(rest);
            return;
        }

        // The removal starts inside target. Target is cut to end before range.FirstY, or shortened
        // by count at its right end.
        if (range.LastY >= target.LastY)
        {
            target.LastY = range.FirstY - 1;
        }
        else
        {
            target.LastY = target.LastY - count;
        }
        movedRanges.Add(target);
    }

    /// <summary>
    /// Column-removal counterpart of SplitRangeWithRows. Target is cut into row bands; bands
    /// outside range's rows are kept, and the overlapping band goes to SplitRowsTail.
    /// </summary>
    internal static void SplitRowsWithBounds(bool largeGrid, RangeBounds range, int count, RangeBounds target, System.Collections.ArrayList keptRanges, System.Collections.ArrayList movedRanges)
    {
        if (range.FirstX > target.LastX || range.LastX < target.FirstX || range.FirstY > target.LastY)
        {
            keptRanges.Add(target);
            return;
        }

        // Untouched targets, and targets spanning column 0 to exactly the limit chosen by
        // largeGrid, are kept whole.
        int lastColumn = largeGrid ? 16383 : 255;
        if (target.FirstY == 0 && target.LastY == lastColumn)
        {
            keptRanges.Add(target);
            return;
        }

        // Rows above range are kept. The remainder starts at range's first row.
        if (range.FirstX > target.FirstX)
        {
            RangeBounds before = RangeBounds.Create(target.FirstX, target.FirstY, range.FirstX - 1, target.LastY);
            keptRanges.Add(before);
            RangeBounds remainder = RangeBounds.Create(range.FirstX, target.FirstY, target.LastX, target.LastY);
            // range ends inside target, so the middle band is clipped and rows below range are
            // kept.
            if (range.LastX < target.LastX)
            {
                RangeBounds middle = RangeBounds.Create(range.FirstX, target.FirstY, range.LastX, target.LastY);
                SplitRowsTail(largeGrid, range, count, middle, keptRanges, movedRanges);
                remainder.FirstX = range.LastX + 1;
                keptRanges.Add(remainder);
                return;
            }

            SplitRowsTail(largeGrid, range, count, remainder, keptRanges, movedRanges);
            return;
        }

        // range covers target's top and ends inside it. The top band is clipped and the rest kept.
        if (range.LastX < target.LastX)
        {
            RangeBounds inside = RangeBounds.Create(target.FirstX, target.FirstY, range.LastX, target.LastY);
            SplitRowsTail(largeGrid, range, count, inside, keptRanges, movedRanges);
            RangeBounds after = RangeBounds.Create(range.LastX + 1, target.FirstY, target.LastX, target.LastY);
            keptRanges.Add(after);
            return;
        }

        SplitRowsTail(largeGrid, range, count, target, keptRanges, movedRanges);
    }
}
