/*
 * Searches a worksheet for the next or previous cell whose text, value or comment matches a
 * criteria object, following the rules held in a SearchOptions instance. FindCell prepares the
 * criteria into fields: upper-cased text, a compiled Regex, or a numeric or serial-date value. It
 * then hands off to one of three scans: FindInTracks and FindInTracksWithin walk the stored cell
 * tracks, while FindInBounds visits every row and column position inside a clipped rectangle. Each
 * scan returns the first cell that MatchesCell accepts, and MatchesCell defers to MatchesValue and
 * MatchesText. Because the prepared state lives in fields, FindCell must run before the scans on
 * each search, and a reused finder keeps its compiled Regex across calls.
 */
using System;
using System.Text.RegularExpressions;
/// <summary>
/// Holds the prepared criteria between FindCell and the matching helpers; every FindCell call
/// overwrites these fields, so one instance serves one search at a time.
/// </summary>
internal class CellFinder
{
    private Allocator worksheet;
    private SearchOptions options;
    private object criteria;
    private bool isNumericCriteria;
    private bool isDateCriteria;
    private double numericCriteria;
    /// <summary>
    /// In plain mode this is upper-cased for case-insensitive searches; in regex mode it is kept as
    /// typed and is also the key for reusing criteriaRegex.
    /// </summary>
    private string criteriaText;
    private Regex criteriaRegex;
    /// <summary>
    /// Set only in plain mode when the criteria text contains '?' or '*'; whole-cell matches then
    /// go through TextHelpers.CompareWithWildcards.
    /// </summary>
    private bool hasWildcards;
    /// <summary>
    /// The cell that the scan resumes after (forward) or before (backward); null starts the scan
    /// from the first or last position.
    /// </summary>
    private Cell startCell;
    /// <summary>
    /// Uses a default SearchOptions.
    /// </summary>
    internal CellFinder(Allocator workbook)
    {
        this.worksheet = workbook;
        this.options = new SearchOptions();
    }
    internal CellFinder(Allocator workbook, SearchOptions compOptions)
    {
        this.worksheet = workbook;
        this.options = compOptions;
    }
    internal Cell FindCell(object criteria, Cell rangeGroup)
    {
        this.criteria = criteria;
        this.startCell = rangeGroup;
        // In plain mode the criteria is reduced to text; a case-insensitive search upper-cases it
        // once here, so MatchesText only has to upper-case the cell side.
        if (!this.options.lme())
        {
            this.criteriaText = criteria.ToString();
            this.hasWildcards = this.criteriaText.IndexOfAny(new char[] { '?', '*' }) != -1;
            if (!this.options.llx())
            {
                this.criteriaText = this.criteriaText.ToUpper();
            }
        }
        else
        {
            string pattern = criteria.ToString();
            // The compiled Regex is rebuilt only when the pattern text or the case option changes,
            // so repeated searches for the same pattern reuse it.
            if (this.criteriaRegex == null || !pattern.Equals(this.criteriaText) || ((this.criteriaRegex.Options & RegexOptions.IgnoreCase) != 0) == this.options.llx())
            {
                this.criteriaText = pattern;
                // When llx() is false, IgnoreCase is added, so llx() true gives a case-sensitive
                // pattern.
                this.criteriaRegex = new Regex(this.criteriaText, this.options.llx() ? RegexOptions.Compiled : (RegexOptions.Compiled | RegexOptions.IgnoreCase));
            }
        }
        // Only Int32, Double and DateTime criteria set a numeric or date flag; any other type is
        // matched through its text. The flags are cleared first, so a flag from an earlier call on
        // a reused finder does not carry over.
        this.isNumericCriteria = false;
        this.isDateCriteria = false;
        TypeCode typeCode = Type.GetTypeCode(criteria.GetType());
        switch (typeCode)
        {
            case TypeCode.Int32:
                this.isNumericCriteria = true;
                this.numericCriteria = (int)criteria;
                break;
            case TypeCode.Double:
                this.isNumericCriteria = true;
                this.numericCriteria = (double)criteria;
                break;
            case TypeCode.DateTime:
                this.isDateCriteria = true;
                this.numericCriteria = FormatDetector.ToSerialDate((DateTime)criteria, this.worksheet.Context().rgl().adat().xip());
                break;
        }
        // For comment searches, GetCellFlagged is called with each comment entry's Span and Width
        // before any scan runs.
        if (this.options.lmd() == ChartSeriesKind.Comments)
        {
            CellRangeCollection2 comments = this.worksheet.Document().jvh();
            for (int i = 0; i < comments.Count; i++)
            {
                CellEntry2 entry = comments.EntryAt(i);
                this.worksheet.GetCellFlagged(entry.Span, entry.Width, false);
            }
        }
        // llw() chooses the track scan, which visits only stored cells; lmc() further limits that
        // scan to the rectangle from lly().
        if (this.options.llw())
        {
            if (!this.options.lmc())
            {
                return this.FindInTracks();
            }
            return this.FindInTracksWithin(this.options.lly());
        }
        // Otherwise the rectangle starts as the worksheet's used area, with FirstY/LastY bounding
        // columns and FirstX/LastX bounding rows, as FindInBounds reads them.
        RangeBounds item = default(RangeBounds);
        item.FirstY = this.worksheet.LastUsedIndex;
        item.LastY = this.worksheet.ResolveWidth((short)0);
        item.FirstX = this.worksheet.NonEmptyCount;
        item.LastX = this.worksheet.GetOffset(0);
        if (!this.options.lmc())
        {
            return this.FindInBounds(item);
        }
        // The used area is intersected with the lly() rectangle. For example, used columns 2..10
        // and a requested 5..20 give 5..10. A requested 12..20 gives FirstY 12 above LastY 10, so
        // no cell can match and null is returned without scanning.
        RangeBounds aBasicCellRangeAddress = this.options.lly();
        if (item.FirstY < aBasicCellRangeAddress.FirstY)
        {
            item.FirstY = aBasicCellRangeAddress.FirstY;
        }
        if (item.LastY > aBasicCellRangeAddress.LastY)
        {
            item.LastY = aBasicCellRangeAddress.LastY;
        }
        if (item.FirstY > item.LastY)
        {
            return null;
        }
        if (item.FirstX < aBasicCellRangeAddress.FirstX)
        {
            item.FirstX = aBasicCellRangeAddress.FirstX;
        }
        if (item.LastX > aBasicCellRangeAddress.LastX)
        {
            item.LastX = aBasicCellRangeAddress.LastX;
        }
        if (item.FirstX > item.LastX)
        {
            return null;
        }
        return this.FindInBounds(item);
    }
    /// <summary>
    /// Walks every stored cell track by track, forward when lma() is true and backward otherwise.
    /// With a start cell, tvq gives that cell's track and index. The scan begins one position past
    /// it (index + 1 forward, index - 1 backward), so the start cell itself is not returned again.
    /// Later tracks are scanned from their first or last entry.
    /// </summary>
    private Cell FindInTracks()
    {
        if (this.options.lma())
        {
            if (this.startCell != null)
            {
                int startTrack = -1;
                int startIndex = -1;
                this.worksheet.Cells().tvq(this.startCell.Row(), this.startCell.Column(), out startTrack, out startIndex);
                for (int i = startTrack; i < this.worksheet.Cells().Count; i++)
                {
                    Track track = this.worksheet.Cells().GetBlock(i);
                    for (int j = (i == startTrack) ? startIndex + 1 : 0; j < track.Count(); j++)
                    {
                        Cell cell = track.GetEvent(j);
                        if (this.MatchesCell(cell))
                        {
                            return cell;
                        }
                    }
                }
            }
            else
            {
                for (int i = 0; i < this.worksheet.Cells().Count; i++)
                {
                    Track track = this.worksheet.Cells().GetBlock(i);
                    for (int j = 0; j < track.Count(); j++)
                    {
                        Cell cell = track.GetEvent(j);
                        if (this.MatchesCell(cell))
                        {
                            return cell;
                        }
                    }
                }
            }
        }
        else
        {
            if (this.startCell != null)
            {
                int startTrack = -1;
                int startIndex = -1;
                this.worksheet.Cells().tvq(this.startCell.Row(), this.startCell.Column(), out startTrack, out startIndex);
                for (int i = startTrack; i >= 0; i--)
                {
                    Track track = this.worksheet.Cells().GetBlock(i);
                    for (int j = (i == startTrack) ? startIndex - 1 : track.Count() - 1; j >= 0; j--)
                    {
                        Cell cell = track.GetEvent(j);
                        if (this.MatchesCell(cell))
                        {
                            return cell;
                        }
                    }
                }
            }
            else
            {
                for (int i = this.worksheet.Cells().Count - 1; i >= 0; i--)
                {
                    Track track = this.worksheet.Cells().GetBlock(i);
                    for (int j = track.Count() - 1; j >= 0; j--)
                    {
                        Cell cell = track.GetEvent(j);
                        if (this.MatchesCell(cell))
                        {
                            return cell;
                        }
                    }
                }
            }
        }
        return null;
    }
    /// <summary>
    /// Same walk as FindInTracks, but limited to rectangle a: each track's channel is tested
    /// against the row bounds FirstX..LastX, and each cell's Column against FirstY..LastY.
    /// </summary>
    private Cell FindInTracksWithin(RangeBounds a)
    {
        if (this.options.lma())
        {
            if (this.startCell != null)
            {
                int startTrack = -1;
                int startIndex = -1;
                this.worksheet.Cells().tvq(this.startCell.Row(), this.startCell.Column(), out startTrack, out startIndex);
                for (int i = startTrack; i < this.worksheet.Cells().Count; i++)
                {
                    Track track = this.worksheet.Cells().GetBlock(i);
                    // Tracks before the row range are skipped, and the first track past LastX ends
                    // the whole search, so this treats tracks as ordered by ascending channel.
                    if (track.channel < a.FirstX)
                    {
                        continue;
                    }
                    if (track.channel > a.LastX)
                    {
                        return null;
                    }
                    for (int j = (i == startTrack) ? startIndex + 1 : 0; j < track.Count(); j++)
                    {
                        Cell cell = track.GetEvent(j);
                        // Within a track, cells are handled as ascending by column: cells left of
                        // FirstY are skipped, and the first one past LastY ends only this track.
                        if (cell.Column() < a.FirstY)
                        {
                            continue;
                        }
                        if (cell.Column() > a.LastY)
                        {
                            break;
                        }
                        if (this.MatchesCell(cell))
                        {
                            return cell;
                        }
                    }
                }
            }
            else
            {
                for (int i = 0; i < this.worksheet.Cells().Count; i++)
                {
                    Track track = this.worksheet.Cells().GetBlock(i);
                    if (track.channel < a.FirstX)
                    {
                        continue;
                    }
                    if (track.channel > a.LastX)
                    {
                        return null;
                    }
                    for (int j = 0; j < track.Count(); j++)
                    {
                        Cell cell = track.GetEvent(j);
                        if (cell.Column() < a.FirstY)
                        {
                            continue;
                        }
                        if (cell.Column() > a.LastY)
                        {
                            break;
                        }
                        if (this.MatchesCell(cell))
                        {
                            return cell;
                        }
                    }
                }
            }
        }
        else
        {
            if (this.startCell != null)
            {
                int startTrack = -1;
                int startIndex = -1;
                this.worksheet.Cells().tvq(this.startCell.Row(), this.startCell.Column(), out startTrack, out startIndex);
                for (int i = startTrack; i >= 0; i--)
                {
                    Track track = this.worksheet.Cells().GetBlock(i);
                    // Backward, the roles flip: tracks above LastX are skipped and a track below
                    // FirstX ends the search. Inside a track, cells right of LastY are skipped and
                    // a cell left of FirstY ends that track.
                    if (track.channel > a.LastX)
                    {
                        continue;
                    }
                    if (track.channel < a.FirstX)
                    {
                        return null;
                    }
                    for (int j = (i == startTrack) ? startIndex - 1 : track.Count() - 1; j >= 0; j--)
                    {
                        Cell cell = track.GetEvent(j);
                        if (cell.Column() > a.LastY)
                        {
                            continue;
                        }
                        if (cell.Column() < a.FirstY)
                        {
                            break;
                        }
                        if (this.MatchesCell(cell))
                        {
                            return cell;
                        }
                    }
                }
            }
            else
            {
                for (int i = this.worksheet.Cells().Count - 1; i >= 0; i--)
                {
                    Track track = this.worksheet.Cells().GetBlock(i);
                    if (track.channel > a.LastX)
                    {
                        continue;
                    }
                    if (track.channel < a.FirstX)
                    {
                        return null;
                    }
                    for (int j = track.Count() - 1; j >= 0; j--)
                    {
                        Cell cell = track.GetEvent(j);
                        if (cell.Column() > a.LastY)
                        {
                            continue;
                        }
                        if (cell.Column() < a.FirstY)
                        {
                            break;
                        }
                        if (this.MatchesCell(cell))
                        {
                            return cell;
                        }
                    }
                }
            }
        }
        return null;
    }
    /// <summary>
    /// Visits every position of rectangle a, column by column and row by row within each column,
    /// asking GetCellOrCreate for each. Unlike the track scans, this reaches empty positions too;
    /// null results are skipped.
    /// </summary>
    private Cell FindInBounds(RangeBounds a)
    {
        Cell cell = null;
        if (this.options.lma())
        {
            if (this.startCell != null)
            {
                int startRow = this.startCell.Row();
                int startColumn = this.startCell.Column();
                // A start column right of the rectangle leaves nothing ahead of it in a forward
                // scan.
                if (startColumn > a.LastY)
                {
                    return null;
                }
                // The scan begins at the start column when it lies inside the rectangle, otherwise
                // at FirstY. Only in the start column do rows begin at startRow + 1. For example,
                // a start at row 4, column 3, in rows 1..10 and columns 1..5 resumes at row 5 of
                // column 3, then covers rows 1..10 of columns 4 and 5.
                int column = a.FirstY;
                if (startColumn > a.FirstY)
                {
                    column = startColumn;
                }
                for (; column <= a.LastY; column++)
                {
                    int row = a.FirstX;
                    if (column == startColumn && startRow >= a.FirstX)
                    {
                        row = startRow + 1;
                    }
                    for (; row <= a.LastX; row++)
                    {
                        cell = this.worksheet.GetCellOrCreate(row, column);
                        if (cell != null && this.MatchesCell(cell))
                        {
                            return cell;
                        }
                    }
                }
            }
            else
            {
                for (int column = a.FirstY; column <= a.LastY; column++)
                {
                    for (int row = a.FirstX; row <= a.LastX; row++)
                    {
                        cell = this.worksheet.GetCellOrCreate(row, column);
                        if (cell != null && this.MatchesCell(cell))
                        {
                            return cell;
                        }
                    }
                }
            }
        }
        else
        {
            if (this.startCell != null)
            {
                int startRow = this.startCell.Row();
                int startColumn = this.startCell.Column();
                // Mirror of the forward case: a start column left of the rectangle leaves nothing
                // behind it, and in the start column rows resume at startRow - 1.
                if (startColumn < a.FirstY)
                {
                    return null;
                }
                int column = a.LastY;
                if (startColumn < a.LastY)
                {
                    column = startColumn;
                }
                for (; column >= a.FirstY; column--)
                {
                    int row = a.LastX;
                    if (column == startColumn && startRow <= a.LastX)
                    {
                        row = startRow - 1;
                    }
                    for (; row >= a.FirstX; row--)
                    {
                        cell = this.worksheet.GetCellOrCreate(row, column);
                        if (cell != null && this.MatchesCell(cell))
                        {
                            return cell;
                        }
                    }
                }
            }
            else
            {
                for (int column = a.LastY; column >= a.FirstY; column--)
                {
                    for (int row = a.LastX; row >= a.FirstX; row--)
                    {
                        cell = this.worksheet.GetCellOrCreate(row, column);
                        if (cell != null && this.MatchesCell(cell))
                        {
                            return cell;
                        }
                    }
                }
            }
        }
        return null;
    }
    /// <summary>
    /// Chooses which part of a cell to compare according to the lmd() kind; a kind not listed here
    /// never matches.
    /// </summary>
    private bool MatchesCell(Cell cell)
    {
        switch (this.options.lmd())
        {
            // For Formulas, cells for which IsRecord is true are matched on Text() and all others
            // on their value; empty-string cells are skipped.
            case ChartSeriesKind.Formulas:
                if (cell.IsEmptyString())
                {
                    return false;
                }
                if (cell.IsRecord())
                {
                    return this.MatchesText(cell.Text(), false);
                }
                return this.MatchesValue(cell);
            case ChartSeriesKind.Values:
                if (cell.IsEmptyString())
                {
                    return false;
                }
                return this.MatchesValue(cell);
            // Constants excludes record cells and empty strings, then compares the value.
            case ChartSeriesKind.Constants:
                if (cell.IsRecord())
                {
                    return false;
                }
                if (cell.IsEmptyString())
                {
                    return false;
                }
                return this.MatchesValue(cell);
            case ChartSeriesKind.Comments:
            {
                // Comments compares only the attached comment's text and ignores the cell's own
                // content.
                CellEntry2 comment = cell.Cell2;
                if (comment != null)
                {
                    return this.MatchesText(comment.Text, true);
                }
                return false;
            }
            case ChartSeriesKind.FormulasOnly:
                if (!cell.IsRecord())
                {
                    return false;
                }
                return this.MatchesText(cell.Text(), false);
        }
        return false;
    }
    /// <summary>
    /// Compares text under the llz() mode. For case-insensitive searches the cell text is
    /// upper-cased to line up with the criteria prepared in FindCell.
    /// </summary>
    private bool MatchesText(string inputString, bool gsw)
    {
        string complianceString = inputString;
        if (!this.options.llx())
        {
            complianceString = complianceString.ToUpper();
        }
        string plainCriteria = this.criteriaText;
        // In regex mode criteriaText was kept as typed, so case-insensitive StartsWith, EndsWith
        // and Contains upper-case it here. Those three modes compare the pattern as literal text;
        // only WholeCell uses the Regex.
        if (this.options.lme() && !this.options.llx())
        {
            plainCriteria = plainCriteria.ToUpper();
        }
        switch (this.options.llz())
        {
            case MatchMode.StartsWith:
                return complianceString.StartsWith(plainCriteria);

            case MatchMode.EndsWith:
                return complianceString.EndsWith(plainCriteria);

            case MatchMode.Contains:
                return !(complianceString.IndexOf(plainCriteria) == -1);

            case MatchMode.WholeCell:
                if (this.options.lme())
                {
                    // IsMatch succeeds when the pattern occurs anywhere in the text, unless the
                    // pattern itself is anchored.
                    return this.criteriaRegex.IsMatch(complianceString);
                }
                if (this.hasWildcards)
                {
                    // A result of zero from CompareWithWildcards counts as a match.
                    return (TextHelpers.CompareWithWildcards(this.criteriaText, complianceString, !this.options.llx()) == 0);
                }
                return (complianceString == this.criteriaText);
        }
        return false;
    }
    /// <summary>
    /// Compares a cell's value. Dates and numbers are compared as doubles only when the criteria is
    /// of the same kind; every other case falls back to text.
    /// </summary>
    private bool MatchesValue(Cell data)
    {
        switch (data.ValueKind())
        {
            case ValueKind8.DateTime:
                if (this.isDateCriteria)
                {
                    // double.Epsilon is the smallest positive double, so this effectively requires
                    // the two serial numbers to be equal.
                    return (Math.Abs(data.ToDouble() - this.numericCriteria) <= double.Epsilon);
                }
                // A date cell searched with non-date criteria matches on its displayed text.
                return this.MatchesText(data.DisplayText(), true);

            case ValueKind8.Number:
                if (this.isNumericCriteria)
                {
                    if (this.options.llz() == MatchMode.WholeCell)
                    {
                        return (Math.Abs(data.ToDouble() - this.numericCriteria) <= double.Epsilon);
                    }
                    // Outside WholeCell the number is formatted with ToString, so partial matches
                    // work. For example, a cell holding 12.5, searched with criteria 2 in Contains
                    // mode, gives "12.5" (in a culture using '.'), which contains "2".
                    return this.MatchesText(data.ToDouble().ToString(), true);
                }
                // A number cell searched with non-numeric criteria matches on its displayed text,
                // which can differ from the raw value's text.
                return this.MatchesText(data.DisplayText(), true);
        }
        return this.MatchesText(data.DisplayText(), true);
    }
}
