/*
 * Shifts or removes a span of columns or rows in one sheet's storage (aeca, aech and cursorIndex),
 * then passes the same signed offset to every dependent structure reached through aecb: sorting,
 * filters, merges, names, conditions, subtotals and more. ShiftSpans and ResizeSpans check a
 * column index and pass -count and +count respectively. TryRemoveRange checks a row index and
 * passes -count. ShiftSpans and ShiftSpansFrom can also walk the other sheets and shift record
 * cells and child objects there. ResetSpans and RebuildSpans trim entries and empty spans, and
 * RebuildSpans does its removal through TryRemoveRange.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Linq;

internal partial class Allocator : System.Collections.IEnumerable
{
/// <summary>
/// Passes -count everywhere downstream. cursorIndex moves back only when it is at or after
/// position: with cursorIndex 10, position 4 and count 3 it becomes 7.
/// </summary>
public void ShiftSpans(int position, int count, bool updateOtherSheets)
{
this.Context().rgl().aday();
SpreadsheetUtilities.ValidateColumnIndex(position);
this.aech.SplitEntriesAt(position, count);
if (this.cursorIndex >= position)
{
this.cursorIndex -= (short) count;
}
this.aeca.InsertRowRange(position, count);
if (updateOtherSheets)
{
this.Context().rgr().kly(this.Context().rgu(), this.aecb.Count());
// Visits every sheet except the one whose index equals aecb.Count(). It shifts record cells and
// child objects there, so content in other sheets follows the change.
for (int sheetIndex = 0; sheetIndex < this.Context().Count; sheetIndex++)
{
if (sheetIndex == this.aecb.Count())
{
continue;
}
Worksheet2 sheet = this.Context().SheetAt(sheetIndex);
Allocator allocator = sheet.Context();
for (int blockIndex = 0; blockIndex < allocator.aeca.Count; blockIndex++)
{
Track track = allocator.aeca.BlockAt(blockIndex);
for (int eventIndex = 0; eventIndex < track.Count(); eventIndex++)
{
Cell cell = track.GetEvent(eventIndex);
if (cell.IsRecord())
{
cell.ShiftColumns(position, -count, this.aecb, false);
}
}
}
if (sheet.Children().Count > 0)
{
sheet.Children().ExportImageBlocks(position, -count, this.aecb, false);
}
}
}
this.FormulaTable.SubtractOffsetSpan(position, -count);
if (this.aecb.CurrentSorting() != null)
{
this.aecb.Sorting().InsertColumns(position, -count, this.aecb, true);
}
this.MergeRanges.OffsetRangeRows(position, -count);
foreach (CellRange6 range in this.ranges)
{
range.Shift(position, -count);
}
this.Context().Names().FillRangeWith(this.aecb.Count(), position, -count);
this.aecb.Rows2().ResizeAll(position, -count);
if (this.aecb.Subtotals != null)
{
this.aecb.Subtotals.ExtendColumns(position, -count);
}
if (this.aecb.IsPrinting())
{
this.aecb.Cells().ShiftBox(position, -count);
}
this.aecb.ActiveCell().OnColumnsRemoved(position, -count);
if (this.aecb.FilterCount() != 0)
{
this.aecb.Filters().MoveRange(position, -count);
}
if (this.aecb.Conditions().Count != 0)
{
this.aecb.Conditions().ReplaceMatches(this, position, -count, true);
}
if (this.aecb.GetRecordList().Count != 0)
{
this.aecb.GetRecordList().RemoveMatchingPairs(position, -count);
}
}

/// <summary>
/// Returns false as soon as one check fails: the record list check, then array formula cells, then
/// each Colors scanner. It returns true when nothing objects, including when there are no tracks
/// and Colors is null.
/// </summary>
public bool IsRegionFree(int firstX, int firstY, int width, int height)
{
// Bounds are inclusive: firstX 2 with width 3 gives FirstX 2 and LastX 4.
RangeBounds bounds = default(RangeBounds);
bounds.FirstX = firstX;
bounds.LastX = firstX + width - 1;
bounds.FirstY = firstY;
bounds.LastY = firstY + height - 1;
if (this.aecb.GetRecordList().Count != 0)
{
if (!this.aecb.GetRecordList().AllRecordsMatch(firstX, firstY, width, height))
{
return false;
}
}
for (int blockIndex = 0; blockIndex < this.aeca.Count; blockIndex++)
{
Track track = this.aeca.BlockAt(blockIndex);
for (int eventIndex = 0; eventIndex < track.Count(); eventIndex++)
{
Cell cell = track.GetEvent(eventIndex);
// Only array formula cells are tested, through RangeUtilities.ContainsRange(bounds, area).
if (cell.ValueKind2() == FillMode3.Formula && cell.IsArray())
{
if (!RangeUtilities.ContainsRange(bounds, cell.GetArea()))
{
return false;
}
}
}
}
if (this.aecb.Colors != null)
{
for (int i = 0; i < this.aecb.Colors.Count; i++)
{
CellRangeScanner scanner = this.aecb.Colors.GetAt(i);
if (!RangeUtilities.ContainsRange(bounds, scanner.GetAdjustedBounds()))
{
return false;
}
}
}
return true;
}

/// <summary>
/// Returns false only when count is zero or negative, and then nothing is touched. In every other
/// case it returns true after the removal.
/// </summary>
public bool TryRemoveRange(int start, int count)
{
if (count <= 0)
{
return false;
}
this.Context().rgl().aday();
SpreadsheetUtilities.ValidateRowIndex(start);
// Clamps the removal to the 1048576-row limit: start 1048570 with count 10 gives count 6.
if (start + count > 1048576)
{
count = 1048576 - start;
}
this.aeca.RemoveRowRange(start, count);
this.Context().Names().FillRange(this.aecb.Count(), start, -count);
if (this.aecb.CurrentSorting() != null)
{
this.aecb.Sorting().InsertRows(start, -count, this.aecb, true);
}
if (this.aecb.Pictures != null)
{
this.aecb.Pictures.ShiftCells(start, -count);
}
this.FormulaTable.SubtractSpan(start, -count);
foreach (CellRange6 range in this.ranges)
{
range.ClampExtent(start, -count);
}
if (this.aecb.FilterCount() != 0)
{
this.aecb.Filters().ResizeRange(start, -count);
}
this.MergeRanges.OffsetRangeBounds(start, -count);
this.aecb.Rows2().TrimAll(start, -count);
if (this.aecb.Subtotals != null)
{
this.aecb.Subtotals2().ExtendRows(start, -count);
}
if (this.aecb.IsPrinting())
{
this.aecb.Cells().ExtendBox(start, -count);
}
this.aecb.ActiveCell().OnRowsRemoved(start, -count);
if (this.aecb.Calculator().Count != 0)
{
this.aecb.Calculator().ShiftRows(start, -count);
}
if (this.aecb.GetRecordList().Count != 0)
{
this.aecb.GetRecordList().RemoveMatchingCells(start, -count);
}
if (this.aecb.Conditions().Count != 0)
{
this.aecb.Conditions().RemoveMatches(this, start, -count, true);
}
if (this.aecb.Colors != null && this.aecb.Colors.Count != 0)
{
this.aecb.Colors.Shift(start, -count);
}
if (this.Context().riv() != null && this.Context().riv().Count != 0)
{
this.Context().riv().ApplyRange(start, -count, this.aecb);
}
return true;
}

/// <summary>
/// The check is repeated inside TryRemoveRange, and its result is ignored here.
/// </summary>
public void DeleteAt(int index)
{
SpreadsheetUtilities.ValidateRowIndex(index);
this.TryRemoveRange(index, 1);
}

/// <summary>
/// The local removal always runs first. When TryRemoveRange returns false for a count of zero or
/// less, the other-sheet pass below still runs if requested.
/// </summary>
public void ShiftSpansFrom(int position, int count, bool updateOtherSheets)
{
this.TryRemoveRange(position, count);
if (!updateOtherSheets)
{
return;
}
this.Context().rgr().kly(this.Context().rgu(), this.aecb.Count());
for (int sheetIndex = 0; sheetIndex < this.Context().Count; sheetIndex++)
{
if (sheetIndex == this.aecb.Count())
{
continue;
}
Worksheet2 sheet = this.Context().SheetAt(sheetIndex);
Allocator allocator = sheet.Context();
for (int blockIndex = 0; blockIndex < allocator.aeca.Count; blockIndex++)
{
Track track = allocator.aeca.BlockAt(blockIndex);
for (int eventIndex = 0; eventIndex < track.Count(); eventIndex++)
{
Cell cell = track.GetEvent(eventIndex);
if (cell.IsRecord())
{
cell.ShiftRows(position, -count, this.aecb, false);
}
}
}
if (sheet.Children().Count > 0)
{
sheet.Children().ExportImages(position, -count, this.aecb, false);
}
}
}

public void ResetSpans()
{
this.Context().rgl().aday();
// With no cells, aeca and aech are cleared. The trimming below is then skipped because aech is
// empty, and the flush loop still runs.
if (this.CellCount == 0)
{
this.aeca.ResetAll();
this.aech.Clear();
}
// Removes aech entries from the end while their code is above cursorIndex, stopping at the first
// entry whose code is at or below it.
if (this.aech.Count > 0 && this.cursorIndex < this.aech.ReadEntry(this.aech.Count - 1).GetCode())
{
for (int entryIndex = this.aech.Count - 1; entryIndex >= 0; entryIndex--)
{
if (this.aech.ReadEntry(entryIndex).GetCode() <= this.cursorIndex)
{
break;
}
this.aech.RemoveAt(entryIndex);
}
}
// Walks from cursorIndex down to 0 and calls FlushAll on each position that ContainsPosition
// accepts.
for (int position = this.cursorIndex; position >= 0; position--)
{
if (this.ContainsPosition(position))
{
this.FlushAll(position);
}
}
}

/// <summary>
/// Returns false when any track has an event at or after position that is not an empty string. It
/// returns true otherwise, including when aeca has no tracks.
/// </summary>
public bool ContainsPosition(int position)
{
this.Context().rgl().aday();
for (int blockIndex = 0; blockIndex < this.aeca.Count; blockIndex++)
{
Track track = this.aeca.BlockAt(blockIndex);
Cell cell = track.FindEventAtOrAfter(position);
if (cell != null && !cell.IsEmptyString())
{
return false;
}
}
return true;
}

public void RebuildSpans()
{
this.Context().rgl().aday();
if (this.CellCount == 0)
{
this.aeca.ResetAll();
this.aech.Clear();
}
// next holds the channel just above the span to keep, and -1 means no track has set it yet. Tracks
// are scanned from the last to the first.
int next = -1;
for (int blockIndex = this.aeca.Count - 1; blockIndex >= 0; blockIndex--)
{
Track track = this.aeca.BlockAt(blockIndex);
if (track.IsValid())
{
if (next == -1)
{
next = track.channel + 1;
}
}
else if (next == -1)
{
next = track.channel;
}
else if (next != track.channel)
{
if (next - track.channel > 1)
{
this.TryRemoveRange(track.channel + 1, next - track.channel - 1);
}
next = track.channel;
}
}
// next stays -1 only when aeca has no tracks, so storage is reset instead.
if (next < 0)
{
this.aeca.ResetAll();
this.aech.Clear();
return;
}
// Removes everything below next. With next 0, TryRemoveRange returns false and changes nothing.
this.TryRemoveRange(0, next);
}

/// <summary>
/// Passes +count downstream. cursorIndex grows only when it is at or after position and is capped
/// at 16383: 16380 plus 10 gives 16383.
/// </summary>
public void ResizeSpans(int position, int count)
{
this.Context().rgl().aday();
SpreadsheetUtilities.ValidateColumnIndex(position);
this.aeca.ApplyRowHeight(position, count);
if (position <= this.cursorIndex)
{
this.cursorIndex += (short) count;
if (this.cursorIndex > 16383)
{
this.cursorIndex = 16383;
}
}
this.aech.ApplyRangeChange(position, count);
if (this.aecb.CurrentSorting() != null)
{
this.aecb.Sorting().InsertColumns(position, count, this.aecb, true);
}
this.aecb.Rows2().ResizeAll(position, count);
if (this.aecb.Subtotals != null)
{
this.aecb.Subtotals.ExtendColumns(position, count);
}
this.MergeRanges.OffsetRangeRows(position, count);
this.FormulaTable.SubtractOffsetSpan(position, count);
// ShiftRowsInRange and Pictures.ShiftColumns run here but not in ShiftSpans.
this.ShiftRowsInRange(position, count);
foreach (CellRange6 range in this.ranges)
{
range.Shift(position, count);
}
this.Context().Names().FillRangeWith(this.aecb.Count(), position, count);
if (this.aecb.Pictures != null)
{
this.aecb.Pictures.ShiftColumns(position, count);
}
if (this.aecb.IsPrinting())
{
this.aecb.Cells().ShiftBox(position, count);
}
this.aecb.ActiveCell().OnColumnsRemoved(position, count);
if (this.aecb.FilterCount() != 0)
{
this.aecb.Filters().MoveRange(position, count);
}
if (this.aecb.Conditions().Count != 0)
{
this.aecb.Conditions().ReplaceMatches(this, position, count, true);
}
if (this.aecb.GetRecordList().Count != 0)
{
this.aecb.GetRecordList().RemoveMatchingPairs(position, count);
}
}
}
